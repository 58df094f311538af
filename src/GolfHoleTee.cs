using UnityEngine;

/// <summary>
/// The cup of a hole, and the tee of the next hole: once the hole is done a tee rises out of the
/// cup, lifting a sunk ball to ballSpawnTransform; its peg's collider then closes the cup.
/// </summary>
public class GolfHoleTee : MonoBehaviour
{
	public Transform tee;					// the peg; lowered (in the cup) as authored
	public Transform ballSpawnTransform;	// where a ball sits on the raised tee; not under the peg
	public float teeRaiseHeight = 1.5f;
	public float teeAnimTime = 0.5f;

	private Vector3 teeDownPos;

	void Awake()
	{
		teeDownPos = tee.localPosition;
	}

	public void raiseTee(bool animated)
	{
		Vector3 teeUpPos = teeDownPos + Vector3.up * teeRaiseHeight;
		if (animated)
		{
			StartCoroutine(Tether.Anim.localMove(tee, tee.localPosition, teeUpPos, teeAnimTime, 0f, Tether.Anim.Modes.EaseInOut));
		}
		else
		{
			tee.localPosition = teeUpPos;
		}
	}

	/// <summary>
	/// Back in the cup, at once: how a pooled terrain piece starts.
	/// </summary>
	public void lowerTee()
	{
		StopAllCoroutines();
		tee.localPosition = teeDownPos;
	}

	/// <summary>
	/// Where a ball in this cup sits now: as far below ballSpawnTransform as the peg is still below
	/// its raised spot (in the cup while lowered, on the spawn point once raised).
	/// </summary>
	public Vector3 ballSeat()
	{
		return ballSpawnTransform.position + (tee.localPosition - teeDownPos) - Vector3.up * teeRaiseHeight;
	}
}

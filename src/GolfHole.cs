using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hole's flag, which goes down once the hole is done, and its distance label, which tells how
/// far the ball is from the hole.
/// </summary>
public class GolfHole : MonoBehaviour
{
	public Transform flag;					// raised as authored
	public Text distanceLabel;
	public string distanceSuffix = " yds";
	public float flagLowerDepth = 5f;
	public float flagAnimTime = 0.5f;
	public float distanceFadeTime = 0.3f;

	// from the last setDistance: horizontal distance, height of the hole above the ball, and
	// whether the hole lies to the right
	public float currentDistance;
	public float currentAltitude;
	public bool currentDirection;

	private Vector3 flagUpPos;
	private Coroutine distanceFade;

	void Awake()
	{
		flagUpPos = flag.localPosition;
	}

	public void raiseFlag(bool animated)
	{
		moveFlag(flagUpPos, animated);
	}

	public void lowerFlag(bool animated)
	{
		moveFlag(flagUpPos + Vector3.down * flagLowerDepth, animated);
	}

	void moveFlag(Vector3 to, bool animated)
	{
		if (animated)
		{
			StartCoroutine(Tether.Anim.localMove(flag, flag.localPosition, to, flagAnimTime, 0f, Tether.Anim.Modes.EaseInOut));
		}
		else
		{
			flag.localPosition = to;
		}
	}

	public void setDistance(Vector3 ballPos)
	{
		Vector3 delta = transform.position - ballPos;
		currentDistance = Mathf.Abs(delta.x);
		currentAltitude = delta.y;
		currentDirection = delta.x >= 0;

		distanceLabel.text = Formatter.commaSep(Mathf.RoundToInt(currentDistance)) + distanceSuffix;
	}

	public void showDistance(bool animated)
	{
		stopDistanceFade();
		distanceLabel.gameObject.Activate();
		if (animated)
		{
			distanceFade = StartCoroutine(Tether.Anim.fadeIn(distanceLabel, distanceFadeTime));
		}
	}

	public void hideDistance(bool animated)
	{
		stopDistanceFade();
		if (animated)
		{
			distanceFade = StartCoroutine(Tether.Anim.fadeOut(distanceLabel, distanceFadeTime, 0f, Tether.Anim.Modes.EaseInOut, () =>
			{
				distanceLabel.gameObject.Deactivate();
			}));
		}
		else
		{
			distanceLabel.gameObject.Deactivate();
		}
	}

	void stopDistanceFade()
	{
		if (distanceFade != null)
		{
			StopCoroutine(distanceFade);
			distanceFade = null;
		}
	}
}

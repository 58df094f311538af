using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Football HUD: score, clock, play state, down and yards to go, with pooled world-space pop-ups
/// for score changes and the incomplete and interception call-outs.
/// </summary>
public class ScoreboardFootball : MonoBehaviour
{
	public Text scoreValue;
	public Text gameClock;
	public Text stateLabel;
	public Text downLabel;
	public Text yardsLabel;

	/// <summary>
	/// Pop-up prefabs, each with a ScoreAnim3D on its root; they live under fxParent (null: the
	/// scene root), in the world.
	/// </summary>
	public GameObject scoreDeltaPrefab;
	public GameObject calloutPrefab;
	public Transform fxParent;

	private static readonly string[] downNames = { "1st", "2nd", "3rd", "4th" };

	private float displayScore;
	private int lastTime = -1;
	private PrefabPool prefabPool;

	void Awake()
	{
		prefabPool = new PrefabPool(fxParent);
	}

	/// <summary>
	/// The controller's only reset call for a new game: the clock and the score go back to 0.
	/// </summary>
	public void resetClock()
	{
		lastTime = -1;
		setTime(0f, 0f);
		displayScore = 0f;
		scoreValue.text = Formatter.commaSep(0f, 0);
	}

	public void setState(string state)
	{
		stateLabel.text = state;
	}

	/// <summary>
	/// The clock shows gameTime in whole seconds; stateTime (time in the current play state) is
	/// not shown.
	/// </summary>
	public void setTime(float gameTime, float stateTime)
	{
		int timeInt = Mathf.Max(0, Mathf.FloorToInt(gameTime));
		if (timeInt != lastTime)
		{
			gameClock.text = Formatter.asGameTimeLookup(timeInt);
			lastTime = timeInt;
		}
	}

	/// <summary>
	/// toMake is the yard line to gain, so 1st down at 14 with the line at 24 reads "1st" and "10".
	/// </summary>
	public void setYardMarker(int down, int lineOfScrimmage, int toMake)
	{
		downLabel.text = downNames[Mathf.Clamp(down - 1, 0, downNames.Length - 1)];
		yardsLabel.text = (toMake - lineOfScrimmage).ToString();
	}

	/// <summary>
	/// Animated, the change since the last score floats up at atPos, e.g. "+12" or "-30".
	/// </summary>
	public void setScore(float newScore, bool animated, Vector3 atPos)
	{
		scoreValue.text = Formatter.commaSep(newScore, 0);

		float delta = newScore - displayScore;
		displayScore = newScore;

		if (animated)
		{
			string label = Formatter.commaSep(delta, 0);
			spawnPopup(scoreDeltaPrefab, delta > 0 ? "+" + label : label, atPos);
		}
	}

	public void showIncomplete(Vector3 atPos)
	{
		spawnPopup(calloutPrefab, "INCOMPLETE", atPos);
	}

	public void showInterception(Vector3 atPos)
	{
		spawnPopup(calloutPrefab, "INTERCEPTED", atPos);
	}

	private void spawnPopup(GameObject prefab, string text, Vector3 atPos)
	{
		GameObject gob = prefabPool.getInstance(prefab);
		gob.GetComponent<ScoreAnim3D>().show(text, atPos);
	}
}

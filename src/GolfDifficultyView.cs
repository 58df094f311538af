/*
 * Shows a difficulty tier's icon, image and rank text, and briefly fades an intro panel in and
 * out. A float difficulty is mapped to a tier index, and the integer overload looks up that tier
 * and fills the view. Awake starts with a transparent icon, an empty rank number and a hidden
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class GolfDifficultyView : MonoBehaviour
{
	[System.Serializable]
	public class DifficultyTier
	{
		public Sprite icon;
		public Sprite image;
		public Color color;
		public string tierName;
		public string tierRank;
		public string tierRankNumber;
	}

	public Image tierIcon;
	public Image tierImage;
	public Text rankValue;
	public Text rankNumber;
	public GameObject introPanel;

	public float fadeInTime = 0.3f;
	public float fadeOutDelay = 2.0f;
	public float fadeOutTime = 0.4f;
	public float introAlpha = 0.4f;

	public DifficultyTier[] tiers;

	public string rankTextDefault = "Difficulty: ";

	void Awake ()
	{
		tierIcon.color = Colors.white (0);
		rankNumber.text = string.Empty;

		introPanel.Deactivate ();
	}

	/// <summary>
	/// Every difficulty up to 0.1 maps to tier 0; with 10 tiers, 0.55 gives floor(0.45 × 10) = 4
	/// and 1.0 gives 9. The clamp's top of 0.9 keeps the index below tiers.Length.
	/// </summary>
	public void show (float difficulty, bool animated)
	{
		// [0, 1] => [0, 0.9] => [0, 9]
		show (Mathf.FloorToInt (Mathf.Clamp01 (difficulty - 0.1f) * tiers.Length), animated);
	}

	public void show (int which, bool animated)
	{
		// Out-of-range indices are logged and ignored, leaving the view unchanged.
		if (which < 0 || which >= tiers.Length) {
			Debug.LogFormat ("ERROR: Invalid difficulty tier {0}", which);
			return;
		}

		this.gameObject.Activate ();

		DifficultyTier tier = tiers [which];
		tierIcon.sprite = tier.icon;
		tierIcon.color = tier.color;

		tierImage.sprite = tier.image;

		rankValue.text = rankTextDefault + tier.tierRankNumber;
		rankNumber.text = tier.tierRankNumber;

		introPanel.Activate ();

		// Fades the intro panel in, then fades it out after fadeOutDelay; the animated flag is not
		// used. A fade still running from an earlier show is stopped first.
		StopAllCoroutines ();
		StartCoroutine (Anims.fadeIn (introPanel, fadeInTime, 0.0f, Anims.Modes.EaseInOut, delegate {
			StartCoroutine (Anims.fadeOut (introPanel, fadeOutTime, fadeOutDelay, Anims.Modes.EaseInOut, delegate {
			}));
		}));
	}

	public void hide ()
	{
		this.gameObject.Deactivate ();
	}
}

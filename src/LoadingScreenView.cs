/*
 * Full-screen loading overlay reached through a static Instance set in Awake; the static Show and
 * Hide do nothing when no instance exists. Showing sets the label, blocks raycasts and records the
 * time shown. Hiding stops blocking at once, animates out after any delay needed to keep the
 * screen up for minShowTime, and returns how long that will take. The icon spins in Update
 * whenever the overlay has any opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenView : MonoBehaviour
{
	public static LoadingScreenView Instance;

	public enum EntryStyle
	{
		Fade,
		Slide,
		None
	};
	public float spinSpeed = 180f;
	public float entrySpeed = 0.25f;
	public float exitSpeed = 0.25f;
	public float minShowTime = 0.5f;
	public EntryStyle entryStyle = EntryStyle.None;
	public EntryStyle exitStyle = EntryStyle.Slide;
	
	public CanvasGroup canvasGroup;
	public Text label;
	public Image icon;
	
	private float timeActivated;
	private bool activated;
	
	//--------------------------------------------------------------------------
	
	void Awake()
	{
		// Starts transparent, non-blocking and inactive, so the overlay appears only through Show.
		Instance = this;
		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;
		gameObject.SetActive(false);
	}
	
	void Start()
	{
	}

	public static void Show(string text, bool animated)
	{
		if (Instance != null)
		{
			Instance.showInstance(text, animated);
		}
	}

	public static float Hide(bool animated = true)
	{
		if (Instance != null)
		{
			return Instance.hideInstance(animated);
		}
		return 0f;
	}

	private void showInstance(string text, bool animated)
	{
		// A second Show while active is ignored, so its text does not replace the first label.
		if (activated)
		{
			return;
		}

		gameObject.SetActive(true);
		Instance.label.text = text;
		canvasGroup.blocksRaycasts = true;
		
		activated = true;
		timeActivated = Time.timeSinceLevelLoad;

		if (!animated)
		{
			canvasGroup.alpha = 1f;
			return;
		}

		// The label slides in from the left on each animated show, while the whole view fades,
		// slides or simply appears according to entryStyle.
		StartCoroutine(Anims.slideIn(label, Anims.SlideDir.Left, entrySpeed, 0f, Anims.Modes.EaseInOut));
		
		switch (entryStyle)
		{
			case EntryStyle.Fade:
				StartCoroutine(Anims.fadeIn(gameObject, entrySpeed, 0f, Anims.Modes.EaseInOut));
				break;
			case EntryStyle.Slide:
				StartCoroutine(Anims.slideIn(transform, Anims.SlideDir.Right, entrySpeed, 0f, Anims.Modes.EaseInOut));
				break;
			default:
				canvasGroup.alpha = 1f;
				break;
		}
	}

	private float hideInstance(bool animated)
	{
		if (!activated)
		{
			return 0f;
		}

		canvasGroup.blocksRaycasts = false;
		activated = false;

		float animDelay = 0f;

		if (!animated)
		{
			canvasGroup.alpha = 0f;
		}
		else
		{
			float curTime = Time.timeSinceLevelLoad;
			// Example: minShowTime 0.5 with the screen shown 0.2 s ago gives dt 0.3, so the exit
			// waits 0.3 s; shown 0.8 s ago gives -0.3, clamped to 0.
			float dt = minShowTime - (curTime - timeActivated);
			animDelay = Mathf.Max(0f, dt);
		
			switch (exitStyle)
			{
				case EntryStyle.Fade:
					StartCoroutine(Anims.fadeOut(gameObject, exitSpeed, animDelay, Anims.Modes.Linear, () =>
					{
						gameObject.SetActive(false);
					}));
					break;
				case EntryStyle.Slide:
				{
					Vector3 startPos = transform.position;
					Vector3 tgtPos = startPos;
					// The slide exit moves one world width to the right, then restores the start
					// position and zero alpha so the next show begins in place.
					Rect rect = Extensions.worldRect(transform);
					tgtPos.x += rect.width;
					StartCoroutine(Anims.move(transform, startPos, tgtPos, exitSpeed, animDelay, Anims.Modes.EaseIn, () =>
					{
						canvasGroup.alpha = 0f;
						transform.position = startPos;
						gameObject.SetActive(false);
					}));
				}
				break;
				default:
					canvasGroup.alpha = 0f;
					gameObject.SetActive(false);
					break;
			}
		}

		// Total time for the caller to wait: a 0.3 s delay with exitSpeed 0.25 returns 0.55 s.
		return animDelay+exitSpeed;
	}

	private void updateIcon()
	{
		Vector3 eAngles = icon.transform.eulerAngles;
		eAngles.z += (Time.deltaTime * spinSpeed);
		icon.transform.eulerAngles = eAngles;
	}
	
	void Update()
	{
		// Spinning is skipped at zero alpha, so a hidden overlay does no per-frame work.
		if (canvasGroup.alpha > 0f)
		{
			updateIcon();
		}
	}
}

/*
 * Plays an intro: the background image spins and scales while the foreground image slides into its
 * resting place, and each plays its own sound. Update starts the intro while animReady is set, and
 * startAnim clears that flag, so setting animReady true again starts it once more. Awake
 * deactivates both images, and they are shown when the animation begins.
 */
using UnityEngine;
using UnityEngine.UI;
using GG;

public class HomeBubbleSpinner : MonoBehaviour
{
	public HomeAudioModel audioModel;

	public float animTimeBG = 3f;
	public float animDelayBG = 0.333f;

	public float animTimeFG = 3f;
	public float animDelayFG = 0.667f;

	public float animSpin = 1080;
	public float animMove = 500;
	public Anims.SlideDir moveDir = Anims.SlideDir.Up;

	public Anims.Modes animModeBG = Anims.Modes.EaseInOut;
	public Anims.Modes animModeFG = Anims.Modes.EaseInOut;

	public Transform imageBG, imageFG;
	public Image[] images;
	public float imageOffset = 1;

	public Transform[] gameButtons;

	public bool animReady = true;

	void Awake()
	{
		// Hide images to start
		if (imageBG != null)
			imageBG.gameObject.Deactivate();
		if (imageFG != null)
			imageFG.gameObject.Deactivate();
	}

	void Update()
	{
		if (animReady)
		{
			startAnim();
		}
	}

	void startAnim()
	{
		// Asks for a high frame rate for the length of the foreground animation, delay included.
		DeviceMonitor.highFPS(animDelayFG + animTimeFG);

		animReady = false;
		if (imageBG != null)
		{
			imageBG.gameObject.Activate();
			// The starting scale is the target: pct 0 gives zero scale at animSpin degrees, and
			// pct 1 gives startScale with no rotation.
			float startScale = imageBG.localScale.x;

			audioModel.Play(audioModel.cubeSpin, animDelayBG);
			StartCoroutine(Anims.interp(animTimeBG, animDelayBG, animModeBG, pct =>
			{
				imageBG.localScale = Vector3.one * startScale * pct;
				imageBG.eulerAngles = (Vector3.forward * (1f - pct) * animSpin);
			}, pct => 
			{
				imageBG.localScale = Vector3.zero;
			}, ()=>
			{
				audioModel.Play(audioModel.cubeSpinDone);
			}));
		}

		if (imageFG != null)
		{
			imageFG.gameObject.Activate();
			// The editor position is the rest point; the image starts animMove away in moveDir and
			// slides back, so with Up it starts 500 units above.
			Vector3 restPos = imageFG.localPosition;
			Vector3 offsetPos = restPos;
			switch(moveDir)
			{
			case Anims.SlideDir.Left : offsetPos = restPos + (Vector3.left * animMove); break;
			case Anims.SlideDir.Right : offsetPos = restPos + (Vector3.right * animMove); break;
			case Anims.SlideDir.Down : offsetPos = restPos + (Vector3.down * animMove); break;
			default : offsetPos = restPos + (Vector3.up * animMove); break;
			}
			audioModel.Play(audioModel.bubbleReveal, animDelayFG);
			StartCoroutine(Anims.localMove(imageFG, offsetPos, restPos, animTimeFG, animDelayFG, animModeFG));
		}
	}
}

/*
 * Settings panel that mirrors the static AudioModel: each button or slider handler writes one
 * value to AudioModel and then calls updateFromModel, which rebuilds every icon, slider value and
 * colour from the model rather than patching them one by one. Calling show on an open panel hides
 * it instead. The optional delegate is told when the panel is shown or hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Tether;

public class AudioPanel : MonoBehaviour
{
	public IAudioPanelDelegate panelDelegate;

	public Button panelToggleBtn;
	public GameObject panelWindow;

	public Image masterToggleOnImage;
	public Image masterToggleOffImage;
	public Image audioOnImage;
	public Image audioOffImage;
	public Image musicOnImage;
	public Image musicOffImage;
	public Button audioToggleBtn;
	public Button musicToggleBtn;
	public Color colorSliderEnabled = Colors.green();
	public Color colorSliderDisabled = Colors.red();
	
	public Slider audioSlider;
	public Image audioSliderFill;
	public Image audioSliderBG;
	
	public Slider musicSlider;
	public Image musicSliderFill;
	public Image musicSliderBG;

	public GameObject hapticOn;
	public GameObject hapticOff;
	public Text hapticLabel;
	
	//--------------------------------------------------------------------------

	void Start()
	{
		updateFromModel();
	}
	
	/// <summary>
	/// The delegate is set and the controls refreshed before the optional deactivation, so they
	/// hold current values even while hidden; Start refreshes again once the object first runs.
	/// </summary>
	public void init(IAudioPanelDelegate del = null, bool hidden = true)
	{
		panelDelegate = del;
		updateFromModel();

		if (hidden)
		{
			gameObject.SetActive(false);
		}
	}

	private void updateFromModel()
	{
		if (AudioModel.hapticEnabled)
		{
			// Only hapticOn is null-checked, so the haptic row is all or nothing: when it exists,
			// hapticOff and hapticLabel must exist too.
			if (hapticOn != null)
			{
				hapticOn.Activate();
				hapticOff.Deactivate();
				hapticLabel.text = "Haptic feedback ON";
			}
		}
		else
		{
			if (hapticOn != null)
			{
				hapticOn.Deactivate();
				hapticOff.Activate();
				hapticLabel.text = "Haptic feedback OFF";
			}
		}
		
		// Sliders show the stored volume even while that channel is muted; muting shows only in
		// the icons and the disabled colour.
		audioSlider.value = AudioModel.audioVolume;
		musicSlider.value = AudioModel.musicVolume;
		
		if (AudioModel.audioEnabled)
		{
			audioOnImage.enabled = true;
			audioOffImage.enabled = false;
			audioSliderFill.color = colorSliderEnabled;
			// The track uses the fill colour at 25% alpha, so a green fill sits on a faint green
			// background.
			audioSliderBG.color = Colors.alpha(colorSliderEnabled, 0.25f);
		}
		else
		{
			audioOnImage.enabled = false;
			audioOffImage.enabled = true;
			audioSliderFill.color = colorSliderDisabled;
			audioSliderBG.color = Colors.alpha(colorSliderDisabled, 0.25f);
		}

		if (AudioModel.musicEnabled)
		{
			musicOnImage.enabled = true;
			musicOffImage.enabled = false;
			musicSliderFill.color = colorSliderEnabled;
			musicSliderBG.color = Colors.alpha(colorSliderEnabled, 0.25f);
		}
		else
		{
			musicOnImage.enabled = false;
			musicOffImage.enabled = true;
			musicSliderFill.color = colorSliderDisabled;
			musicSliderBG.color = Colors.alpha(colorSliderDisabled, 0.25f);
		}

		// The master icon reads ON when either channel is enabled and OFF only when both audio and
		// music are disabled.
		bool masterEnabled = AudioModel.audioEnabled || AudioModel.musicEnabled;
		if (masterToggleOnImage != null)
		{
			masterToggleOnImage.enabled = masterEnabled;
		}
		if (masterToggleOffImage != null)
		{
			masterToggleOffImage.enabled = !masterEnabled;
		}
	}

	public void show()
	{
		// Showing an already active panel hides it, so one button can both open and close it.
		if (gameObject.activeInHierarchy)
		{
			hide();
			return;
		}
		
		gameObject.SetActive(true);

		StartCoroutine(Anims.fadeIn(panelWindow, 0.3f, 0f, Anims.Modes.EaseInOut));

		if (panelDelegate != null)
		{
			panelDelegate.audioPanelShown();
		}
	}

	public void hide()
	{
		if (gameObject.activeInHierarchy)
		{
			// The delegate hears of the hide at once, before the 0.2 s fade; the object is
			// deactivated only when that fade completes.
			if (panelDelegate != null)
			{
				panelDelegate.audioPanelHidden();
			}
			
			StartCoroutine(Anims.fadeOut(panelWindow, 0.2f, 0f, Anims.Modes.EaseInOut, () => { gameObject.SetActive(false); }));
		}
	}

	public void setVolumeAudio(float newVolume)
	{
		AudioModel.setVolumeAudio(newVolume);
		updateFromModel();
	}

	public void setVolumeMusic(float newVolume)
	{
		AudioModel.setVolumeMusic(newVolume);
		updateFromModel();
	}

	public void toggleAudio()
	{
		AudioModel.enableAudio(!AudioModel.audioEnabled);
		updateFromModel();
	}

	public void toggleMusic()
	{
		AudioModel.enableMusic(!AudioModel.musicEnabled);
		updateFromModel();
	}

	public void toggleHaptic()
	{
		AudioModel.enableHaptic(!AudioModel.hapticEnabled);
		updateFromModel();
		
		// The light impact fires after the model is updated, so turning haptics on gives immediate
		// feedback.
		AudioModel.TriggerImpact(AudioModel.Impact.Light, 0f);
	}
}

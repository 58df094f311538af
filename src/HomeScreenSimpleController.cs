/*
 * A reduced home screen: it starts the Facebook SDK, loads audio settings into the audio panel,
 * checks achievements, and offers one multiplayer and one single-player entry, both using
 * colorTransition. When controlButtons is set, Start swaps the solo panel for the multiplayer
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

// HomeScreenSimpleController
// lean home screen for lightweight mono builds

public class HomeScreenSimpleController : MonoBehaviour, IAudioPanelDelegate
{
	public HomeAudioModel audioModel;
	public AudioPanel audioPanel;
	public GameObject soloPanel;
	public GameObject multiplayerPanel;
	public Color colorTransition;
	public bool controlButtons;

	void Awake()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(OnFBInitComplete);
		}
	}

	public void OnFBInitComplete()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
	}

	public void OnFBHide(bool isGameShown)
	{
	}

	void Start()
	{
		if (controlButtons)
		{
			soloPanel.Deactivate();
			multiplayerPanel.Activate();
		}

		// init audio panel with music model
		AudioModel.loadSettings();
		audioPanel.init(this, true);

		// sync with platform
		Achievements.Instance.checkAuthentication();
	}

	public void PlayMultiplayer()
	{
		Analytics.track("home Multiplayer");

		audioModel.StopMusic(false);

		// Multiplayer launches from inside the blocker's callback.
		TransitionView.ShowBlocker(colorTransition, () => {
			MultiplayerModel.Launch();
		});
	}

	public void PlayGame()
	{
		audioModel.StopMusic(false);

		Analytics.track("home Singleplayer");

		// The scene comes from AppModel.ActiveConfig.
		string nextScene = AppModel.GameScene(AppModel.ActiveConfig);
		TransitionView.LoadScene(true, nextScene, colorTransition);
	}

	// platform controls

	// audio panel

	public void audioPanelShown()
	{
	}
	
	public void audioPanelHidden()
	{
	}
}

/*
 * Drives the home menu for whichever AppModel.ActiveConfig is set. Start shows the solo or
 * multiplayer panel and the per-game panel, and picks camera and background colors for that
 * config. The play buttons stop the music and log an analytics event. They then either launch
 * multiplayer behind a colored blocker or load the config's game scene with a matching transition
 * color. It also starts the Facebook SDK, loads audio settings into the audio panel, checks
 * achievements authentication, opens and closes an action sheet, and quits on Escape.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class HomeScreenController : MonoBehaviour, IActionSheetDelegate, IAudioPanelDelegate
{
	public Transform tester;
	public float testTime;
	public Anims.Modes testMode = Anims.Modes.Spring;

	public ActionSheet actionSheet;
	public HomeAudioModel audioModel;
	public AudioPanel audioPanel;
	public Button playBtn;
	public Text multiBtnText;
	public GameObject soloPanel;
	public GameObject multiplayerPanel;
	public GameObject wordPanel;
	public GameObject wordMatchPanel;
	public GameObject panel3SQ;
	public GameObject panel2SQ;
	public GameObject panelCC;
	public GameObject panelArena;
	public GameObject panelBubble;
	public GameObject panelWord;
	public GameObject panelWordMatch;
	public Image bgImage;

	public Color colorCCCamera;
	public Color colorCCBG;
	public Color colorCCTransition;
	public Color color3SQCamera;
	public Color color3SQBG;
	public Color color3SQTransition;
	public Color color2SQCamera;
	public Color color2SQBG;
	public Color color2SQTransition;
	public Color colorBubbleCamera;
	public Color colorBubbleBG;
	public Color colorBubbleTransition;
	public Color colorWordCamera;
	public Color colorWordBG;
	public Color colorWordTransition;
	public Color colorWordMatchCamera;
	public Color colorWordMatchBG;
	public Color colorWordMatchTransition;

	void Awake()
	{
		// Init is skipped when the SDK is already up; OnFBInitComplete activates the app only if
		// init succeeded.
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
		// The Word config shows the word panel; every other config hides the solo panel and shows
		// the multiplayer one.
		if (AppModel.ActiveConfig == AppModel.GameConfig.Word) {
			wordPanel.Activate();
			soloPanel.Deactivate();
			multiplayerPanel.Deactivate();
		} else {
			soloPanel.Deactivate();
			multiplayerPanel.Activate();
		}
		
		// The per-game panels are hidden first, then the one matching ActiveConfig is activated
		// below.
		panel2SQ.Deactivate();
		panel3SQ.Deactivate();
		panelArena.Deactivate();
		panelCC.Deactivate();
		panelBubble.Deactivate();
		panelWord.Deactivate();
		
		if (panel2SQ != null && AppModel.ActiveConfig == AppModel.GameConfig.TwoSQ) {
			panel2SQ.Activate();
		}
		
		if (panel3SQ != null && AppModel.ActiveConfig == AppModel.GameConfig.ThreeSQ) {
			panel3SQ.Activate();
		}

		if (panelArena != null && AppModel.ActiveConfig == AppModel.GameConfig.CubeArena) {
			panelArena.Activate();
		}

		if (panelCC != null && AppModel.ActiveConfig == AppModel.GameConfig.CubeCube) {
			panelCC.Activate();
		}

		if (panelBubble != null && AppModel.ActiveConfig == AppModel.GameConfig.Bubble)
		{
			panelBubble.Activate();
		}

		if (panelWord != null && AppModel.ActiveConfig == AppModel.GameConfig.Word)
		{
			panelWord.Activate();
		}

		if (panelWordMatch != null && AppModel.ActiveConfig == AppModel.GameConfig.WordMatch)
		{
			panelWordMatch.Activate();
		}

		// Configs without their own case, such as CubeCube, fall to the CubeArena colors.
		switch (AppModel.ActiveConfig)
		{
		case AppModel.GameConfig.Bubble:
			Camera.main.backgroundColor = colorBubbleCamera;
			if (bgImage != null)
			{
				bgImage.color = colorBubbleBG;
			}
			break;
		case AppModel.GameConfig.TwoSQ:
			Camera.main.backgroundColor = color2SQCamera;
			if (bgImage != null)
			{
				bgImage.color = color2SQBG;
			}
			break;
		case AppModel.GameConfig.ThreeSQ:
			Camera.main.backgroundColor = color3SQCamera;
			if (bgImage != null)
			{
				bgImage.color = color3SQBG;
			}
			break;
		case AppModel.GameConfig.Word:
			Camera.main.backgroundColor = colorWordCamera;
			if (bgImage != null)
			{
				bgImage.color = colorWordBG;
			}
			break;
		case AppModel.GameConfig.WordMatch:
			Camera.main.backgroundColor = colorWordMatchCamera;
			if (bgImage != null)
			{
				bgImage.color = colorWordMatchBG;
			}
			break;
		case AppModel.GameConfig.CubeArena:
        default:
			Camera.main.backgroundColor = colorCCCamera;
			if (bgImage != null)
			{
				bgImage.color = colorCCBG;
			}
			break;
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

		Color bgColor;
		// The square and Bubble configs get a white blocker, the word configs their background
		// color, and the rest black.
		switch (AppModel.ActiveConfig)
		{
		case AppModel.GameConfig.ThreeSQ:
		case AppModel.GameConfig.TwoSQ:
		case AppModel.GameConfig.Bubble:
			bgColor = Colors.white();
			break;
		case AppModel.GameConfig.Word:
			bgColor = colorWordBG;
			break;
		case AppModel.GameConfig.WordMatch:
			bgColor = colorWordMatchBG;
			break;
		default:
			bgColor = Colors.black();
			break;
		}

		// The multiplayer launch runs from the blocker's callback.
		TransitionView.ShowBlocker(bgColor, () => {
			MultiplayerModel.Launch();
		});
	}

	public void PlayGame()
	{
		audioModel.StopMusic(false);

		Analytics.track("home Singleplayer");

		// The scene comes from the config; the switch below only picks the transition color, using
		// the CubeArena color for unlisted configs.
		string nextScene = AppModel.GameScene(AppModel.ActiveConfig);

		switch (AppModel.ActiveConfig)
		{
		case AppModel.GameConfig.Bubble:
			TransitionView.LoadScene(true, nextScene, colorBubbleTransition);
			break;
		case AppModel.GameConfig.TwoSQ:
			TransitionView.LoadScene(true, nextScene, color2SQTransition);
			break;
		case AppModel.GameConfig.ThreeSQ:
			TransitionView.LoadScene(true, nextScene, color3SQTransition);
			break;
		case AppModel.GameConfig.Word:
			TransitionView.LoadScene(true, nextScene, colorWordTransition);
			break;
		case AppModel.GameConfig.WordMatch:
			TransitionView.LoadScene(true, nextScene, colorWordMatchTransition);
			break;
		case AppModel.GameConfig.CubeArena:
		default:
			TransitionView.LoadScene(true, nextScene, colorCCTransition);
			break;
		}
	}

	// platform controls

	// actionsheet view interface

	public void actionSheetSelected(int index)
	{
	}

	public void actionSheetCanceled()
	{
		audioModel.Play(audioModel.buttonTap);
		hidePanel();
	}

	public void showPanel()
	{
		audioModel.Play(audioModel.buttonTap);

		// The delegate is set before showing, so actionSheetCanceled reaches this controller.
		actionSheet.del = this;
		actionSheet.show(true, this);
	}

	public void hidePanel()
	{
		actionSheet.hide(true);
	}

	// audio panel

	public void audioPanelShown()
	{
	}
	
	public void audioPanelHidden()
	{
	}

	void Update()
	{
		// on platforms with back button, perform same action as pressing iOS home/close button
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}

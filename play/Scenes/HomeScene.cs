// The home scene: the active game's panel and colours, the play and tournament buttons, the options
// sheet, the audio settings panel, the screen cover and loading overlay, and the Skillz receiver; for
// Basketball and Golf, the lean home with that game's shooter.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
    public static class HomeScene
    {
        public static readonly string SceneName = AppModel.HomeScene;

        public static void Build()
        {
            // The Basketball and Golf builds return after BuildLean, so none of the panels,
            // colours, options sheet or cubes below exist in those builds.
            if (AppModel.ActiveConfig == AppModel.GameConfig.Basketball || AppModel.ActiveConfig == AppModel.GameConfig.Golf)
            {
                BuildLean();
                return;
            }

            // An orthographic camera framing the canvas: world units are screen pixels.
            Kit.Camera(new Vector3(540, 960, -100), true, 960);
            HomeScreenController home = Kit.Add<HomeScreenController>("Home Screen");
            // The same HomeAudioModel goes to the controller here, to the bubble spinner and to
            // the time-of-day controller in Cover.
            HomeAudioModel audio = home.audioModel = Kit.Audio<HomeAudioModel>();
            Services();

            RectTransform canvas = Kit.Canvas();
            home.bgImage = Kit.FullImage("Background", canvas);
            // Every game's panel is built, each with its title at y 600; HomeScreenController gets
            // them all and picks among them.
            home.panel2SQ = Panel("Panel 2SQ", canvas);
            home.panel3SQ = Panel("Panel 3SQ", canvas);
            home.panelArena = Panel("Panel Arena", canvas);
            home.panelCC = Panel("Panel CC", canvas);
            home.panelBubble = Panel("Panel Bubble", canvas);
            home.panelWord = Panel("Panel Word", canvas);
            home.panelWordMatch = Panel("Panel WordMatch", canvas);
            home.panelWordMatch.SetActive(false);   // Start shows it for WordMatch and never hides it
            // The argument sets the cube style: null gives plain cubes with random colours, true
            // gives numbered cubes in the three style, and false gives numbered cubes in the other
            // style.
            Cubes(home.panelCC.transform, null);
            Cubes(home.panel3SQ.transform, true);
            Cubes(home.panel2SQ.transform, false);
            Bubbles(home.panelBubble.transform, audio);

            // PlayPanels writes straight into the controller's soloPanel and multiplayerPanel
            // fields through out parameters.
            PlayPanels(canvas, home.PlayGame, home.PlayMultiplayer, out home.soloPanel, out home.multiplayerPanel);
            home.wordPanel = Panel("Word Play Panel", canvas, 250);
            home.wordPanel.SetActive(false);        // likewise for Word
            // The Word panel repeats the multiplayer panel's layout: Play at its centre and
            // Multiplayer 200 below, under a title at y 250.
            Kit.Button("Play", home.wordPanel.transform, home.PlayGame);
            Kit.Button("Multiplayer", home.wordPanel.transform, home.PlayMultiplayer, new Vector2(0, -200));

            // Colors3 derives three shades from one base colour; for example, blue gives blue for
            // the camera, blue.lighter(2) for the background and blue.darker(2) for the
            // transition.
            Colors3(Colors.blue(), out home.colorCCCamera, out home.colorCCBG, out home.colorCCTransition);
            Colors3(Colors.orange(), out home.color3SQCamera, out home.color3SQBG, out home.color3SQTransition);
            Colors3(Colors.yellowLt(), out home.color2SQCamera, out home.color2SQBG, out home.color2SQTransition);
            Colors3(Colors.purple(), out home.colorBubbleCamera, out home.colorBubbleBG, out home.colorBubbleTransition);
            Colors3(Colors.green(), out home.colorWordCamera, out home.colorWordBG, out home.colorWordTransition);
            Colors3(Colors.red(), out home.colorWordMatchCamera, out home.colorWordMatchBG, out home.colorWordMatchTransition);

            Kit.Button("Options", canvas, home.showPanel, new Vector2(-300, -800));
            // The Audio button is created with no click action; AudioSettings adds its listener
            // once the panel it opens exists.
            Button audioButton = Kit.Button("Audio", canvas, null, new Vector2(300, -800));

            // The options sheet, hidden until shown.
            ActionSheet sheet = home.actionSheet = Kit.Add<ActionSheet>(Kit.Stretch("Options Sheet", canvas).gameObject);
            Kit.Add<CanvasGroup>(sheet.gameObject);
            sheet.dialogTransform = Kit.Image("Options Dialog", sheet.transform, new Vector2(0, -550), new Vector2(1000, 500)).transform;
            sheet.header = Kit.Text("Options Header", sheet.dialogTransform, "Options", new Vector2(0, 150));
            Kit.Button("Close Options", sheet.dialogTransform, home.hidePanel, new Vector2(0, -100));
            // The sheet starts inactive; the Options button's showPanel and the Close button's
            // hidePanel act on it through the controller.
            sheet.gameObject.SetActive(false);

            home.audioPanel = AudioSettings(canvas, audioButton);
            Cover(audio);
        }

        /// <summary>
        /// The lean home of the Basketball and Golf builds: the play panels, the audio panel and that
        /// game's shooter in view of a camera in world units.
        /// </summary>
        static void BuildLean()
        {
            bool golf = AppModel.ActiveConfig == AppModel.GameConfig.Golf;
            // This camera is orthographic with a half-height of 10 around the origin, so it views
            // y from -10 to 10 in world units; the shooters below sit in the lower half of that
            // view.
            Kit.Camera(new Vector3(0, 0, -10), true, 10);
            HomeScreenSimpleController home = Kit.Add<HomeScreenSimpleController>("Home Screen");
            HomeAudioModel audio = home.audioModel = Kit.Audio<HomeAudioModel>();
            home.controlButtons = true;
            // The transition colour is the game's base colour darkened by two steps: green for
            // Golf, orange for Basketball.
            home.colorTransition = (golf ? Colors.green() : Colors.orange()).darker(2);
            Services();

            RectTransform canvas = Kit.Canvas();
            PlayPanels(canvas, home.PlayGame, home.PlayMultiplayer, out home.soloPanel, out home.multiplayerPanel);
            // The Audio button is built inline here and passed to AudioSettings, which binds it to
            // the panel.
            home.audioPanel = AudioSettings(canvas, Kit.Button("Audio", canvas, null, new Vector2(300, -800)));
            Cover(audio);
            if (golf)
                GolfShooter(new Vector3(-4, -6, 0));
            else
                BasketballShooter(new Vector3(-4, -5, 0));
        }

        /// <summary>The device monitor, the time model and the Skillz receiver.</summary>
        static void Services()
        {
            Kit.Add<DeviceMonitor>("Device Monitor");
            Kit.Add<TimeModelUpdater>("Time Model");
            Kit.Add<TetherSkillzDelegateCommon>("Skillz Delegate");
        }

        /// <summary>The solo panel (Play) and the multiplayer panel (Play and Multiplayer).</summary>
        static void PlayPanels(Transform canvas, UnityAction play, UnityAction multiplayer, out GameObject solo, out GameObject tournament)
        {
            // Both panels put their title at y 250, and the Play button in each calls the same
            // play action.
            solo = Panel("Solo Panel", canvas, 250);
            Kit.Button("Play", solo.transform, play);
            tournament = Panel("Multiplayer Panel", canvas, 250);
            Kit.Button("Play", tournament.transform, play);
            Kit.Button("Multiplayer", tournament.transform, multiplayer, new Vector2(0, -200));
        }

        /// <summary>The audio settings panel, shown by audioButton; the controller's Start hides it.</summary>
        static AudioPanel AudioSettings(Transform canvas, Button audioButton)
        {
            AudioPanel panelAudio = Kit.Add<AudioPanel>(Kit.Stretch("Audio Panel", canvas).gameObject);
            // The button is both stored on the panel as its toggle and given panelAudio.show as a
            // listener, so a click opens the panel.
            panelAudio.panelToggleBtn = audioButton;
            audioButton.onClick.AddListener(panelAudio.show);
            Transform window = Kit.Image("Audio Window", panelAudio.transform, Vector2.zero, new Vector2(900, 1100)).transform;
            // The CanvasGroup is on the window, not on the whole panel, so the window's fade acts
            // only on the dialog.
            Kit.Add<CanvasGroup>(window.gameObject);
            panelAudio.panelWindow = window.gameObject;
            Kit.Text("Audio Title", window, "Audio", new Vector2(0, 450));
            panelAudio.audioToggleBtn = Kit.Button("Sound", window, panelAudio.toggleAudio, new Vector2(-200, 300));
            // The on and off images are children of their buttons, so each button shows its own
            // state.
            panelAudio.audioOnImage = Kit.Image("Sound On", panelAudio.audioToggleBtn.transform);
            panelAudio.audioOffImage = Kit.Image("Sound Off", panelAudio.audioToggleBtn.transform);
            panelAudio.musicToggleBtn = Kit.Button("Music", window, panelAudio.toggleMusic, new Vector2(200, 300));
            panelAudio.musicOnImage = Kit.Image("Music On", panelAudio.musicToggleBtn.transform);
            panelAudio.musicOffImage = Kit.Image("Music Off", panelAudio.musicToggleBtn.transform);
            // VolumeSlider routes each slider's changes to the panel's setter and hands back the
            // track and fill images through out parameters into the panel's fields.
            panelAudio.audioSlider = VolumeSlider("Sound Volume", window, new Vector2(0, 150), panelAudio.setVolumeAudio, out panelAudio.audioSliderBG, out panelAudio.audioSliderFill);
            panelAudio.musicSlider = VolumeSlider("Music Volume", window, new Vector2(0, 0), panelAudio.setVolumeMusic, out panelAudio.musicSliderBG, out panelAudio.musicSliderFill);
            // The haptic button is kept only as a local; the panel holds its on and off images and
            // its label.
            Button haptic = Kit.Button("Haptic", window, panelAudio.toggleHaptic, new Vector2(0, -200));
            panelAudio.hapticOn = Kit.Image("Haptic On", haptic.transform).gameObject;
            panelAudio.hapticOff = Kit.Image("Haptic Off", haptic.transform).gameObject;
            panelAudio.hapticLabel = Kit.Text("Haptic Label", window, "", new Vector2(0, -300));
            Kit.Button("Close Audio", window, panelAudio.hide, new Vector2(0, -450));
            return panelAudio;
        }

        /// <summary>
        /// The screen cover and the loading overlay on a canvas above the home canvas, and the
        /// ambience following the sky, whose day passes in a minute.
        /// </summary>
        static void Cover(HomeAudioModel audio)
        {
            RectTransform cover = Kit.Canvas("Transition Canvas");
            // Sorting order 10 draws this canvas above canvases with a lower order, such as the
            // home canvas at the default of 0, so the cover and loading overlay hide the home
            // screen.
            cover.GetComponent<Canvas>().sortingOrder = 10;
            Kit.Transition(cover);
            LoadingScreenView loading = Kit.Add<LoadingScreenView>(Kit.Stretch("Loading", cover).gameObject);
            loading.canvasGroup = Kit.Add<CanvasGroup>(loading.gameObject);
            loading.label = Kit.Text("Loading Label", loading.transform, "Loading");
            loading.icon = Kit.Image("Loading Icon", loading.transform, new Vector2(0, -150));

            HomeTimeOfDayController timeOfDay = Kit.Add<HomeTimeOfDayController>("Time Of Day");
            timeOfDay.audioModel = audio;
            timeOfDay.skyModel = Kit.Add<GradientSky>("Sky");
            timeOfDay.skyModel.dayLength = 60;
            // Taken as fractions of the 60-second day, these times fall at 6, 36, 42 and 60
            // seconds.
            timeOfDay.timeDayActive = 0.1f;
            timeOfDay.timeNightReady = 0.6f;
            timeOfDay.timeNightActive = 0.7f;
            timeOfDay.timeDayReady = 1f;   // the night ends as the sky wraps to morning
        }

        /// <summary>Basketball's home: a row of balls, one shot every few seconds.</summary>
        static void BasketballShooter(Vector3 position)
        {
            BasketballHomeShooter hoops = Kit.Add<BasketballHomeShooter>("Basketball Shooter", null, position);
            // The shooter uses its own transform as its shot line.
            hoops.shotLine = hoops.transform;
            hoops.ballPrefab = Ball("Basketball");
            hoops.moneyballPrefab = Ball("Moneyball");
            // The two-argument Vector3 constructor sets z to 0, so shots fall between (2, 8, 0)
            // and (4, 12, 0), with spin between -180 and 180.
            hoops.shotMin = new Vector3(2, 8);
            hoops.shotMax = new Vector3(4, 12);
            hoops.shotSpin = new Vector2(-180, 180);
        }

        /// <summary>Golf's home: decoy balls shot from a tee, back to the pool when they fall into the kill zone.</summary>
        static void GolfShooter(Vector3 position)
        {
            GolfHomeShooter golf = Kit.Add<GolfHomeShooter>("Golf Shooter", null, position);
            golf.ballParent = golf.transform;
            golf.ballTee = Kit.Obj("Tee", golf.transform).transform;
            // Each pair is a range: a delay of 1 to 2, power of 250 to 350, angle of 50 to 70 and
            // torque of -10 to 10.
            golf.shotDelay = new Vector2(1, 2);
            golf.shotPower = new Vector2(250, 350);
            golf.shotAngle = new Vector2(50, 70);
            golf.shotTorque = new Vector2(-10, 10);
            GameObject golfBall = Ball("Golf Ball");
            // Ball gives only a sprite and a Rigidbody2D, so the golf decoy adds its own
            // 0.2-radius circle collider.
            golfBall.AddComponent<CircleCollider2D>().radius = 0.2f;
            GolfBallDecoy decoy = Kit.Add<GolfBallDecoy>(golfBall);
            // The decoy's sprite is the SpriteRenderer that Ball added, and its sprite list has
            // the single Kit.Sprite.
            decoy.ballSprite = golfBall.GetComponent<SpriteRenderer>();
            decoy.ballSprites = new[] { Kit.Sprite };
            golf.ballPrefabList = new[] { golfBall };
            // The kill zone is a 200-wide, 10-tall trigger on a GolfHomeTrigger object placed
            // under the shooter at (0, -20, 0).
            BoxCollider2D killZone = Kit.Add<GolfHomeTrigger>("Kill Zone", golf.transform, new Vector3(0, -20, 0)).gameObject.AddComponent<BoxCollider2D>();
            killZone.size = new Vector2(200, 10);
            killZone.isTrigger = true;
        }

        /// <summary>A full-screen panel whose title names it.</summary>
        static GameObject Panel(string name, Transform canvas, float titleY = 600)
        {
            RectTransform panel = Kit.Stretch(name, canvas);
            // The panel's own name is used as its title text.
            Kit.Text("Title", panel, name, new Vector2(0, titleY));
            return panel.gameObject;
        }

        static void Colors3(Color c, out Color camera, out Color background, out Color transition)
        {
            camera = c;
            background = c.lighter(2);
            transition = c.darker(2);
        }

        /// <summary>Drifting cubes; numbered ones (three style or the other) when threeStyle is set.</summary>
        static void Cubes(Transform panel, bool? threeStyle)
        {
            HomeCubeAnimator cubes = Kit.Add<HomeCubeAnimator>(Kit.Stretch("Cubes", panel).gameObject);
            cubes.cubeChannel = cubes.transform;
            // Random colours are used only for the plain cubes; numbered cubes get their look from
            // HomeCubeNumbers.
            cubes.setRandomColors = threeStyle == null;
            GameObject cube = UiPrefab("Cube", new Vector2(120, 120));
            Kit.Add<HomeCubeMover>(cube);
            if (threeStyle != null)
            {
                Text face = Kit.Text("Face", cube.transform);
                HomeCubeNumbers numbers = Kit.Add<HomeCubeNumbers>(cube);
                numbers.useThreeStyle = threeStyle.Value;
                // HomeCubeNumbers draws on the Image that UiPrefab put on the cube and on the Face
                // text created just above.
                numbers.background = cube.GetComponent<Image>();
                numbers.faceLabel = face;
            }
            cubes.cubePrefabList = new[] { cube };
        }

        static void Bubbles(Transform panel, HomeAudioModel audio)
        {
            HomeBubbleAnimator bubbles = Kit.Add<HomeBubbleAnimator>(Kit.Stretch("Bubbles", panel).gameObject);
            // The bubble animator's cubeChannel is its own transform, as with the cubes.
            bubbles.cubeChannel = bubbles.transform;
            GameObject bubble = UiPrefab("Bubble", new Vector2(120, 120));
            Kit.Add<HomeCubeMover>(bubble);
            GameObject trail = Kit.Obj("Trail", bubble.transform);
            // The trail is on a child object, so HomeBubble reaches it through colorTrail.
            Kit.Add<HomeBubble>(bubble).colorTrail = trail.AddComponent<TrailRenderer>();
            bubbles.cubePrefabList = new[] { bubble };

            HomeBubbleSpinner spinner = Kit.Add<HomeBubbleSpinner>(Kit.Stretch("Spinner", panel).gameObject);
            spinner.audioModel = audio;
            // Both spinner images are centred 250 above the panel's centre: a 400-unit square
            // behind and a 300-unit one in front.
            spinner.imageBG = Kit.Image("Spinner Cube", spinner.transform, new Vector2(0, 250), new Vector2(400, 400)).transform;
            spinner.imageFG = Kit.Image("Spinner Bubble", spinner.transform, new Vector2(0, 250), new Vector2(300, 300)).transform;
        }

        static GameObject UiPrefab(string name, Vector2 size)
        {
            GameObject go = Kit.Prefab(name);
            go.AddComponent<RectTransform>().sizeDelta = size;
            // Each UI prefab is a RectTransform of the given size carrying an Image with the
            // shared Kit.Sprite.
            Kit.Add<Image>(go).sprite = Kit.Sprite;
            return go;
        }

        static GameObject Ball(string name)
        {
            GameObject ball = Kit.Prefab(name);
            ball.AddComponent<SpriteRenderer>().sprite = Kit.Sprite;
            ball.AddComponent<Rigidbody2D>();
            return ball;
        }

        /// <summary>A volume slider over its track and fill images, its changes going to onChanged.</summary>
        static Slider VolumeSlider(string name, Transform parent, Vector2 pos, UnityAction<float> onChanged, out Image track, out Image fill)
        {
            Slider slider = Kit.Slider(name, parent, pos);
            track = Kit.FullImage("Track", slider.transform);
            fill = Kit.FullImage("Fill", slider.transform);
            // onChanged receives the slider's new value each time it changes.
            slider.onValueChanged.AddListener(onChanged);
            return slider;
        }
    }
}

// The block puzzle's scene: a 500-wide play column (HUD, 10x10 grid, tray of three spawn panels), the
// panel a held shape moves in, then the dialogs, the score summary, the help pages, the loading cover
// and the transition cover. Screen points (pixels, origin bottom left) of the layout: grid cell
// (col, row) at (315 + 50 col, 875 + 50 row), row 0 at the bottom; tray panels at (370, 550),
// (540, 550), (710, 550); HUD buttons Pause (370, 1700), End (540, 1700), Sound (710, 1700).
// A tray shape rests at half size, centred on its panel, its top-left cube at
// panel + (-12.5 (width-1), 12.5 (height-1)); a drag moves it 1.2x the finger across, 1.5x up, and
// lifts it 150, so a drag from the panel centre C to C + ((S.x - P.x) / 1.2, (S.y - P.y - 150) / 1.5)
// drops the top-left cube P on the cell at S.
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class CubeCubeScene
    {
        /// <summary>
        /// The name comes from AppModel for the CubeCube config.
        /// </summary>
        public static readonly string SceneName = AppModel.GameScene(AppModel.GameConfig.CubeCube);

        public static void Build()
        {
            Kit.Camera(new Vector3(0f, 0f, -10f));
            CubeCubeAudioModel audioModel = Kit.Audio<CubeCubeAudioModel>();
            FTUEAudioModel helpAudio = Kit.Audio<FTUEAudioModel>();
            RectTransform canvas = Kit.Canvas();

            // The play column; its width sets the cube size (95% over 10 cubes: 47.5, plus 2.5
            // spacing gives GameGrid3D's 50 between slots).
            RectTransform game = Kit.Rect("CubeCube", canvas, Vector2.zero, new Vector2(500f, 1920f));

            // Centred on the screen, the column puts the HUD at y 800; a HUD child at (-170, -60)
            // lands at 540 - 170 = 370 and 960 + 800 - 60 = 1700, the Pause point listed above.
            GameTimerView timerView = Kit.Widget<GameTimerView>("HUD", game, new Vector2(0f, 800f), new Vector2(500f, 200f));
            Kit.Add<CanvasGroup>(timerView.gameObject);
            // Time, timeouts and score run across the HUD at x -170, 0 and 170, all at y 40.
            timerView.timer = Kit.Text("Time", timerView.transform, "", new Vector2(-170f, 40f));
            timerView.stageBG = Kit.Image("Timeouts BG", timerView.transform, new Vector2(0f, 40f), new Vector2(100f, 80f));
            timerView.stageLabel = Kit.Text("Timeouts", timerView.transform, "", new Vector2(0f, 40f));
            timerView.score = Kit.Text("Score", timerView.transform, "", new Vector2(170f, 40f));
            timerView.scoreAddPrefab = Kit.TextPrefab("Score Add");
            timerView.bonusAddPrefab = Kit.Prefab("Bonus Add");
            timerView.bonusAddPrefab.AddComponent<RectTransform>();
            // The bonus-add prefab's icon and value are not raycast targets.
            Kit.Image("Icon", timerView.bonusAddPrefab.transform).raycastTarget = false;
            Kit.Text("Value", timerView.bonusAddPrefab.transform).raycastTarget = false;
            // Each sprite list holds only the placeholder sprite.
            timerView.comboSprites = new[] { Kit.Sprite };
            timerView.streakSprites = new[] { Kit.Sprite };
            timerView.timesUpPrefab = Banner("Times Up", "Time's Up");
            timerView.outOfMovesPrefab = Banner("Out of Moves", "Out of Moves");
            // Effects are parented to the play column itself.
            timerView.fxParent = game;

            // At y 140 the 500-tall grid spans screen y 850 to 1350 and x 290 to 790, so the first
            // cell's centre is 850 + 25 = 875 up and 290 + 25 = 315 across, as listed above.
            GameGrid3D grid = Kit.Widget<GameGrid3D>("Grid", game, new Vector2(0f, 140f), new Vector2(500f, 500f));
            // The board's layout group only takes the cube size the controller computes.
            GridLayoutGroup gridLayout = Kit.Add<GridLayoutGroup>(Kit.FullImage("Board", grid.transform).gameObject);
            // GameGrid3D lays the slots out from -250 by 50; the slots' parent moves them half a
            // cell so the board is centred.
            RectTransform slots = Kit.Rect("Slots", grid.transform, new Vector2(25f, 25f), new Vector2(500f, 500f));
            // 100 slots, one per cell of the 10 x 10 board.
            grid.slots = new GameObject[100];
            for (int i = 0; i < grid.slots.Length; i++)
                grid.slots[i] = Kit.Rect("Slot " + i, slots, Vector2.zero, new Vector2(50f, 50f)).gameObject;

            // The spawner wakes before the controller, which reads ShapeSpawnerView.instance in Awake.
            ShapeSpawnerView spawner = Kit.Widget<ShapeSpawnerView>("Tray", game, new Vector2(0f, -410f), new Vector2(500f, 300f));
            Kit.Add<CanvasGroup>(spawner.gameObject);
            spawner.spawnPanels = new Transform[3];
            for (int i = 0; i < 3; i++)
                spawner.spawnPanels[i] = Kit.Rect("Panel " + (i + 1), spawner.transform, new Vector2(170f * (i - 1), 0f), new Vector2(160f, 160f));
            // Pooled objects are kept under the tray itself.
            spawner.poolParent = spawner.transform;
            GameObject cube = Kit.Prefab("Cube");
            cube.AddComponent<RectTransform>();
            Kit.Add<Image>(cube).sprite = Kit.Sprite;
            // A single cube prefab, used as a one-element array.
            spawner.imageCellPrefab = new[] { cube };
            GameObject shape = Kit.Prefab("Shape");
            shape.AddComponent<RectTransform>();
            // The pickup helper fills the shape's rect; the shape also carries a CanvasGroup.
            Image pickupHelper = Kit.FullImage("Pickup Helper", shape.transform);
            Kit.Add<CanvasGroup>(shape);
            Kit.Add<DraggableShape>(shape).pickupHelper = pickupHelper;
            spawner.gameShapePrefab = shape;

            // A held shape moves over the whole screen, above the grid.
            RectTransform inPlay = Kit.Stretch("In Play", canvas);

            PauseAlertDialog pauseDialog = Dialog("Pause Dialog", canvas);
            PauseAlertDialog endDialog = Dialog("End Dialog", canvas);
            // Only the end dialog gets this question, 130 above its window's centre.
            Kit.Text("Question", endDialog.dialogTransform, "End this game?", new Vector2(0f, 130f));
            AudioPanel audioPanel = Kit.Add<AudioPanel>(Kit.FullImage("Audio Panel", canvas).gameObject);
            audioPanel.panelWindow = Kit.Image("Window", audioPanel.transform, Vector2.zero, new Vector2(800f, 700f)).gameObject;
            Transform window = audioPanel.panelWindow.transform;
            // Toggles sit at x -200 and sliders at x 150, sound on the row at y 150 and music on
            // the row at y 0; both on and off images are children of their toggle button.
            audioPanel.audioToggleBtn = Kit.Button("Sound On Off", window, audioPanel.toggleAudio, new Vector2(-200f, 150f));
            audioPanel.audioOnImage = Kit.Image("Sound On", audioPanel.audioToggleBtn.transform, Vector2.zero, new Vector2(60f, 60f));
            audioPanel.audioOffImage = Kit.Image("Sound Off", audioPanel.audioToggleBtn.transform, Vector2.zero, new Vector2(60f, 60f));
            audioPanel.audioSlider = Kit.Slider("Sound Volume", window, new Vector2(150f, 150f));
            audioPanel.audioSliderBG = Kit.FullImage("Track", audioPanel.audioSlider.transform);
            audioPanel.audioSliderFill = Kit.FullImage("Fill", audioPanel.audioSlider.transform);
            audioPanel.musicToggleBtn = Kit.Button("Music On Off", window, audioPanel.toggleMusic, new Vector2(-200f, 0f));
            audioPanel.musicOnImage = Kit.Image("Music On", audioPanel.musicToggleBtn.transform, Vector2.zero, new Vector2(60f, 60f));
            audioPanel.musicOffImage = Kit.Image("Music Off", audioPanel.musicToggleBtn.transform, Vector2.zero, new Vector2(60f, 60f));
            audioPanel.musicSlider = Kit.Slider("Music Volume", window, new Vector2(150f, 0f));
            audioPanel.musicSliderBG = Kit.FullImage("Track", audioPanel.musicSlider.transform);
            audioPanel.musicSliderFill = Kit.FullImage("Fill", audioPanel.musicSlider.transform);
            // Close sits below both rows, at y -220 in the window.
            Kit.Button("Close", window, audioPanel.hide, new Vector2(0f, -220f));

            // A full-screen image with an 900 x 1100 sheet holding the scores, then hidden until
            // needed.
            ScoreSummaryView summary = Kit.Add<ScoreSummaryView>(Kit.FullImage("Score Summary", canvas).gameObject);
            Transform sheet = Kit.Image("Window", summary.transform, Vector2.zero, new Vector2(900f, 1100f)).transform;
            summary.windowTitle = Kit.Text("Title", sheet, "", new Vector2(0f, 450f));
            summary.finalValue = Kit.Text("Final Score", sheet, "", new Vector2(0f, 300f));
            summary.dayScoreValue = Kit.Text("Best Today", sheet, "", new Vector2(0f, 180f));
            summary.dayScoreNew = Kit.Text("Best Today New", sheet, "New!", new Vector2(300f, 180f));
            summary.highScoreValue = Kit.Text("Best Ever", sheet, "", new Vector2(0f, 60f));
            summary.highScoreNew = Kit.Text("Best Ever New", sheet, "New!", new Vector2(300f, 60f));
            summary.submitBtn = Kit.Button("Submit", sheet, summary.saveGame, new Vector2(0f, -300f));
            summary.restartBtn = Kit.Button("Restart", sheet, summary.newGame, new Vector2(-200f, -300f));
            summary.quitBtn = Kit.Button("Quit", sheet, summary.exitGame, new Vector2(200f, -300f));
            summary.gameObject.SetActive(false);

            InstructionsView help = Kit.Add<InstructionsView>(Kit.FullImage("Help", canvas).gameObject);
            Kit.Add<CanvasGroup>(help.gameObject);
            help.audioModel = helpAudio;
            // The HUD and the tray are the objects the help view is given to hide.
            help.hideObjs = new[] { timerView.gameObject, spawner.gameObject };
            help.scrollView = Kit.Widget<PagedScrollView>("Pages", help.transform, new Vector2(0f, 100f), new Vector2(900f, 1200f));
            help.scrollView.content = Kit.Rect("Content", help.scrollView.transform, Vector2.zero, new Vector2(900f, 1200f));
            // Each row of the table holds one page: a title and its body text.
            string[,] texts = {
                { "Place the shapes", "Drag a shape from the tray onto an empty spot of the grid." },
                { "Clear lines", "Fill a row or a column to clear it. Clear several at once for a combo." },
                { "Beat the clock", "Clear lines on drops in a row for a streak. No room left ends the round." },
            };
            help.pages = new InstructionPage[texts.GetLength(0)];
            for (int i = 0; i < help.pages.Length; i++)
            {
                // Page i sits at x 900 i inside the content, so pages lie side by side a full page
                // width apart.
                help.pages[i] = Kit.Add<InstructionPage>(Kit.Image("Page " + (i + 1), help.scrollView.content, new Vector2(900f * i, 0f), new Vector2(900f, 1200f)).gameObject);
                help.pages[i].revealItems = new[] {
                    Kit.Text("Page Title", help.pages[i].transform, texts[i, 0], new Vector2(0f, 400f)).gameObject,
                    Kit.Text("Page Text", help.pages[i].transform, texts[i, 1]).gameObject,
                };
            }
            // maxPages follows the table, three pages here.
            help.scrollView.maxPages = help.pages.Length;
            help.scrollView.pageControl = Kit.Widget<PageControl>("Page Dots", help.transform, new Vector2(0f, -560f), new Vector2(300f, 40f));
            // The page-dot prefab gets a RectTransform and an Image with the placeholder sprite.
            help.scrollView.pageControl.pagePrefab = Kit.Prefab("Page Dot");
            help.scrollView.pageControl.pagePrefab.AddComponent<RectTransform>();
            Kit.Add<Image>(help.scrollView.pageControl.pagePrefab).sprite = Kit.Sprite;
            help.scrollView.pageControl.activePageColor = Color.white;
            help.scrollView.pageControl.inactivePageColor = Colors.gray();
            // Next advances the scroll view; Play hides the help.
            Kit.Button("Next", help.transform, () => help.scrollView.nextPage(), new Vector2(-200f, -750f));
            Kit.Button("Play", help.transform, help.hideInstructions, new Vector2(200f, -750f));

            LoadingScreenView loading = Kit.Add<LoadingScreenView>(Kit.Stretch("Loading", canvas).gameObject);
            // The loading cover keeps its CanvasGroup in canvasGroup.
            loading.canvasGroup = Kit.Add<CanvasGroup>(loading.gameObject);

            // The last object added straight to the canvas; the controller and buttons below go on
            // objects already in place, so nothing follows it in the canvas's sibling order.
            Kit.Transition(canvas);

            // The controller goes on the play column only after every view it is given exists.
            CubeCubeGameController controller = Kit.Add<CubeCubeGameController>(game.gameObject);
            controller.timerView = timerView;
            controller.audioModel = audioModel;
            controller.audioPanel = audioPanel;
            controller.gameGrid = grid;
            controller.gridLayout = gridLayout;
            controller.inPlayPanel = inPlay;
            controller.pauseGameDialog = pauseDialog;
            controller.endGameDialog = endDialog;
            controller.scoreSummaryView = summary;
            controller.helpView = help;

            // The HUD buttons are children of the HUD, the object listed in help.hideObjs.
            Kit.Button("Pause", timerView.transform, controller.requestPauseGame, new Vector2(-170f, -60f), new Vector2(150f, 80f));
            Kit.Button("End", timerView.transform, controller.requestEndGame, new Vector2(0f, -60f), new Vector2(150f, 80f));
            Kit.Button("Sound", timerView.transform, audioPanel.show, new Vector2(170f, -60f), new Vector2(150f, 80f));
            Kit.Button("Resume", pauseDialog.dialogTransform, controller.requestUnpauseGame, new Vector2(0f, -200f));
            // End Game sits left and Cancel right in the end dialog's window.
            Kit.Button("End Game", endDialog.dialogTransform, () => controller.confirmEndGame(2), new Vector2(-200f, -200f));
            Kit.Button("Cancel", endDialog.dialogTransform, controller.cancelEndGame, new Vector2(200f, -200f));
        }

        // A caption that slides across and hides itself (the times-up and out-of-moves banners).
        static GameObject Banner(string name, string text)
        {
            GameObject prefab = Kit.TextPrefab(name, text);
            SlideAcross slide = Kit.Add<SlideAcross>(prefab);
            // The banner's slide is set to play on start, with animDelay set to 1.
            slide.playOnStart = true;
            slide.animDelay = 1f;
            return prefab;
        }

        // A pause-style dialog: a shade over the screen, hidden until shown, with a window holding the
        // title and the two bodies.
        static PauseAlertDialog Dialog(string name, Transform canvas)
        {
            // The dialog root is a full-screen image over the screen, with a CanvasGroup.
            PauseAlertDialog dialog = Kit.Add<PauseAlertDialog>(Kit.FullImage(name, canvas).gameObject);
            Kit.Add<CanvasGroup>(dialog.gameObject);
            dialog.dialogTransform = Kit.Image("Window", dialog.transform, Vector2.zero, new Vector2(800f, 600f)).transform;
            dialog.title = Kit.Text("Title", dialog.dialogTransform, "", new Vector2(0f, 200f));
            // Both bodies share the spot 50 above the window's centre.
            dialog.bodyPaused = Kit.Text("Timeouts Left", dialog.dialogTransform, "", new Vector2(0f, 50f));
            dialog.bodyNoPause = Kit.Text("Clock Running", dialog.dialogTransform, "The clock keeps running.", new Vector2(0f, 50f));
            // The dialog is switched off once its parts are built.
            dialog.gameObject.SetActive(false);
            return dialog;
        }
    }
}

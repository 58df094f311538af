// The Golf scene: the camera and course (terrain pieces, ball pool, effects, scenery), the club,
// the HUD, the tip, the dialogs and the summary, wired to GolfGameController.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class GolfScene
    {
        public static readonly string SceneName = AppModel.GameScene(AppModel.GameConfig.Golf);

        public static void Build()
        {
            // The game camera carries GolfCamera and is later shared with the controller, the
            // cloud spawner, the timer and the club.
            Camera camera = Kit.Camera(new Vector3(0, 10, -100));
            Kit.Add<GolfCamera>(camera.gameObject);
            // The second camera is an orthographic UI camera with the same framing as the home
            // canvas: centred on (540, 960) with a half-height of 960, it views y from 0 to 1920.
            Camera uiCamera = Kit.Camera(new Vector3(540, 960, -100), true, 960);
            // Camera.main only finds cameras tagged MainCamera, so clearing this tag keeps the UI
            // camera from being taken for the game camera.
            uiCamera.gameObject.tag = "Untagged";
            // The chained assignment creates the theme, stores it on the ColorController and also
            // keeps it in the local, so the two colour lines below edit the same instance.
            ColorTheme theme = Kit.Add<ColorController>(Kit.Obj("Colors")).theme = Kit.Add<ColorTheme>(Kit.Obj("Theme"));
            theme.textPrimary = Colors.white();                  // the timer's texts; clear by default
            theme.backgroundGradient1 = Colors.green().darker(2);   // the cover on the way home
            Kit.Add<GradientSky>("Sky");
            BackgroundLayerSelector layers = Kit.Add<BackgroundLayerSelector>("Background");
            // The background selector has one active set holding a single Hills object.
            layers.activeSets = new[] { new BackgroundLayerSelector.GameObjectSet { items = new[] { Kit.Obj("Hills", layers.transform) } } };
            Kit.Add<CloudSpawner>("Clouds").gameCamera = camera;
            GolfTerrainSpawner terrain = Kit.Add<GolfTerrainSpawner>("Terrain");
            terrain.terrainPrefab = TerrainPrefab();
            // off the course behind the first tee: a ball landing or rolling there falls into the kill zone
            BoxCollider2D kill = Kit.Add<BoxCollider2D>("Kill Zone", null, new Vector3(-100, -20, 0));
            kill.size = new Vector2(100, 60);
            kill.isTrigger = true;
            Kit.Add<GolfTriggerKill>(kill.gameObject);
            GolfBallSpawner balls = Kit.Add<GolfBallSpawner>("Balls");
            balls.golfBallPrefab = BallPrefab();
            GolfFX fx = Kit.Add<GolfFX>("FX");
            fx.holePrefab = Kit.Prefab("Hole FX");
            Kit.Text("Hole Number", fx.holePrefab.transform);
            GolfAudioModel audio = Kit.Audio<GolfAudioModel>();

            GolfGameController controller = Kit.Add<GolfGameController>("Game");
            controller.audioModel = audio;
            controller.gameCamera = camera;
            controller.terrainSpawner = terrain;
            // A ball is instantiated from the prefab at build time and parented with
            // worldPositionStays false, so its local position is taken relative to Balls. The
            // controller reads GolfBall from it, which BallPrefab added.
            GameObject placeholder = Object.Instantiate(balls.golfBallPrefab);
            placeholder.transform.SetParent(balls.transform, false);
            controller.golfBall = placeholder.GetComponent<GolfBall>();

            RectTransform canvas = Kit.Canvas();
            RectTransform hud = Kit.Stretch("HUD", canvas);
            // The timer widget sits 860 above the HUD's centre; its clock and score texts are 300
            // to each side of it.
            GolfTimerView timer = Kit.Widget<GolfTimerView>("Timer View", hud, new Vector2(0, 860), new Vector2(1000, 120));
            timer.timer = Kit.Text("Clock", timer.transform, "", new Vector2(-300, 0));
            timer.score = Kit.Text("Score", timer.transform, "", new Vector2(300, 0));
            timer.scoreAddPrefab = Kit.TextPrefab("Score Add");
            timer.bonusAddPrefab = Kit.TextPrefab("Bonus Add");
            Kit.Image("Icon", timer.bonusAddPrefab.transform);
            timer.timesUpPrefab = Kit.TextPrefab("Times Up", "Time's Up!");
            timer.fxParent = Kit.Stretch("Banners", canvas);
            // Combo and streak sprites point to one shared one-element array, so a change to
            // either array is seen by both.
            timer.comboSprites = timer.streakSprites = new[] { Kit.Sprite };
            timer.camera3D = camera;
            timer.cameraUI = uiCamera;
            // The same timer view fills both of the controller's timer fields.
            controller.golfTimerView = timer;
            controller.timerView = timer;

            GolfShotMeter meter = Kit.Widget<GolfShotMeter>("Shot Meter", hud, new Vector2(0, 740), new Vector2(600, 100));
            meter.strokeValueAll = Kit.Text("Strokes", meter.transform, "", new Vector2(-100, 0));
            meter.strokeValueStage = Kit.Text("Hole Strokes", meter.transform, "", new Vector2(100, 0));
            meter.ballMovingIcon = Kit.Image("Ball Moving", meter.transform, new Vector2(250, 0));
            // The moving-ball group is the icon's own GameObject, so toggling the group shows or
            // hides only that icon.
            meter.ballMovingGroup = meter.ballMovingIcon.gameObject;
            controller.shotMeter = meter;
            Kit.Button("Pause", hud, () => controller.requestPauseGame(), new Vector2(-400, 740), new Vector2(200, 100));
            Kit.Button("End", hud, controller.requestEndGame, new Vector2(400, 740), new Vector2(200, 100));

            GolfClub club = Kit.Add<GolfClub>("Club");
            club.mainCam = camera;
            club.aimCursor = Kit.Add<SpriteRenderer>("Aim Cursor", club.transform);
            club.aimArrow = Kit.Add<SpriteRenderer>("Aim Arrow", club.transform);
            club.aimLine1 = Kit.Add<LineRenderer>("Aim Line", club.transform);
            club.aimLine1.positionCount = 2;
            club.aimCursorCanvas = Kit.Stretch("Aim Readout", hud).gameObject;
            // The status block is 400 by 400 in the middle of the aim readout; the power label and
            // value sit at y 150 and 80, and the angle label and value sit at y -80 and -150.
            club.statusTextParent = Kit.Rect("Aim Status", club.aimCursorCanvas.transform, Vector2.zero, new Vector2(400, 400));
            club.aimPowerLabel = Kit.Text("Power Label", club.statusTextParent, "Power", new Vector2(0, 150));
            club.aimPowerValue = Kit.Text("Power", club.statusTextParent, "", new Vector2(0, 80));
            club.aimAngleLabel = Kit.Text("Angle Label", club.statusTextParent, "Angle", new Vector2(0, -80));
            club.aimAngleValue = Kit.Text("Angle", club.statusTextParent, "", new Vector2(0, -150));
            controller.golfClub = club;

            GolfPregameTipView tip = Kit.Widget<GolfPregameTipView>("Tip", canvas, new Vector2(0, -400), new Vector2(600, 600));
            // All four tip texts share one spot, 250 above the tip's centre, so they sit on top of
            // one another.
            tip.dragText = Kit.Text("Drag Tip", tip.transform, "Drag to aim", new Vector2(0, 250));
            tip.shootText = Kit.Text("Shoot Tip", tip.transform, "Release to shoot", new Vector2(0, 250));
            tip.dragCancelText = Kit.Text("Drag Cancel Tip", tip.transform, "Drag back", new Vector2(0, 250));
            tip.cancelText = Kit.Text("Cancel Tip", tip.transform, "Release here to cancel", new Vector2(0, 250));
            // Both pointer sprites are children of the Hand rect, so moving pointerMover carries
            // both.
            tip.pointerMover = Kit.Rect("Hand", tip.transform, Vector2.zero, new Vector2(100, 100));
            tip.pointer = Kit.Add<SpriteRenderer>("Pointer", tip.pointerMover);
            tip.pointerPressed = Kit.Add<SpriteRenderer>("Pointer Pressed", tip.pointerMover);
            tip.aimCursor = Kit.Add<SpriteRenderer>("Tip Cursor", tip.transform);
            tip.aimArrow = Kit.Add<SpriteRenderer>("Tip Arrow", tip.transform);
            tip.aimLine = Kit.Add<LineRenderer>("Tip Line", tip.transform);
            tip.aimLine.positionCount = 2;
            controller.pregameView = tip;

            GolfDifficultyView difficulty = Kit.Widget<GolfDifficultyView>("Difficulty", canvas, new Vector2(0, 400), new Vector2(800, 300));
            difficulty.introPanel = Kit.Image("Intro", difficulty.transform, Vector2.zero, new Vector2(800, 300)).gameObject;
            difficulty.tierIcon = Kit.Image("Tier Icon", difficulty.introPanel.transform, new Vector2(-300, 0));
            difficulty.tierImage = Kit.Image("Tier Image", difficulty.introPanel.transform, new Vector2(300, 0));
            difficulty.rankValue = Kit.Text("Rank", difficulty.introPanel.transform, "", new Vector2(0, 50));
            difficulty.rankNumber = Kit.Text("Rank Number", difficulty.introPanel.transform, "", new Vector2(0, -50));
            // Enumerable.Range(1, 10) yields 1 to 10, so there are ten tiers whose rank numbers
            // are the strings "1" to "10".
            difficulty.tiers = Enumerable.Range(1, 10).Select(i => new GolfDifficultyView.DifficultyTier { tierRankNumber = i.ToString() }).ToArray();
            controller.difficultyView = difficulty;

            controller.audioPanel = Kit.AudioPanel(canvas);

            GolfPauseAlertDialog endDialog = Kit.Dialog<GolfPauseAlertDialog>("End Dialog", canvas, "End the round?");
            // The skip option is kept as a GameObject, so the dialog can show or hide that button
            // on its own.
            endDialog.skipOption = Kit.Button("Skip Hole", endDialog.dialogTransform, controller.confirmSkipHole, new Vector2(0, 150)).gameObject;
            Kit.Button("Keep Playing", endDialog.dialogTransform, controller.cancelEndGame, new Vector2(0, 0));
            // Ending the round calls confirmEndGame with 2 through a lambda, because a click
            // action takes no argument.
            Kit.Button("End Round", endDialog.dialogTransform, () => controller.confirmEndGame(2), new Vector2(0, -150));
            controller.endGameDialog = endDialog;
            PauseAlertDialog pauseDialog = Kit.Dialog<PauseAlertDialog>("Pause Dialog", canvas, "Game Paused");
            Kit.Button("Resume", pauseDialog.dialogTransform, controller.requestUnpauseGame, new Vector2(0, 0));
            controller.pauseGameDialog = pauseDialog;

            controller.scoreSummaryView = Kit.Summary(canvas, "Holes");

            Kit.Transition(canvas);
        }

        /// <summary>
        /// One hole's piece: the ground outline (the spawner shapes it), the hole with its flag and
        /// distance, the cup with its tee and hole trigger, and the first tee.
        /// </summary>
        static GameObject TerrainPrefab()
        {
            // The piece gets a PolygonCollider2D for its ground, and the hole, hole tee and first
            // tee are placed as its children.
            GameObject piece = Kit.Prefab("Terrain Piece");
            Kit.Add<PolygonCollider2D>(piece);
            GolfHole hole = Kit.Add<GolfHole>("Hole", piece.transform);
            hole.flag = Kit.Obj("Flag", hole.transform, new Vector3(0, 3, 0)).transform;
            hole.distanceLabel = Kit.Text("Distance", hole.transform, "", new Vector2(0, 8));
            GolfHoleTee holeTee = Kit.Add<GolfHoleTee>("Hole Tee", piece.transform);
            // The peg is a 0.3 by 1 box 1.7 below the hole tee, and the ball spawns 0.8 above it.
            holeTee.tee = Kit.Add<BoxCollider2D>("Peg", holeTee.transform, new Vector3(0, -1.7f, 0)).transform;
            holeTee.tee.GetComponent<BoxCollider2D>().size = new Vector2(0.3f, 1f);
            holeTee.ballSpawnTransform = Kit.Obj("Ball Spawn", holeTee.transform, new Vector3(0, 0.8f, 0)).transform;
            // The cup trigger is 1.5 by 0.8 and centred 0.8 below the hole tee, so it spans y from
            // -1.2 to -0.4 in the hole tee's space; GolfTriggerHole on it reacts to the ball
            // entering.
            BoxCollider2D cup = Kit.Add<BoxCollider2D>("Cup", holeTee.transform, new Vector3(0, -0.8f, 0));
            cup.size = new Vector2(1.5f, 0.8f);
            cup.isTrigger = true;
            Kit.Add<GolfTriggerHole>(cup.gameObject);
            // The first tee is placed 40 to the left of the piece's origin.
            Kit.Add<GolfTee>("Tee", piece.transform, new Vector3(-40, 0.6f, 0));
            return piece;
        }

        static GameObject BallPrefab()
        {
            GameObject ball = Kit.Prefab("Golf Ball");
            Kit.Add<Rigidbody2D>(ball);
            // The bounciness of 0.3 is set on a new PhysicsMaterial2D made for this prefab; it is
            // assigned through sharedMaterial, so every instance of the prefab uses that one
            // material.
            Kit.Add<CircleCollider2D>(ball).sharedMaterial = new PhysicsMaterial2D { bounciness = 0.3f };
            Kit.Add<GolfBall>(ball).ballSprite = Kit.Add<SpriteRenderer>(ball);
            return ball;
        }
    }
}

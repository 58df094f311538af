// The Gunswinger scene: the game camera following the hero, the terrain and hero spawners with their
// prefabs, sky and clouds, the HUD, the audio panel, the pause and end dialogs, the summary and the
// transition cover, wired to GunswingerGameController.
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// Builds the Gunswinger scene's objects when the scene loads; Scenes.RegisterAll finds Build
    /// through SceneName. The order matters: the camera comes first because the clouds, terrain and
    /// controller all hold it, and the terrain and hero spawners are added before the controller.
    /// The HUD, audio panel, dialogs, summary and transition cover hang off one overlay canvas, and
    /// their buttons call the controller's methods. TerrainPrefab and HeroPrefab build GameObjects
    /// kept out of the scene, which the spawners copy in.
    /// </summary>
    public static class GunswingerScene
    {
        /// <summary>
        /// Scenes.RegisterAll looks this field up by reflection, so it must stay public and static,
        /// next to a public static parameterless Build.
        /// </summary>
        public static readonly string SceneName = "Gunswinger";

        public static void Build()
        {
            // The camera is perspective (the default), so at z -60 it looks toward the origin from
            // behind the play plane.
            Camera camera = Kit.Camera(new Vector3(0, 0, -60));
            Kit.Add<HeroCamera>(camera.gameObject);
            Kit.Add<TimeModelUpdater>("Time Model");
            Kit.Add<GradientSky>("Sky");
            CloudSpawner clouds = Kit.Add<CloudSpawner>("Clouds");
            clouds.gameCamera = camera;

            // the spawners wake before the controller, which uses their pools in its Awake
            GunswingerTerrainSpawner terrain = Kit.Add<GunswingerTerrainSpawner>("Terrain");
            terrain.gameCamera = camera;
            // spawnSize is read after Kit.Add has given the spawner's fields their defaults, so
            // the prefab's scale follows the spawner's own value.
            terrain.grassPrefab = TerrainPrefab(terrain.spawnSize);
            HeroSpawner heroes = Kit.Add<HeroSpawner>("Heroes");
            heroes.heroPrefab = HeroPrefab();
            // Kit.Audio gives each null AudioSource field a silent source, and each empty
            // AudioSource array three.
            GunswingerAudioModel audio = Kit.Audio<GunswingerAudioModel>();

            GunswingerGameController controller = Kit.Add<GunswingerGameController>("Game");
            controller.audioModel = audio;
            controller.gameCamera = camera;
            controller.terrainSpawner = terrain;
            controller.timeScalePaused = 1f;
            controller.transitionColor = Color.black;

            RectTransform canvas = Kit.Canvas();
            RectTransform hud = Kit.Stretch("HUD", canvas);
            GameTimerView timer = Kit.Widget<GameTimerView>("Timer View", hud, new Vector2(0, 860), new Vector2(1000, 120));
            timer.timer = Kit.Text("Clock", timer.transform, "", new Vector2(-300, 0));
            timer.score = Kit.Text("Score", timer.transform, "", new Vector2(300, 0));
            timer.scoreAddPrefab = Kit.TextPrefab("Score Add");
            controller.timerView = timer;
            Kit.Button("Pause", hud, () => controller.requestPauseGame(), new Vector2(-400, 740), new Vector2(200, 100));
            Kit.Button("End", hud, controller.requestEndGame, new Vector2(400, 740), new Vector2(200, 100));

            controller.audioPanel = Kit.AudioPanel(canvas, hud);

            // Kit.Dialog returns the dialog inactive and gives the PauseAlertDialog its title
            // label.
            PauseAlertDialog endDialog = Kit.Dialog<PauseAlertDialog>("End Dialog", canvas, "End the game?");
            Kit.Button("Keep Playing", endDialog.dialogTransform, controller.cancelEndGame, new Vector2(0, 0));
            Kit.Button("End Game", endDialog.dialogTransform, () => controller.confirmEndGame(2), new Vector2(0, -150));
            controller.endGameDialog = endDialog;
            PauseAlertDialog pauseDialog = Kit.Dialog<PauseAlertDialog>("Pause Dialog", canvas, "Game Paused");
            Kit.Button("Resume", pauseDialog.dialogTransform, controller.requestUnpauseGame, new Vector2(0, 0));
            controller.pauseGameDialog = pauseDialog;

            // "Stage" becomes the name of the object that shows the stage count.
            controller.scoreSummaryView = Kit.Summary(canvas, "Stage");

            // The cover is added last, so it is the canvas's last child and draws over the HUD and
            // the dialogs.
            Kit.Transition(canvas);
        }

        /// <summary>
        /// One piece of ground, a unit mesh scaled to the spawn size (the spawner shapes its mesh and
        /// collider path), with the hero's spawn point.
        /// </summary>
        static GameObject TerrainPrefab(float size)
        {
            GameObject piece = Kit.Prefab("Grass");
            piece.transform.localScale = new Vector3(size, size, 1);
            Kit.Obj("Hero Spawn Point", piece.transform);
            // GetChild(0) is the spawn point made on the line above, because the piece has no
            // other child yet. Adding a child earlier would change this index.
            Kit.Add<HeroSpawnPoint>(piece.transform.GetChild(0).gameObject);
            Kit.Add<MeshFilter>(piece);
            Kit.Add<MeshRenderer>(piece);
            // Kit.Add returns the GunswingerTerrain, so its polyCollider is pointed at the piece's
            // new PolygonCollider2D.
            Kit.Add<GunswingerTerrain>(piece).polyCollider = Kit.Add<PolygonCollider2D>(piece);
            return piece;
        }

        static GameObject HeroPrefab()
        {
            GameObject hero = Kit.Prefab("Hero");
            Hero h = Kit.Add<Hero>(hero);
            h.mRB = Kit.Add<Rigidbody2D>(hero);
            h.capsuleCollider = Kit.Add<CapsuleCollider2D>(hero);
            h.capsuleCollider.size = new Vector2(2, 4);
            h.moverAir = Kit.Add<HeroMoverAir>(hero);
            h.moverGround = Kit.Add<HeroMoverGround>(hero);
            h.moverSwing = Kit.Add<HeroMoverSwing>(hero);
            return hero;
        }
    }
}

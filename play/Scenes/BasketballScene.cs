// The Basketball game scene: the court camera with its walls and kill zone, the obstacle layout and its
// two catalogs of hoops, the ball, the controller, and the HUD with the hopper, tips, dialogs and summary.
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class BasketballScene
    {
        /// <summary>
        /// The scene name comes from AppModel for the Basketball config rather than being spelled
        /// out here.
        /// </summary>
        public static readonly string SceneName = AppModel.GameScene(AppModel.GameConfig.Basketball);

        public static void Build()
        {
            Kit.Add<TimeModelUpdater>("TimeModel");

            // The view frames 22.5 x 40 units at z = 0 (48 pixels a unit); the walls keep to its edges.
            Camera camera = Kit.Camera(new Vector3(0f, 5f, -35f));
            // The basketball camera component goes on the same object as the Camera that Kit
            // created.
            BasketballCamera gameCamera = Kit.Add<BasketballCamera>(camera.gameObject);
            // Numbers for the existing note: the camera is at y 5, so a 40-tall view runs from -15
            // to 25, and the top wall and the kill zone sit on those edges; a 22.5-wide view
            // reaches x ±11.25, and the side walls at ±12 with half-thickness 0.75 put their inner
            // faces on exactly that.
            Kit.Add<CameraColliderAligner>(camera.gameObject).boundaries = new[] {
                Wall("Wall Left", new Vector3(-12f, 5f), new Vector2(1.5f, 80f), false),
                Wall("Wall Right", new Vector3(12f, 5f), new Vector2(1.5f, 80f), false),
                Wall("Wall Top", new Vector3(0f, 25f), new Vector2(40f, 1.5f), false),
                Wall("Kill Zone", new Vector3(0f, -15f), new Vector2(40f, 1.5f), true),
            };

            ObstacleLayoutModel layout = Kit.Add<ObstacleLayoutModel>("Obstacles");
            // The stripe and both backgrounds are children of the Obstacles object.
            layout.separatorSprite = Kit.Add<SpriteRenderer>("Stripe", layout.transform);
            layout.activeBackgrounds = new[] { Kit.Add<SpriteRenderer>("Background 1", layout.transform), Kit.Add<SpriteRenderer>("Background 2", layout.transform) };
            // Three stripe colours and two background colours.
            layout.stripeColors = new[] { Colors.orangeLt(), Colors.yellowLt(1f), Colors.white() };
            layout.backgroundColors = new[] { Colors.grayVeryLight(1f), Colors.white() };
            // One net prefab, shared by all six hoops of both catalogs.
            GameObject net = Net();
            // The two catalogs have the same three columns and differ only in bonus type: Rings
            // carry Multiplier bonuses, Stars carry Constant ones.
            layout.allCatalogs = new[] {
                Catalog("Rings", layout.transform, BonusTrigger.BonusType.Multiplier, net),
                Catalog("Stars", layout.transform, BonusTrigger.BonusType.Constant, net),
            };

            Kit.Add<BasketballFX>("FX");
            BasketballAudioModel audio = Kit.Audio<BasketballAudioModel>();

            RectTransform canvas = Kit.Canvas();
            ScoreboardBasketball scoreboard = Kit.Add<ScoreboardBasketball>(Kit.Stretch("Scoreboard", canvas).gameObject);
            scoreboard.audioModel = Kit.Sounds(Kit.Add<TimerAudioModel>("Timer Audio", scoreboard.transform));
            // Score and clock sit at the top of the canvas, 300 left and right of centre, at the
            // same height as the Pause and End buttons.
            scoreboard.scoreValue = Kit.Text("Score", scoreboard.transform, "0", new Vector2(-300, 880));
            scoreboard.gameClock = Kit.Text("Clock", scoreboard.transform, "", new Vector2(300, 880));
            scoreboard.fxParent = Kit.Stretch("Banners", scoreboard.transform);
            // Four badges, index 0 for the first quarter.
            scoreboard.quarterTimerPrefabs = new[] { Badge("1st Quarter"), Badge("2nd Quarter"), Badge("3rd Quarter"), Badge("4th Quarter") };
            scoreboard.timesUpPrefab = Banner("Times Up", "TIME'S UP!");
            scoreboard.outOfMovesPrefab = Banner("Out Of Balls", "OUT OF BALLS!");
            scoreboard.stageViewPrefab = Popup("Stage");
            scoreboard.stageScorePrefab = Popup("Stage Score");
            scoreboard.spriteEffectPrefab = Popup("Shot");
            scoreboard.scoreDeltaPrefab = Popup("Score Delta");
            // The chained assignment gives all four shot sprites the same placeholder sprite.
            scoreboard.swishSprite = scoreboard.bankSprite = scoreboard.moneyballSprite = scoreboard.stuckSprite = Kit.Sprite;

            BasketballHopper hopper = Kit.Add<BasketballHopper>(Kit.Rect("Hopper", canvas, new Vector2(0, -860), new Vector2(600, 120)).gameObject);
            hopper.ballSpriteNormal = hopper.ballSpriteMoney = Kit.Sprite;
            // Four ball slots, 120 apart: i = 0 gives x -240 and i = 3 gives 120; the More Balls
            // image at 240 takes the fifth position.
            hopper.ballParents = new Image[4];
            for (int i = 0; i < hopper.ballParents.Length; i++)
                hopper.ballParents[i] = Kit.Image("Ball Slot " + (i + 1), hopper.transform, new Vector2(-240 + 120 * i, 0));
            hopper.moreBallsImage = Kit.Image("More Balls", hopper.transform, new Vector2(240, 0));
            // The count text is a child of the More Balls image.
            hopper.moreBallsText = Kit.Text("More Balls Count", hopper.moreBallsImage.transform);

            BasketballGameController controller = Kit.Add<BasketballGameController>("Game");
            controller.scoreboard = scoreboard;
            controller.gameCamera = gameCamera;
            controller.layoutModel = layout;
            controller.audioModel = audio;
            controller.hopper = hopper;
            // The ball prefab is built here and kept only by the controller.
            controller.ballPrefab = Ball();
            Kit.Button("Pause", canvas, controller.requestPauseGame, new Vector2(-420, 880), new Vector2(160, 100));
            Kit.Button("End", canvas, controller.requestEndGame, new Vector2(420, 880), new Vector2(160, 100));
            controller.pregameTips = Tips(canvas);
            controller.pauseGameDialog = Dialog("Pause Dialog", canvas, "Game Paused");
            // Each dialog's buttons are parented to its panel, so they show and hide with the
            // dialog.
            Kit.Button("Resume", controller.pauseGameDialog.dialogTransform, controller.requestUnpauseGame, new Vector2(0, -100));
            controller.endGameDialog = Dialog("End Dialog", canvas, "End Game?");
            Kit.Button("Keep Playing", controller.endGameDialog.dialogTransform, controller.cancelEndGame, new Vector2(0, -100));
            Kit.Button("Give Up Ball", controller.endGameDialog.dialogTransform, controller.abandonBall, new Vector2(0, -250));
            // The lambda converts the Manual reason to the int that confirmEndGame takes.
            Kit.Button("End Game", controller.endGameDialog.dialogTransform, () => controller.confirmEndGame((int)GameSession.EndGameReason.Manual), new Vector2(0, -400));
            controller.scoreSummaryView = Summary(canvas);

            // Added last on the canvas, so whatever Kit.Transition creates there comes after every
            // other canvas child in sibling order.
            Kit.Transition(canvas);
        }

        /// <summary>
        /// A wall on the Boundary layer. The collider types have no Boundary: the walls take the Net
        /// type, whose default branch reports ballHitBoundary; the kill zone is a Kill trigger.
        /// </summary>
        static Transform Wall(string name, Vector3 position, Vector2 size, bool kill)
        {
            // A null parent makes each wall a root object placed at the given world position.
            BoxCollider2D box = Kit.Add<BoxCollider2D>(name, null, position);
            box.size = size;
            // Only the kill zone is a trigger; the three walls stay solid and bounce at 0.6.
            box.isTrigger = kill;
            box.sharedMaterial = new PhysicsMaterial2D { bounciness = 0.6f };
            box.gameObject.layer = (int)LayerModel.Presets.Boundary;
            // The component's type follows the kill flag.
            Kit.Add<BasketballCollider>(box.gameObject).type = kill ? BasketballCollider.Type.Kill : BasketballCollider.Type.Net;
            return box.transform;
        }

        /// <summary>
        /// One catalog: a hoop for each column, all carrying the same kind of bonus. A side hoop's
        /// backboard stands on its outer side, the middle hoop's on its right.
        /// </summary>
        static ObstacleCatalog Catalog(string name, Transform parent, BonusTrigger.BonusType bonus, GameObject net)
        {
            ObstacleCatalog catalog = Kit.Add<ObstacleCatalog>(name, parent);
            // Sides -1, 0 and 1 stand for the left, middle and right columns; each hoop gets the
            // catalog name and its column as its own name.
            catalog.obstacles = new ObstacleParent[] { Hoop(name + " Left", -1, bonus, net), Hoop(name + " Mid", 0, bonus, net), Hoop(name + " Right", 1, bonus, net) };
            return catalog;
        }

        /// <summary>
        /// A hoop: a rim trigger between the two rim ends over a net trigger half a ball lower, so that a
        /// ball falling through is in both at once, a backboard, and a bonus 4.5 units over the rim that
        /// only a steep lob passes through.
        /// </summary>
        static ObstacleParent Hoop(string name, int side, BonusTrigger.BonusType bonus, GameObject net)
        {
            GameObject root = Kit.Prefab(name);
            Transform basket = Kit.Obj("Basket", root.transform).transform;
            // The ball has radius 0.5, so its diameter of 1 can span the rim trigger at y 0 and
            // the net trigger at y -0.5 at the same moment.
            Trigger("Rim Trigger", basket, new Vector3(0f, 0f), new Vector2(1.6f, 0.1f)).isNet = false;
            Trigger("Net Trigger", basket, new Vector3(0f, -0.5f), new Vector2(1f, 0.1f)).isNet = true;
            // x takes only the values -1 and 1, one rim end on each side.
            for (int x = -1; x <= 1; x += 2)
            {
                // Ends at ±1.1 with radius 0.15 leave a gap from -0.95 to 0.95, 1.9 wide, for a
                // ball of diameter 1; the 1.6-wide rim trigger fits inside that gap.
                CircleCollider2D rim = Kit.Add<CircleCollider2D>(x < 0 ? "Rim Left" : "Rim Right", basket, new Vector3(1.1f * x, 0f));
                rim.radius = 0.15f;
                Solid(rim, BasketballCollider.Type.Rim, 0.5f);
            }
            // Side -1 puts the board at x -1.4 and side 1 at 1.4, both outward; the middle hoop
            // also uses 1.4, its right. Its inner face at 1.3 leaves 0.05 past the rim end's outer
            // edge at 1.25, and its 3-unit height, centred 1 up, spans -0.5 to 2.5.
            BoxCollider2D board = Kit.Add<BoxCollider2D>("Backboard", basket, new Vector3(side == 0 ? 1.4f : 1.4f * side, 1f));
            board.size = new Vector2(0.2f, 3f);
            Solid(board, BasketballCollider.Type.Backboard, 0.6f);
            // The basket component sits on the Basket object, and its net prefab is the shared
            // one.
            Kit.Add<BasketballBasket>(basket.gameObject).netPrefab = net;

            // The bonus ring is a child of the hoop root, not of the basket, 4.5 units above the
            // root.
            CircleCollider2D ring = Kit.Add<CircleCollider2D>("Bonus", root.transform, new Vector3(0f, 4.5f));
            ring.radius = 0.5f;
            ring.isTrigger = true;
            SpriteRenderer item = Kit.Add<SpriteRenderer>("Bonus Item", ring.transform);
            item.sprite = Kit.Sprite;
            BonusTrigger trigger = Kit.Add<BonusTrigger>(ring.gameObject);
            trigger.bonusType = bonus;
            trigger.bonusTier = 1;
            // The sprite child is the item the trigger is given as collectItem.
            trigger.collectItem = item.gameObject;

            ObstacleParentBasketball obstacle = Kit.Add<ObstacleParentBasketball>(root);
            obstacle.basket = basket;
            obstacle.spawnName = name;
            // The difficulty range is 0 to 1000 for every hoop.
            obstacle.difficultyMinMax = new Vector2(0, 1000);
            // Exactly one of the three spawn flags is true, matching the hoop's column.
            obstacle.canSpawnLeft = side < 0;
            obstacle.canSpawnMid = side == 0;
            obstacle.canSpawnRight = side > 0;
            return obstacle;
        }

        static BasketballBasketTrigger Trigger(string name, Transform parent, Vector3 position, Vector2 size)
        {
            BoxCollider2D box = Kit.Add<BoxCollider2D>(name, parent, position);
            box.size = size;
            box.isTrigger = true;
            return Kit.Add<BasketballBasketTrigger>(box.gameObject);
        }

        static void Solid(Collider2D collider, BasketballCollider.Type type, float bounciness)
        {
            // Every solid gets its own material; rims bounce at 0.5 and backboards at 0.6, and
            // both go on the Obstacle layer, where the walls use Boundary.
            collider.sharedMaterial = new PhysicsMaterial2D { bounciness = bounciness };
            collider.gameObject.layer = (int)LayerModel.Presets.Obstacle;
            Kit.Add<BasketballCollider>(collider.gameObject).type = type;
        }

        /// <summary>A net of 12 bones in 4 rows of 3; its inner bounds catch a scored ball.</summary>
        static GameObject Net()
        {
            GameObject net = Kit.Prefab("Net");
            Transform[] bones = new Transform[12];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Kit.Obj("Bone " + i, net.transform, new Vector3((i % 3 - 1) * (0.9f - 0.1f * (i / 3)), -0.5f * (i / 3))).transform;
            Collider2D[] inner = new Collider2D[3];
            for (int i = 0; i < inner.Length; i++)
            {
                // Bound 0 is the 2-wide floor at y -2.2; bounds 1 and 2 are 2-tall side walls at x
                // -1 and 1, centred at y -1.
                BoxCollider2D box = Kit.Add<BoxCollider2D>("Net Bound " + i, net.transform, i == 0 ? new Vector3(0f, -2.2f) : new Vector3(i == 1 ? -1f : 1f, -1f));
                box.size = i == 0 ? new Vector2(2f, 0.6f) : new Vector2(0.1f, 2f);
                inner[i] = box;
            }
            // The mesh components are added before the net script.
            Kit.Add<MeshRenderer>(net);
            Kit.Add<MeshFilter>(net);
            BasketballNet script = Kit.Add<BasketballNet>(net);
            script.bones = bones;
            script.innerBounds = inner;
            return net;
        }

        /// <summary>The ball: a circle body with its sprite, trails, fire effect and ten aim dots.</summary>
        static GameObject Ball()
        {
            GameObject ball = Kit.Prefab("Basketball");
            Kit.Add<Rigidbody2D>(ball).gravityScale = 4f;   // a mid-length drag (27.5 units/s) lobs it about 10 up
            // Radius 0.5, the size the rim gap and net trigger spacing above are measured against.
            Kit.Add<CircleCollider2D>(ball).radius = 0.5f;
            SpriteRenderer sprite = Kit.Add<SpriteRenderer>("Sprite", ball.transform);
            TrailRenderer trail = Kit.Add<TrailRenderer>("Trail", ball.transform);
            TrailRenderer trailMoney = Kit.Add<TrailRenderer>("Trail Money", ball.transform);
            GameObject fire = Kit.Add<ParticleSystem>("Fire", ball.transform).gameObject;
            GameObject aim = Kit.Obj("Aim", ball.transform);
            SpriteRenderer[] dots = new SpriteRenderer[10];
            // A transform array kept parallel to the sprite array, index for index.
            Transform[] dotTransforms = new Transform[dots.Length];
            for (int i = 0; i < dots.Length; i++)
            {
                dots[i] = Kit.Add<SpriteRenderer>("Aim Dot " + i, aim.transform);
                dotTransforms[i] = dots[i].transform;
            }
            Transform cursorStart = Kit.Add<SpriteRenderer>("Aim Start", ball.transform).transform;
            Transform cursorEnd = Kit.Add<SpriteRenderer>("Aim End", ball.transform).transform;

            Basketball script = Kit.Add<Basketball>(ball);
            script.sprite = sprite;
            // Normal and money sprites are the same placeholder.
            script.spriteNormal = script.spriteMoney = Kit.Sprite;
            script.trailDefault = trail;
            script.trailMoney = trailMoney;
            script.fireParent = fire;
            script.aimSpriteParent = aim;
            script.aimSprites = dots;
            script.aimTransforms = dotTransforms;
            script.aimCursorStart = cursorStart;
            script.aimCursorEnd = cursorEnd;
            script.aimColorStart = script.aimColorEnd = Colors.white();
            // Normal bounciness of 0.6 matches the walls and backboards; 0.1 is the material for a
            // ball in the net.
            script.materialNormal = new PhysicsMaterial2D { bounciness = 0.6f };
            script.materialInNet = new PhysicsMaterial2D { bounciness = 0.1f };
            return ball;
        }

        /// <summary>A quarter badge: spawnQuarterTimer slides it in under the clock and fades it out.</summary>
        static GameObject Badge(string text)
        {
            // The text serves as both the prefab's name and its label.
            return Kit.TextPrefab(text, text);
        }

        /// <summary>An end banner: its letters slide in and out, then it deactivates itself.</summary>
        static GameObject Banner(string name, string text)
        {
            GameObject banner = Kit.Prefab(name);
            // Adding a RectTransform replaces the plain Transform, so the prefab lays out as UI.
            banner.AddComponent<RectTransform>();
            Text label = Kit.Text(name + " Text", banner.transform, text);
            // With raycastTarget off, graphic raycasts ignore the label.
            label.raycastTarget = false;
            Kit.Add<AnimSequenceLetters>(banner).elems = new[] { label };
            return banner;
        }

        /// <summary>A floating pop-up with a text and a sprite.</summary>
        static GameObject Popup(string name)
        {
            GameObject popup = Kit.Prefab(name);
            popup.AddComponent<RectTransform>();
            Text label = Kit.Text(name + " Text", popup.transform);
            Image icon = Kit.Image(name + " Icon", popup.transform);
            // Neither the text nor the icon of a pop-up is a raycast target.
            label.raycastTarget = icon.raycastTarget = false;
            ScoreAnim3D anim = Kit.Add<ScoreAnim3D>(popup);
            anim.label = label;
            anim.icon = icon;
            return popup;
        }

        static BasketballPregameView Tips(Transform canvas)
        {
            BasketballPregameView tips = Kit.Add<BasketballPregameView>(Kit.Stretch("Tips", canvas).gameObject);
            // The three tip texts share the same spot, 300 above centre.
            tips.tapText = Kit.Text("Tap Tip", tips.transform, "Touch anywhere", new Vector2(0, 300));
            tips.dragText = Kit.Text("Drag Tip", tips.transform, "Drag back to aim", new Vector2(0, 300));
            tips.releaseText = Kit.Text("Release Tip", tips.transform, "Let go to shoot", new Vector2(0, 300));
            // Four pointer positions: one at -100, one at -400, and two at y -350, 150 to each
            // side.
            tips.pointerPos1 = Kit.Rect("Pointer Pos 1", tips.transform, new Vector2(0, -100), Vector2.zero);
            tips.pointerPos2 = Kit.Rect("Pointer Pos 2", tips.transform, new Vector2(0, -400), Vector2.zero);
            tips.pointerPos3 = Kit.Rect("Pointer Pos 3", tips.transform, new Vector2(-150, -350), Vector2.zero);
            tips.pointerPos4 = Kit.Rect("Pointer Pos 4", tips.transform, new Vector2(150, -350), Vector2.zero);
            tips.aimDotParent = Kit.Rect("Aim Dots", tips.transform, new Vector2(0, -100), Vector2.zero);
            tips.aimDots = new Image[4];
            for (int i = 0; i < tips.aimDots.Length; i++)
                tips.aimDots[i] = Kit.Image("Aim Dot " + i, tips.aimDotParent, Vector2.zero, new Vector2(20, 20));
            tips.pointerMover = Kit.Rect("Pointer Mover", tips.transform, Vector2.zero, Vector2.zero);
            // The spinner sits inside the mover, and both pointer images sit inside the spinner.
            tips.pointerSpinner = Kit.Rect("Pointer Spinner", tips.pointerMover, Vector2.zero, Vector2.zero);
            tips.pointer = Kit.Image("Pointer", tips.pointerSpinner);
            tips.pointerPressed = Kit.Image("Pointer Pressed", tips.pointerSpinner).gameObject;
            return tips;
        }

        /// <summary>A dialog, hidden until the controller shows it; its buttons go on its panel.</summary>
        static PauseAlertDialog Dialog(string name, Transform canvas, string title)
        {
            RectTransform root = Kit.Stretch(name, canvas);
            Kit.Add<CanvasGroup>(root.gameObject);
            PauseAlertDialog dialog = Kit.Add<PauseAlertDialog>(root.gameObject);
            // The panel is 800 x 1000; Build places the dialog buttons on it at y -100, -250 and
            // -400, all within its half-height of 500.
            dialog.dialogTransform = Kit.Image(name + " Panel", root, Vector2.zero, new Vector2(800, 1000)).transform;
            dialog.title = Kit.Text(name + " Title", dialog.dialogTransform, title, new Vector2(0, 300));
            // The root is switched off only after its children are built.
            root.gameObject.SetActive(false);
            return dialog;
        }

        static BasketballScoreSummaryView Summary(Transform canvas)
        {
            RectTransform root = Kit.Stretch("Score Summary", canvas);
            BasketballScoreSummaryView view = Kit.Add<BasketballScoreSummaryView>(root.gameObject);
            view.audioModel = Kit.Sounds(Kit.Add<SummaryAudioModel>("Summary Audio", root));
            view.background = Kit.FullImage("Summary Background", root).gameObject;
            view.popupWindow = Kit.Rect("Summary Window", root, Vector2.zero, new Vector2(900, 1500)).gameObject;
            Transform window = view.popupWindow.transform;
            view.windowTitle = Kit.Text("Summary Title", window, "", new Vector2(0, 650));
            view.finalSeparator = Kit.Image("Separator", window, new Vector2(0, -250), new Vector2(800, 4));

            // The 800 x 400 stats group at y 350 holds eight rows, from 175 down to -175.
            Transform stats = Group("Stats", window, new Vector2(0, 350)).transform;
            view.statsWindow = stats.gameObject;
            // Each Stat call fills a row-parent field through out and returns the value text.
            view.statTextShot = Stat("Shots", stats, 0, out view.statParentShot);
            view.statTextShotMB = Stat("Money Shots", stats, 1, out view.statParentShotMB);
            view.statTextShotHit = Stat("Baskets", stats, 2, out view.statParentShotHit);
            view.statTextShotHitMB = Stat("Money Baskets", stats, 3, out view.statParentShotHitMB);
            view.statTextPct = Stat("Shot %", stats, 4, out view.statParentPct);
            view.statTextPctMB = Stat("Money Shot %", stats, 5, out view.statParentPctMB);
            view.statTextPts = Stat("Points", stats, 6, out view.statParentPts);
            view.statTextPtsMB = Stat("Money Points", stats, 7, out view.statParentPtsMB);

            Transform scores = Group("Scores", window, new Vector2(0, -150)).transform;
            view.scoreWindow = scores.gameObject;
            // Five ball images, 120 apart, from x -240 to 240.
            view.remainBallImages = new Image[5];
            for (int i = 0; i < view.remainBallImages.Length; i++)
                view.remainBallImages[i] = Kit.Image("Remaining Ball " + (i + 1), scores, new Vector2(-240 + 120 * i, 80), new Vector2(80, 80));
            view.ballLabel = Kit.Text("Ball Bonus Label", scores, "Ball Bonus", new Vector2(-200, 0));
            view.ballValue = Kit.Text("Ball Bonus", scores, "", new Vector2(200, 0));
            view.finalLabel = Kit.Text("Final Score Label", scores, "Final Score", new Vector2(-200, -150));
            view.finalValue = Kit.Text("Final Score", scores, "", new Vector2(200, -150));
            view.dayScoreLabel = Kit.Text("Today Best Label", scores, "Today's Best", new Vector2(-200, -250));
            view.dayScoreValue = Kit.Text("Today Best", scores, "", new Vector2(200, -250));
            view.dayScoreNew = Kit.Text("Today Best New", scores, "New!", new Vector2(400, -250));
            view.highScoreLabel = Kit.Text("High Score Label", scores, "High Score", new Vector2(-200, -350));
            view.highScoreValue = Kit.Text("High Score", scores, "", new Vector2(200, -350));
            view.highScoreNew = Kit.Text("High Score New", scores, "New!", new Vector2(400, -350));

            // The three summary buttons sit at y -600: Save in the centre, New Game left and Exit
            // right.
            view.submitBtn = Kit.Button("Save", window, view.saveGame, new Vector2(0, -600));
            view.restartBtn = Kit.Button("New Game", window, view.newGame, new Vector2(-200, -600));
            view.quitBtn = Kit.Button("Exit", window, view.exitGame, new Vector2(200, -600));
            // The summary stays hidden until it is shown.
            root.gameObject.SetActive(false);
            return view;
        }

        static GameObject Group(string name, Transform parent, Vector2 position)
        {
            // Every group is 800 x 400 and carries its own CanvasGroup.
            GameObject group = Kit.Rect(name, parent, position, new Vector2(800, 400)).gameObject;
            Kit.Add<CanvasGroup>(group);
            return group;
        }

        /// <summary>A stats row: its label and value under a fading group; returns the value text.</summary>
        static Text Stat(string label, Transform stats, int row, out GameObject parent)
        {
            // Row y = 175 - 50 row: row 0 at 175, row 4 at -25, row 7 at -175.
            parent = Group(label + " Row", stats, new Vector2(0, 175 - 50 * row));
            Kit.Text(label + " Label", parent.transform, label, new Vector2(-200, 0));
            return Kit.Text(label, parent.transform, "", new Vector2(200, 0));
        }
    }
}

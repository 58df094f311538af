// The Football scene: a passing game on a 100-yard field, with the QB, the ball, receivers running
// routes from the route table, zone defenders, the field's lines, the chase camera and the HUD.
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class FootballScene
    {
        public static readonly string SceneName = "Football";

        public static void Build()
        {
            Kit.Add<TimeModelUpdater>("Time Model");
            // The camera sits 30 up and 30 back and is pitched 45 degrees down, so its view axis
            // meets the ground at the origin: going 30 forward along z while dropping 30 in y
            // lands on (0, 0, 0).
            Camera camera = Kit.Camera(new Vector3(0f, 30f, -30f));
            camera.transform.eulerAngles = new Vector3(45f, 0f, 0f);
            // The FootballCamera goes on the same object as the camera and is passed to the
            // controller below as throwCam.
            FootballCamera throwCam = Kit.Add<FootballCamera>(camera.gameObject);

            FootballField field = Kit.Add<FootballField>("Field");
            field.width = 26.75f;
            // Both marker lines are flat sprites under the field with alpha 0.2, so the turf shows
            // through them.
            field.lineOfScrimmage = Flat("Line Of Scrimmage", field.transform, new Color(0.2f, 0.4f, 1f, 0.2f));
            field.lineToGain = Flat("Line To Gain", field.transform, new Color(1f, 0.9f, 0f, 0.2f));
            LayoutHelper layout = Kit.Add<LayoutHelper>(field.gameObject);
            // LayoutHelper gets plain arrays of white flat sprites from Flats: 21 major lines and
            // four hash columns of 80 marks each, named with an index suffix.
            layout.majorLines = Flats("Yard Line", field.transform, 21);
            layout.hashMarksL = Flats("Hash L", field.transform, 80);
            layout.hashMarksML = Flats("Hash ML", field.transform, 80);
            layout.hashMarksMR = Flats("Hash MR", field.transform, 80);
            layout.hashMarksR = Flats("Hash R", field.transform, 80);

            // in RouteID order; turn > 0 breaks inside, > 90 back toward the line
            FootballRoute routes = Kit.Add<FootballRoute>("Routes");
            // Each entry comes from Route below, which packs the two depths into one Vector2; for
            // example, Curl gets depth (10, 12), turn 160 and a start width of 15. Only GO and
            // Corner have finishGo set.
            routes.allRoutes = new[] {
                Route("GO", 5f, 10f, 0f, true, 18f), Route("Flat", 1f, 2f, -90f, false, 6f),
                Route("Slant", 2f, 4f, 45f, false, 15f), Route("QuickOut", 4f, 6f, -90f, false, 12f),
                Route("Curl", 10f, 12f, 160f, false, 15f), Route("Comeback", 14f, 16f, -160f, false, 18f),
                Route("Out", 10f, 12f, -90f, false, 15f), Route("Dig", 10f, 12f, 90f, false, 15f),
                Route("Post", 10f, 12f, 30f, false, 15f), Route("Corner", 10f, 12f, -30f, true, 15f),
            };

            Transform team = Kit.Obj("Players").transform;
            FootballQB qb = Kit.Add<FootballQB>("QB", team);
            // The aim line is given 10 points, and the aim tip and both cursors are white flat
            // sprites parented to the QB, so they move with it.
            qb.aimLine = Kit.Add<LineRenderer>("Aim Line", qb.transform);
            qb.aimLine.positionCount = 10;
            qb.aimLineTip = Flat("Aim Tip", qb.transform, Color.white).transform;
            qb.aimCursorStart = Flat("Aim Start", qb.transform, Color.white).transform;
            qb.aimCursorEnd = Flat("Aim End", qb.transform, Color.white).transform;

            Football ball = Kit.Add<Football>("Ball", team);
            // The ball's body is kinematic, so gravity and collisions never move it; its scripts
            // set its position, and the 0.3 sphere collider still registers contacts.
            Kit.Add<Rigidbody>(ball.gameObject).isKinematic = true;
            Kit.Add<SphereCollider>(ball.gameObject).radius = 0.3f;
            ball.trail = Kit.Add<TrailRenderer>(ball.gameObject);
            ball.particleParent = Kit.Obj("Particles", ball.transform);
            ball.throwSpeedMinMax = new Vector2(10f, 25f);   // units per second

            // Every receiver is made by Player, which puts it on the ThrowPlayers layer with a
            // kinematic body and a capsule collider.
            FootballReceiver[] receivers = new FootballReceiver[3];
            for (int i = 0; i < receivers.Length; i++)
            {
                receivers[i] = Kit.Add<FootballReceiver>(Player("Receiver " + (i + 1), team));
                receivers[i].routeLineAhead = Kit.Add<LineRenderer>("Route Ahead", receivers[i].transform);
                receivers[i].routeLineBehind = Kit.Add<LineRenderer>("Route Behind", receivers[i].transform);
                receivers[i].runSpeed = 0.15f;   // units per physics step
            }

            // zonePos is taken from the line of scrimmage, mirrored on the left side (odd index)
            Vector3[] zones = { new Vector3(12f, 0f, 8f), new Vector3(12f, 0f, 8f), new Vector3(4f, 0f, 16f) };
            // One defender is made for each zone entry, so adding a vector to zones adds a
            // defender.
            FootballDefender[] defenders = new FootballDefender[zones.Length];
            for (int i = 0; i < defenders.Length; i++)
            {
                defenders[i] = Kit.Add<FootballDefender>(Player("Defender " + (i + 1), team));
                defenders[i].spriteCoverArrow = Flat("Cover Arrow", defenders[i].transform, new Color(1f, 0f, 0f));
                defenders[i].zonePos = zones[i];
            }

            // The HUD texts sit in two rows near the top of the canvas: score, clock and state at
            // y 880, and down and yards to go at y 790.
            RectTransform hud = Kit.Canvas("HUD");
            ScoreboardFootball scoreboard = Kit.Add<ScoreboardFootball>(hud.gameObject);
            scoreboard.scoreValue = Kit.Text("Score", hud, "0", new Vector2(0f, 880f));
            scoreboard.gameClock = Kit.Text("Clock", hud, "", new Vector2(-340f, 880f));
            scoreboard.stateLabel = Kit.Text("State", hud, "", new Vector2(340f, 880f));
            scoreboard.downLabel = Kit.Text("Down", hud, "", new Vector2(-200f, 790f));
            scoreboard.yardsLabel = Kit.Text("To Go", hud, "", new Vector2(200f, 790f));
            scoreboard.scoreDeltaPrefab = Popup("Score Delta");
            scoreboard.calloutPrefab = Popup("Callout");

            // The controller is handed every piece built above: the QB as the aimer, the ball, the
            // three receivers as runners, the defenders, the camera and the scoreboard.
            FootballGameController game = Kit.Add<FootballGameController>("Game");
            game.scoreboard = scoreboard;
            game.activeAimer = qb;
            game.activeBall = ball;
            game.activeRunners = receivers;
            game.activeDefenders = defenders;
            game.throwCam = throwCam;
            game.startPosition = new Vector3(0f, 0f, 1f);

            // The buttons are made after the controller because they bind its saveGame and
            // exitGame methods as their click actions.
            Kit.Button("Save", hud, game.saveGame, new Vector2(-250f, -860f));
            Kit.Button("Exit", hud, game.exitGame, new Vector2(250f, -860f));

            Kit.Transition(hud);
        }

        // A receiver or defender: moved by the scripts, so kinematic; caught for on ThrowPlayers.
        static GameObject Player(string name, Transform parent)
        {
            GameObject go = Kit.Obj(name, parent);
            go.layer = (int)LayerModel.Presets.ThrowPlayers;
            Kit.Add<Rigidbody>(go).isKinematic = true;
            Kit.Add<CapsuleCollider>(go);
            return go;
        }

        // A sprite lying on the ground.
        static SpriteRenderer Flat(string name, Transform parent, Color color)
        {
            SpriteRenderer sprite = Kit.Add<SpriteRenderer>(name, parent);
            sprite.sprite = Kit.Sprite;
            sprite.color = color;
            // A sprite is drawn in its local XY plane, so turning it 90 degrees about X lays it in
            // the ground plane, facing up.
            sprite.transform.eulerAngles = new Vector3(90f, 0f, 0f);
            return sprite;
        }

        static SpriteRenderer[] Flats(string name, Transform parent, int count)
        {
            SpriteRenderer[] sprites = new SpriteRenderer[count];
            for (int i = 0; i < count; i++)
                sprites[i] = Flat(name + " " + i, parent, Color.white);
            return sprites;
        }

        static FootballRoute.RouteDetail Route(string name, float depthMin, float depthMax, float turn, bool finishGo, float startWidth)
        {
            return new FootballRoute.RouteDetail { name = name, depth = new Vector2(depthMin, depthMax), turn = turn, finishGo = finishGo, startWidth = startWidth };
        }

        // A world-space pop-up: a label that rises and fades at the play.
        static GameObject Popup(string name)
        {
            GameObject prefab = Kit.Prefab(name);
            Text label = Kit.Text(name, prefab.transform);
            // With raycastTarget off, the floating label never catches pointer input meant for
            // what lies under it.
            label.raycastTarget = false;
            // The pop-up's ScoreAnim3D is given the label it animates, and the prefab is returned
            // for the scoreboard to spawn.
            Kit.Add<ScoreAnim3D>(prefab).label = label;
            return prefab;
        }
    }
}

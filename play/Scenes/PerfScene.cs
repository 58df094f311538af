// The performance scene: PerfTester fills itself with bouncing PerfMover copies and shows a 16-frame
// average frame rate; fpsMonitor shows this frame's rate with a good/warn/danger indicator.
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class PerfScene
    {
        public static readonly string SceneName = "Perf";

        public static void Build()
        {
            RectTransform canvas = Kit.Canvas();

            GameObject mover = Kit.Prefab("Mover");
            Kit.Add<SpriteRenderer>(mover).sprite = Kit.Sprite;
            PerfMover move = Kit.Add<PerfMover>(mover);
            move.moveMin = new Vector3(-500, -900, 0);
            move.moveMax = new Vector3(500, 900, 0);
            move.velMin = new Vector3(-10, -10, 0);
            move.velMax = new Vector3(10, 40, 0);

            PerfTester tester = Kit.Add<PerfTester>("PerfTester");
            tester.prefab = mover;
            tester.prefabTarget = 100;
            tester.fps = Kit.Text("Average FPS", canvas, "", new Vector2(0, 860));

            fpsMonitor monitor = Kit.Add<fpsMonitor>(Kit.Rect("FPS Monitor", canvas, new Vector2(0, 760), new Vector2(400, 80)).gameObject);
            monitor.fps = Kit.Text("FPS", monitor.transform);
            monitor.parent = Kit.Stretch("Samples", monitor.transform).gameObject;   // the bars' holder, hidden in this mode
            monitor.imgGood = Kit.Image("Good", monitor.transform, new Vector2(-250, 0), new Vector2(60, 60));
            monitor.imgWarn = Kit.Image("Warn", monitor.transform, new Vector2(-250, 0), new Vector2(60, 60));
            monitor.imgDanger = Kit.Image("Danger", monitor.transform, new Vector2(-250, 0), new Vector2(60, 60));
        }
    }
}

// Stand-in for UnityEngine.Time: frame clock driven by EngineHost.Step (scaled and unscaled time, level time, fixed step).
namespace UnityEngine
{
    /// <summary>
    /// Clocks move only when advance is called with a frame time; deltaTime is that time times
    /// timeScale, and inside fixed updates deltaTime and time report the fixed step and fixedTimeD.
    /// </summary>
    public static class Time
    {
        internal static double timeD, unscaledD, realtimeD, levelLoadD, fixedTimeD;
        internal static bool inFixed;
        private static float _delta, _unscaledDelta, _timeScale = 1f, _fixedDeltaTime = 0.02f;
        private static int _frame;

        public static float deltaTime { get { return inFixed ? _fixedDeltaTime : _delta; } }
        public static float unscaledDeltaTime { get { return _unscaledDelta; } }
        public static float time { get { return (float)(inFixed ? fixedTimeD : timeD); } }
        public static float unscaledTime { get { return (float)unscaledD; } }
        public static float timeSinceLevelLoad { get { return (float)(timeD - levelLoadD); } }
        public static float realtimeSinceStartup { get { return (float)realtimeD; } }
        public static float timeScale { get { return _timeScale; } set { _timeScale = Mathf.Max(0f, value); } }
        public static float fixedDeltaTime { get { return _fixedDeltaTime; } set { _fixedDeltaTime = value; } }
        public static int frameCount { get { return _frame; } }

        internal static void advance(float dt)
        {
            _frame++;
            _unscaledDelta = dt;
            _delta = dt * _timeScale;
            timeD += _delta;
            unscaledD += dt;
            realtimeD += dt;
        }

        // frameCount keeps counting, as in Unity: src singletons (TimeModel) compare against it.
        internal static void reset()
        {
            timeD = unscaledD = realtimeD = levelLoadD = fixedTimeD = 0;
            inFixed = false;
            _delta = _unscaledDelta = 0f;
            _timeScale = 1f;
            _fixedDeltaTime = 0.02f;
        }
    }
}

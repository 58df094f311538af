// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode and DeviceOrientation: one finger (id 0) set by EngineHost, mirrored on the mouse.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Replays host-queued pointer events as one finger (id 0) that also drives mouse button 0;
    /// beginFrame applies the moves and at most one press or release, then rebuilds the touches and
    /// the key set for the frame.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27, Space = 32 }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal enum Kind { Down, Move, Up }
        internal static readonly Queue<(Kind kind, Vector2 pos)> events = new Queue<(Kind, Vector2)>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static bool down, wasDown;
        private static Vector2 pos, lastPos;
        private static Touch[] _touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }

        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static Touch GetTouch(int index) { return _touches[index]; }
        public static Vector3 mousePosition { get { return pos; } }
        public static bool GetMouseButton(int button) { return button == 0 && down; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down && !wasDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !down && wasDown; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// GetKey reads the same one-frame set as GetKeyDown, so in this stub it is true only in
        /// the frame the key was queued, unlike Unity, where it stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        // Applies the host's queued input for this frame: moves, then at most one press or release.
        internal static void beginFrame()
        {
            wasDown = down;
            lastPos = pos;
            while (events.Count > 0)
            {
                var e = events.Dequeue();
                pos = e.pos;
                bool nowDown = e.kind == Kind.Down || (e.kind == Kind.Move && down);
                if (nowDown != down) { down = nowDown; break; }
            }
            keys.Clear();
            keys.UnionWith(pendingKeys);
            pendingKeys.Clear();
            if (!down && !wasDown) { _touches = new Touch[0]; return; }
            TouchPhase phase = !wasDown ? TouchPhase.Began : !down ? TouchPhase.Ended
                : pos == lastPos ? TouchPhase.Stationary : TouchPhase.Moved;
            _touches = new[] { new Touch { fingerId = 0, position = pos, deltaPosition = wasDown ? pos - lastPos : Vector2.zero, phase = phase } };
        }

        internal static void reset()
        {
            events.Clear();
            pendingKeys.Clear();
            keys.Clear();
            down = wasDown = false;
            pos = lastPos = Vector2.zero;
            _touches = new Touch[0];
            multiTouchEnabled = true;
        }
    }
}

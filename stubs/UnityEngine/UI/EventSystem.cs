// Stand-in for UnityEngine.EventSystems.EventSystem: current (a scene one if present, else a built-in one) and IsPointerOverGameObject for the host's one touch.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        private static EventSystem fallback;

        public static EventSystem current
        {
            get
            {
                var found = EngineHost.SceneObjects.Select(g => g.GetComponent<EventSystem>()).FirstOrDefault(e => e != null && e.isActiveAndEnabled);
                return found ?? (fallback ?? (fallback = new EventSystem()));
            }
        }

        // There is one finger (id 0), mirrored on the mouse, so every pointer id asks about the same touch.
        public bool IsPointerOverGameObject() { return InputModule.pointerOverUI(); }
        public bool IsPointerOverGameObject(int pointerId) { return InputModule.pointerOverUI(); }

        internal static void reset() { fallback = null; }
    }
}

// Stand-in for Unity's touch input module and graphic raycaster: each frame routes the host's touch to the topmost UI Graphic's pointer, drag and Button handlers.
using System.Runtime.CompilerServices;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    internal static class InputModule
    {
        private const float DragThreshold = 10f; // EventSystem.pixelDragThreshold's default, in pixels

        private static PointerEventData data;
        private static GameObject press, drag;   // the pointer-down (or Button) target and the drag target of the touch
        private static bool pressed, dragging, eligibleForClick;

#pragma warning disable CA2255 // a stand-in part registers its hooks when the assembly loads
        [ModuleInitializer]
        internal static void register()
        {
            EngineHost.BeforeUpdate += update;
            EngineHost.ResetAll += reset;
        }
#pragma warning restore CA2255

        private static void reset()
        {
            data = null;
            press = drag = null;
            pressed = dragging = eligibleForClick = false;
            EventSystem.reset();
        }

        private static void update()
        {
            // Only the first touch is followed, through its position and phase. Unity's input
            // modules also handle further touches and the mouse.
            bool touching = Input.touchCount > 0;
            Touch t = touching ? Input.GetTouch(0) : default;
            bool down = touching && t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
            if (pressed && !down) release(touching ? t.position : data.position);
            if (pressed && t.phase == TouchPhase.Began) release(data.position);
            if (!pressed && down) begin(t.position);
            else if (pressed && down && t.position != data.position) move(t.position);
        }

        private static void begin(Vector2 pos)
        {
            pressed = true;
            dragging = false;
            eligibleForClick = true;
            data = new PointerEventData(EventSystem.current) { pointerId = 0, position = pos, pressPosition = pos, delta = Vector2.zero };
            GameObject hit = raycast(pos);
            press = firstUp(hit, go => has<IPointerDownHandler>(go) || button(go) != null);
            drag = firstUp(hit, go => has<IDragHandler>(go));
            send<IPointerDownHandler>(press, h => h.OnPointerDown(data));
        }

        private static void move(Vector2 pos)
        {
            data.delta = pos - data.position;
            data.position = pos;
            if (drag == null) return;
            if (!dragging && (pos - data.pressPosition).sqrMagnitude >= DragThreshold * DragThreshold)
            {
                dragging = true;
                send<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
                if (press != drag)
                {
                    // As in Unity: a drag taken over by another object (a scroll view under a button) ends the press.
                    send<IPointerUpHandler>(press, h => h.OnPointerUp(data));
                    press = null;
                    eligibleForClick = false;
                }
            }
            if (dragging) send<IDragHandler>(drag, h => h.OnDrag(data));
        }

        private static void release(Vector2 pos)
        {
            data.delta = pos - data.position;
            data.position = pos;
            GameObject pressTarget = press, dragTarget = drag;
            bool wasDragging = dragging, click = eligibleForClick;
            pressed = dragging = eligibleForClick = false;
            press = drag = null;

            send<IPointerUpHandler>(pressTarget, h => h.OnPointerUp(data));
            // A click here only calls Button.onClick, and IPointerClickHandler is never sent. In
            // Unity that message goes to the click target, and it is how a Button itself gets
            // clicked.
            if (click && pressTarget != null && firstUp(raycast(pos), go => button(go) != null) == pressTarget)
            {
                Button b = button(pressTarget);
                // Only the Button's own interactable flag is checked. In Unity, a parent
                // CanvasGroup with interactable off also blocks the click.
                if (b != null && b.interactable) b.onClick.Invoke();
            }
            if (wasDragging) send<IEndDragHandler>(dragTarget, h => h.OnEndDrag(data));
        }

        internal static bool pointerOverUI()
        {
            return Input.touchCount > 0 && raycast(Input.GetTouch(0).position) != null;
        }

        // ---- targets ----

        private static Button button(GameObject go)
        {
            Button b = go.GetComponent<Button>();
            return b != null && b.isActiveAndEnabled ? b : null;
        }

        private static bool has<T>(GameObject go) where T : class
        {
            foreach (T h in go.GetComponents<T>()) if (!(h is Behaviour b) || b.isActiveAndEnabled) return true;
            return false;
        }

        private static GameObject firstUp(GameObject from, System.Func<GameObject, bool> test)
        {
            for (Transform t = from == null ? null : from.transform; t != null; t = t.parent)
                if (test(t.gameObject)) return t.gameObject;
            return null;
        }

        private static void send<T>(GameObject go, System.Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (T h in go.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                try { call(h); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }

        // ---- raycast ----

        // The topmost Graphic under the point: highest root Canvas sortingOrder, then last in hierarchy order.
        internal static GameObject raycast(Vector2 pos)
        {
            Graphic best = null;
            int bestOrder = int.MinValue;
            var corners = new Vector3[4];
            foreach (GameObject root in EngineHost.SceneObjects)
            {
                if (root.transform.parent != null) continue;
                foreach (Graphic g in root.GetComponentsInChildren<Graphic>(false))
                {
                    if (!g.isActiveAndEnabled || !g.raycastTarget || g.rectTransform == null) continue;
                    Canvas canvas = rootCanvas(g, out bool blocked);
                    if (canvas == null || blocked) continue;
                    g.rectTransform.GetWorldCorners(corners);
                    // Clipping is not checked, so a point hidden by a Mask or RectMask2D still
                    // hits. Unity's GraphicRaycaster filters such a point out.
                    if (!inside(pos, corners)) continue;
                    if (best == null || canvas.sortingOrder >= bestOrder) { best = g; bestOrder = canvas.sortingOrder; }
                }
            }
            return best == null ? null : best.gameObject;
        }

        // The outermost enabled Canvas above the graphic (null if none, or if the nearest Canvas is disabled);
        // blocked if an enabled CanvasGroup on the way has blocksRaycasts off.
        private static Canvas rootCanvas(Graphic g, out bool blocked)
        {
            Canvas found = null;
            bool nearestSeen = false;
            blocked = false;
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts) blocked = true;
                Canvas c = t.gameObject.GetComponent<Canvas>();
                if (c == null) continue;
                if (!nearestSeen && !c.enabled) return null;
                nearestSeen = true;
                if (c.enabled) found = c;
            }
            return found;
        }

        // Corners in Unity's order (bottom-left, top-left, top-right, bottom-right): inside if on the same side of every edge.
        private static bool inside(Vector2 p, Vector3[] c)
        {
            Vector2 d1 = c[2] - c[0], d2 = c[3] - c[1];
            if (Mathf.Abs(d1.x * d2.y - d1.y * d2.x) < 1e-6f) return false; // no area
            bool pos = false, neg = false;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = c[i], b = c[(i + 1) % 4];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                if (cross > 0f) pos = true;
                if (cross < 0f) neg = true;
            }
            return !(pos && neg);
        }
    }
}

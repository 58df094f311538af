// Stand-in for UnityEngine.UI.Slider: its value (clamped to the default range 0..1; onValueChanged fires when it changes), set by a press or drag from the pointer's x across the slider's rect (no handle, no fill layout, no direction or whole numbers).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void OnPointerDown(PointerEventData eventData) { setFromPointer(eventData.position); }
        public void OnDrag(PointerEventData eventData) { setFromPointer(eventData.position); }

        private void setFromPointer(Vector2 pointer)
        {
            if (!interactable) return;
            var corners = new Vector3[4];
            ((RectTransform)transform).GetWorldCorners(corners);
            value = Mathf.InverseLerp(corners[0].x, corners[3].x, pointer.x);
        }
    }
}

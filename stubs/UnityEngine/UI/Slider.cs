// Stand-in for UnityEngine.UI.Slider: holds its value, clamped to the default range 0..1 (no dragging).
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;

        public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
    }
}

// Stand-in for UnityEngine.UI.Graphic: colour, raycast target and RectTransform of a UI element (draws nothing).
namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}

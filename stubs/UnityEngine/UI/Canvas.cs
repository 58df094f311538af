// Stand-in for UnityEngine's Canvas and CanvasGroup: a Screen Space Overlay canvas (sortingOrder orders overlapping canvases for touches) and a group's alpha and raycast blocking.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        private float _alpha = 1f;

        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
        public bool blocksRaycasts { get; set; } = true;
    }
}

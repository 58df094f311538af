// Stand-in for UnityEngine.UI's layout components GridLayoutGroup, LayoutElement and AspectRatioFitter: they hold their values and lay nothing out.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    public class LayoutElement : Behaviour
    {
        public bool ignoreLayout { get; set; }
    }

    public class AspectRatioFitter : Behaviour { }
}

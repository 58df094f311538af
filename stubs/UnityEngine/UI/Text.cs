// Stand-in for UnityEngine.UI.Text: holds its string (no font, no layout).
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
}

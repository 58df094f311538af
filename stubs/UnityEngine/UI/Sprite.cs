// Stand-in for UnityEngine's Sprite, Texture and Texture2D: sizes only, no pixels; the host makes blank sprites with Sprite.Create(new Texture2D(w, h), rect, pivot).
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Bounds bounds { get; private set; }

        // pivot is normalized (0.5, 0.5 = centre); bounds are in world units (pixels / pixelsPerUnit), 0.2 deep as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Vector2 size = rect.size / pixelsPerUnit;
            Vector3 center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
            return new Sprite { texture = texture, bounds = new Bounds(center, new Vector3(size.x, size.y, 0.2f)) };
        }
    }
}

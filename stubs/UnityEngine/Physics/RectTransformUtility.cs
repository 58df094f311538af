// Stand-in for UnityEngine's RectTransformUtility: world to screen points through a camera, or an overlay canvas without one.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // a null camera means a screen-space overlay canvas: world units are pixels
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}

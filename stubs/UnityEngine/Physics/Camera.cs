// Stand-in for UnityEngine's Camera: perspective or orthographic projection from its transform and the screen size (looks along +Z, screen origin bottom left).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Color backgroundColor;
        public int cullingMask = -1;

        public float aspect => (float)Screen.width / Screen.height;

        // the first enabled camera on an active object tagged "MainCamera"
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.SceneObjects)
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        internal void Frame(out Vector3 pos, out Vector3 right, out Vector3 up, out Vector3 forward)
        {
            Quaternion q = transform.rotation;
            pos = transform.position;
            right = q * Vector3.right; up = q * Vector3.up; forward = q * Vector3.forward;
        }

        // half width and height of the view at a distance along the view
        internal void HalfSize(float depth, out float halfWidth, out float halfHeight)
        {
            halfHeight = orthographic ? orthographicSize : depth * System.MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfWidth = halfHeight * aspect;
        }

        // z of the result is the distance along the view
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Frame(out Vector3 pos, out Vector3 right, out Vector3 up, out Vector3 forward);
            Vector3 d = position - pos;
            float depth = Vector3.Dot(d, forward);
            HalfSize(depth, out float hw, out float hh);
            return new Vector3((Vector3.Dot(d, right) / hw + 1f) * 0.5f * Screen.width, (Vector3.Dot(d, up) / hh + 1f) * 0.5f * Screen.height, depth);
        }

        // z of the point is the distance along the view
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Frame(out Vector3 pos, out Vector3 right, out Vector3 up, out Vector3 forward);
            HalfSize(position.z, out float hw, out float hh);
            return pos + right * ((position.x * 2f - 1f) * hw) + up * ((position.y * 2f - 1f) * hh) + forward * position.z;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        // from the near clip plane, through the screen point
        public Ray ScreenPointToRay(Vector3 position)
        {
            Frame(out Vector3 pos, out _, out _, out Vector3 forward);
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? forward : (origin - pos).normalized);
        }
    }
}

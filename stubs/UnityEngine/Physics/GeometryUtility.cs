// Stand-in for UnityEngine's GeometryUtility: the six frustum planes of a camera.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        // left, right, bottom, top, near, far; normals point into the view
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            camera.Frame(out Vector3 pos, out Vector3 right, out Vector3 up, out Vector3 forward);
            Vector3 near = pos + forward * camera.nearClipPlane, far = pos + forward * camera.farClipPlane;
            var planes = new Plane[6];
            if (camera.orthographic)
            {
                camera.HalfSize(0f, out float hw, out float hh);
                planes[0] = new Plane(right, pos - right * hw);
                planes[1] = new Plane(-right, pos + right * hw);
                planes[2] = new Plane(up, pos - up * hh);
                planes[3] = new Plane(-up, pos + up * hh);
            }
            else
            {
                camera.HalfSize(1f, out float tw, out float th);
                planes[0] = new Plane((right + forward * tw).normalized, pos);
                planes[1] = new Plane((forward * tw - right).normalized, pos);
                planes[2] = new Plane((up + forward * th).normalized, pos);
                planes[3] = new Plane((forward * th - up).normalized, pos);
            }
            planes[4] = new Plane(forward, near);
            planes[5] = new Plane(-forward, far);
            return planes;
        }
    }
}

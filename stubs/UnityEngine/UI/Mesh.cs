// Stand-in for UnityEngine's Mesh and MeshFilter: the mesh holds the vertex data the scripts set; reading MeshFilter.mesh gives the filter its own copy, as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private Color[] _colors = new Color[0];
        private int[] _triangles = new int[0];

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } set { _normals = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }
        public Color[] colors { get { return (Color[])_colors.Clone(); } set { _colors = (Color[])value.Clone(); } }
        public int[] triangles { get { return (int[])_triangles.Clone(); } set { _triangles = (int[])value.Clone(); } }
        public int vertexCount { get { return _vertices.Length; } }

        public void SetVertices(List<Vector3> inVertices) { _vertices = inVertices.ToArray(); }
        /// <summary>
        /// Only UV channel 0 is stored here and lists for any other channel are dropped, whereas
        /// Unity keeps channels above 0 as further UV sets.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) _uv = uvs.ToArray(); }
        public void SetColors(List<Color> inColors) { _colors = inColors.ToArray(); }
        /// <summary>
        /// The submesh argument is ignored and the list replaces every triangle of the mesh,
        /// whereas Unity sets only the triangles of the given submesh.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) { _triangles = inTriangles.ToArray(); }

        public void Clear()
        {
            _vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0];
            _colors = new Color[0]; _triangles = new int[0];
        }

        internal Mesh copy()
        {
            return new Mesh { name = name + " Instance", _vertices = _vertices, _normals = _normals, _uv = _uv, _colors = _colors, _triangles = _triangles };
        }
    }

    public class MeshFilter : Component
    {
        private Mesh shared;
        [CoreState] private bool ownsMesh;

        public Mesh mesh
        {
            get
            {
                if (!ownsMesh) { shared = shared == null ? new Mesh() : shared.copy(); ownsMesh = true; }
                return shared;
            }
            set { shared = value; ownsMesh = true; }
        }
    }
}

/*
 * Builds a mesh with a fixed number of quads and fills them with tinted rectangles cut from a
 * texture. Awake makes numQuads blank quads, all vertices at the origin, so the triangle layout
 * never changes afterwards. addClutter and addLocalClutter fill the next free slot, counted by
 * assignedQuads, and push the vertex, UV and colour lists to the mesh. clearClutter shrinks the
 * used slots back to zero size and resets the counter. Start fills every slot along a seeded
 * random walk from startX, so numQuads caps how much clutter exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ClutterSpawner : MonoBehaviour
{
    private MeshFilter mMeshFilter;
    private Mesh mMesh;
    public int numQuads = 10;
    /// <summary>
    /// Index of the next free quad; slots below it are in use, and quad n owns vertices 4n to 4n+3.
    /// </summary>
    public int assignedQuads;

    private List<Vector3> verts;
    private List<Vector2> uvs;
    private List<Color> colors;

    public float startX = -100;
    public Vector3 walkMin;
    public Vector3 walkMax;
    public Vector3 scaleMin;
    public Vector3 scaleMax;
    /// <summary>
    /// Each group's UV rectangle picks the texture region and, through its size, also scales the
    /// quad; its color tints all four vertices.
    /// </summary>
    public TextureGroup[] clutterGroups;

    [Serializable]
    public class TextureGroup
    {
        public Color color;
        public Vector2 uvMin = new Vector2(0,1);
        public Vector2 uvMax = new Vector2(0,1);
    }

    // Use this for initialization
    void Awake()
    {
        mMeshFilter = GetComponent<MeshFilter>();
        // Reading mesh gives this renderer its own mesh instance, so the edits below do not touch
        // a shared asset.
        mMesh = mMeshFilter.mesh;
        verts = new List<Vector3>(4 * numQuads);
        uvs = new List<Vector2>(4 * numQuads);
        colors = new List<Color>(4 * numQuads);

        generateMesh();
    }

    void Start()
    {
        Vector3 pos = new Vector3(startX,0,0);
        // x accumulates from the previous position while y and z are drawn fresh each step; with
        // startX -100 and x steps of 10..20, the tenth quad lands between 0 and 100. Each quad
        // consumes four seeded values here, in argument order, plus one for its group.
        for (int i = 0; i < numQuads; i++)
        {
            pos = new Vector3(pos.x+Mathf.Lerp(walkMin.x, walkMax.x, MultiplayerModel.Random.SeededValue()),
                                Mathf.Lerp(walkMin.y, walkMax.y, MultiplayerModel.Random.SeededValue()),
                                Mathf.Lerp(walkMin.z, walkMax.z, MultiplayerModel.Random.SeededValue()));

            Vector3 randScale = Vector3.Lerp(scaleMin, scaleMax, MultiplayerModel.Random.SeededValue());
            addLocalClutter(pos, randScale);
        }
    }

    private void generateMesh()
    {
        assignedQuads = 0;
        mMesh.Clear();
        verts.Clear();
        uvs.Clear();
        colors.Clear();

        // normals and tris are set once and not kept; only verts, uvs and colors are held for
        // later edits.
        Vector3[] normals = new Vector3[4 * numQuads];
        int[] tris = new int[6 * numQuads];

        for (int i = 0; i < numQuads; i++)
        {
            int vertOffset;
            int triIndexOffset;

            vertOffset = i * 4;
            triIndexOffset = i * 6;

            //add empty verts, will be filled
            verts.Add(Vector3.zero);
            verts.Add(Vector3.zero);
            verts.Add(Vector3.zero);
            verts.Add(Vector3.zero);

            uvs.Add(Vector2.zero);
            uvs.Add(Vector2.zero);
            uvs.Add(Vector2.zero);
            uvs.Add(Vector2.zero);

            colors.Add(Color.white);
            colors.Add(Color.white);
            colors.Add(Color.white);
            colors.Add(Color.white);

            //set normals
            normals[vertOffset + 0] = Vector3.back;
            normals[vertOffset + 1] = Vector3.back;
            normals[vertOffset + 2] = Vector3.back;
            normals[vertOffset + 3] = Vector3.back;

            //set tris
            tris[triIndexOffset + 0] = vertOffset + 0;
            tris[triIndexOffset + 1] = vertOffset + 1;
            tris[triIndexOffset + 2] = vertOffset + 2;
            tris[triIndexOffset + 3] = vertOffset + 2;
            tris[triIndexOffset + 4] = vertOffset + 1;
            tris[triIndexOffset + 5] = vertOffset + 3;
        }

        // Assign our mesh data.
        mMesh.SetVertices(verts);
        mMesh.SetUVs(0, uvs);
        mMesh.normals = normals;
        mMesh.triangles = tris;
    }

    public void clearClutter()
    {
        // Only used slots are reset, and colours are left as they are since zero-sized quads never
        // show them.
        for (int j = 0; j < assignedQuads; j++)
        {
            verts[j * 4 + 0] = Vector3.zero;
            verts[j * 4 + 1] = Vector3.zero;
            verts[j * 4 + 2] = Vector3.zero;
            verts[j * 4 + 3] = Vector3.zero;

            uvs[j * 4 + 0] = Vector2.zero;
            uvs[j * 4 + 1] = Vector2.zero;
            uvs[j * 4 + 2] = Vector2.zero;
            uvs[j * 4 + 3] = Vector2.zero;
        }

        // Assign our mesh data.
        mMesh.SetVertices(verts);
        mMesh.SetUVs(0, uvs);
        assignedQuads = 0;
    }

    /// <summary>
    /// Converts worldPos into this object's local space and places a quad there, or returns false
    /// without changes when every slot is used. Size is scale times the group's UV size: uvSize
    /// (0.25, 0.5) with scale (40, 40, 1) gives a 10 by 20 quad centred on the point. The group
    /// comes from the seeded generator, so each call advances that sequence.
    /// </summary>
    public bool addClutter(Vector3 worldPos, Vector3 scale)
    {
        if (assignedQuads >= numQuads)
        {
            return false;
        }

        int groupIndex = MultiplayerModel.Random.SeededRange(0, clutterGroups.Length);
        TextureGroup grp = clutterGroups[groupIndex];

        int index = assignedQuads * 4;
        Vector2 uvSize = grp.uvMax -grp.uvMin;
        Vector3 localPos = transform.InverseTransformPoint(worldPos);

        verts[index + 0] = localPos + new Vector3(scale.x * uvSize.x * -0.5f, scale.y * uvSize.y * 0.5f, 0);
        verts[index + 1] = localPos + new Vector3(scale.x * uvSize.x * 0.5f	, scale.y * uvSize.y * 0.5f, 0);
        verts[index + 2] = localPos + new Vector3(scale.x * uvSize.x * -0.5f	, scale.y * uvSize.y * -0.5f, 0);
        verts[index + 3] = localPos + new Vector3(scale.x * uvSize.x * 0.5f	, scale.y * uvSize.y * -0.5f, 0);

        uvs[index + 0] = new Vector2(grp.uvMin.x, grp.uvMax.y);
        uvs[index + 1] = new Vector2(grp.uvMax.x, grp.uvMax.y);
        uvs[index + 2] = new Vector2(grp.uvMin.x, grp.uvMin.y);
        uvs[index + 3] = new Vector2(grp.uvMax.x, grp.uvMin.y);

        colors[index + 0] = grp.color;
        colors[index + 1] = grp.color;
        colors[index + 2] = grp.color;
        colors[index + 3] = grp.color;

        // Assign our mesh data.
        mMesh.SetVertices(verts);
        mMesh.SetUVs(0, uvs);
        mMesh.SetColors(colors);

        assignedQuads++;

        return true;
    }

    /// <summary>
    /// Same as addClutter, but localPos is already in this object's local space.
    /// </summary>
    public bool addLocalClutter(Vector3 localPos, Vector3 scale)
    {
        if (assignedQuads >= numQuads)
        {
            return false;
        }

        int groupIndex = MultiplayerModel.Random.SeededRange(0, clutterGroups.Length);
        TextureGroup grp = clutterGroups[groupIndex];

        int index = assignedQuads * 4;
        Vector2 uvSize = grp.uvMax -grp.uvMin;

        verts[index + 0] = localPos + new Vector3(scale.x * uvSize.x * -0.5f, scale.y * uvSize.y * 0.5f, 0);
        verts[index + 1] = localPos + new Vector3(scale.x * uvSize.x * 0.5f	, scale.y * uvSize.y * 0.5f, 0);
        verts[index + 2] = localPos + new Vector3(scale.x * uvSize.x * -0.5f	, scale.y * uvSize.y * -0.5f, 0);
        verts[index + 3] = localPos + new Vector3(scale.x * uvSize.x * 0.5f	, scale.y * uvSize.y * -0.5f, 0);

        uvs[index + 0] = new Vector2(grp.uvMin.x, grp.uvMax.y);
        uvs[index + 1] = new Vector2(grp.uvMax.x, grp.uvMax.y);
        uvs[index + 2] = new Vector2(grp.uvMin.x, grp.uvMin.y);
        uvs[index + 3] = new Vector2(grp.uvMax.x, grp.uvMin.y);

        colors[index + 0] = grp.color;
        colors[index + 1] = grp.color;
        colors[index + 2] = grp.color;
        colors[index + 3] = grp.color;

        // Assign our mesh data.
        mMesh.SetVertices(verts);
        mMesh.SetUVs(0, uvs);
        mMesh.SetColors(colors);

        assignedQuads++;

        return true;
    }
}

/*
 * Draws a screen-filling sky gradient as a vertex-colored mesh of two bands. Awake registers the
 * singleton, finds the parent camera and builds a six-vertex strip with top, middle and bottom
 * color rows. Update runs the work once every framesBetweenUpdates plus one frames. Each run
 * rescales the mesh to the camera's visible area and recolors the three rows from the world height
 * at the top, center and bottom of the view, so the hue shifts as the camera climbs.
 */
using UnityEngine;
using Tether;

public class SkyVertical : MonoBehaviour {
    private Mesh mMesh;
    public static SkyVertical instance;
    public CameraBase mCam;
    private MeshFilter mMeshFilter;
    private Transform mTransform;
    /// <summary>
    /// resize forces z to this value on each update, keeping the sky at a set depth.
    /// </summary>
    public float fixedDepth = 1f;
    /// <summary>
    /// Scales past the visible area so the edges stay off screen; 1.1 is 10% larger on each axis.
    /// </summary>
    public Vector2 sceneSizeScale = new Vector2(1.1f, 1.1f);

    public float skySat = 0.05f;
    public float skyValue = 0.95f;
    /// <summary>
    /// The hue cycles once per skyHueSize world units of height, and skyHueOffset shifts the
    /// starting hue.
    /// </summary>
    public float skyHueSize = 360;
    public float skyHueOffset = 0.3f;

    public float[] colorHeights;
    public Color[] colorsByHeight;

    public int framesBetweenUpdates;
    private int framesUntilUpdate = 0;

    void Awake() {
        instance = this;
        mTransform = transform;
        mMeshFilter = GetComponent<MeshFilter>();
        mMesh = mMeshFilter.mesh;
        mCam = GetComponentInParent<CameraBase>();

        setupVerts();
    }

    /// <summary>
    /// Reused buffer with one color per vertex, assigned whole to the mesh.
    /// </summary>
    private Color[] activeColors = new Color[6];

    private void setupVerts() {
        mMesh.Clear();
        Vector3[] verts = new Vector3[6];
        // Vertices come in left and right pairs for the top, middle and bottom rows, so each row
        // takes a single color.
        verts[0] = new Vector3(-1, 1, 0);
        verts[1] = new Vector3(1, 1, 0);
        verts[2] = new Vector3(-1, 0, 0);
        verts[3] = new Vector3(1, 0, 0);
        verts[4] = new Vector3(-1, -1, 0);
        verts[5] = new Vector3(1, -1, 0);
        mMesh.vertices = verts;

        Vector3[] normals = new Vector3[6];
        for (int i = 0; i < 6; i++) {
            normals[i] = Vector3.forward;
        }
        mMesh.normals = normals;

        int[] tri = new int[12];
        // Two triangles per band: 0-1-2 and 2-1-3 cover the upper band, and 2-3-4 and 3-5-4 the
        // lower one.
        tri[0] = 0;
        tri[1] = 1;
        tri[2] = 2;
        tri[3] = 2;
        tri[4] = 1;
        tri[5] = 3;
        tri[6] = 2;
        tri[7] = 3;
        tri[8] = 4;
        tri[9] = 3;
        tri[10] = 5;
        tri[11] = 4;
        mMesh.triangles = tri;

        // Starting colors shown until the first Update recolors by height.
        setGradient(Colors.purple(), Colors.yellowLt(), Colors.blue());
    }

    void Update() {
        framesUntilUpdate--;
        // framesUntilUpdate starts at 0, so the first frame updates; after that it waits
        // framesBetweenUpdates + 1 frames, and a value of 0 updates every frame.
        if (framesUntilUpdate < 0) {
            framesUntilUpdate = framesBetweenUpdates;
            resize();
            updateForHeight();
        }
    }

    private void resize() {
        Vector3 p = mTransform.position;
        mTransform.position = new Vector3(p.x, p.y, fixedDepth);
        Vector3 camPos = mCam.transform.position;

        // The view's corners give the visible world width and height, which become the mesh scale.
        Vector3 topRight = mCam.getWorldPosFromView(new Vector3(1, 1, -camPos.z));
        Vector3 bottomLeft = mCam.getWorldPosFromView(new Vector3(0, 0, -camPos.z));
        float sizeX = Mathf.Abs(topRight.x - bottomLeft.x);
        float sizeY = Mathf.Abs(topRight.y - bottomLeft.y);
        mTransform.localScale = new Vector3(sizeX * sceneSizeScale.x, sizeY * sceneSizeScale.y, 1);
    }

    private void updateForHeight() {
        Vector3 camPos = mCam.transform.position;

        Vector3 top = mCam.getWorldPosFromView(new Vector3(0.5f, 1f, -camPos.z));
        Vector3 mid = mCam.getWorldPosFromView(new Vector3(0.5f, 0.5f, -camPos.z));
        Vector3 bottom = mCam.getWorldPosFromView(new Vector3(0.5f, 0.0f, -camPos.z));
        Color topColor = getColorForHeight(top.y);
        Color midColor = getColorForHeight(mid.y);
        Color bottomColor = getColorForHeight(bottom.y);

        setGradient(topColor, midColor, bottomColor);
    }

    private Color getColorForHeight(float height) {
        // Uses the absolute height, so heights below zero mirror those above, and mod 1 wraps the
        // hue. With the defaults, height 36 gives hue 36/360 + 0.3 = 0.4.
        return Color.HSVToRGB((Mathf.Abs(height) / skyHueSize + skyHueOffset) % 1, skySat, skyValue);
    }

    private Color getColorFromHeights(float height) {
        if (colorHeights.Length < 2 || height < colorHeights[0])
            return colorsByHeight[0];

        for (int i = 1, len = colorHeights.Length; i < len; i++) {
            if (height < colorHeights[i]) {
                float nextH = colorHeights[i];
                float thisH = colorHeights[i - 1];
                float diff = (height - thisH) / (nextH - thisH);
                return Color.Lerp(colorsByHeight[i - 1], colorsByHeight[i], diff);
            }
        }
        return colorsByHeight[colorsByHeight.Length - 1];
    }

    public void setGradient(Color top, Color mid, Color bottom) {
        if (activeColors == null)
            activeColors = new Color[6];
        // Each color fills both vertices of its row, so color changes only vertically and the mesh
        // blends it between rows.
        activeColors[0] = top;
        activeColors[1] = top;
        activeColors[2] = mid;
        activeColors[3] = mid;
        activeColors[4] = bottom;
        activeColors[5] = bottom;

        mMesh.colors = activeColors;
    }
}

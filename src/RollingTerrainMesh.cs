using System.Collections.Generic;
using UnityEngine;


/**
 * Builds rolling terrain out of a mesh.
 */
public class RollingTerrainMesh : MonoBehaviour {
    /// <summary>
    /// Each entry describes one hill shape; generateMesh picks one at random per rebuild, so the
    /// array must not be empty.
    /// </summary>
    [System.Serializable]
    public class RollingTerrainParams {
        public float vertScale = 0.5f;              // how tall the hills can be
        /// <summary>
        /// Also the number of quads: the mesh gets steps*2 vertices and (steps-1)*2 triangles, so
        /// steps must be at least 1 and 1 gives no triangles.
        /// </summary>
        public int steps = 36;                  // number of vertices
        public float curveCycles = 2f;
        public float curveStart = 0;
        public Color colorTop = Colors.green();
        public Color colorBot = Colors.white();

        /// <summary>
        /// Empty lists fall back to the single colors; null lists throw in generateMesh, so keep
        /// them as empty arrays rather than null.
        /// </summary>
        public Color[] colorTopList;
        public Color[] colorBotList;
    }
    public RollingTerrainParams[] terrainParams;

    // clutter groups
    [System.Serializable]
    public class ClutterGroup {
        public GameObject prefab;       // pointer back to prefab
        public int poolSize = 20;       // how many prefabs to prebuild
        public Vector3 spawnPosMin = new Vector3(-100, 100, 0);     // lower-left spawn pos
        public Vector3 spawnPosMax = new Vector3(100, 100, 0);      // upper-right world spawn pos
        public Vector3 spawnScaleMin = Vector3.one;     // lower-left local scale (relative to parent)
        public Vector3 spawnScaleMax = Vector3.one;     // lower-left local scale (relative to parent)
        /// <summary>
        /// x and y are the inclusive low and high counts; the count is rounded, so (5,20) gives 5
        /// to 20 items.
        /// </summary>
        public Vector2 density = new Vector2(5,20);        // how many of this clutter to spawn [spawnMin, spawnMax]
    }
    public ClutterGroup[] clutterGroups;

    MeshFilter mMeshFilter;
    Mesh mMesh;

    public ClutterSpawner clutterSpawner;       // friend: spawns clutter as children of me
    private List<GameObject> activeClutter;     // currently spawned clutter
    private PrefabPool prefabPool;              // pools prefabs to pull from

    //======================================
    // API
    //======================================

    // one-shot rebuild of everything
    public bool needsUpdate = false;        // flag to rebuild: sloppy
    /// <summary>
    /// forceSpawn and forceSeed are only declared here and nothing in this class reads them.
    /// </summary>
    public bool forceSpawn = false;
    public float forceSeed=0;
    
    private int activeParams=0;



    //======================================
    // BUILT-INS
    //======================================
    void Awake() {
        mMeshFilter = GetComponent<MeshFilter>();
        // Reading .mesh gives this renderer its own mesh instance, so rebuilding does not touch
        // the shared asset.
        mMesh = mMeshFilter.mesh;

        activeClutter = new List<GameObject>();
        // Pooled clutter lives under the terrain's parent, not under the terrain, so the mesh
        // transform does not scale it.
        prefabPool = new PrefabPool(transform.parent);

        foreach(ClutterGroup group in clutterGroups) {
            if(group.prefab != null)
                prefabPool.warmup(group.prefab, group.poolSize);
        }
    }

    void Start()
    {
        generateMesh();

        spawnClutter();
    }

    void Update()
    {
        // Cleared before rebuilding so a rebuild runs once per set, not every frame.
        if(needsUpdate) {
            needsUpdate = false;
            generateMesh();
            spawnClutter();
        }
    }

    //------------------------------------
    // generateMesh
    /**
     *  Generates the mesh based on the curve parameters
     * 
     * #### Sources
     * * https://gamedev.stackexchange.com/questions/113351/how-to-create-set-of-triangles-defining-sine-wave-with-variable-frequencies
     * * https://forum.unity.com/threads/draw-sine-wave-with-the-mesh-class.1064940/
     * * https://stackoverflow.com/questions/56801876/how-to-create-mesh-along-the-sine-wave-path
     */
    void generateMesh() {
        // pick a random set of params out of the pile
        activeParams = MultiplayerModel.Random.Range(0, terrainParams.Length);
        // Stored in activeParams so clutter placement later samples the same curve the mesh was
        // built from.
        RollingTerrainParams param = terrainParams[activeParams];

        // arrays are initialized via converting Unity lists
        // to make it easy to add values

        // Create arrays for vertices and colors
        List<Vector3> vertices = new List<Vector3>();
        List<Color> colors = new List<Color>();
        List<int> triangles = new List<int>();

        // track curve parameters
        float curveX = param.curveStart;
        // Phase advance per vertex; curveCycles 2 over 36 steps is about 0.056 cycles, so the
        // whole strip holds two full hills.
        float curveStep = param.curveCycles / param.steps;

        // local x stuff
        float vertX = -0.5f;                           // where to put it in x space
        // The strip spans local x from -0.5 upward by 1/steps per column, so with steps 36 the
        // last column sits at about 0.47, not at 0.5.
        float vertStep = 1f / param.steps;   // spacing between x's

        // first vertices
        float curveY = 0.5f + Mathf.Sin(curveX * Mathf.PI * 2) * param.vertScale;
        // Vertices go in pairs, top then bottom, so the top of column c is index 2c and its bottom
        // 2c+1; the triangles below depend on that order.
        vertices.Add(new Vector3(vertX, curveY, 0)); // outer point
        if(param.colorTopList.Length > 0)
            colors.Add(param.colorTopList[0]);
        else
            colors.Add(param.colorTop);

        vertices.Add(new Vector3(vertX, -0.5f, 0));  // inner point
        if(param.colorBotList.Length > 0)
            colors.Add(param.colorBotList[0]);
        else
            colors.Add(param.colorBot);

        // advance along the curve
        curveX += curveStep;
        vertX += vertStep;

        // Max index of the gradient list; -1 when empty and 0 with one entry, and neither of those
        // takes the gradient branch.
        int colorTopMax = param.colorTopList.Length-1;
        int colorBotMax = param.colorBotList.Length-1;

        // rest: sequence
        for(int i = 1; i < param.steps; i++) {
            // track index to start
            int startInd = vertices.Count;

            // position definition
            curveY = 0.5f + Mathf.Sin(curveX * Mathf.PI * 2) * param.vertScale;
            vertices.Add(new Vector3(vertX, curveY, 0)); // outer point
            vertices.Add(new Vector3(vertX, -0.5f, 0));  // inner point

            // color
            float colorProgress = (float)i / param.steps;

            // Blends between neighbouring list entries; with 3 colors at progress 0.5, colorFloat
            // is 1.0 and the result is entry 1. Progress stays below 1, so colorInd+1 never passes
            // the end.
            if(colorTopMax > 0) {
                float colorFloat = colorProgress * colorTopMax;
                int colorInd = Mathf.FloorToInt(colorFloat);
                float colorLerp = colorFloat - colorInd;
                Color color = Color.Lerp(param.colorTopList[colorInd], param.colorTopList[colorInd+1], colorLerp);
                colors.Add(color);
            }
            else
                colors.Add(param.colorTop);

            if(colorBotMax > 0) {
                float colorFloat = colorProgress * colorBotMax;
                int colorInd = Mathf.FloorToInt(colorFloat);
                float colorLerp = colorFloat - colorInd;
                Color color = Color.Lerp(param.colorBotList[colorInd], param.colorBotList[colorInd+1], colorLerp);
                colors.Add(color);
            }
            else
                colors.Add(param.colorBot);

            // Important: tris are defined counter-clockwise in Unity!
            // Triangle 1
            triangles.Add(startInd - 2);
            // Counter-clockwise winding as seen from -z, so the front faces toward the camera;
            // swapping indices flips the face away.
            triangles.Add(startInd + 0);
            triangles.Add(startInd - 1);

            // Triangle 2
            triangles.Add(startInd - 1);
            triangles.Add(startInd + 0);
            triangles.Add(startInd + 1);

            curveX += curveStep;
            vertX += vertStep;
        }

        // Clear first so the old triangles do not point into a vertex array of a different size
        // while the new one is assigned.
        mMesh.Clear();
        mMesh.vertices = vertices.ToArray();
        mMesh.colors = colors.ToArray();
        mMesh.triangles = triangles.ToArray();

        // Normals are recomputed because Clear discards them.
        computeNormals();
    } // generateMesh

    //------------------------------------
    // computeNormals
    /**
     * Make the vertex normals point all off in -z
     * so the sprites will render front and center
     * rather than sideways.
     */
    void computeNormals() {
        int numVerts = mMesh.vertexCount;
        Vector3[] normals = new Vector3[numVerts];

        for(int i=0; i<numVerts; i++) {
            // Every vertex faces the camera, so lighting is flat across hills instead of following
            // the slope.
            normals[i] = Vector3.back;
        }
        
        // assign them to the mesh
        mMesh.normals = normals;
    }

    //------------------------------------
    // clearClutter
    /**
     * Deletes all of our spawned clutter. Used for when the terrain
     * gets replaced with other terrain.
     */
    void clearClutter() {
        // clean out old list
        foreach(GameObject old in activeClutter) {
            // Objects are only deactivated, not destroyed, so the pool can hand them out again.
            old.SetActive(false);
        }
        activeClutter.Clear();
    }

    /**
     * Generate random positions for clutter spawning.
     * Run this after generating a new terrain.
     * I guess it works even if you spawn bazillions on
     * a pooled mesh, if you want to shuffle the clutter
     * like a jumble of tiles.
     */
    public void spawnClutter(float seed=0) {
        // no spawning: stop
        if(clutterSpawner == null)
            return;

        // turn off all active clutter
        clutterSpawner.clearClutter();

        // setup randomization with deterministic seed for fairness
        if(seed == 0 && GolfGameSession.ActiveGame != null) {
            // A seed of 0 means "use the session's clutter seed", so an explicit seed of 0 cannot
            // be requested.
            seed = GolfGameSession.ActiveGame.clutterSeed;
        }
        // Maps a 0..1 seed onto the int range; Lerp clamps, so seeds outside 0..1 all give the
        // ends of the range. Seed 1 gives 2^31, which wraps through uint alike on every platform.
        int randSeed = (int)(uint)Mathf.Lerp(0, int.MaxValue, seed);
        // All clients seed the same value before spawning so clutter comes out identical for
        // everyone.
        MultiplayerModel.Random.SetSeed(randSeed);

        // spawn some clutter!
        foreach(ClutterGroup group in clutterGroups) {
            // Each group draws from the random stream in turn, so reordering or adding groups
            // changes every later group's layout.
            spawnClutterWithFriend(clutterSpawner, group);
        }
    }


    //------------------------------------
    // spawnClutterForGroup
    /**
     * **MADE OBSOLETE by spawnClutterWithFriend!!!** 
     * Generates and spawns all clutter of a certain type. Tied to the
     * set of parameters that we are using
     * 
     * Semi-magical: we use the flow points of the curve to set proper normals
     * in the mesh, so lighting works perfectly. Using this functionality, we can
     * calculate the normal of a clutter item positioned within the mesh (but still on top)
     * and rotate it properly for lighting.
     */
    private void spawnClutterForGroup(ClutterSpawner spawner, ClutterGroup group) {
        // use the active set of params
        RollingTerrainParams param = terrainParams[activeParams];

        // determine how many of this cluttertype to spawn
        int randomSpawnNum = Mathf.RoundToInt(Mathf.Lerp(group.density.x, group.density.y, Random.value));

        // Clutter is placed in world space under the terrain's parent.
        Transform parent = gameObject.transform.parent;

        Transform ourTransform = gameObject.transform;

        // spawn that many randomly!
        for(int i=0; i<randomSpawnNum; i++) {
            // spawn up a prefab, put it in our place in our family :-)
            GameObject go = prefabPool.getInstance(group.prefab);
            activeClutter.Add(go);
            Transform goTransform = go.transform;
            goTransform.SetParent(parent);

            // first, figure out where to place it in x using its wtl
            // 1. randomly choose x from spawn pos min/max x values
            // 2. convert that to wtl value that would exist in the curve
            // 3. compute the curve at that point
            // 4. use the calculated curve value to 0+y position properly
            // 5. move spawner item to wtl position
            float randX = Mathf.Lerp(group.spawnPosMin.x, group.spawnPosMax.x, Random.value);
            float randY = Mathf.Lerp(group.spawnPosMin.y, group.spawnPosMax.y, Random.value);
            float randZ = Mathf.Lerp(group.spawnPosMin.z, group.spawnPosMax.z, Random.value);

            // value 0-1 along the width of the mesh
            float randFlow = randX + 0.5f;

            // PC point value along the curve function
            float curveProgress = randFlow * param.curveCycles + param.curveStart;
            // y value of the curve function @ progress point on curve (terrain)
            float yOnCurve = 0.5f + Mathf.Sin(curveProgress * Mathf.PI * 2) * param.vertScale;
            // where it should be in local space
            Vector3 target = new Vector3(randX, yOnCurve - randY, randZ);
            // Target is in the terrain's local space, which matches the mesh's -0.5..0.5 width, so
            // x bounds within that range keep clutter on the strip.
            goTransform.position = ourTransform.TransformPoint(target);

            // randomize size from min to max
            float randScale = Random.value;
            goTransform.localScale = Vector3.Lerp(group.spawnScaleMin, group.spawnScaleMax, randScale);
        }
    }

    //------------------------------------
    // spawnClutterWithFriend
    /**
     * Generates and spawns all clutter of a certain type. Tied to the
     * set of parameters that we are using
     * 
     * Semi-magical: we use the flow points of the curve to set proper normals
     * in the mesh, so lighting works perfectly. Using this functionality, we can
     * calculate the normal of a clutter item positioned within the mesh (but still on top)
     * and rotate it properly for lighting.
     */
    private void spawnClutterWithFriend(ClutterSpawner spawner, ClutterGroup group) {
        // use the active set of params
        RollingTerrainParams param = terrainParams[activeParams];

        // determine how many of this cluttertype to spawn
        int randomSpawnNum = Mathf.RoundToInt(Mathf.Lerp(group.density.x, group.density.y, Random.value));

        // spawn that many randomly!
        for(int i=0; i<randomSpawnNum; i++) {
            // first, figure out where to place it in x using its wtl
            // 1. randomly choose x from spawn pos min/max x values
            // 2. convert that to wtl value that would exist in the curve
            // 3. compute the curve at that point
            // 4. use the calculated curve value to 0+y position properly
            // 5. move spawner item to wtl position
            float randX = Mathf.Lerp(group.spawnPosMin.x, group.spawnPosMax.x, Random.value);
            // randY is subtracted from the curve height, so a positive y sinks the item below the
            // hill top.
            float randY = Mathf.Lerp(group.spawnPosMin.y, group.spawnPosMax.y, Random.value);
            float randZ = Mathf.Lerp(group.spawnPosMin.z, group.spawnPosMax.z, Random.value);

            // value 0-1 along the width of the mesh
            float randFlow = randX + 0.5f;

            // PC point value along the curve function
            float curveProgress = randFlow * param.curveCycles + param.curveStart;
            // y value of the curve function @ progress point on curve (terrain)
            float yOnCurve = 0.5f + Mathf.Sin(curveProgress * Mathf.PI * 2) * param.vertScale;
            // where it should be in local space
            Vector3 target = new Vector3(randX, yOnCurve - randY, randZ);
            // then, give ClutterSpawner a chance to spawn the object, attached to us!
            Vector3 spawnPos = transform.TransformPoint(target);

            // randomize size from min to max
            float randScale = Random.value;
            // Scale is lerped per axis with one shared t, so min and max keep their proportions.
            Vector3 spawnScale = Vector3.Lerp(group.spawnScaleMin, group.spawnScaleMax, randScale);

            // hand off the ClutterSpawner object spawning + lighting calcs
            spawner.addClutter(spawnPos, spawnScale);
        }
    }
}

/*
 * Builds one stage's strip of 2D ground as a Unity mesh plus a matching PolygonCollider2D path,
 * spanning local x from -0.5 to 0.5. Geometry goes left to right in columns of three vertices: the
 * top surface, a crust vertex below it, and the floor at bottom. Most add helpers append columns
 * and stitch each one to the previous three vertices with joinToPriorShape, so everything must be
 * appended in x order after addLeadingVert. The verts, uvs, tris and pathPts lists are shared
 * state: generateTerrain clears them, fills them through the helpers, then copies them into the
 * mesh and collider. All randomness goes through the aliased MultiplayerModel.Random, reseeded per
 * stage by getTrailingHeight, so the order of draws fixes the result for a seed, and initialize
 * must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = MultiplayerModel.Random;

/// <summary>
/// Needs a MeshFilter on the same object (read in initialize), an assigned polyCollider, and a
/// HeroSpawnPoint on this object or a child (moved by addFeatureSpawn).
/// </summary>
public class GunswingerTerrain : MonoBehaviour 
{
// PUBLIC DATA
	public float difficulty;
    /// <summary>
    /// Emptied, or created when null, by clearFeatureDetails.
    /// </summary>
    public List<string> featureDetails;
    /// <summary>
    /// V coordinate for floor vertices, paired with uvCrust for crust vertices and uvTop for
    /// surface vertices; U is always the column's x, so the texture repeats with position along the
    /// strip.
    /// </summary>
    public float uvBot;
    /// <summary>
    /// Receives pathPts as path 0 at the end of each generation.
    /// </summary>
    public PolygonCollider2D polyCollider;
    public GunswingerAudioModel audioModel;
    /// <summary>
    /// Supplies per-stage seeds; set by initialize and required by getTrailingHeight.
    /// </summary>
    public GunswingerGameSession game;
// PRIVATE DATA
    private Mesh mMesh;
    /// <summary>
    /// Vertex list shared by every add helper; uvs holds one entry per vertex at the same index and
    /// tris indexes into it, so any helper that adds a vertex must add its uv in the same order.
    /// </summary>
    private List<Vector3> verts;
    private List<Vector2> uvs;
    /// <summary>
    /// Collider outline, kept apart from the mesh: generation seeds it with the bottom-right then
    /// bottom-left corners, and helpers append surface points left to right, so the polygon closes
    /// from the last surface point back to the first corner.
    /// </summary>
    private List<Vector2> pathPts;
    private List<int> tris;
    /// <summary>
    /// Below this difficulty generateTerrain_old swaps small gaps and lines for medium ones; at or
    /// above difficultyLimitLG it swaps large ones for medium.
    /// </summary>
    public float difficultyLimitSM = 0.45f;
    public float difficultyLimitLG = 0.85f;
    /// <summary>
    /// Height changes smaller than the inner deadzone collapse to flat, and changes between inner
    /// and outer are pushed out to the outer distance; see getDeadzoneHeight.
    /// </summary>
    public float featureHeightDeadzoneInner = 0.01f;
    public float featureHeightDeadzoneOuter = 0.0225f;
    public Vector2 limitMinEasy = new Vector2(0.1f, 0.475f);
    public Vector2 limitMaxEasy = new Vector2(0.2f, 0.6f);
    public Vector2 limitMinHard = new Vector2(0.05f, 0.42f);
    public Vector2 limitMaxHard = new Vector2(0.15f, 0.65f);
    /// <summary>
    /// x bounds the random width of point features and y bounds surface heights, including the
    /// stage end heights from getTrailingHeight (0.42 to 0.65 by default).
    /// </summary>
    public Vector2 limitMin = new Vector2(0.05f, 0.42f);
    public Vector2 limitMax = new Vector2(0.15f, 0.65f);
    public float screenWidth = 1f;
    /// <summary>
    /// Vertical gap between a surface vertex and its crust vertex on straight columns; on curves it
    /// is the length of the slanted crust offset.
    /// </summary>
    public float crustHeight = 0.025f;
    /// <summary>
    /// Scales the z given to curved quarter-pipe crust vertices, z = crustDepth * |crustOffset.x|;
    /// every other vertex keeps z at 0.
    /// </summary>
    public float crustDepth = -1f;
    /// <summary>
    /// Mesh floor y for every column; the collider corners use -0.5 directly.
    /// </summary>
    public float bottom = -0.5f;
    /// <summary>
    /// Length of the flat spawn line; the hero spawn point goes at its middle.
    /// </summary>
    public float spawnWidth = 0.1f;
    public Vector2 featureRangePoint = new Vector2(0.075f, 0.05f);
    public Vector2 featureRangeLineSM = new Vector2(0.075f, 0.05f);
    public Vector2 featureRangeLineMD = new Vector2(0.125f, 0.1f);
    public Vector2 featureRangeLineLG = new Vector2(0.25f, 0.2f);
    public Vector2 featureRangeGapSM = new Vector2(0.075f, 0.05f);
    public Vector2 featureRangeGapMD = new Vector2(0.125f, 0.1f);
    public Vector2 featureRangeGapLG = new Vector2(0.25f, 0.2f);
    public Vector2 featureRangeQPipe = new Vector2(0.25f, 0.2f);
    public Vector2 featureRangeTrailQPipeUp = new Vector2(0.0275f, 0.025f);
    public Vector2 featureRangeTrailQPipeDown = new Vector2(0.02f, 0.01f);
    public Vector2 featureRangeLipCosCurve = new Vector2(0.0275f, 0.025f);
    /// <summary>
    /// Widths returned by getFeatureWidth; generateTerrain_old only places a feature when its width
    /// fits the space left before x = 0.5, and gaps and lines advance by exactly these amounts.
    /// </summary>
    public float featureWidthPoint = 0.05f;
    public float featureWidthLineSM = 0.05f;
    public float featureWidthLineMD = 0.1f;
    public float featureWidthLineLG = 0.2f;
    public float featureWidthGapSM = 0.05f;
    public float featureWidthGapMD = 0.1f;
    public float featureWidthGapLG = 0.2f;
    /// <summary>
    /// Total horizontal span of a quarter pipe; half of it is the rise or drop.
    /// </summary>
    public float featureWidthQPipe = 0.2f;
    /// <summary>
    /// Straight run at the end of an up pipe, taken out of its width: with the defaults the curve
    /// itself covers 0.2 - 0.1 = 0.1.
    /// </summary>
    public float featureTrailQPipeUp = 0.1f;
    public float featureTrailQPipeDown = 0.1f;
    /// <summary>
    /// Empty spacing after a curve; no vertices are placed in it, so the next column's join bridges
    /// it with a straight segment.
    /// </summary>
    public float featureTrailAllCurves = 0.01f;
    /// <summary>
    /// Full cos-curve span including a featureLipCosCurve lip on each side, which leaves 0.25 - 2 *
    /// 0.05 = 0.15 for the curve itself.
    /// </summary>
    public float featureWidthCosCurve = 0.25f;
    public float featureHeightCosCurve = 0.1f;
    public float featureLipCosCurve = 0.05f;
    /// <summary>
    /// Surface vertex counts per curve; each quarter pipe builds this many surface and this many
    /// crust vertices, and the index arithmetic of its triangles depends on that.
    /// </summary>
    public int featureStepsQuarterPipe = 16;
    public int featureStepsCosCurve = 16;
    public Vector2 featureLeadEasyPoint = new Vector2(0.02f, 0.03f);
    public Vector2 featureLeadEasyLine = new Vector2(0.02f, 0.03f);
    public Vector2 featureLeadEasyGap = new Vector2(0.01f, 0.02f);
    public Vector2 featureLeadEasyQPipe = new Vector2(0.01f, 0.02f);
    public Vector2 featureLeadEasyCosCurve = new Vector2(0.01f, 0.02f);
    public Vector2 featureLeadHardPoint = new Vector2(0.01f, 0.02f);
    public Vector2 featureLeadHardLine = new Vector2(0.01f, 0.02f);
    public Vector2 featureLeadHardGap = new Vector2(0f, 0f);
    public Vector2 featureLeadHardQPipe = new Vector2(0f, 0f);
    public Vector2 featureLeadHardCosCurve = new Vector2(0f, 0f);
    /// <summary>
    /// Lead ranges read by getFeatureLead: the space before a feature starts, lerped between x and
    /// y by a random value.
    /// </summary>
    public Vector2 featureLeadPoint = new Vector2(0.01f, 0.02f);
    public Vector2 featureLeadLine = new Vector2(0.01f, 0.02f);
    public Vector2 featureLeadGap = new Vector2(0f, 0f);
    public Vector2 featureLeadQPipe = new Vector2(0f, 0f);
    public Vector2 featureLeadCosCurve = new Vector2(0f, 0f);
    public float uvTop = 1f;
    public float uvCrust = 0.5f;

    public Color vertColor = Colors.green();

    /// <summary>
    /// Local bounds of the surface, written by generation and mapped to world space by
    /// getWorldLimits; both stay zero until the first generation.
    /// </summary>
    private Vector3 vertMax = Vector3.zero;
    private Vector3 vertMin = Vector3.zero;

// PUBLIC METHODS

    public void initialize(GunswingerGameSession session)
    {
        // Caches the mesh and the session; this must run before getTrailingHeight or
        // generateTerrain, which both dereference them.
        MeshFilter mf = GetComponent<MeshFilter>();
        this.mMesh = mf.mesh;
        game = session;
    }

	/// <summary>
	/// Reseeds the shared generator from the stage seed and draws one height in
	/// limitMin.y..limitMax.y, so a stage yields the same height whenever getStageSeed returns the
	/// same seed, and every later draw continues from this seed.
	/// </summary>
	public float getTrailingHeight( int stage )
    {
        Random.SetSeed( game.getStageSeed(stage) );
        return Random.SeededRange( limitMin.y, limitMax.y );
    }

    /// <summary>
    /// Maps the local surface bounds through this transform; it always returns true, and before any
    /// generation both outputs are the transform of the local origin.
    /// </summary>
    public bool getWorldLimits( out Vector3 worldMin, out Vector3 worldMax )
    {
        worldMin = transform.TransformPoint( this.vertMin );
        worldMax = transform.TransformPoint( this.vertMax );
        return true;
    }

    public void generateTerrain( int stage )
    {
        // The head uses the previous stage's seed and the tail uses this stage's seed, so this
        // piece's left end gets the height the previous stage computed for its right end; the
        // second call also leaves the generator seeded for this stage.
        float headHeight = getTrailingHeight( stage - 1 );
        float tailHeight = getTrailingHeight( stage );

        // The lists are reused across generations: cleared if they exist, created on the first
        // call.
        if (verts != null) {
            verts.Clear();
            uvs.Clear();
            tris.Clear();
            pathPts.Clear();
        } else {
            this.verts = new List<Vector3>();
            this.uvs = new List<Vector2>();
            this.tris = new List<int>();
            this.pathPts = new List<Vector2>();
        }

        // Bottom corners go first, right then left, so the surface points appended afterwards
        // trace the polygon's top edge left to right.
        pathPts.Add(new Vector2(0.5f, -0.5f));
        pathPts.Add(new Vector2(-0.5f, -0.5f));

        Vector2 startPos = new Vector2(-0.5f, headHeight);

        // leading vert
        startPos = addLeadingVert( startPos );

        // trailing line
        startPos = addFeatureSpawn( startPos );
        // addFeatureSpawn returns the spawn midpoint, which this assignment replaces; this single
        // column at x = 0.5 joins straight to the spawn line's end column, which is (-0.4, head)
        // with the default spawnWidth.
        startPos = addFeaturePoint(new Vector2(0.5f, tailHeight));
        // The top runs flat at the head height, then straight to the tail, so those two bound it.
        vertMin = new Vector3(-0.5f, Mathf.Min(headHeight, tailHeight), 0);
        vertMax = new Vector3(0.5f, Mathf.Max(headHeight, tailHeight), 0);

        // render!
        mMesh.Clear();
        // Clearing first drops the old triangles before the new vertex count is set; vertices must
        // be in place before SetTriangles, and the colors and normals set next must match their
        // count.
        mMesh.SetVertices(verts);
        mMesh.SetUVs(0, uvs);
        mMesh.SetTriangles(tris, 0);
        // Colors and normals come last because their arrays are sized from the vertex list just
        // uploaded.
        computeColorNormals();

        // update physics collider
        polyCollider.SetPath(0, pathPts.ToArray());
    }

	/// <summary>
	/// Random layout: after the leading column it keeps drawing feature types and appending them
	/// until x reaches 0.5, then closes with the tail column as generateTerrain does.
	/// </summary>
	public void generateTerrain_old( int stage )
	{
        float headHeight = getTrailingHeight( stage - 1 );
        float tailHeight = getTrailingHeight( stage );
	
		// init - and cannibalize every trailing terrain from the pool
		if (this.verts != null) {
			this.verts.Clear();
			this.uvs.Clear();
            this.tris.Clear();
            this.pathPts.Clear();
		} else {
			this.verts = new List<Vector3>();
            this.uvs = new List<Vector2>();
			this.tris = new List<int>();
            this.pathPts = new List<Vector2>();
		}

        pathPts.Add(new Vector2(0.5f, -0.5f));
        pathPts.Add(new Vector2(-0.5f, -0.5f));

        Vector2 startPos = new Vector2(-0.5f, headHeight);
        
        // leading vert
        startPos = addLeadingVert( startPos );

        int maxTries = 0;
        // Total is the count of real features (11) and serves as the bound of the integer draw.
        int features = (int)TerrainFeatures.Total;
        // Bounds start as the full x span at the head height and grow with each feature's end
        // position.
        vertMin = new Vector3(-0.5f, headHeight, 0);
        vertMax = new Vector3(0.5f, headHeight, 0);

        // Each pass draws one type, may remap it for difficulty, then places it or a fallback;
        // width is the space left before the right edge.
        while (startPos.x < 0.5f) {
            float width = 0.5f - startPos.x;
            int feature = Random.SeededRange(0, features);
            maxTries++;

            // RESTRICTED AREAS
            if (this.difficulty < this.difficultyLimitSM) {
                // Easy difficulty: small gaps and lines become medium ones, and other types pass
                // through unchanged.
                switch((TerrainFeatures)feature)
                {
                    case TerrainFeatures.GapSM: feature = (int)TerrainFeatures.GapMD;
                        break;
                    case TerrainFeatures.LineSM: feature = (int)TerrainFeatures.LineMD;
                        break;
                }
            } else if (this.difficulty >= this.difficultyLimitLG) {
                // Hard difficulty: large gaps and lines become medium ones.
                switch((TerrainFeatures)feature)
                {
                    case TerrainFeatures.GapLG: feature = (int)TerrainFeatures.GapMD;
                        break;
                    case TerrainFeatures.LineLG: feature = (int)TerrainFeatures.LineMD;
                        break;
                }
            }

            // Point widths are capped to the remaining width so a point cannot be drawn past the
            // edge; heights keep the configured range.
            Vector2 limMin = new Vector2(Mathf.Min(limitMin.x, width), limitMin.y);
            Vector2 limMax = new Vector2(Mathf.Min(limitMax.x, width), limitMax.y);

            // A feature is placed only if its nominal width fits. Otherwise a mid point fills the
            // space when it is wider than a point, and when even that fails x jumps to 0.5 to end
            // the loop, leaving the tail column to close the span. Example: width 0.08 with GapMD
            // (0.1) drawn falls back to a mid point, since 0.08 > 0.05.
            if (getFeatureWidth((TerrainFeatures)feature) <= width)
            {
                switch((TerrainFeatures)feature)
                {
                    case TerrainFeatures.PointMid: startPos = addFeaturePointMid(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.PointL: startPos = addFeaturePointL(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.PointR: startPos = addFeaturePointR(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.GapSM: startPos = addFeatureGapSM(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.GapMD: startPos = addFeatureGapMD(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.GapLG: startPos = addFeatureGapLG(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.LineSM: startPos = addFeatureLineSM(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.LineMD: startPos = addFeatureLineMD(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.LineLG: startPos = addFeatureLineLG(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.QuarterPipe: startPos = addFeatureQuarterPipe(startPos, limMin, limMax);
                        break;
                    case TerrainFeatures.CosCurve: startPos = addFeatureCosCurve(startPos, limMin, limMax);
                        break;
                }
            } else if (width > getFeatureWidth(TerrainFeatures.PointMid)) {
                startPos = addFeaturePointMid(startPos, limMin, limMax);
            } else {
                startPos.x = 0.5f;
            }

            // Bounds follow each feature's returned end point only; interior curve vertices are
            // not included.
            vertMin.x = Mathf.Min(vertMin.x, startPos.x);
            vertMin.y = Mathf.Min(vertMin.y, startPos.y);
            vertMax.x = Mathf.Max(vertMax.x, startPos.x);
            vertMax.y = Mathf.Max(vertMax.y, startPos.y);
        }

        // trailing line
        startPos = addFeaturePoint(new Vector2(0.5f, tailHeight));
        
        // render!
        mMesh.Clear();
        // Same upload order as generateTerrain: vertices, then uvs and triangles, then colors and
        // normals.
        mMesh.SetVertices(verts);
        mMesh.SetUVs(0, uvs);
        mMesh.SetTriangles(tris, 0);
        computeColorNormals();

        // update physics collider
        polyCollider.SetPath(0, pathPts.ToArray());
    }

    /// <summary>
    /// The random value is drawn before the switch, so every call advances the generator by one
    /// draw, even for Total. Example: featureLeadPoint (0.01, 0.02) with a draw of 0.5 gives a lead
    /// of 0.015; with the defaults, gaps, pipes and cos curves get 0.
    /// </summary>
    private float getFeatureLead(TerrainFeatures type)
    {
        float difficultyRange = Random.SeededValue();
        Vector2 range;

        switch(type)
        {
            case TerrainFeatures.PointMid: range = featureLeadPoint;
                break;
            case TerrainFeatures.PointL: range = featureLeadPoint;
                break;
            case TerrainFeatures.PointR: range = featureLeadPoint;
                break;
            case TerrainFeatures.GapSM: range = featureLeadGap;
                break;
            case TerrainFeatures.GapMD: range = featureLeadGap;
                break;
            case TerrainFeatures.GapLG: range = featureLeadGap;
                break;
            case TerrainFeatures.LineSM: range = featureLeadLine;
                break;
            case TerrainFeatures.LineMD: range = featureLeadLine;
                break;
            case TerrainFeatures.LineLG: range = featureLeadLine;
                break;
            case TerrainFeatures.QuarterPipe: range = featureLeadQPipe;
                break;
            case TerrainFeatures.CosCurve: range = featureLeadCosCurve;
                break;
            default: return 0f;
        }
        
        return Mathf.Lerp(range.x, range.y, difficultyRange);
    }

    /// <summary>
    /// Nominal horizontal size of each type; Total and any other value give 0.
    /// </summary>
    private float getFeatureWidth(TerrainFeatures type)
    {
        switch(type)
        {
            case TerrainFeatures.PointMid: return featureWidthPoint;
            case TerrainFeatures.PointL: return featureWidthPoint;
            case TerrainFeatures.PointR: return featureWidthPoint;
            case TerrainFeatures.GapSM: return featureWidthGapSM;
            case TerrainFeatures.GapMD: return featureWidthGapMD;
            case TerrainFeatures.GapLG: return featureWidthGapLG;
            case TerrainFeatures.LineSM: return featureWidthLineSM;
            case TerrainFeatures.LineMD: return featureWidthLineMD;
            case TerrainFeatures.LineLG: return featureWidthLineLG;
            case TerrainFeatures.QuarterPipe: return featureWidthQPipe;
            case TerrainFeatures.CosCurve: return featureWidthCosCurve;
            default: return 0f;
        }
    }

    private void joinToPriorShapeSmooth( int vertStart )
    {
    }

    /// <summary>
    /// Stitches the previous column (top, crust, bottom at vertStart-3, -2 and -1) to the column
    /// starting at vertStart with four triangles: two for the crust band between the top and crust
    /// lines, and two for the body between crust and floor. It needs at least three earlier
    /// vertices laid out in that top, crust, bottom order.
    /// </summary>
    private void joinToPriorShape( int vertStart )
    {
        tris.Add(vertStart - 3);
        tris.Add(vertStart);
        tris.Add(vertStart - 2);

        tris.Add(vertStart - 2);
        tris.Add(vertStart);
        tris.Add(vertStart + 1);

        tris.Add(vertStart - 1);
        tris.Add(vertStart - 2);
        tris.Add(vertStart + 1);

        tris.Add(vertStart - 1);
        tris.Add(vertStart + 1);
        tris.Add(vertStart + 2);
    }

    /// <summary>
    /// Same four triangles with the same winding, but the new top, crust and bottom indices are
    /// passed separately for shapes that are not laid out as one column; the quarter pipes pass
    /// their first surface vertex, their first crust vertex and a floor corner.
    /// </summary>
    private void joinToPriorShape( int vertStart, int vertA, int vertB, int vertC )
    {
        tris.Add(vertStart - 2);
        tris.Add(vertStart - 3);
        tris.Add(vertA);

        tris.Add(vertStart - 2);
        tris.Add(vertA);
        tris.Add(vertB);

        tris.Add(vertStart - 1);
        tris.Add(vertStart - 2);
        tris.Add(vertB);

        tris.Add(vertStart - 1);
        tris.Add(vertB);
        tris.Add(vertC);
    }

    /// <summary>
    /// Appends one column with its crust crustHeight straight below, adds one collider point, joins
    /// to the previous column and returns pos unchanged.
    /// </summary>
    private Vector2 addFeaturePoint( Vector2 pos )
    {
        int vertStart = verts.Count;

        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        verts.Add(new Vector3(pos.x, pos.y - crustHeight, 0));
        verts.Add(new Vector3(pos.x, bottom, 0));

        uvs.Add(new Vector2(pos.x, uvTop));
        uvs.Add(new Vector2(pos.x, uvCrust));
        uvs.Add(new Vector2(pos.x, uvBot));

        joinToPriorShape( vertStart );

        return pos;
    }

    /// <summary>
    /// Like the one-argument form, but the crust vertex sits at crustPos so curves can slant the
    /// crust; its uv still uses the surface x.
    /// </summary>
    private Vector2 addFeaturePoint( Vector2 pos, Vector2 crustPos )
    {
        int vertStart = verts.Count;

        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        verts.Add(new Vector3(crustPos.x, crustPos.y, 0));
        verts.Add(new Vector3(pos.x, bottom, 0));

        uvs.Add(new Vector2(pos.x, uvTop));
        uvs.Add(new Vector2(pos.x, uvCrust));
        uvs.Add(new Vector2(pos.x, uvBot));

        joinToPriorShape( vertStart );

        return pos;
    }

    /// <summary>
    /// Draws a candidate and snaps small changes away. Example with inner 0.01 and outer 0.0225,
    /// from prev 0.5: 0.505 returns 0.5, 0.515 returns 0.5225, 0.48 returns 0.4775, and 0.6 stays
    /// 0.6. A pushed result can land up to the outer distance outside the drawn range.
    /// </summary>
    private float getDeadzoneHeight( float prev, float rangeMin, float rangeMax )
    {
        float candidate = Random.SeededRange( rangeMin, rangeMax );
        float offset = candidate - prev;

        if (Mathf.Abs(offset) < this.featureHeightDeadzoneOuter) {
            if (Mathf.Abs(offset) < this.featureHeightDeadzoneInner) {
                return prev;
            } else {
                if (candidate < prev) {
                    return prev - this.featureHeightDeadzoneOuter;
                } else {
                    return prev + this.featureHeightDeadzoneOuter;
                }
            }
        }

        return candidate;
    }

    /// <summary>
    /// Keeps the existing list object when there is one and only empties it.
    /// </summary>
    private void clearFeatureDetails()
    {
        if (this.featureDetails == null) {
            this.featureDetails = new List<string>();
        } else {
            this.featureDetails.Clear();
        }
    }

        private void addFeatureTitle(string label)
        {
        }
    
        private void addFeatureTitle(string label, float detail)
        {
        }

        private void addFeatureTitle(string label, Vector2 detail)
        {
        }

    /// <summary>
    /// Places the point at the current x and then skips its width, so the point is the left end of
    /// its span; the width is drawn before the height, and reordering those draws changes all later
    /// terrain for a seed.
    /// </summary>
    private Vector2 addFeaturePointL( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        float width = Random.SeededRange( limMin.x, limMax.x );
        
        startPos.y = getDeadzoneHeight( startPos.y, limMin.y, limMax.y );
        startPos = addFeaturePoint( startPos );

        startPos.x += width;
        return startPos;
    }

    /// <summary>
    /// Skips the width first and then places the point, so the point is the span's right end and
    /// the join into it slopes across the whole width.
    /// </summary>
    private Vector2 addFeaturePointR( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        float width = Random.SeededRange( limMin.x, limMax.x );

        startPos.x += width;
        startPos.y = getDeadzoneHeight( startPos.y, limMin.y, limMax.y );
        return addFeaturePoint( startPos );
    }

    /// <summary>
    /// Lead, then half the drawn width, then the point, then the other half, so the point sits in
    /// the middle. Example: a lead of 0.015 and a width of 0.1 from x = 0 put the point at 0.065
    /// and return x = 0.115.
    /// </summary>
    private Vector2 addFeaturePointMid( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.PointMid);
        float width = Random.SeededRange( limMin.x, limMax.x );

        startPos.x += width * 0.5f;
        startPos.y = getDeadzoneHeight( startPos.y, limMin.y, limMax.y );
        startPos = addFeaturePoint( startPos );
        startPos.x += width * 0.5f;
        return startPos;
    }

    /// <summary>
    /// Adds no vertices and ignores the limits; it only moves x by lead plus width, so the next
    /// column's join spans the gap with one straight segment.
    /// </summary>
    private Vector2 addFeatureGapSM( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.GapSM);
        startPos.x += getFeatureWidth(TerrainFeatures.GapSM);
        return startPos;
    }

    private Vector2 addFeatureGapMD( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.GapMD);
        startPos.x += getFeatureWidth(TerrainFeatures.GapMD);
        return startPos;
    }

    private Vector2 addFeatureGapLG( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.GapLG);
        startPos.x += getFeatureWidth(TerrainFeatures.GapLG);
        return startPos;
    }

    /// <summary>
    /// Lead, then a new deadzone height, then a flat line of the small width; the join into the
    /// line's first column carries the height change as a slope across the lead.
    /// </summary>
    private Vector2 addFeatureLineSM( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.LineSM);
        startPos.y = getDeadzoneHeight( startPos.y, limMin.y, limMax.y );
        return addFeatureLineFlat( startPos, getFeatureWidth(TerrainFeatures.LineSM) );
    }

    private Vector2 addFeatureLineMD( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.LineMD);
        startPos.y = getDeadzoneHeight( startPos.y, limMin.y, limMax.y );
        return addFeatureLineFlat( startPos, getFeatureWidth(TerrainFeatures.LineMD) );
    }

    private Vector2 addFeatureLineLG( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.LineLG);
        startPos.y = getDeadzoneHeight( startPos.y, limMin.y, limMax.y );
        return addFeatureLineFlat( startPos, getFeatureWidth(TerrainFeatures.LineLG) );
    }

    /// <summary>
    /// Appends two columns len apart at one height and joins them; with joinPrior false the first
    /// column stays unattached to what came before. skipCrust gives the top vertices the crust v
    /// coordinate, so the top-to-crust band samples one texture row. Returns the end position.
    /// </summary>
    private Vector2 addFeatureLineFlat( Vector2 pos, float len, bool joinPrior = true, bool skipCrust = false )
    {
        int vertStart = verts.Count;

        // emlaciter A
        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        verts.Add(new Vector3(pos.x, pos.y - crustHeight, 0));
        verts.Add(new Vector3(pos.x, bottom, 0));

        if (skipCrust) {
            uvs.Add(new Vector2(pos.x, uvCrust));
            uvs.Add(new Vector2(pos.x, uvCrust));
            uvs.Add(new Vector2(pos.x, uvBot));
        } else {
            uvs.Add(new Vector2(pos.x, uvTop));
            uvs.Add(new Vector2(pos.x, uvCrust));
            uvs.Add(new Vector2(pos.x, uvBot));
        }

        // Only x moves, so the second column keeps the first one's height and the segment is flat.
        pos.x += len;

        // emlaciter A
        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        verts.Add(new Vector3(pos.x, pos.y - crustHeight, 0));
        verts.Add(new Vector3(pos.x, bottom, 0));

        if (skipCrust) {
            uvs.Add(new Vector2(pos.x, uvCrust));
            uvs.Add(new Vector2(pos.x, uvCrust));
            uvs.Add(new Vector2(pos.x, uvBot));
        } else {
            uvs.Add(new Vector2(pos.x, uvTop));
            uvs.Add(new Vector2(pos.x, uvCrust));
            uvs.Add(new Vector2(pos.x, uvBot));
        }

        if (joinPrior) {
            joinToPriorShape( vertStart );
        }

        // The second column is always joined to the first, whatever joinPrior says.
        joinToPriorShape( vertStart + 3 );

        return pos;
    }

    /// <summary>
    /// One draw picks up or down, and the other direction is used when the end height would leave
    /// limMin.y..limMax.y; that fallback is not checked again. Example: from 0.45 with limMin.y
    /// 0.42, a downward pick would end at 0.35, so the pipe goes up to 0.55. The rise or drop is
    /// half the pipe width, 0.1 by default.
    /// </summary>
    private Vector2 addFeatureQuarterPipe( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.QuarterPipe);

        float pipeDrop = featureWidthQPipe * 0.5f;
        float uDown = Random.SeededRange( -1f, 1f );

        if (uDown < 0f) {
            float endHeight = startPos.y - pipeDrop;

            if (endHeight >= limMin.y) {
                return addFeatureQuarterPipeDown( startPos, endHeight, featureWidthQPipe );
            } else {
                return addFeatureQuarterPipeUp( startPos, startPos.y + pipeDrop, featureWidthQPipe );
            }
        } else {
            float endHeight = startPos.y + pipeDrop;

            if (endHeight <= limMax.y) {
                return addFeatureQuarterPipeUp( startPos, endHeight, featureWidthQPipe );
            } else {
                return addFeatureQuarterPipeDown( startPos, startPos.y - pipeDrop, featureWidthQPipe );
            }
        }            
    }

    /// <summary>
    /// Builds a concave rise from two floor corners, steps surface vertices, steps crust vertices
    /// and a straight end column. Despite its name, vertLastTop indexes the bottom-right floor
    /// corner, with the bottom-left corner right after it; the floor under the curve is fanned from
    /// the bottom-right corner.
    /// </summary>
    private Vector2 addFeatureQuarterPipeUp(Vector2 pos, float endHeight, float width)
    {
        int vertLastTop = verts.Count;
        int vertStart, vertBotStart;
        float delta = endHeight - pos.y;

        // create botom-right vertex
        verts.Add(new Vector3(pos.x + width, bottom, 0));
        uvs.Add(new Vector2(pos.x + width, uvBot));

        // create botom-left vertex
        verts.Add(new Vector3(pos.x, bottom, 0));
        uvs.Add(new Vector2(pos.x, uvBot));

        // GENERATE STEPS //

        // params
        int steps = this.featureStepsQuarterPipe;
        float stepsf = steps;

        // START A FRESH LOOP AND CACHE INDICES
        vertStart = verts.Count;

        // create start top vertex
        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        uvs.Add(new Vector2(pos.x, uvTop));

        // params
        float widthMod = width - this.featureTrailQPipeUp;
        // for step: steps don't include the "next" position to smooth into next element
        for (int i=1; i<steps; i++)
        {
            // x' and y' try to follow a square curve
            float t = Mathf.Clamp01( (i + 1) / stepsf);
            float s = 1f - Mathf.Clamp01( i / stepsf);
            float stepX = pos.x + widthMod * (1f - s*s);
            float stepY = pos.y + delta * (t*t);
            
            pathPts.Add(new Vector2(stepX, stepY));
            verts.Add(new Vector3(stepX, stepY, 0));
            uvs.Add(new Vector2(stepX, uvTop));
        }

        // START A NEW LOOP A-GAIN
        vertBotStart = verts.Count;

        // for step
        Vector3 vertSeed = this.verts[vertStart];
        // One crust vertex per surface vertex, offset along the direction from the curve's first
        // vertex to this one rather than along the local tangent. The first vertex drops straight
        // down; the others use that direction turned a quarter turn clockwise, which for a rise to
        // the right points down and to the right.
        for (int i=0; i<steps; i++)
        {
            // copy the params
            Vector3 vert = verts[vertStart+i];

            // start perpendicular direction
            Vector3 dirPer = vert - vertSeed;
            Vector3 crustOffset;

            if (dirPer.sqrMagnitude <= Mathf.Epsilon) {
                crustOffset = new Vector3(0f, -crustHeight, 0f);
            } else {
                Vector3 dirPerN = dirPer.normalized;
                crustOffset = -(new Vector3(-dirPerN.y, dirPerN.x, 0f)) * crustHeight;
                // vert is a copy of the Vector3 struct, so this z only reaches the crust vertex
                // built from it; the surface vertex keeps z = 0.
                vert.z = crustDepth * Mathf.Abs(crustOffset.x);
            }
            
            verts.Add(vert + crustOffset);
            uvs.Add(new Vector2(vert.x, uvCrust));
        }

        // The curve ends widthMod along and the trail adds the rest of the width. The triangles
        // then join the prior column to the first surface vertex, the first crust vertex and the
        // bottom-right corner, close the floor with one triangle through both corners, fan the
        // area under the crust from the bottom-right corner, and fill the surface-to-crust band
        // with quads.
        pos.x += widthMod;
        pos.y = endHeight;

        // TRIS - first tri independent
        joinToPriorShape( vertLastTop, vertStart, vertBotStart, vertLastTop );

        // TRIS - left triangle independent
        tris.Add(vertLastTop);
        tris.Add(vertLastTop+1);
        tris.Add(vertBotStart);

        // TRIS - lower triangles
        for (int i=0; i<steps-1; i++)
        {
            tris.Add(vertLastTop);
            tris.Add(vertBotStart+i);
            tris.Add(vertBotStart+i+1);
        }

        // TRIS - upper triangles
        for (int i=0; i<steps-1; i++)
        {
            // set 1
            tris.Add(vertStart+i);
            tris.Add(vertBotStart+i+1);
            tris.Add(vertBotStart+i);
            // set 2
            tris.Add(vertStart+i);
            tris.Add(vertStart+i+1);
            tris.Add(vertBotStart+i+1);
        }

        // START OF NEW BASTARD LOOP
        pos.x += this.featureTrailQPipeUp;
        // End column at the start x plus the full width, at endHeight. The trapezoid triangles
        // link the last surface and crust vertices (vertBotStart-1 and vertEnd-1) to it, and its
        // three vertices are the last ones added, so the next feature's join attaches here.
        int vertEnd = verts.Count;

        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        verts.Add(new Vector3(pos.x, pos.y - crustHeight, 0));
        verts.Add(new Vector3(pos.x, bottom, 0));

        uvs.Add(new Vector2(pos.x, uvTop));
        uvs.Add(new Vector2(pos.x, uvCrust));
        uvs.Add(new Vector2(pos.x, uvBot));

        // TRIS - outer trapezoid (independent tris)
        // tri 1
        tris.Add(vertBotStart-1);
        tris.Add(vertEnd);
        tris.Add(vertEnd-1);
        // tri 2
        tris.Add(vertEnd-1);
        tris.Add(vertEnd);
        tris.Add(vertEnd+1);
        // tri 3
        tris.Add(vertLastTop);
        tris.Add(vertEnd-1);
        tris.Add(vertEnd+1);
        // tri 4
        tris.Add(vertLastTop);
        tris.Add(vertEnd+1);
        tris.Add(vertEnd+2);

        // Spacing after the pipe: the returned x is start + width + featureTrailAllCurves, 0.21
        // past this method's start with the defaults.
        pos.x += this.featureTrailAllCurves;

        return pos;
    }

    /// <summary>
    /// Mirror of the up pipe for a convex drop: here vertLastTop is the bottom-left corner and
    /// vertLastTop+1 the bottom-right one, the floor fan and the closing floor triangle pivot on
    /// the bottom-left corner, and the end trapezoid hangs from the bottom-right corner.
    /// </summary>
    private Vector2 addFeatureQuarterPipeDown(Vector2 pos, float endHeight, float width)
    {
        int vertLastTop = verts.Count;
        int vertStart, vertBotStart;
        float delta = endHeight - pos.y;

        // create botom-left vertex
        verts.Add(new Vector3(pos.x, bottom, 0));
        uvs.Add(new Vector2(pos.x, uvBot));

        // create botom-right vertex
        verts.Add(new Vector3(pos.x + width, bottom, 0));
        uvs.Add(new Vector2(pos.x + width, uvBot));

        // GENERATE STEPS //

        // params
        int steps = this.featureStepsQuarterPipe;
        float stepsf = steps;

        // START A FRESH LOOP AND CACHE INDICES
        vertStart = verts.Count;

        // create start top vertex
        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        uvs.Add(new Vector2(pos.x, uvTop));

        // params
        float widthMod = width - this.featureTrailQPipeDown;
        // for step: steps don't include the "next" position to smooth into next element
        for (int i=1; i<steps; i++)
        {
            // x' and y' try to follow a square curve
            float t = Mathf.Clamp01( (i + 1) / stepsf);
            float s = 1f - Mathf.Clamp01( i / stepsf);
            // The easings swap roles: x eases in with t² and y eases out with 1 - s², so the drop
            // is steep at the start. With 16 steps, i = 1 gives 1.6% of widthMod and 12.1% of the
            // drop.
            float stepX = pos.x + widthMod * (t*t);
            float stepY = pos.y + delta * (1f - s*s);
            
            pathPts.Add(new Vector2(stepX, stepY));
            verts.Add(new Vector3(stepX, stepY, 0));
            uvs.Add(new Vector2(stepX, uvTop));
        }

        // START A NEW LOOP A-GAIN
        vertBotStart = verts.Count;

        // for step
        Vector3 vertSeed = this.verts[vertStart];
        for (int i=0; i<steps; i++)
        {
            // copy the params
            Vector3 vert = verts[vertStart+i];

            // start perpendicular direction
            Vector3 dirPer = vert - vertSeed;
            Vector3 crustOffset;

            if (dirPer.sqrMagnitude <= Mathf.Epsilon) {
                crustOffset = new Vector3(0f, -crustHeight, 0f);
            } else {
                // For a drop to the right along (1, -1)/√2, this perpendicular is (1, 1)/√2;
                // adding up and normalizing gives about (0.38, 0.92), so the negated offset puts
                // the crust about 0.38 crustHeight left of and 0.92 crustHeight below the surface
                // vertex.
                Vector3 dirPerN = new Vector3(-dirPer.y, dirPer.x, 0f);
                dirPerN = dirPerN.normalized + Vector3.up;
                crustOffset = dirPerN.normalized * -crustHeight;
                vert.z = crustDepth * Mathf.Abs(crustOffset.x);
            }
            
            verts.Add(vert + crustOffset);
            uvs.Add(new Vector2(vert.x, uvCrust));
        }

        // After the shared first join, the left triangle uses both floor corners and the last
        // crust vertex (vertBotStart+steps-1), and the band quads are wound from the crust side.
        pos.x += widthMod;
        pos.y = endHeight;

        // TRIS - first tri independent
        joinToPriorShape( vertLastTop, vertStart, vertBotStart, vertLastTop );

        // TRIS - left triangle independent
        tris.Add(vertLastTop);
        tris.Add(vertBotStart+steps-1);
        tris.Add(vertLastTop+1);

        // TRIS - lower triangles
        for (int i=0; i<steps-1; i++)
        {
            tris.Add(vertLastTop);
            tris.Add(vertBotStart+i);
            tris.Add(vertBotStart+i+1);
        }

        // TRIS - upper triangles
        for (int i=0; i<steps-1; i++)
        {
            // upper triangles
            tris.Add(vertBotStart+i);
            tris.Add(vertStart+i);
            tris.Add(vertStart+i+1);
            // lower triangles
            tris.Add(vertBotStart+i);
            tris.Add(vertStart+i+1);
            tris.Add(vertBotStart+i+1);
        }

        // START OF NEW BASTARD LOOP
        pos.x += this.featureTrailQPipeDown;
        // End column as in the up pipe; tri 1 starts from the last surface vertex,
        // vertStart+steps-1, and tris 3 and 4 pivot on the bottom-right corner.
        int vertEnd = verts.Count;

        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        verts.Add(new Vector3(pos.x, pos.y - crustHeight, 0));
        verts.Add(new Vector3(pos.x, bottom, 0));

        uvs.Add(new Vector2(pos.x, uvTop));
        uvs.Add(new Vector2(pos.x, uvCrust));
        uvs.Add(new Vector2(pos.x, uvBot));

        // TRIS - outer trapezoid (independent tris)
        // tri 1
        tris.Add(vertStart+steps-1);
        tris.Add(vertEnd);
        tris.Add(vertEnd-1);
        // tri 2
        tris.Add(vertEnd-1);
        tris.Add(vertEnd);
        tris.Add(vertEnd+1);
        // tri 3
        tris.Add(vertLastTop+1);
        tris.Add(vertEnd-1);
        tris.Add(vertEnd+1);
        // tri 4
        tris.Add(vertLastTop+1);
        tris.Add(vertEnd+1);
        tris.Add(vertEnd+2);

        pos.x += this.featureTrailAllCurves;

        return pos;
    }

    /// <summary>
    /// Same direction choice as the quarter pipe: one draw picks down or up, and a move that would
    /// leave the height limits flips sign without a second check. The amount is
    /// featureHeightCosCurve, 0.1 by default.
    /// </summary>
    private Vector2 addFeatureCosCurve( Vector2 startPos, Vector2 limMin, Vector2 limMax )
    {
        startPos.x += getFeatureLead(TerrainFeatures.CosCurve);

        float height = featureHeightCosCurve;
        float updown = Random.SeededRange( -1f, 1f );

        if (updown < 0f) {
            if (startPos.y - height >= limMin.y) {
                return addFeatureCosCurve( startPos, -height, featureWidthCosCurve );
            } else {
                return addFeatureCosCurve( startPos, height, featureWidthCosCurve );
            }
        } else {
            if (startPos.y + height <= limMax.y) {
                return addFeatureCosCurve( startPos, height, featureWidthCosCurve );
            } else {
                return addFeatureCosCurve( startPos, -height, featureWidthCosCurve );
            }
        }
    }

    /// <summary>
    /// Lays a half-cosine surface as steps single columns, each with its own slanted crust from the
    /// two-argument addFeaturePoint, with a lip on each side.
    /// </summary>
    private Vector2 addFeatureCosCurve( Vector2 pos, float height, float width )
    {
        // GENERATE STEPS //
        int steps = this.featureStepsCosCurve;
        float stepsf = steps;

        // lip in.. every curve needs a little lip at the "lead" to keep
        // it within limits and have it do more than just smooth spline it
        pos.x += this.featureLipCosCurve;

        // cache seed
        float seedX = pos.x;
        float seedY = pos.y;

        // final params
        float widthCurve = width - 2 * featureLipCosCurve;

        // The crust direction is measured from this first curve point, as in the quarter pipes.
        Vector2 vertSeed = new Vector2(seedX, seedY);
        // for step: steps don't include the "next" position to smooth into next element
        for (int i=0; i<steps; i++)
        {
            // normalize and params
            float t = Mathf.Clamp01( i / stepsf);

            // params
            pos.x = seedX + t * widthCurve;
            // Half a cosine period starting at seedY, eased at both ends; a positive height rises.
            pos.y = seedY + 0.5f * height - 0.5f*height * Mathf.Cos(t * Mathf.PI*1f);
            
            // mantain crust
            Vector2 dirPer = (pos - vertSeed);
            Vector2 delta;
            if (dirPer.sqrMagnitude <= Mathf.Epsilon) {
                delta = new Vector2(0f, -crustHeight);
            } else {
                // The perpendicular is blended with straight up, as in the down pipe, then flipped
                // and scaled to crustHeight; the first point, at the seed itself, drops straight
                // down.
                Vector2 dirPerN = new Vector2(-dirPer.y, dirPer.x);
                dirPerN = dirPerN.normalized + Vector2.up;
                delta = dirPerN.normalized * -crustHeight;
            }
            
            // addFeaturePoint returns pos unchanged, so pos still equals this step's surface
            // point.
            pos = addFeaturePoint( pos, pos + delta );
        }

        // t never reaches 1, so with 16 steps the last point lies at 15/16 of widthCurve and 0.99
        // of the height, 0.1406 across and 0.099 up with the defaults, and the closing lip column
        // keeps that height. From this method's start, x advances 0.05 + 0.1406 + 0.05 + 0.01 =
        // 0.2506.
        pos.x += featureLipCosCurve;
        pos = addFeaturePoint( pos );
        pos.x += featureTrailAllCurves;

        return pos;
    }

    /// <summary>
    /// First column: it adds no triangles because nothing precedes it, but every later join reads
    /// it as the previous three vertices.
    /// </summary>
    private Vector2 addLeadingVert( Vector2 pos )
    {
        pathPts.Add(new Vector2(pos.x, pos.y));
        verts.Add(new Vector3(pos.x, pos.y, 0));
        verts.Add(new Vector3(pos.x, pos.y - crustHeight, 0));
        verts.Add(new Vector3(pos.x, bottom, 0));

        uvs.Add(new Vector2(pos.x, uvTop));
        uvs.Add(new Vector2(pos.x, uvCrust));
        uvs.Add(new Vector2(pos.x, uvBot));

        return pos;
    }

    /// <summary>
    /// Lays a flat line spawnWidth long, joined to the leading column, and moves the HeroSpawnPoint
    /// on this object or a child to the line's midpoint in local coordinates. It returns that
    /// midpoint rather than the line's end; GetComponentInChildren yields null when there is no
    /// such component, and the position write then throws.
    /// </summary>
    private Vector2 addFeatureSpawn( Vector2 pos )
    {
        // place the spawn in the middle but adjust the terrain as if it's at the start

        Vector3 spawnPos = new Vector3(pos.x + spawnWidth * 0.5f, pos.y, 0);
        pos = addFeatureLineFlat( pos, spawnWidth, true, false );

        HeroSpawnPoint spawnPoint = this.gameObject.GetComponentInChildren<HeroSpawnPoint>();
        spawnPoint.transform.localPosition = spawnPos;

        return spawnPos;
    }

    /// <summary>
    /// One normal and one color per vertex, sized from verts so the arrays match the mesh's vertex
    /// count; every normal is (0, 0, -1) and every color is vertColor.
    /// </summary>
    private void computeColorNormals()
    {
        int len = this.verts.Count;
        Vector3[] normals = new Vector3[len];
        Color[] colors = new Color[len];
        Vector3 norm = -Vector3.forward;

        // for all verts
        for (int i=0; i<len; i++)
        {
            normals[i] = norm;
            colors[i] = this.vertColor;
        }

        mMesh.colors = colors;
        mMesh.normals = normals;
    }

    /// <summary>
    /// Sets the same normals as computeColorNormals and leaves the colors untouched.
    /// </summary>
    private void computeNormals()
    {
        int len = this.verts.Count;
        Vector3[] normals = new Vector3[len];
        Vector3 norm = -Vector3.forward;

        // for all verts
        for (int i=0; i<len; i++)
        {
            normals[i] = norm;
        }

        mMesh.normals = normals;
    }

    /// <summary>
    /// Total is not a feature but the count of the entries before it (11), used as the draw bound;
    /// getFeatureWidth and getFeatureLead return 0 for it.
    /// </summary>
    public enum TerrainFeatures
    {
        PointMid,   // basic "level" transition
        PointL,     // point with left-variation
        PointR,     // point with right-variation
        GapSM,      // gap, short-medium
        GapMD,      // gap, medium-length
        GapLG,      // gap, long-length
        LineSM,     // basic "line", short-medium
        LineMD,     // basic "line", medium-length
        LineLG,     // basic "line", long-length

        QuarterPipe,
        CosCurve,

        Total,
    }
}

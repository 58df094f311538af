/*
 * Draws a deformable net mesh whose vertices follow bone transforms moved by spring joints. Awake
 * tunes the springs, sets sorting, disables the inner colliders, builds the mesh and stores each
 * bone's starting pose. Every Update copies the bone positions into the vertices and recomputes
 * two centre vertices, and UVs are rebuilt when needUpdateUVs is set. The layout expects exactly
 * twelve bones in four rows of three, numbered 0 to 11, with vertices 12 and 13 added as centres
 * of the two top quads. reset restores the starting pose and disables the inner colliders, and
 * animateScore enables them.
 */
using UnityEngine;

public class BasketballNet : MonoBehaviour {

	public string sortingLayer = string.Empty;
	public int sortingOrder;

	public Vector2 uvWidths = new Vector2(0.25f, 0.75f);
	public Vector2 uvHeights = new Vector2(0.7f, 0.4f);

	public Transform[] bones;
	private Rigidbody2D[] boneRBs;

	public float dampingRatio = 0.95f;
	public float springFreq = 5.0f;

	private SpringJoint2D[] springs;

	public Collider2D[] innerBounds;

	public float[] forceScale;

	private MeshRenderer meshRenderer;
	private MeshFilter mMeshFilter;
	private Mesh mMesh;

	private Vector3[] verts;

	private Vector3[] posStart;
	private Vector3[] angStart;

	public bool needUpdateUVs;

	void Awake() {
		// Passing true includes inactive children, so springs on disabled objects are tuned as
		// well.
		this.springs = GetComponentsInChildren<SpringJoint2D>(true);
		//configure springs
		for (int i = 0; i < this.springs.Length; ++i) {
			this.springs[i].dampingRatio = this.dampingRatio;
			this.springs[i].frequency = this.springFreq;
		}

		meshRenderer = GetComponent<MeshRenderer>();
		// An empty name leaves the renderer's existing layer in place.
		if (this.sortingLayer != string.Empty) {
			this.meshRenderer.sortingLayerName = this.sortingLayer;
		}
		this.meshRenderer.sortingOrder = sortingOrder;

		this.mMeshFilter = this.GetComponent<MeshFilter>();
		// MeshFilter.mesh returns this object's own mesh instance, so per-frame vertex edits do
		// not touch the shared asset.
		this.mMesh = this.mMeshFilter.mesh;

		for (int i = 0; i < this.innerBounds.Length; ++i) {
			this.innerBounds[i].enabled = false;
		}

		// This must run after mMesh is assigned, because it clears and fills that mesh.
		this.setupVerts();

		this.posStart = new Vector3[this.bones.Length];
		this.angStart = new Vector3[this.bones.Length];
		this.boneRBs = new Rigidbody2D[this.bones.Length];

		for (int i = 0; i < this.bones.Length; ++i) {
			boneRBs[i] = bones[i].GetComponent<Rigidbody2D>();
			this.posStart[i] = this.bones[i].localPosition;
			this.angStart[i] = this.bones[i].localEulerAngles;
		}
	}

	private void setupVerts() {
		this.mMesh.Clear();

		int count = bones.Length;

		// The two extra slots start as copies of bone 0. Update overwrites them with centroids.
		this.verts = new Vector3[count + 2];

		for (int i = 0; i < count; ++i) {
			this.verts[i] = bones[i].localPosition;
		}

		this.verts[count] = this.bones[0].localPosition;
		this.verts[count + 1] = this.bones[0].localPosition;

		// Vertices are assigned before triangles because Unity checks triangle indices against the
		// current vertex count.
		this.mMesh.vertices = this.verts;

		var normals = new Vector3[count+2];
		for (int i = 0; i < count + 2; ++i) {
			normals[i] = Vector3.forward;
		}
		this.mMesh.normals = normals;

		this.updateUVs();

		// There are 48 indices, forming 16 triangles. Each top-row quad is split into four
		// triangles around centre vertex 12 or 13, and each of the four lower quads uses two.
		var tris = new int[6 * 8];
		int ind = 0;
		tris[ind + 0] = 0;
		tris[ind + 1] = 1;
		tris[ind + 2] = 12;
		ind += 3;
		tris[ind + 0] = 0;
		tris[ind + 1] = 12;
		tris[ind + 2] = 3;
		ind += 3;

		tris[ind + 0] = 1;
		tris[ind + 1] = 4;
		tris[ind + 2] = 12;
		ind += 3;
		tris[ind + 0] = 12;
		tris[ind + 1] = 4;
		tris[ind + 2] = 3;
		ind += 3;

		tris[ind + 0] = 1;
		tris[ind + 1] = 2;
		tris[ind + 2] = 13;
		ind += 3;
		tris[ind + 0] = 1;
		tris[ind + 1] = 13;
		tris[ind + 2] = 4;
		ind += 3;

		tris[ind + 0] = 2;
		tris[ind + 1] = 5;
		tris[ind + 2] = 13;
		ind += 3;
		tris[ind + 0] = 13;
		tris[ind + 1] = 5;
		tris[ind + 2] = 4;
		ind += 3;

		// The lower quads are (3,4,6,7), (4,5,7,8), (6,7,9,10) and (7,8,10,11).
		tris[ind + 0] = 3;
		tris[ind + 1] = 4;
		tris[ind + 2] = 6;
		tris[ind + 3] = 6;
		tris[ind + 4] = 4;
		tris[ind + 5] = 7;
		ind += 6;

		tris[ind + 0] = 4;
		tris[ind + 1] = 5;
		tris[ind + 2] = 7;
		tris[ind + 3] = 7;
		tris[ind + 4] = 5;
		tris[ind + 5] = 8;
		ind += 6;

		tris[ind + 0] = 6;
		tris[ind + 1] = 7;
		tris[ind + 2] = 9;
		tris[ind + 3] = 9;
		tris[ind + 4] = 7;
		tris[ind + 5] = 10;
		ind += 6;

		tris[ind + 0] = 7;
		tris[ind + 1] = 8;
		tris[ind + 2] = 10;
		tris[ind + 3] = 10;
		tris[ind + 4] = 8;
		tris[ind + 5] = 11;
		ind += 6;

		this.mMesh.triangles = tris;
	}

	/// <summary>
	/// Unity runs Awake before the first OnEnable, so posStart and boneRBs already exist here.
	/// </summary>
	void OnEnable() {
		this.reset();
	}

	void Update() {
		this.updateVerts();
		if (this.needUpdateUVs) {
			this.needUpdateUVs = false;
			this.updateUVs();
		}
	}

	private void updateVerts() {
		for (int i = 0; i < this.bones.Length; ++i) {
			this.verts[i] = this.bones[i].localPosition;
		}

		// Each centre vertex is the average of the four corners of its top quad, so it moves with
		// the net.
		this.verts[12] = 0.25f * (this.verts[0] + this.verts[1] + this.verts[3] + this.verts[4]);
		this.verts[13] = 0.25f * (this.verts[1] + this.verts[2] + this.verts[4] + this.verts[5]);

		this.mMesh.vertices = this.verts;
	}

	private void updateUVs() {
		// Columns sit at u 0, 0.5 and 1, and rows at v 1, uvHeights.x, uvHeights.y and 0. The
		// centre vertices take u from uvWidths and v halfway between 1 and uvHeights.x, which is
		// 0.85 with the defaults.
		var uvs = new Vector2[this.bones.Length + 2];

		//0
		uvs[0] = new Vector2(0, 1);
		uvs[1] = new Vector2(0.5f, 1);
		uvs[2] = new Vector2(1, 1);

		//3
		uvs[3] = new Vector2(0, uvHeights.x);
		uvs[4] = new Vector2(0.5f, uvHeights.x);
		uvs[5] = new Vector2(1, uvHeights.x);

		uvs[6] = new Vector2(0, uvHeights.y);
		uvs[7] = new Vector2(0.5f, uvHeights.y);
		uvs[8] = new Vector2(1, uvHeights.y);

		uvs[9] = new Vector2(0, 0);
		uvs[10] = new Vector2(0.5f, 0);
		uvs[11] = new Vector2(1, 0);

		uvs[12] = new Vector2(uvWidths.x, Mathf.Lerp(1, uvHeights.x, 0.5f));
		uvs[13] = new Vector2(uvWidths.y, Mathf.Lerp(1, uvHeights.x, 0.5f));

		this.mMesh.uv = uvs;
	}

	public void reset() {
		for (int i = 0; i < this.innerBounds.Length; ++i) {
			this.innerBounds[i].enabled = false;
		}

		for (int i = 0; i < this.bones.Length; ++i) {
			this.bones[i].localPosition = this.posStart[i];
			this.bones[i].localEulerAngles = this.angStart[i];
			// Bones without a Rigidbody2D are only repositioned.
			if (this.boneRBs[i] != null) {
				this.boneRBs[i].velocity = Vector2.zero;
				this.boneRBs[i].angularVelocity = 0;
			}
		}
	}

	/// <summary>
	/// The inner colliders stay on until reset runs, either directly or through OnEnable.
	/// </summary>
	public void animateScore(Vector3 pos, Vector2 ballVel) {
		for (int i = 0; i < this.innerBounds.Length; ++i) {
			this.innerBounds[i].enabled = true;
		}
	}
}

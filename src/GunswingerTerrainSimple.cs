/*
 * Builds a one-unit square mesh on start and writes it into this object's MeshFilter mesh. The
 * square is cut horizontally into a thin top strip crustDepth tall and a lower body; with the
 * default 0.05 the cut sits at y = 0.45. Texture v runs from 1 at the top edge to uvCrust at the
 * cut and 0 at the bottom, so the strip's share of the texture stays fixed whatever its thickness.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunswingerTerrainSimple : MonoBehaviour
{
	private Mesh mMesh;

	public float crustDepth = 0.05f;
	public float uvCrust = 0.5f;
	public Color vertColor = Colors.white();

	void Start ()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		mMesh = meshFilter.mesh;

		generateTerrain();
	}

	private void generateTerrain()
	{
		int numVerts = 6;
		List<Vector3> vertList = new List<Vector3>(numVerts);
		List<Vector2> uvList = new List<Vector2>(numVerts);
		List<int> triList = new List<int>(4 * 3);


		float fWidth = 0.5f;
		vertList.Add(new Vector3(-fWidth, fWidth, 0));
		vertList.Add(new Vector3(fWidth, fWidth, 0));
		uvList.Add(new Vector2(0f, 1f));
		uvList.Add(new Vector2(1f, 1f));

		vertList.Add(new Vector3(-fWidth, fWidth - crustDepth, 0));
		vertList.Add(new Vector3(fWidth, fWidth - crustDepth, 0));
		uvList.Add(new Vector2(0f, uvCrust));
		uvList.Add(new Vector2(1f, uvCrust));

		vertList.Add(new Vector3(-fWidth, -fWidth, 0));
		vertList.Add(new Vector3(fWidth, -fWidth, 0));
		uvList.Add(new Vector2(0f, 0f));
		uvList.Add(new Vector2(1f, 0f));

		// Both triangle pairs wind clockwise as seen from negative z, the side the -forward
		// normals face; this pair covers the crust strip (vertices 0–3), the next the body
		// (vertices 2–5).
		triList.Add(0);
		triList.Add(1);
		triList.Add(2);
		triList.Add(2);
		triList.Add(1);
		triList.Add(3);

		triList.Add(2);
		triList.Add(3);
		triList.Add(4);
		triList.Add(4);
		triList.Add(3);
		triList.Add(5);

		mMesh.Clear();
		mMesh.SetVertices(vertList);
		mMesh.SetTriangles(triList, 0);
		mMesh.SetUVs(0, uvList);

		// Normal and color arrays must have exactly numVerts entries to match the six vertices
		// already set.
		Vector3[] normalArray = new Vector3[numVerts];
		Color[] colorArray = new Color[numVerts];
		Vector3 normal = -Vector3.forward;
		for (int i = 0; i < numVerts; i++)
		{
			normalArray[i] = normal;
			colorArray[i] = vertColor;
		}
		mMesh.colors = colorArray;
		mMesh.normals = normalArray;
	}
}

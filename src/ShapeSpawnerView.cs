/*
 * Spawns one random draggable shape per spawn panel from a shared pool, and hands out or takes
 * back the image cell objects. Awake sets the static instance and the pool, and warmup fills it.
 * setCellSize must come before spawnShapes, which clears the current shapes, places new ones and
 * slides them in one after another, each with an appear sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShapeSpawnerView : MonoBehaviour
{
	public int poolSizeGameShape = 4;
	public int poolSizeImageCell = 32;

	public static ShapeSpawnerView instance;
	public CubeCubeAudioModel audioModel;

	public GameObject[] imageCellPrefab;
	public GameObject gameShapePrefab;
	public Transform[] spawnPanels;
	public Transform poolParent;

	/// <summary>
	/// Shapes spawned and not yet placed; placeShape removes one without deactivating it, while
	/// clearShapes deactivates whatever remains.
	/// </summary>
	public List<GameShape> shapes = new List<GameShape>();

	public int maxShapes;
	public Vector2 cellSize = Vector2.zero;
	public Vector2 cellSpacing = Vector2.zero;

	private PrefabPool prefabPool;

	void Awake ()
	{
		instance = this;
		prefabPool = new PrefabPool (poolParent);
	}

	public virtual void warmup ()
	{
		prefabPool.warmup (gameShapePrefab, poolSizeGameShape);

		foreach (GameObject go in imageCellPrefab) {
			prefabPool.warmup (go, poolSizeImageCell);
		}
	}

	public GameObject getImageObject (int pattern)
	{
		// pattern indexes imageCellPrefab directly, so it must lie within that array.
		return prefabPool.getInstance (imageCellPrefab [pattern]);
	}

	public void releaseImageObject (GameObject imageObject)
	{
		Transform imageTransform = imageObject.transform;
		// Reparents without keeping world position and clears position, rotation and scale, so the
		// object comes back inactive and neutral under poolParent.
		imageTransform.SetParent (poolParent, false);
		imageTransform.localPosition = Vector3.zero;
		imageTransform.eulerAngles = Vector3.zero;
		imageTransform.localScale = Vector3.one;
		imageObject.SetActive (false);
	}

	public void dropShape (GameShape shape)
	{
	}

	public void placeShape (GameShape shape)
	{
		shapes.Remove (shape);
	}

	public void clearShapes ()
	{
		while (shapes.Count > 0) {
			GameShape shape = shapes [0];
			shapes.Remove (shape);
			shape.deactivate ();
		}
	}

	public void pickupShape (GameShape shape)
	{

	}

	public void setCellSize (Vector2 sz, Vector2 spacing)
	{
		cellSize = sz;
		cellSpacing = spacing;
	}

	public void spawnShapes (IDragGameDelegate del, int stage)
	{
		clearShapes ();

		float cw = cellSize.x + cellSpacing.x;
		float ch = cellSize.y + cellSpacing.y;

		for (int i = 0; i < spawnPanels.Length; ++i) {
			DraggableShape shape = DraggableShape.randomShape (prefabPool.getInstance (gameShapePrefab), stage, cellSize, cellSpacing);
			shape.gameDelegate = del;
			shapes.Add (shape);
			shape.transform.SetParent (spawnPanels [i], false);
			shape.SetRootPosition ();

			// Shifts the shape left and up by a quarter of its extra cells; a 3-wide, 2-tall shape
			// with cw and ch of 1.1 moves by (-0.55, 0.275).
			Vector3 offset = new Vector3 ((shape.width - 1) * cw * -0.25f, (shape.height - 1) * ch * 0.25f, 0.0f);
			shape.transform.localPosition = offset;
			shape.UpdateRootPosition ();

			// Shapes slide in 0.2 s apart, and each appear sound uses the same delay so it starts
			// with its slide.
			float delay = 0.2f * i;
			StartCoroutine (Anims.slideIn (shape.transform, Anims.SlideDir.Down, 0.3f, delay, Anims.Modes.EaseInOut));
			audioModel.Play (audioModel.shapeAppear, i, delay);
		}
	}
}

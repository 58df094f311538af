using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A puzzle piece of cubes. Its shape is an int[] of row bitmasks, top row first, with bit c set
/// for a cube in column c counted from the left. The shape's own transform is the centre of its
/// top-left cell and the other cells go right and down from it, one cell size plus spacing apart.
/// The cells are cube images borrowed from ShapeSpawnerView's pool.
/// </summary>
public class GameShape : MonoBehaviour
{
    /// <summary>
    /// The usual block-puzzle pieces, fewest cubes first: single cube, lines of 2 and 3, the four
    /// corners of 3, square 2x2, lines of 4 and 5, the four L corners of 5, square 3x3.
    /// </summary>
    private static readonly int[][] shapePresets = new int[][]
    {
        new int[] { 1 },
        new int[] { 3 },
        new int[] { 1, 1 },
        new int[] { 7 },
        new int[] { 1, 1, 1 },
        new int[] { 3, 1 },
        new int[] { 3, 2 },
        new int[] { 1, 3 },
        new int[] { 2, 3 },
        new int[] { 3, 3 },
        new int[] { 15 },
        new int[] { 1, 1, 1, 1 },
        new int[] { 31 },
        new int[] { 1, 1, 1, 1, 1 },
        new int[] { 7, 1, 1 },
        new int[] { 7, 4, 4 },
        new int[] { 1, 1, 7 },
        new int[] { 4, 4, 7 },
        new int[] { 7, 7, 7 },
    };

    /// <summary>
    /// Index into ShapeSpawnerView.imageCellPrefab of this shape's cube image; the grid uses the
    /// same one for the cubes it places.
    /// </summary>
    public int cellPattern = 0;

    public int width;
    public int height;
    /// <summary>
    /// Number of cubes in the shape.
    /// </summary>
    public int cells;
    public Color color = Color.white;

    private int[] masks;
    private List<GameObject> cellObjects;

    /// <summary>
    /// A random preset; each level of difficulty leaves out one more of the smallest pieces, down
    /// to the larger half of the set (difficulty 0 draws from all of them).
    /// </summary>
    public static int randomShapePreset(int difficulty)
    {
        int first = Mathf.Clamp(difficulty, 0, shapePresets.Length / 2);
        return Random.Range(first, shapePresets.Length);
    }

    public static int[] getShapeMasks(int preset)
    {
        return shapePresets[preset];
    }

    /// <summary>
    /// Parents a cube image under parent at localPos, sized and tinted.
    /// </summary>
    public static void setupCell(GameObject cell, Transform parent, Vector3 localPos, Vector2 size, Color tint)
    {
        cell.transform.SetParent(parent, false);
        cell.transform.localPosition = localPos;
        ((RectTransform)cell.transform).sizeDelta = size;
        cell.GetComponent<Graphic>().color = tint;
    }

    public bool hasCell(int row, int col)
    {
        return (masks[row] & (1 << col)) != 0;
    }

    /// <summary>
    /// Replaces the shape's cubes with new ones for newMasks.
    /// </summary>
    public void setShapeMasks(int[] newMasks, Vector2 cellSize, Vector2 spacing)
    {
        releaseCells();
        cellObjects = new List<GameObject>();
        masks = newMasks;
        height = masks.Length;
        width = 0;
        cells = 0;

        // The shape's own rect is its top-left cell; DraggableShape's pickup helper anchors count
        // in it.
        ((RectTransform)transform).sizeDelta = cellSize;

        Vector2 pitch = cellSize + spacing;
        for (int r = 0; r < height; r++)
        {
            for (int c = 0; (masks[r] >> c) != 0; c++)
            {
                if (!hasCell(r, c))
                {
                    continue;
                }
                width = Mathf.Max(width, c + 1);
                cells++;

                GameObject cell = ShapeSpawnerView.instance.getImageObject(cellPattern);
                setupCell(cell, transform, new Vector3(c * pitch.x, -r * pitch.y, 0f), cellSize, color);
                cellObjects.Add(cell);
            }
        }
    }

    public void setColor(Color newColor)
    {
        color = newColor;
        foreach (GameObject cell in cellObjects)
        {
            cell.GetComponent<Graphic>().color = color;
        }
    }

    /// <summary>
    /// Gives the cubes back to the spawner's pool and deactivates the shape, which frees it in its
    /// own pool.
    /// </summary>
    public void deactivate()
    {
        releaseCells();
        gameObject.SetActive(false);
    }

    private void releaseCells()
    {
        if (cellObjects == null)
        {
            return;
        }
        foreach (GameObject cell in cellObjects)
        {
            ShapeSpawnerView.instance.releaseImageObject(cell);
        }
        cellObjects.Clear();
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The puzzle board: cols by rows cells, one slot each in slots, indexed row * cols + column with
/// row 0 at the bottom. A grid position is (column, row). A placed shape's cubes are pooled cube
/// images parented to the slots; full rows and columns clear.
/// </summary>
public class GameGrid : MonoBehaviour
{
    /// <summary>
    /// At least cols * rows objects, already laid out (by the scene, a layout group or a subclass).
    /// </summary>
    public GameObject[] slots;
    public CubeCubeAudioModel audioModel;

    private int cols;
    private int rows;
    private CubeCubeGameSession game;
    private Vector2 cellSize;
    private Vector2 cellSpacing;
    /// <summary>
    /// The cube image on each cell, null while the cell is empty.
    /// </summary>
    private GameObject[] cubes;

    /// <summary>
    /// Starts an empty board; cubes of an earlier round go back to the pool.
    /// </summary>
    public virtual void setupGrid(int cols, int rows, CubeCubeGameSession gameSession)
    {
        if (cubes != null)
        {
            foreach (GameObject cube in cubes)
            {
                if (cube != null)
                {
                    ShapeSpawnerView.instance.releaseImageObject(cube);
                }
            }
        }

        this.cols = cols;
        this.rows = rows;
        game = gameSession;
        cubes = new GameObject[cols * rows];
    }

    public void setGridSize(Vector2 size, Vector2 spacing)
    {
        cellSize = size;
        cellSpacing = spacing;
    }

    /// <summary>
    /// The cell whose slot lies within half a cell (size plus spacing) of the shape's top-left
    /// cell, or (-1, -1) when the shape is off the board.
    /// </summary>
    public Vector2 getGridPos(GameShape shape)
    {
        Vector3 at = transform.InverseTransformPoint(shape.transform.position);
        Vector2 half = (cellSize + cellSpacing) * 0.5f;
        for (int i = 0; i < cols * rows; i++)
        {
            Vector3 d = transform.InverseTransformPoint(slots[i].transform.position) - at;
            if (Mathf.Abs(d.x) <= half.x && Mathf.Abs(d.y) <= half.y)
            {
                return new Vector2(i % cols, i / cols);
            }
        }
        return new Vector2(-1f, -1f);
    }

    public Vector3 getWorldPos(Vector2 gridPos)
    {
        return slots[Mathf.RoundToInt(gridPos.y) * cols + Mathf.RoundToInt(gridPos.x)].transform.position;
    }

    /// <summary>
    /// True when every cube of the shape, its top-left cell at gridPos, lands on an empty cell of
    /// the board.
    /// </summary>
    public bool canPlaceShape(GameShape shape, Vector2 gridPos)
    {
        int x = Mathf.RoundToInt(gridPos.x);
        int y = Mathf.RoundToInt(gridPos.y);
        for (int r = 0; r < shape.height; r++)
        {
            for (int c = 0; c < shape.width; c++)
            {
                if (!shape.hasCell(r, c))
                {
                    continue;
                }
                // Shape rows go down, board rows go up.
                int gx = x + c;
                int gy = y - r;
                if (gx < 0 || gx >= cols || gy < 0 || gy >= rows || cubes[gy * cols + gx] != null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool canPlaceShapeAnywhere(GameShape shape)
    {
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < cols; x++)
            {
                if (canPlaceShape(shape, new Vector2(x, y)))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Fills the shape's cells with cubes of its colour and scores them through the session's
    /// scorePlace. Returns the fill colour, the hue of the shape's colour, for checkFills.
    /// inPlayPanel (the panel the dragged shape is in) is not needed: the cubes go to the slots.
    /// </summary>
    public float placeShape(GameShape shape, Vector2 gridPos, Transform inPlayPanel)
    {
        int x = Mathf.RoundToInt(gridPos.x);
        int y = Mathf.RoundToInt(gridPos.y);
        for (int r = 0; r < shape.height; r++)
        {
            for (int c = 0; c < shape.width; c++)
            {
                if (shape.hasCell(r, c))
                {
                    int at = (y - r) * cols + x + c;
                    cubes[at] = ShapeSpawnerView.instance.getImageObject(shape.cellPattern);
                    GameShape.setupCell(cubes[at], slots[at].transform, Vector3.zero, cellSize, shape.color);
                }
            }
        }

        game.scorePlace(shape.cells);
        return hue(shape.color);
    }

    /// <summary>
    /// Clears every full row and column at once (a cube on a full row and a full column goes
    /// once), scores them through the session's scoreRowsClear and returns how many cleared. The
    /// cleared cubes flash in the fill colour and fade before they go back to the pool.
    /// </summary>
    public int checkFills(float fillColor)
    {
        bool[] clear = new bool[cols * rows];
        int fills = 0;
        for (int y = 0; y < rows; y++)
        {
            if (isFull(y * cols, 1, cols))
            {
                mark(clear, y * cols, 1, cols);
                fills++;
            }
        }
        for (int x = 0; x < cols; x++)
        {
            if (isFull(x, cols, rows))
            {
                mark(clear, x, cols, rows);
                fills++;
            }
        }
        if (fills == 0)
        {
            return 0;
        }

        Color flash = Color.HSVToRGB(fillColor, Colors.randomSat, Colors.randomVal);
        for (int i = 0; i < clear.Length; i++)
        {
            if (clear[i])
            {
                clearCube(i, flash);
            }
        }

        game.scoreRowsClear(fills);
        audioModel.Play(audioModel.lineCleared, fills - 1);
        return fills;
    }

    private bool isFull(int start, int step, int count)
    {
        for (int n = 0; n < count; n++)
        {
            if (cubes[start + n * step] == null)
            {
                return false;
            }
        }
        return true;
    }

    private void mark(bool[] clear, int start, int step, int count)
    {
        for (int n = 0; n < count; n++)
        {
            clear[start + n * step] = true;
        }
    }

    private void clearCube(int at, Color flash)
    {
        GameObject cube = cubes[at];
        cubes[at] = null;

        Graphic g = cube.GetComponent<Graphic>();
        g.color = flash;
        StartCoroutine(Anims.fadeOut(g, 0.3f, 0f, Anims.Modes.EaseIn, () => {
            ShapeSpawnerView.instance.releaseImageObject(cube);
        }));
    }

    /// <summary>
    /// Hue of c in 0..1 (0 for greys), as Color.HSVToRGB takes it.
    /// </summary>
    private static float hue(Color c)
    {
        float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
        float d = max - Mathf.Min(c.r, Mathf.Min(c.g, c.b));
        if (d <= 0f)
        {
            return 0f;
        }
        float h = (max == c.r) ? (c.g - c.b) / d : (max == c.g) ? 2f + (c.b - c.r) / d : 4f + (c.r - c.g) / d;
        return Mathf.Repeat(h / 6f, 1f);
    }
}

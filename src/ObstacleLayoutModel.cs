/*
 * Lays out an endless vertical run of obstacles and striped backgrounds above the ball. init
 * registers the singleton, builds a prefab pool, picks and sorts a catalog, and places the
 * starting backgrounds; reset removes the last obstacle and returns to the start height. Each
 * spawnNextObstable call finds the ball's column, moves to a neighbouring column, asks the catalog
 * for an obstacle suited to the spawn count, and places it above the ball by a gap that widens
 * with difficulty. Whenever the spawn count sits on a multiple of five, the two background sprites
 * swap roles and the next stripe color fades in.
 */
using UnityEngine;
using Tether;

public class ObstacleLayoutModel : MonoBehaviour {
    public static ObstacleLayoutModel instance;

    public enum Column {
        Left = 0,
        Mid = 1,
        Right = 2
    }

    private int spawnedItems = 0;

    public int activeCatalog;
    public ObstacleCatalog catalog; //direct reference to the active catalog
    public ObstacleCatalog[] allCatalogs;

    public float startPosStripe = -5f;
    public float startPos = 5f;
    /// <summary>
    /// x, y and z hold the world x of the left, middle and right columns.
    /// </summary>
    public Vector3 columnStarts = new Vector3(-5, 0, 5);
    /// <summary>
    /// Spawn counts at which difficulty reaches 0, 0.5 and 1; see getDifficulty.
    /// </summary>
    public Vector3 difficultyRanges = new Vector3(0, 20, 40);
    /// <summary>
    /// Each pair is the min and max of the random gap above the ball at that difficulty.
    /// </summary>
    public Vector2 difficultyHeightEasy = new Vector3(8, 10);
    public Vector2 difficultyHeightMed = new Vector3(9, 12);
    public Vector2 difficultyHeightHard = new Vector3(10, 15);

    public float sideOffsetDefault = 5f;
    public float sideOffsetOpposite = 3f;
    [Tooltip("How far from the screen until we spawn a new obstacle")]
    public float newObstacleBuffer = 10f;
    private Vector3 currentPos;

    private BasketballCamera gameCamera;
    private PrefabPool prefabPool;

    private ObstacleParent lastItem;

    [Header("Backgrounds")]
    public SpriteRenderer[] activeBackgrounds;
    public SpriteRenderer separatorSprite;
    /// <summary>
    /// The separator stripe draws over the top background, which draws over the other one.
    /// </summary>
    public int sortingOrderBGStripe = -5;
    public int sortingOrderBGOver = -6;
    public int sortingOrderBGUnder = -7;
    /// <summary>
    /// Counts background advances; its low bit chooses which of the two background sprites is on
    /// top.
    /// </summary>
    private int activeBG = 0;
    private float activeBGPos = 0;
    public Color[] backgroundColors;
    public Color[] stripeColors;

    public void init(int whichCatalog) {
        instance = this;
        prefabPool = new PrefabPool(transform);
        setActiveCatalog(whichCatalog);
        setupBackgrounds();
    }

    private void setActiveCatalog(int whichCatalog) {
        // A negative index keeps the current activeCatalog; either way the index is clamped into
        // the array range before use.
        if (whichCatalog >= 0) activeCatalog = whichCatalog;

        activeCatalog = Mathf.Clamp(activeCatalog, 0, allCatalogs.Length - 1);
        catalog = allCatalogs[activeCatalog];
        // The catalog is sorted by difficulty each time it becomes active.
        catalog.sortByDifficulty();
    }

    public void reset() {
        if (lastItem != null) {
            lastItem.gameObject.Deactivate();
        }
        lastItem = null;
        spawnedItems = 0;
        // currentPos has only a y component, here the start height.
        currentPos = Vector3.up * startPos;
        setupBackgrounds();
    }

    /// <summary>
    /// Picks the column whose x is nearest the ball, with ties going to Mid. With the defaults, a
    /// ball at x -3 is Left (2 from -5 against 3 from 0), and one at x 6 is Right.
    /// </summary>
    private Column getColForBall(Vector3 ballPos) {
        float ballDistLeft = Mathf.Abs(ballPos.x - columnStarts.x);
        float ballDistMid = Mathf.Abs(ballPos.x - columnStarts.y);
        float ballDistRight = Mathf.Abs(ballPos.x - columnStarts.z);
        if (ballDistLeft < ballDistMid) {
            return Column.Left;
        } else if (ballDistRight < ballDistMid) {
            return Column.Right;
        } else {
            return Column.Mid;
        }
    }

    private void placeItem(ObstacleParent item, Column col) {
        // currentPos carries only height, so adding the column offset sets x outright.
        item.transform.position = currentPos;
        float column = 0f;
        switch (col) {
            case Column.Left: column = columnStarts.x; break;
            case Column.Mid: column = columnStarts.y; break;
            case Column.Right: column = columnStarts.z; break;
        }
        item.transform.position += Vector3.right * column;
    }

    /// <summary>
    /// Steps one column left or right at random and wraps around, so the result never equals the
    /// ball's column: from Left a step of -1 wraps to Right, and from Right a step of +1 wraps to
    /// Left.
    /// </summary>
    private Column getRandomCol(Column startCol) {
        int which = (int)startCol + (MultiplayerModel.Random.Bool() ? 1 : -1);
        if (which < 0)
            return Column.Right;
        if (which >= 3)
            return Column.Left;
        return (Column)which;
    }

    public void spawnNextObstable(Vector3 ballPos) {
        Column ballCol = getColForBall(ballPos);
        Column targetCol = getRandomCol(ballCol);

        // get the next obstacle to spawn
        GameObject spawnItem = catalog.getRandomObstacle(targetCol, ballCol, spawnedItems);
        float diffPct = getDifficulty(spawnedItems);
        float heightOffset = getDifficultyOffset(diffPct);
        if (spawnItem == null) {
            Debug.LogFormat("Error, enable to find obstacle at diff {0}", spawnedItems);
        } else {
            GameObject item = prefabPool.getInstance(spawnItem);
            lastItem = item.GetComponent<ObstacleParent>();

            // A nonzero sizeOverride on the prefab fixes the gap; otherwise the gap is random
            // within the difficulty band. Either way the gap is measured from the ball, not from
            // the previous obstacle.
            if (!Mathf.Approximately(lastItem.sizeOverride, 0.0f)) {
                currentPos = Vector3.up * (ballPos.y + lastItem.sizeOverride);
            } else {
                currentPos = Vector3.up * (ballPos.y + heightOffset);
            }

            placeItem(lastItem, targetCol);
            lastItem.setDifficulty(diffPct);

            // Only successful spawns raise the count that drives difficulty and background
            // changes.
            spawnedItems++;
        }
        if (spawnedItems % 5 == 0) {
            // Places the new backgrounds at the height of the obstacle just spawned.
            advanceBackgrounds();
        }
    }

    public Color getStripeColorStart() {
        return stripeColors[0];
    }

    public Color getStripeColor() {
        // Wraps by array length, so stripe colors cycle as activeBG keeps growing.
        return stripeColors[activeBG % stripeColors.Length];
    }

    private void setupBackgrounds() {
        //set the last bg to be active
        activeBG = 1;
        //far start
        placeBackgrounds(-40, false);
        //then set it to start
        activeBG = 0;
        placeBackgrounds(startPosStripe, false);
    }

    private void advanceBackgrounds() {
        activeBG++;
        placeBackgrounds(currentPos.y, true);
    }

    private void placeBackgrounds(float startPos, bool animated = true) {
        // The two background sprites alternate: an even activeBG puts sprite 0 on top and sprite 1
        // beneath, and an odd one swaps them. Only the top sprite is moved and recolored, so the
        // one beneath stays where it was last placed.
        int bgOverIndex = activeBG & 1;
        int bgUnderIndex = (activeBG + 1) & 1;
        Vector3 bgStartPos = Vector3.up * startPos;
        separatorSprite.transform.position = bgStartPos;
        separatorSprite.color = stripeColors[activeBG % stripeColors.Length];
        separatorSprite.sortingOrder = sortingOrderBGStripe;

        activeBackgrounds[bgOverIndex].transform.position = bgStartPos;
        activeBackgrounds[bgOverIndex].sortingOrder = sortingOrderBGOver;
        activeBackgrounds[bgOverIndex].color = backgroundColors[activeBG % backgroundColors.Length];

        activeBackgrounds[bgUnderIndex].sortingOrder = sortingOrderBGUnder;

        // The fade runs only for advances, not for the starting layout where activeBG is 0.
        if (animated && activeBG > 0) {
            StartCoroutine(Tether.Anim.fadeIn(separatorSprite, 0.5f));
            StartCoroutine(Tether.Anim.fadeIn(activeBackgrounds[bgOverIndex], 0.5f));
        }
    }

    private float getDifficulty(int items) {
        // Piecewise linear, 0 to 0.5 over the first range and 0.5 to 1 over the second. With the
        // defaults, 10 spawns give 0.25, 30 give 0.75, and 40 or more stay at 1.
        if (items < difficultyRanges.y) {
            return 0.5f * Mathf.Clamp01((items - difficultyRanges.x) / (difficultyRanges.y - difficultyRanges.x));
        } else {
            return 0.5f + 0.5f * Mathf.Clamp01((items - difficultyRanges.y) / (difficultyRanges.z - difficultyRanges.y));
        }
    }

    private float getDifficultyOffset(float diffPct) {
        Vector2 offsetRange;
        // Blends easy to medium, then medium to hard, then draws a random gap between the blended
        // min and max: diffPct 0.25 blends easy and medium halfway, for a range of 8.5 to 11.
        if (diffPct <= 0.5f) {
            offsetRange = Vector2.Lerp(difficultyHeightEasy, difficultyHeightMed, diffPct * 2f);
        } else {
            offsetRange = Vector2.Lerp(difficultyHeightMed, difficultyHeightHard, (diffPct - 0.5f) * 2f);
        }
        return MultiplayerModel.Random.Range(offsetRange.x, offsetRange.y);
    }

    public ObstacleParent getLastItem() {
        return lastItem;
    }

    public Vector3 getCurrentPos() {
        return currentPos;
    }

    public Vector3 getStripePosStart() {
        return Vector3.up * startPosStripe;
    }
}

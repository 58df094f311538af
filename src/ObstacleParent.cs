/*
 * Base component for a spawnable obstacle prefab, holding its spawn rules (difficulty range,
 * allowed columns, a fixed gap) and a static set of enabled obstacles that OnEnable and OnDisable
 * keep current. After the layout model spawns an obstacle, setDifficulty passes the difficulty
 * fraction to each speed-control child, which is found once and cached. CompareByDifficulty gives
 * a repeatable sort order, and getSpriteBounds measures the child sprites in world space.
 */
using System.Collections.Generic;
using UnityEngine;
using Tether;

public class ObstacleParent : MonoBehaviour {
    public IBasketballGameDelegate gameDelegate;
    public string spawnName;

    [Header("Spawn Difficulty")]
    public Vector2 difficultyMinMax = new Vector2(0, 10);

    [Header("Spawn Columns")]
    public bool canSpawnLeft = true;
    public bool canSpawnMid = true;
    public bool canSpawnRight = true;
    public bool canSpawnAllowBallMidFromSide = true;

    [Header("Distance from last shot.")]
    [Tooltip("Set this to 0 to let the layout be random by difficulty. Set it to a specific value to force that every time.")]
    public float sizeOverride;

    public bool canSpawnOnlyBallLeft = false;
    public bool canSpawnOnlyBallRight = false;

    /// <summary>
    /// Membership follows the enabled state, so deactivating a pooled obstacle removes it from the
    /// set.
    /// </summary>
    public static HashSet<ObstacleParent> ActiveItems = new HashSet<ObstacleParent>();

    private Tether.ISpeedControl[] speedControls;
    private float difficultyPct;

    private void OnEnable() {
        ActiveItems.Add(this);
    }

    private void OnDisable() {
        ActiveItems.Remove(this);
    }

    private void setupSpeedControls() {
        // Includes inactive children and caches on first use, so speed controls added later are
        // not picked up.
        if (speedControls == null)
            speedControls = GetComponentsInChildren<Tether.ISpeedControl>(true);
    }

    public void setDifficulty(float newPct) {
        difficultyPct = newPct;
        setupSpeedControls();
        if (speedControls != null) {
            int len = speedControls.Length;
            for (int i = 0; i < len; i++) {
                speedControls[i].setDifficulty(difficultyPct);
            }
        }
    }

    public void setDelegate(IBasketballGameDelegate newDel) {
        gameDelegate = newDel;
    }

    public virtual void reset() {
    }

    /// <summary>
    /// Orders obstacles by min difficulty, then max difficulty, then sizeOverride, then spawnName,
    /// so entries with equal difficulty still sort the same way each time.
    /// </summary>
    public static int CompareByDifficulty(ObstacleParent ob1, ObstacleParent ob2) {
        if (ob1.difficultyMinMax.x < ob2.difficultyMinMax.x)
            return -1;
        else if (ob1.difficultyMinMax.x > ob2.difficultyMinMax.x)
            return 1;
        else {
            // sort by max if the mins are the same
            if (ob1.difficultyMinMax.y < ob2.difficultyMinMax.y)
                return -1;
            else if (ob1.difficultyMinMax.y > ob2.difficultyMinMax.y)
                return 1;
            else {
                if (ob1.sizeOverride < ob2.sizeOverride)
                    return -1;
                else if (ob1.sizeOverride > ob2.sizeOverride)
                    return 1;
                else {
                    // sort by name to make sure it's always the same for the same catalog (mostly for debug instances)
                    return ob1.spawnName.CompareTo(ob2.spawnName);
                }
            }
        }
    }

    public Bounds getSpriteBounds() {
        Transform t = transform;
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);

        // The box starts at the object's own position, so the result always contains the pivot
        // even when the sprites lie elsewhere.
        float xMin = t.position.x;
        float xMax = xMin;
        float yMin = t.position.y;
        float yMax = yMin;

        int len = renderers.Length;
        bool hasValidSprite = false;
        for (int i = 0; i < len; i++) {
            if (renderers[i].sprite != null) {
                hasValidSprite = true;

                // Sprite bounds are in the sprite's local space, so each corner is taken through
                // the renderer's transform to world space, where the pivot is.
                Bounds bounds = renderers[i].sprite.bounds;
                // Corner c picks min x for 0 and 1, max x for 2 and 3, and min y for even c, max y
                // for odd c, covering all four corners.
                for (int c = 0; c < 4; c++) {
                    Vector3 corner = renderers[i].transform.TransformPoint(new Vector3(c < 2 ? bounds.min.x : bounds.max.x, c % 2 == 0 ? bounds.min.y : bounds.max.y, 0));
                    xMin = Mathf.Min(xMin, corner.x);
                    yMin = Mathf.Min(yMin, corner.y);

                    xMax = Mathf.Max(xMax, corner.x);
                    yMax = Mathf.Max(yMax, corner.y);
                }

            }
        }

        if (hasValidSprite) {
            float xWidth = xMax - xMin;
            float yHeight = yMax - yMin;

            // Center and size are Vector2, so the bounds are flat with z 0.
            Vector2 center = new Vector2(xMin + 0.5f * xWidth, yMin + 0.5f * yHeight);
            Vector2 size = new Vector2(xWidth, yHeight);
            return new UnityEngine.Bounds(center, size);
        } else {
            // With no assigned sprites the result is an empty box at the pivot.
            return new Bounds(t.position, Vector2.zero);
        }
    }
}

using UnityEngine;

/**
 * Handles all of the behind-the-scenes particle/tween/etc effects
 * for Gunswinger. Built to keep them all in one central place, along
 * with the pools and stuff for it. Mostly one-shots.
 * 
 * Invoke the warmup() function on intro to get a bit better early
 * performance.
 */
public class GunswingerFX : MonoBehaviour
{
    // global instance
    public static GunswingerFX instance;

    // where to put FX while they're out in the world
    public Transform fxParent;
    /// <summary>
    /// Created in Awake, so warmup and the spawn methods must run after Awake.
    /// </summary>
    private PrefabPool prefabPool;

    // Particle effect for 'ready'
    // Compress, release, bounce with two stars behind you. "READY" pops in and
    // bounces up and fades a bit later.
    public GameObject readyPrefab;
    public float readyAnimTime = 0.6f;
    public Vector3 readyScaleMin = Vector3.one;
    public Vector3 readyScaleMax = Vector3.one;
    public Vector3 readyMoveMin = Vector3.zero;
    public Vector3 readyMoveMax = Vector3.up;

    // Bomb particle effect
    // "EXPLOSION!"
    public GameObject bombPrefab;

    // how many of each prefab to prepool
    public int readyPoolSize;

    /// <summary>
    /// The pool is parented to fxParent, which must be assigned before Awake runs.
    /// </summary>
    private void Awake() {
        instance = this;
        prefabPool = new PrefabPool(fxParent);
    }

    public void warmup() {
        prefabPool.warmup(readyPrefab, readyPoolSize);
        // The bomb pool uses the same size as the ready pool; there is no separate setting for it.
        prefabPool.warmup(bombPrefab, readyPoolSize);
    }

    /**
     * Spawns the "ready" particle effect. The effect will use itself
     * to orient well.
     */
    public void spawnReadyEffect(Transform parent) {
        GameObject effect = prefabPool.getInstance(readyPrefab);

        if(effect != null) {
            SpriteRenderer sprite = effect.GetComponent<SpriteRenderer>();
            if(sprite != null) {
                // Fades in over 0.2s, then after a 0.5s delay fades out over 0.3s, about 1.0s
                // visible in all.
                StartCoroutine(Anims.color(
                    sprite,
                    Colors.white(0),
                    Colors.white(),
                    0.2f,           // fade in time
                    0,       
                    Anims.Modes.EaseInOut,
                    () => {
                        StartCoroutine(Anims.color(
                            sprite,
                            Colors.white(),
                            Colors.white(0),
                            0.3f,           // fade out time
                            0.5f,           // delay
                            Anims.Modes.EaseInOut,
                            () => {
                            }
                        ));
                    }
                ));
            }

            Transform fxTransform = effect.transform;
            fxTransform.position = parent.position;
            Vector3 moveMin = fxTransform.position + readyMoveMin;
            Vector3 moveMax = fxTransform.position + readyMoveMax;

            // do manual 'pop' to avoid extra parentage
            StartCoroutine(
                Anims.scale(
                    fxTransform,
                    readyScaleMin.x, readyScaleMax.x,       // fixed: needs to be a cube-able value
                    1,                                      // scale time
                    0,
                    Anims.Modes.Spring
                )
            );
            // The rise uses readyAnimTime while the scale pop takes a fixed 1 second, so the two
            // can end at different times.
            StartCoroutine(
                Anims.move(
                    fxTransform,
                    moveMin, 
                    moveMax,
                    readyAnimTime,
                    0,
                    Anims.Modes.EaseOut
                )
            );
        }
    }

    /**
     * Spawns the "bomb" particle effect. The effect will use itself
     * to orient well.
     */
    public void spawnBombEffect(Vector3 position) {
        GameObject effect = prefabPool.getInstance(bombPrefab);

        if(effect != null) {
            effect.transform.position = position;
        }
    }
}

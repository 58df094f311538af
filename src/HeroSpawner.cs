/*
 * Pools the hero prefab and the grass and dirt bounce effects under this object. warmup preloads
 * poolSizeHero heroes and poolSizeFX copies of each effect prefab. spawnHero takes a pooled hero,
 * resets it through Hero.prepareHero and wires in its delegate and audio model. The bounce
 * spawners place an effect at a contact point, turned so its up axis follows the surface normal.
 */
using UnityEngine;

public class HeroSpawner : MonoBehaviour
{
    public int poolSizeHero = 5;
    public int poolSizeFX = 3;
    public Vector2 defaultSize = Vector2.one;

    public static HeroSpawner instance;

    public GameObject heroPrefab;
    public GameObject[] grassBouncePrefabs;
    public GameObject[] dirtBouncePrefabs;

    private PrefabPool prefabPool;

    void Awake()
    {
        instance = this;
        prefabPool = new PrefabPool(transform);
    }

    public void init()
    {
        // GetComponentsInChildren without includeInactive finds only active heroes, so init
        // deactivates only those.
        Hero[] allChildren = GetComponentsInChildren<Hero>();
        if (allChildren != null && allChildren.Length > 0)
        {
            foreach (Hero hero in allChildren)
            {
                hero.gameObject.Deactivate();
            }
        }
    }

    public void warmup()
    {
        prefabPool.warmup(heroPrefab, poolSizeHero);
        foreach(GameObject grassBounce in grassBouncePrefabs)
        {
            prefabPool.warmup(grassBounce, poolSizeFX);
        }
        foreach (GameObject dirtBounce in dirtBouncePrefabs)
        {
            prefabPool.warmup(dirtBounce, poolSizeFX);
        }
    }

    public Hero spawnHero(IGunswingerGameDelegate del, GunswingerAudioModel audioModel)
    {
        Hero hero = Hero.prepareHero(prefabPool.getInstance(heroPrefab));
        if (hero != null)
        {
            hero.gameDelegate = del;
            hero.audioModel = audioModel;
            return hero;
        }

        return null;
    }

    public void spawnGrassBounceFX(Vector3 pos, Vector3 norm, int which)
    {
        GameObject fx;

        int index = 0;
        // An index past the array end falls back to the last prefab: with three prefabs, which = 5
        // uses index 2. A null slot spawns nothing.
        if (grassBouncePrefabs.Length > which)
        {
            index = which;
        }
        else
        {
            index = grassBouncePrefabs.Length - 1;
        }
        if (grassBouncePrefabs[index] == null)
        {
            return;
        }

        fx = prefabPool.getInstance(grassBouncePrefabs[index]);
        if (fx != null)
        {
            Transform spawnTrans = fx.transform;
            spawnTrans.position = pos;
            // LookRotation keeps the effect facing +z, the 2D view axis, while its up axis points
            // along norm.
            spawnTrans.rotation = Quaternion.LookRotation(Vector3.forward, norm);
        }
    }

    public void spawnDirtBounceFX(Vector3 pos, Vector3 norm, int which)
    {
        GameObject fx;

        if (dirtBouncePrefabs.Length > which)
        {
            fx = prefabPool.getInstance(dirtBouncePrefabs[which]);
        }
        else
        {
            fx = prefabPool.getInstance(dirtBouncePrefabs[dirtBouncePrefabs.Length - 1]);
        }
        if (fx != null)
        {
            Transform spawnTrans = fx.transform;
            spawnTrans.position = pos;
            spawnTrans.rotation = Quaternion.LookRotation(Vector3.forward, norm);
        }
    }
}

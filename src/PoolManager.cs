using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out inactive copies of its prefabs, making one when none is free; a copy goes back to the pool when
/// it is deactivated.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    [SerializeField] private SpriteRenderer heart;
    [SerializeField] private List<SpriteRenderer> pooledObjects = new List<SpriteRenderer>();

    private Dictionary<SpriteRenderer, List<SpriteRenderer>> pools = new Dictionary<SpriteRenderer, List<SpriteRenderer>>();

    public SpriteRenderer GetPooledObject()
    {
        return GetPooledObject(heart);
    }

    public SpriteRenderer GetPooledObject(string name)
    {
        return GetPooledObject(pooledObjects.Find(x => x.name == name));
    }

    private SpriteRenderer GetPooledObject(SpriteRenderer prefab)
    {
        List<SpriteRenderer> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<SpriteRenderer>();
            pools[prefab] = pool;
        }
        SpriteRenderer free = pool.Find(x => x != null && !x.gameObject.activeSelf);
        if (free == null)
        {
            free = Instantiate(prefab, transform);
            free.gameObject.SetActive(false);
            pool.Add(free);
        }
        return free;
    }
}

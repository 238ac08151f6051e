// Small working replacement for PoolManager: named pools (PoolManager.Pools["PoolMain"]) that keep despawned
// copies of prefabs and hand them out again before instantiating new ones.
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
	public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

/// <summary>
/// Registers itself in PoolManager.Pools under its GameObject's name in Awake.
/// Copies live under the pool's transform until the caller parents them elsewhere.
/// </summary>
public class SpawnPool : MonoBehaviour
{
	private Dictionary<Transform, Transform> prefabOfCopy = new Dictionary<Transform, Transform>();
	private List<Transform> despawned = new List<Transform>();

	private void Awake()
	{
		PoolManager.Pools[gameObject.name] = this;
	}

	private void OnDestroy()
	{
		SpawnPool pool;
		if (PoolManager.Pools.TryGetValue(gameObject.name, out pool) && pool == this) PoolManager.Pools.Remove(gameObject.name);
	}

	public Transform Spawn(Transform prefab)
	{
		despawned.RemoveAll(t => t == null);
		Transform copy = despawned.Find(t => prefabOfCopy[t] == prefab);
		if (copy != null)
		{
			despawned.Remove(copy);
		}
		else
		{
			copy = (Transform)Instantiate(prefab);
			prefabOfCopy[copy] = prefab;
		}
		copy.parent = transform;
		copy.gameObject.SetActive(true);
		return copy;
	}

	public void Despawn(Transform copy)
	{
		copy.gameObject.SetActive(false);
		copy.parent = transform;
		if (prefabOfCopy.ContainsKey(copy) && !despawned.Contains(copy)) despawned.Add(copy);
	}
}

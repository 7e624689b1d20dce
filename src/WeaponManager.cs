using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools projectiles: up to poolSize instances of each prefab, reused once they are inactive again.
/// </summary>
public class WeaponManager : Manager {

	public int poolSize = 10;

	private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// An inactive instance of the prefab, made while the pool has room; null when none is free.
	/// </summary>
	public GameObject GetProjectile(GameObject prefab) {
		List<GameObject> pool;
		if(!pools.TryGetValue(prefab, out pool)) {
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}

		foreach(GameObject obj in pool) {
			if(!obj.activeSelf) {
				return obj;
			}
		}

		if(pool.Count >= poolSize) {
			return null;
		}

		GameObject newObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		newObj.SetActive(false);
		pool.Add(newObj);
		return newObj;
	}
}

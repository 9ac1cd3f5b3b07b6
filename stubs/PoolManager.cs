// Stand-in for the PathologicalGames pooling library: pools found by name that hand out instances
// and reuse those that were despawned.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		/// <summary>Every awake SpawnPool, by the name of its GameObject.</summary>
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		private readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		private readonly List<Transform> despawned = new List<Transform>();

		private void Awake()
		{
			PoolManager.Pools[gameObject.name] = this;
		}

		/// <summary>An active instance of the prefab: one despawned before where there is one, else a new one.</summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform instance = despawned.Find(t => t && prefabOf[t] == prefab);
			if(!instance)
			{
				instance = Instantiate(prefab, pos, rot);
				prefabOf[instance] = prefab;
				return instance;
			}
			despawned.Remove(instance);
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
			return instance;
		}

		/// <summary>Puts the instance back, inactive, after the given seconds.</summary>
		public void Despawn(Transform instance, float seconds)
		{
			StartCoroutine(DespawnAfter(instance, seconds));
		}

		private IEnumerator DespawnAfter(Transform instance, float seconds)
		{
			yield return new WaitForSeconds(seconds);
			instance.gameObject.SetActive(false);
			despawned.Add(instance);
		}
	}
}

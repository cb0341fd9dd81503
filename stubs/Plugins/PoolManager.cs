// Stand-in for the PoolManager plug-in (PathologicalGames): named pools that reuse despawned
// instances of their prefabs instead of making new ones.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
        private readonly Dictionary<Transform, List<Transform>> instances = new Dictionary<Transform, List<Transform>>();

        void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        // Reuses a despawned instance of the prefab, or makes one, and activates it.
        public Transform Spawn(Transform prefab)
        {
            if (!instances.ContainsKey(prefab))
            {
                instances[prefab] = new List<Transform>();
            }
            Transform instance = instances[prefab].FirstOrDefault(t => !t.gameObject.activeSelf);
            if (instance == null)
            {
                instance = Instantiate(prefab);
                instance.parent = transform;
                instances[prefab].Add(instance);
            }
            instance.gameObject.SetActive(true);
            return instance;
        }

        public ParticleSystem Spawn(ParticleSystem prefab, Vector3 position, Quaternion rotation)
        {
            Transform instance = Spawn(prefab.transform);
            instance.position = position;
            instance.rotation = rotation;
            return instance.GetComponent<ParticleSystem>();
        }

        public void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
        }
    }
}

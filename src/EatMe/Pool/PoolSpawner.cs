/*
 * Keeps a pool of prefab instances for one item type. SpawnItem reuses a queued item or
 * instantiates one under this object, hands it its data and records it in _spawned. Disable
 * deactivates an item and moves it from _spawned to the _pooled queue. GetItem finds a live item
 * by Id, and SpawnExisting logs an error for each given id that is already live.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EatMe.Scripts.Util;
using EatMe.Util;
using BranoVex.Util;
using UnityEngine;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Pool
{
    public abstract class PoolSpawner<T, U> : MonoSingleton<PoolSpawner<T, U>> where T : MonoBehaviour, IPoolItem<U>
    {
        public T PrefabToSpawn;
        public float DepthZ;

        protected readonly List<T> _spawned = new List<T>();
        protected readonly Queue<T> _pooled = new Queue<T>();

        protected List<T> SpawnItems(U[] itemData)
        {
            var spawnedItems = new List<T>();
            Array.ForEach(itemData, item =>
            {
                spawnedItems.Add(SpawnItem(item));
            });

            return spawnedItems;
        }

        private T InstantiateNewItem(Transform parent = null)
        {
            T newItem = Instantiate(PrefabToSpawn);
            newItem.transform.SetParent(parent ?? transform);
            return newItem;
        }

        protected void Disable(T item)
        {
            // The Contains check stops an item from being queued twice, which would let two later
            // spawns share one object.
            if (item != null && !_pooled.Contains(item))
            {
                item.gameObject.SetActive(false);
                _spawned.Remove(item);
                _pooled.Enqueue(item);
            }
        }

        protected void DisableAllItems(bool forceCleanup = false)
        {
            // A copy of the list is passed because Disable removes entries from _spawned while the
            // batches run. The batches run inside a coroutine, so items may still be active after
            // this method returns.
            StartCoroutine(GameObjectUtil.ExecuteInBatches(_spawned.ToList(), Disable, forceCleanup ? int.MaxValue : 10, typeof(T).FullName));
        }

        protected T GetItem(long itemId)
        {
            return _spawned.FirstOrDefault(item => item.Id == itemId);
        }

        protected T SpawnItem(U itemData)
        {
            T itemToSpawn = _pooled.Count > 0 ? _pooled.Dequeue() : InstantiateNewItem(transform);
            itemToSpawn.SetData(itemData);
            itemToSpawn.OnDestroyed += () => { _spawned.Remove(itemToSpawn); };
            _spawned.Add(itemToSpawn);
            return itemToSpawn;
        }

        public void SpawnExisting<V>(V[] datas) where V : IPoolItem<V>
        {
            foreach (V data in datas)
            {
                if (GetItem(data.Id))
                {
                    Debug.LogError(string.Format("Spawning {0}: {1} already exists!",
                        typeof(V).ToString().Replace("Data", String.Empty), data.Id));
                }
            }
        }
    }
}

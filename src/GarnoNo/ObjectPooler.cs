/*
 * Keeps inactive copies of prefabs for reuse. Start spawns each configured item AmountToPool
 * times. SpawnObject keys each copy in PoolDictionary by the prefab component's runtime type full
 * name and also records it in the flat PooledObjects list. GetPooledObject hands out the first
 * inactive copy of a type and grows the pool only if the item allows it. CallAllPooledObjects
 * returns everything to the pooler.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

namespace GarnoNo
{
    public class ObjectPooler : MonoSingleton<ObjectPooler>
    {
        #region Variables

        public List<ObjectPoolItem> ItemsToPool;

        /// <summary>
        /// Type based Obj List 
        /// </summary>
        public Dictionary<string, List<PoolableObject>> PoolDictionary = new Dictionary<string, List<PoolableObject>>();

        public List<PoolableObject> PooledObjects;

        #endregion

        #region MonoBehavior Callbacks

        private void Start()
        {
            foreach (var item in ItemsToPool)
            {
                for (int i = 0; i < item.AmountToPool; i++)
                    SpawnObject(item);
            }
        }

        private void Awake()
        {
        }

        #endregion

        #region Properties

        #endregion

        #region Helper Methods

        /// <summary>
        /// Call all pooled objects using deactivate
        /// </summary>
        public static void CallAllPooledObjects()
        {
            // LoadingManager.LoadScene calls this before unloading the previous scene; reparenting
            // under the pooler moves the copies out of that scene's hierarchy.
            foreach (var pooledObject in Instance.PooledObjects)
            {
                pooledObject.Deactivate();
                pooledObject.transform.SetParent(Instance.transform);
            }
        }

        public PoolableObject GetPooledObject(string typeName)
        {
            PoolableObject newObj = null;
            var poolObjs = GetList(typeName);

            // An unknown type name yields null.
            if (poolObjs != null)
            {
                newObj = poolObjs.FirstOrDefault(o => !o.gameObject.activeInHierarchy);

                if (newObj == null)
                {
                    // A matching item exists because dictionary keys are added only by SpawnObject
                    // for an item. When several items share a component type, the first one's
                    // ShouldExpand decides.
                    var poolItem = ItemsToPool.FirstOrDefault(o => o.ObjectToPool.GetType().FullName == typeName);
                    if (poolItem.ShouldExpand)
                    {
                        newObj = SpawnObject(poolItem);
                    }
                }

                if (newObj != null)
                {
                    newObj.Activate();
                }
            }

            return newObj;
        }

        public T GetPooledObject<T>() where T : Component
        {
            // T must be the exact runtime type the pool was keyed by; the name of a base class
            // finds no list.
            var poolObj = GetPooledObject(typeof(T).FullName);

            var retrievedObj = poolObj != null ? poolObj.GetComponent<T>() : null;

            if (retrievedObj == null)
            {
                Debug.LogError("Component: " + typeof(T) + " does not exist in PooledObject.");
                if (poolObj != null)
                {
                    // The taken copy is deactivated again so it goes back to the pool instead of
                    // staying checked out.
                    poolObj.Deactivate();
                }
            }

            return retrievedObj;
        }

        private List<PoolableObject> GetList(string type)
        {
            List<PoolableObject> list = null;
            if (PoolDictionary.ContainsKey(type))
            {
                list = PoolDictionary[type];
            }

            return list;
        }

        private PoolableObject SpawnObject(ObjectPoolItem item)
        {
            var newObj = Instantiate(item.ObjectToPool);
            // The copy is deactivated at once so the inactive-object lookup counts it as free.
            newObj.gameObject.SetActive(false);

            newObj.transform.SetParent(transform);

            List<PoolableObject> poolObjects = GetList(item.ObjectToPool.GetType().FullName);
            if (poolObjects == null)
            {
                poolObjects = new List<PoolableObject>();
                PoolDictionary.Add(item.ObjectToPool.GetType().FullName, poolObjects);
            }

            poolObjects.Add(newObj);
            PooledObjects.Add(newObj);

            return newObj;
        }

        #endregion
    }
}

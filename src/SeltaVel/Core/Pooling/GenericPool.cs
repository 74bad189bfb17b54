using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.Pooling
{
    public interface IPool
    {
        /// <summary>
        /// Where pooled objects wait while unused.
        /// </summary>
        Vector3 PoolLocation { get; }

        Transform PoolTransform { get; }
    }

    public interface IPooled
    {
        IPool Pool { get; set; }

        int IndexInPool { get; set; }

        bool IsActive { get; }
    }

    /// <summary>
    /// Cycles through the indices of a pool.
    /// </summary>
    public class PoolIndexor
    {
        private readonly IPoolSize _pool;

        internal PoolIndexor(IPoolSize pool)
        {
            _pool = pool;
        }

        public int Index { get; private set; } = -1;

        /// <summary>
        /// Moves to the next index, back to 0 after the last, and returns it.
        /// </summary>
        public int CycleIndex()
        {
            Index = _pool.PoolSize == 0 ? 0 : (Index + 1) % _pool.PoolSize;
            return Index;
        }
    }

    internal interface IPoolSize
    {
        int PoolSize { get; }
    }

    /// <summary>
    /// A scene object holding copies of a prefab, each carrying the pooled component T, for reuse.
    /// </summary>
    public abstract class GenericPool<T> : MonoBehaviour, IPool, IPoolSize where T : Component
    {
        public List<T> PoolArray { get; } = new List<T>();

        public int PoolSize { get; private set; }

        public int NumberSpawned
        {
            get { return PoolArray.Count; }
        }

        public PoolIndexor Indexor { get; private set; }

        /// <summary>
        /// The index that Indexor last moved to.
        /// </summary>
        public int Index
        {
            get { return Indexor.Index; }
        }

        public Vector3 PoolLocation
        {
            get { return PoolTransform.position; }
        }

        public Transform PoolTransform { get; private set; }

        public virtual void Awake()
        {
            PoolTransform = transform;
            Indexor = new PoolIndexor(this);
        }

        public abstract void Reset();

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Called once the pool has been filled.
        /// </summary>
        protected virtual void PoolBuild()
        {
        }

        /// <summary>
        /// Fills the pool with count copies of the prefab under the pool object, each active or
        /// inactive as asked, then calls PoolBuild.
        /// </summary>
        public void Spawn(int count, GameObject prefab, bool active = true)
        {
            PoolSize += count;
            for (int i = 0; i < count; i++)
            {
                GameObject copy = Object.Instantiate(prefab, PoolLocation, Quaternion.identity);
                copy.transform.parent = PoolTransform;
                T item = copy.GetComponent<T>();
                if (item is IPooled pooled)
                {
                    pooled.Pool = this;
                    pooled.IndexInPool = PoolArray.Count;
                }
                PoolArray.Add(item);
                if (!active)
                {
                    copy.SetActive(false);
                }
            }
            PoolBuild();
        }
    }

    /// <summary>
    /// Finds the pool of each type, making it (a scene object carrying the pool) when there is none.
    /// </summary>
    public static class Pooler
    {
        private static readonly Dictionary<System.Type, Component> Pools = new Dictionary<System.Type, Component>();

        public static T GetPool<T>() where T : Component
        {
            if (!Pools.TryGetValue(typeof(T), out Component pool) || pool == null)
            {
                pool = new GameObject(typeof(T).Name).AddComponent<T>();
                Pools[typeof(T)] = pool;
            }
            return (T)pool;
        }
    }
}

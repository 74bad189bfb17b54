using System;
using SeltaVel.Core.AssetReadWrite.Obj;
using SeltaVel.Core.Logger;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SeltaVel.Core.ResourceAccess
{
    /// <summary>
    /// Loads an asset once, when it is first asked for, and hands out the same one after.
    /// </summary>
    public class Loader<T> where T : class
    {
        private readonly Func<T> _load;
        private T _loaded;

        public Loader(Func<T> load)
        {
            _load = load;
        }

        public T Get()
        {
            if (_loaded == null || (_loaded is Object o && o == null))
            {
                _loaded = _load();
            }
            return _loaded;
        }
    }

    /// <summary>
    /// An asset of the game's Resources folder, loaded by path.
    /// </summary>
    public class ResourceLoader<T> : Loader<T> where T : Object
    {
        public ResourceLoader(string path, bool mustExist = true) : base(() => Load(path, mustExist))
        {
        }

        private static T Load(string path, bool mustExist)
        {
            T asset = Resources.Load<T>(path);
            if (asset == null && mustExist)
            {
                AdvLogger.LogError("Resource " + path + " (" + typeof(T).Name + ") not found", LogOptions.LogOnce);
            }
            return asset;
        }
    }

    public class GameObjectLoader : ResourceLoader<GameObject>
    {
        public GameObjectLoader(string path) : base(path)
        {
        }

        public GameObject InstantiateACopy()
        {
            return Object.Instantiate(Get());
        }

        /// <summary>
        /// A copy placed under the parent (when there is one) at the local position and rotation.
        /// </summary>
        public GameObject InstantiateACopy(Transform parent, Vector3 localPosition, Quaternion localRotation)
        {
            GameObject copy = InstantiateACopy();
            copy.transform.parent = parent;
            copy.transform.localPosition = localPosition;
            copy.transform.localRotation = localRotation;
            return copy;
        }
    }

    /// <summary>
    /// A prefab reached through the component T on its root.
    /// </summary>
    public class ComponentLoader<T> : ResourceLoader<T> where T : Component
    {
        public ComponentLoader(string path) : base(path)
        {
        }

        public T InstantiateACopy(Vector3 position, Quaternion rotation)
        {
            return Object.Instantiate(Get(), position, rotation);
        }
    }

    public class MaterialLoader : ResourceLoader<Material>
    {
        /// <param name="mustExist">Whether a missing material is logged as an error.</param>
        public MaterialLoader(string path, bool mustExist) : base(path, mustExist)
        {
        }
    }

    public class AudioClipLoader : ResourceLoader<AudioClip>
    {
        public AudioClipLoader(string path) : base(path)
        {
        }
    }

    public class MeshLoader : Loader<ISafeMesh>
    {
        public MeshLoader(string path) : base(() => new SafeMesh(new ResourceLoader<Mesh>(path).Get()))
        {
        }
    }
}

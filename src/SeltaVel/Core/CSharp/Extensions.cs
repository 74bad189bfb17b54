using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.CSharp
{
    public static class Extensions
    {
        /// <summary>
        /// The object's component of this type, added when it has none.
        /// </summary>
        public static T EnsureComponent<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }

        public static void PlayLooped(this AudioSource audioSource, AudioClip clip)
        {
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }

        /// <summary>
        /// A random item of the list, or the default when it is empty.
        /// </summary>
        public static T RandomItem<T>(this IList<T> list)
        {
            return list.Count == 0 ? default(T) : list[Random.Range(0, list.Count)];
        }
    }
}

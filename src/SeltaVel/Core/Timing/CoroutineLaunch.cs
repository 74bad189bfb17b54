using System;
using System.Collections;
using UnityEngine;

namespace SeltaVel.Core.Timing
{
    /// <summary>
    /// Runs coroutines and delayed calls for code that is not a MonoBehaviour, on a scene object of
    /// its own made when first needed.
    /// </summary>
    public class CoroutineLaunch : MonoBehaviour
    {
        private static CoroutineLaunch _instance;

        private static CoroutineLaunch Runner
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("CoroutineLaunch").AddComponent<CoroutineLaunch>();
                }
                return _instance;
            }
        }

        public static void StartThisCoroutine(IEnumerator routine)
        {
            Runner.StartCoroutine(routine);
        }

        /// <summary>
        /// Calls the action after the given seconds of game time.
        /// </summary>
        public static void Invoke(Action action, float seconds)
        {
            Runner.StartCoroutine(After(action, seconds));
        }

        private static IEnumerator After(Action action, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}

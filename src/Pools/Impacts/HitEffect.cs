/*
 * Shows a pooled particle hit effect that its pool runs as a coroutine. It moves to the given
 * position and rotation, plays its particle system, and after half a second moves back to the pool
 * location, stops and hides. Awake hides the object at once, so an unused effect stays inactive
 * until it is activated.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Impacts
{
    public class HitEffect : MonoBehaviour, IPooled
    {
        
        public Transform myTransform;
        public ParticleSystem PS;
        public bool IsActive { get; private set; }

        public IPool Pool { get; set; }

        public int IndexInPool { get; set; }

        private int _activations;
        
        public void Awake()
        {
            PS = GetComponent<ParticleSystem>();
            myTransform = transform;
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Reuse while running starts a second coroutine; only the latest one parks and hides the
        /// effect.
        /// </summary>
        public System.Collections.IEnumerator ActivateHere(Vector3 p, Quaternion r)
        {
            int activation = ++_activations;
            IsActive = true;
            gameObject.SetActive(true);
            PS.Play();
            myTransform.position = p;
            myTransform.rotation = r;
            yield return new WaitForSeconds(0.5f);
            if (activation != _activations)
                yield break;
            
            // Pool must be assigned before the first activation's timer ends, because its
            // PoolLocation is read here.
            myTransform.position = Pool.PoolLocation;
            PS.Stop();
            gameObject.SetActive(false);
            IsActive = false;
        }
    }
}

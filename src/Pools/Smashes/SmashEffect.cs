/*
 * Pooled smash particle effect whose particle system is on the first child. ActivateHere is run as
 * a coroutine by its pool. It plays the particles at the given pose, and after the timer stops
 * them and parks the effect. Deactivate only moves the effect to the pool location and clears the
 * active flag; the game object itself is not hidden by this class.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Smashes
{
    public class SmashEffect : MonoBehaviour, IPooled
    {
        
        private Transform _myTransform;
        private ParticleSystem _particleSystem;

        public IPool Pool { get; set; }

        public int IndexInPool { get; set; }

        public bool IsActive { get; private set; }

        private int _activations;
        
        public void Awake()
        {
            _particleSystem = transform.GetChild(0).GetComponent<ParticleSystem>();
            _myTransform = transform;
        }

        /// <summary>
        /// A second start runs its own 4 s timer; only the latest one stops and parks the effect.
        /// </summary>
        public System.Collections.IEnumerator ActivateHere( Vector3 p, Quaternion r )
        {
            int activation = ++_activations;
            IsActive = true;



            _particleSystem.Play();
            _myTransform.position = p;
            _myTransform.rotation = r;

            yield return new WaitForSeconds( 4.0f );
            if (activation != _activations)
                yield break;
            
            _particleSystem.Stop();
            
            Deactivate();
        }

        public void Deactivate()
        {
            // Before Awake has run or a pool is assigned, this leaves the effect untouched instead
            // of throwing.
            if ((_myTransform != null) && (Pool != null))
            {
                _myTransform.position = Pool.PoolLocation;
                IsActive = false;
            }
        }
    }
}

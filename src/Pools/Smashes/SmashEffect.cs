using SeltaVel.Core.Help;
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Smashes
{
    /// <summary>
    /// Pooled debris effect that plays for 4 s then parks at the pool location.
    /// </summary>
    public class SmashEffect : MonoBehaviour, IPooled
    {
        
        private Transform _myTransform;
        private ParticleSystem _particleSystem;

        public IPool Pool { get; set; }

        public int IndexInPool { get; set; }

        public bool IsActive { get; private set; }
        
        public void Awake()
        {
            _particleSystem = transform.GetChild(0).GetComponent<ParticleSystem>();
            _myTransform = transform;
        }

        /// <summary>
        /// Not guarded against reuse; a second start runs its own 4 s timer alongside the first.
        /// </summary>
        public System.Collections.IEnumerator ActivateHere( Vector3 p, Quaternion r )
        {
            IsActive = true;



            _particleSystem.Play();
            _myTransform.position = p;
            _myTransform.rotation = r;

            yield return new WaitForSeconds( 4.0f );
            
            _particleSystem.Stop();
            
            Deactivate();
        }

        public void Deactivate()
        {
            // Only parks when the pool is known; otherwise IsActive stays true.
            if ((_myTransform != null) && (Pool != null))
            {
                _myTransform.position = Pool.PoolLocation;
                IsActive = false;
            }
        }
    }
}

/*
 * Pooled water splash built from a root particle system and three named children. ActivateHere
 * ignores requests while the splash is active. Otherwise it shows the object at the given pose,
 * scales each system's start size from the particles argument, plays the root system and schedules
 * Deactivate after 2.5 s. Deactivate parks, stops and hides the splash. Starter runs one
 * activation at the origin with a count of zero.
 */
using SeltaVel.Core.Pooling;
using UnityEngine;

namespace SeltaVel.Effects.Pools.Splashes
{
    public class Splash : MonoBehaviour, IPooled
    {
        
        public Transform myTransform;
        public ParticleSystem PS;
        
        public ParticleSystem WaterSplash;

        
        public ParticleSystem WaterCloud;
        
        public ParticleSystem WaterRing;

        public IPool Pool { get; set; }

        public int IndexInPool { get; set; }

        public bool IsActive { get; private set; }
        
        public void Awake()
        {
            myTransform = transform;
            gameObject.SetActive(false);
            IsActive = false;
            
            PS = GetComponent<ParticleSystem>();
            // If a child with this name is missing, Find returns null and this line throws.
            WaterRing = transform.Find("impactWaterRing").GetComponent<ParticleSystem>();
            WaterCloud = transform.Find("impactWaterCloud").GetComponent<ParticleSystem>();
            WaterSplash = transform.Find("impactWaterSplash").GetComponent<ParticleSystem>();
        }
        
        public void Deactivate()
        {
            myTransform.position = Pool.PoolLocation;
            PS.Stop();
            IsActive = false;
            gameObject.SetActive(false);
        }

        public void Starter()
        {
            StartCoroutine(ActivateHere(Vector3.zero, Quaternion.identity, 0));
        }

        public System.Collections.IEnumerator ActivateHere(Vector3 p, Quaternion r, int particles)
        {
            if (IsActive)
            {
                // A second request inside the 2.5 s window is dropped, not restarted, unlike the
                // hit and smash effects.
                yield break;
            }

            gameObject.SetActive(true);
            IsActive = true;
            myTransform.position = p;
            myTransform.rotation = r;
            var main = PS.main;
            // Example: particles 10 gives a root start size between 0.35 and 0.5; particles 0
            // gives 0.
            main.startSize = UnityEngine.Random.Range(0.35f, 0.5f) * particles / 10f;
            var splashMain = WaterSplash.main;
            // Particles 15 gives 1.5, and 5 gives 0.5.
            splashMain.startSize = particles / 10f;
            var cloudMain = WaterCloud.main;
            cloudMain.startSize = particles / 10f;
            var ringMain = WaterRing.main;
            ringMain.startSize = UnityEngine.Random.Range(0.65f, 1.25f) * particles / 10f;
            WaterRing.transform.rotation = Quaternion.Euler(-90, 0, 0);
            // ParticleSystem.Play also plays child particle systems by default, so the three
            // children start with the root.
            PS.Play();
            Invoke("Deactivate", 2.5f);
            yield break;
        }
    }
}

/*
 * Copies particlesScale into oldScale at start; its Update is empty, so nothing here rescales in
 * edit or play mode.
 */
using UnityEngine;

namespace SeltaVel.Effects.Creators.FancyFlashes.Internal
{
    [ExecuteInEditMode]
    public class ExplosionsParticleSystemScaler : MonoBehaviour
    {
        public float particlesScale = 1f;
        private float oldScale;

        private void Start()
        {
            oldScale = particlesScale;
        }

        private void Update()
        {
        }
    }
}

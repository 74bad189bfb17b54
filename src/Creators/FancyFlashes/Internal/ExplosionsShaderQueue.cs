using UnityEngine;

namespace SeltaVel.Effects.Creators.FancyFlashes.Internal
{
    public class ExplosionsShaderQueue : MonoBehaviour
    {
        public int AddQueue = 1;
        private Renderer rend;

        private void Start()
        {
            rend = GetComponent<Renderer>();
            if (rend != null)
            {
                // sharedMaterial is common to every renderer that uses it, so the queue is set from
                // the shader's own and each instance sets the same value.
                rend.sharedMaterial.renderQueue = rend.sharedMaterial.shader.renderQueue + AddQueue;
            }
            else
            {
                // With no Renderer, the Projector's material is adjusted 0.1 s later instead.
                Invoke("SetProjectorQueue", 0.1f);
            }
        }

        private void SetProjectorQueue()
        {
            Material material = GetComponent<Projector>().material;
            material.renderQueue = material.shader.renderQueue + AddQueue;
        }

        private void OnDisable()
        {
            if (rend != null)
            {
                // -1 makes the material use its shader's own queue again, which drops the added
                // offset.
                rend.sharedMaterial.renderQueue = -1;
            }
        }
    }
}

/*
 * Flashes a Light along a fixed curve. TriggerLight runs on every enable and records the start
 * time. Update then drives intensity and range from elapsed time until GraphTimeMultiplier seconds
 * have passed.
 */
using System;
using UnityEngine;

namespace SeltaVel.Effects.Creators.FancyFlashes.Internal
{
    public class ExplosionsLightCurves : MonoBehaviour
    {
        private bool canUpdate;
        public float GraphTimeMultiplier = 1f;
        public float GraphIntensityMultiplier = 1f;
        public float Range = 3f;
        public AnimationCurve LightCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        private Light lightSource;
        private float startTime;

        private void Awake()
        {
            // Replaces the inspector curve with keys rising to 1 at 0.1 and back to 0 at 0.6, so
            // the light starts at intensity 0 and range Range.
            LightCurve = new AnimationCurve();
            LightCurve.AddKey(0f, 0f);
            LightCurve.AddKey(0.1f, 1f);
            LightCurve.AddKey(0.6f, 0f);
            lightSource = GetComponent<Light>();
            lightSource.intensity = LightCurve.Evaluate(0f);
            lightSource.range = LightCurve.Evaluate(0.1f) * Range;
            lightSource.renderMode = LightRenderMode.ForceVertex;
            lightSource.shadows = LightShadows.None;
        }

        private void OnEnable()
        {
            TriggerLight();
        }

        private void Update()
        {
            float elapsed = Time.time - startTime;
            if (canUpdate)
            {
                float curveTime = elapsed / GraphTimeMultiplier;
                float intensity = LightCurve.Evaluate(curveTime) * GraphIntensityMultiplier;
                lightSource.intensity = intensity;
                // Range never reads the curve before 0.1, so it starts at its peak instead of 0:
                // with GraphTimeMultiplier 1 and 0.05 s elapsed, range is 1 × 3 = 3.
                lightSource.range = LightCurve.Evaluate(Math.Max(0.1f, curveTime)) * Range;
            }
            if (elapsed >= GraphTimeMultiplier)
            {
                canUpdate = false;
            }
        }

        public void StopLight()
        {
            lightSource.intensity = 0f;
            canUpdate = false;
        }

        public void TriggerLight(float lightFactor = 10f)
        {
            // This range lasts only until the next Update while canUpdate is set.
            lightSource.range = lightFactor;
            startTime = Time.time;
            canUpdate = true;
        }
    }
}

/*
 * Builds small scenes around single effect components and checks what they do to renderers,
 * materials, child objects and assets as simulated time passes. Objects and children are set up by
 * hand before the component is added, and assertions then read back renderer state, render queues,
 * colours, scales and emission rates. The stabiliser cases call Effects directly rather than
 * running frames, so its counting is checked call by call.
 */
using FXV;
using SeltaVel.Effects;
using SeltaVel.Effects.Creators.FancyFlashes.Internal;
using SeltaVel.Effects.Loot;
using SeltaVel.Effects.Shields;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class ComponentEffectTests : SceneTest
    {
        [Fact]
        public void DeactivateRendererByTime_HidesTheRendererADelayAfterEachEnable()
        {
            var go = new GameObject("flash");
            var renderer = go.AddComponent<MeshRenderer>();
            go.AddComponent<ExplosionsDeactivateRendererByTime>();
            // The renderer must still be on at 0.9 s and off by 1.1 s, which puts the delay
            // between those two times.
            Run(0.9f);
            Assert.True(renderer.enabled);
            Run(0.2f);
            Assert.False(renderer.enabled);
            go.SetActive(false);
            // Re-enabling turns the renderer back on at once and restarts the full delay.
            go.SetActive(true);
            Assert.True(renderer.enabled);
            Run(1.1f);
            Assert.False(renderer.enabled);
        }

        [Fact]
        public void ShaderQueue_RaisesTheRendererQueueAtOnceAndTheProjectorsLater()
        {
            var material = new Material(R_Effects.Red.Get());
            // Baseline queue; every later check is an offset from it.
            int queue = material.renderQueue;
            var projectorMaterial = new Material(material);
            // Keeps the second renderer holder, which is deactivated at the end.
            GameObject withRenderer = null;
            // Two instances share each material, and raise it once.
            for (int i = 0; i < 2; i++)
            {
                withRenderer = new GameObject("r");
                withRenderer.AddComponent<MeshRenderer>().sharedMaterial = material;
                withRenderer.AddComponent<ExplosionsShaderQueue>().AddQueue = 3;
                var projector = new GameObject("p").AddComponent<Projector>();
                projector.material = projectorMaterial;
                projector.gameObject.AddComponent<ExplosionsShaderQueue>();
            }
            Run(0.02f);
            // Two holders share the one material, but it is raised only once: +3, not +6.
            Assert.Equal(queue + 3, material.renderQueue);
            // The projector material is not raised yet after 0.02 s; by 0.14 s it is up by 1, with
            // AddQueue left unset on those components.
            Assert.Equal(queue, projectorMaterial.renderQueue);
            Run(0.12f);
            Assert.Equal(queue + 1, projectorMaterial.renderQueue);
            withRenderer.SetActive(false);
            // Deactivating a renderer holder puts the shared material back to its starting queue.
            Assert.Equal(queue, material.renderQueue);
        }

        private static readonly string[] Lines = { "Front Beam", "Back Beam" };

        private static readonly string[] Systems =
        {
            "Pulses", "Front Glow", "Back Glow", "(Show) Trail", "Sparks Confetti Beam", "Sparks Confetti Noise",
            "Sparks Confetti", "Torus Trail"
        };

        [Fact]
        public void LootBeam_TintsAllItsBeamsAndSystems_ShowsHidesAndScales()
        {
            var go = new GameObject("loot");
            foreach (string name in Lines)
            {
                // Beams and particle systems are attached as named children before LootBeam is
                // added, so they are already in place when it is created.
                new GameObject(name).AddComponent<LineRenderer>().transform.parent = go.transform;
            }
            foreach (string name in Systems)
            {
                new GameObject(name).AddComponent<ParticleSystem>().transform.parent = go.transform;
            }
            var loot = go.AddComponent<LootBeam>();
            var color = new Color(0.2f, 0.4f, 0.6f);
            loot.Color(color);
            foreach (string name in Lines)
            {
                var line = go.transform.Find(name).GetComponent<LineRenderer>();
                // Each beam must carry the tint at both its start and end colours.
                Assert.Equal((color, color), (line.startColor, line.endColor));
            }
            foreach (string name in Systems)
            {
                Assert.Equal(color, go.transform.Find(name).GetComponent<ParticleSystem>().main.startColor.color);
            }
            loot.SetScale(3f);
            // Scale is checked with the approximate ==, so float rounding in 3x does not fail it.
            Assert.True(go.transform.localScale == new Vector3(3f, 3f, 3f));
            loot.Hide();
            Assert.False(go.activeSelf);
            loot.Show();
            Assert.True(go.activeInHierarchy);
        }

        [Fact]
        public void Shield_ScalesByAHundredthAndPassesHitsToTheAsset()
        {
            var go = new GameObject("shield");
            var asset = go.AddComponent<FXVShield>();
            var shield = go.AddComponent<Shield>();
            shield.Scale(250f);
            // 250 becomes 2.5 because the shield scale is divided by 100.
            Assert.True(go.transform.localScale == new Vector3(2.5f, 2.5f, 2.5f));
            shield.Impact(new Vector3(1f, 2f, 3f), 0.5f);
            // Exactly one hit must reach the asset, carrying the same position and scale.
            FXVShield.Hit hit = Assert.Single(asset.Hits);
            Assert.True(hit.Position == new Vector3(1f, 2f, 3f));
            Assert.Equal(0.5f, hit.Scale);
        }

        private static StabiliserEffect Stabiliser(float y) =>
            R_Particles.StabiliserEffect.InstantiateACopy(new Vector3(0f, y, 0f), Quaternion.identity);

        private static void Facing(float angle, StabiliserEffect s)
        {
            // Euler(-90, 0, 0) turns forward to point up, and +90 points it down; both child
            // effects must face the same way.
            Vector3 forward = Quaternion.Euler(angle, 0f, 0f) * Vector3.forward;
            Assert.True(s.transform.Find("flame effect").forward == forward);
            Assert.True(s.transform.Find("splash effect").forward == forward);
        }

        [Fact]
        public void Stabiliser_ActsOnEvery21stCallAndTurnsWhenTheForceFlips()
        {
            StabiliserEffect s = Stabiliser(2f);
            float rate = s.flameEffect.EmissionRate;
            for (int i = 0; i < 20; i++)
            {
                s.Effects(-30f, 0f);
            }
            // The first 20 calls change nothing, and the 21st applies the force.
            Assert.Equal(rate, s.flameEffect.EmissionRate);
            s.Effects(-30f, 0f);
            // Force -30 gives a flame rate of 30 and splash 0, with the effects facing up.
            Assert.Equal((30f, 0f), (s.flameEffect.EmissionRate, s.splashEffect.EmissionRate));
            Facing(-90f, s);
            for (int i = 0; i < 20; i++)
            {
                s.Effects(40f, 0f);
            }
            // The count restarts after each action, so another 20 calls leave the rate at 30 until
            // the 21st switches it to 40 facing down.
            Assert.Equal(30f, s.flameEffect.EmissionRate);
            s.Effects(40f, 0f);
            Assert.Equal(40f, s.flameEffect.EmissionRate);
            Facing(90f, s);
        }

        /// <summary>
        /// Rows: at height 0 the flame takes the rate; at -1 the splash takes the force's size; a
        /// negative force faces up (-90) and a positive one faces down (90); a zero force leaves
        /// both rates at 0 and faces up.
        /// </summary>
        [Theory]
        [InlineData(0f, 25f, 25f, 0f, 90f)]
        [InlineData(-1f, 40f, 0f, 40f, 90f)]
        [InlineData(-1f, -20f, 0f, 20f, -90f)]
        [InlineData(3f, 0f, 0f, 0f, -90f)]
        public void Stabiliser_FlameAboveSplashBelow_RateFromSize_TurnBySign(float y, float force, float flame, float splash, float angle)
        {
            StabiliserEffect s = Stabiliser(y);
            // Exactly 21 calls, the number needed for the effect to act once.
            for (int i = 0; i < 21; i++)
            {
                s.Effects(force, 0f);
            }
            Assert.Equal((flame, splash), (s.flameEffect.EmissionRate, s.splashEffect.EmissionRate));
            Facing(angle, s);
        }
    }
}

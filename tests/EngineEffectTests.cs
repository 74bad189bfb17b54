/*
 * Tests the engine effects: jet and propeller effects driven by EmissionUpdate, the
 * level-of-detail chooser CamDistance, the global particle throttle in MPerformance, and the
 * Smokers registry. Each effect is built from its R_Effects prefab and given a config plus a
 * CamDistance from At, which rates a box at a chosen z. The test then feeds it one throttle value
 * per call and reads back the particle systems, lights, trail and meshes. The performance settings
 * are shared state, so one test restores them in a finally block.
 */
using SeltaVel.Constructs;
using SeltaVel.Core.Constants;
using SeltaVel.Core.Geometry;
using SeltaVel.Core.Particles;
using SeltaVel.Core.ResourceAccess;
using SeltaVel.Effects;
using SeltaVel.Effects.Smokers;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class EngineEffectTests : SceneTest
    {
        /// <summary>
        /// Minimal bounding volume whose distance from a point is simply the distance to its
        /// centre.
        /// </summary>
        private sealed class Box : IAABB
        {
            public Vector3 center { get; set; }

            public float ShortestDistanceFromPoint(Vector3 point) => Vector3.Distance(center, point);
        }

        /// <summary>
        /// Parent whose Visible flag the smoker test flips to hide or show what is attached to it.
        /// </summary>
        private sealed class Parent : IParent
        {
            public Transform MyTransform { get; set; }

            public bool Visible { get; set; } = true;
        }

        /// <summary>
        /// Runs one engine frame before camera data is read, then builds a CamDistance and updates
        /// it once for a box at depth z.
        /// </summary>
        private static CamDistance At(float z)
        {
            EngineHost.RunFrame(0.02f);
            var cd = new CamDistance(() => Get.CamData);
            cd.Update(new Box { center = new Vector3(0f, 0f, z) });
            return cd;
        }

        private static ParticleSystem PS(Component c, string path) => c.transform.Find(path).GetComponent<ParticleSystem>();

        [Theory]
        [InlineData("JetEffect_A")]
        [InlineData("JetEffect_B")]
        [InlineData("JetEffect_C")]
        [InlineData("JetEffect_E")]
        [InlineData("AdvancedJetEffect")]
        [InlineData("AdvancedCustomJetEffect")]
        [InlineData("AdvancedIonEffect")]
        public void JetFlamesSmokeLightAndTrailFollowThrust(string prefab)
        {
            // Reads the named static loader field on R_Effects by reflection, so each row tests
            // one jet prefab.
            var loader = (ComponentLoader<AdvancedJetEffects>)typeof(R_Effects).GetField(prefab).GetValue(null);
            AdvancedJetEffects jet = loader.InstantiateACopy(Vector3.zero, Quaternion.identity);
            ParticleSystem flame = PS(jet, "Effects/Flames/Flames PS"), smoke = PS(jet, "Effects/Smoke");
            var main = flame.main;
            // The flame colour is set before Init, and the later colour checks are measured from
            // this orange.
            main.startColor = new Color(1f, 0.5f, 0f, 1f);
            // Size 1 (stored as 2), flame shift 0.3, added 5, multiplier 3, flames from 0.4, afterburner above 0.6.
            jet.Init(At(20f), new JetEffectConfig(1f, 0.5f, 0.3f, 5f, 3f, 0.4f, 0.6f, 1f, 1f, 3f, 1f));
            Transform mesh = jet.transform.Find("Effects/Flames/Flames mesh");
            Light light = jet.transform.Find("Effects/Engine light").GetComponent<Light>();
            Assert.Equal(0f, light.intensity);

            // Throttle 0.2 is under the 0.4 flame threshold, so there are no flames, but there is
            // light, smoke at rate 2 and a 0.4 s trail.
            jet.EmissionUpdate(0.02f, true, 0.2f, false, Color.clear);
            Assert.False(flame.emission.enabled);
            Assert.Equal(1f, light.intensity, 4);
            Assert.Equal(2f, smoke.emission.rateOverTime.constant, 4);
            Assert.Equal(0.4f, jet.GetComponent<TrailRenderer>().time, 4);

            // At 0.5 the flames start, with lifetime 7.5, half the 15 seen at full throttle, and
            // alpha 0.5.
            jet.EmissionUpdate(0.02f, true, 0.5f, false, Color.clear);
            Assert.True(flame.emission.enabled);
            Assert.Equal(7.5f, flame.main.startLifetime.constant, 3);
            Assert.Equal(0.5f, flame.main.startColor.color.a, 4);
            Assert.Equal(2f, light.intensity);

            jet.EmissionUpdate(0.02f, true, 1f, false, Color.clear);
            // At full throttle, past 0.6, the colour sits halfway from the set orange to white:
            // (1, 0.75, 0.5).
            Assert.Equal(new Color(1f, 0.75f, 0.5f, 1f), flame.main.startColor.color);
            Assert.Equal(15f, flame.main.startLifetime.constant);
            Assert.Equal(6.5f, mesh.localScale.z, 4);
            Assert.Equal(0.5f, mesh.GetComponent<MeshRenderer>().material.GetColor("_TintColor").a, 4);

            // Turning the engine off stops the smoke even at full throttle.
            jet.EmissionUpdate(0.02f, false, 1f, false, Color.clear);
            Assert.False(smoke.emission.enabled);
        }

        [Theory]
        [InlineData(20f, "1111111")]
        [InlineData(1000f, "0000010")]
        public void FarEffectsUpdateEverySixthCall(float distance, string expected)
        {
            // A refreshed smoke rate is 10 × throttle, so call i should read i. Close up (z 20)
            // all seven calls match; at 1000 only the sixth call does.
            AdvancedJetEffects jet = R_Effects.JetEffect_A.InstantiateACopy(Vector3.zero, Quaternion.identity);
            jet.Init(At(distance), new JetEffectConfig(1f, 0f, 0f, 0f, 1f, 0.4f, 0.6f, 1f, 1f, 3f, 0f));
            ParticleSystem smoke = PS(jet, "Effects/Smoke");
            string got = "";
            for (int i = 1; i <= expected.Length; i++)
            {
                jet.EmissionUpdate(0.02f, true, i / 10f, false, Color.clear);
                got += Mathf.Abs(smoke.emission.rateOverTime.constant - i) < 1e-4f ? "1" : "0";
            }
            Assert.Equal(expected, got);
        }

        [Fact]
        public void PropellerBubblesAndWakeFadeUnderWater()
        {
            // Placed five metres down; the wake and the bubbles start switched off.
            AdvancedPropellerEffects prop = R_Effects.AdvPropEffect.InstantiateACopy(new Vector3(0f, -5f, 0f), Quaternion.identity);
            // Size 1, four frames of wake fade, wake above 0.5 of speed.
            prop.Init(At(20f), new PropellerEffectConfig(1f, 1f, 0.5f, 1f, 2f, 1f, 4, 0.5f));
            Transform wake = prop.transform.Find("Effect/Wake");
            ParticleSystem bubbles = PS(prop, "Effect/Bubbles");
            Assert.False(wake.gameObject.activeSelf || bubbles.emission.enabled);
            string scales = "";
            // Each call appends the wake's x scale in quarters, or "-" while the wake is hidden.
            // Speed rises from 0.3 to 0.8 and then drops to 0.2, and the expected string pins the
            // whole sequence, fade frames included.
            foreach (float speed in new[] { 0.3f, 0.8f, 0.8f, 0.8f, 0.8f, 0.8f, 0.8f, 0.2f, 0.2f, 0.2f, 0.2f, 0.2f })
            {
                prop.EmissionUpdate(0.02f, true, speed, false, Color.clear);
                scales += wake.gameObject.activeSelf ? Mathf.RoundToInt(wake.localScale.x * 4f) + " " : "- ";
            }
            Assert.Equal("- - 4 1 2 3 3 3 4 3 2 - ", scales);
            Assert.Equal(4f, bubbles.emission.rateOverTime.constant, 4);
            // Raised to y −0.5, the propeller stops emitting bubbles.
            prop.transform.position = new Vector3(0f, -0.5f, 0f);
            prop.EmissionUpdate(0.02f, true, 0.8f, false, Color.clear);
            Assert.False(bubbles.emission.enabled);
        }

        [Theory]
        [InlineData(0.5f, 100, 3, 0.5f)]
        [InlineData(1f, 2, 4, 0.5f)]
        [InlineData(1f, 2, 2, 1f)]
        public void EmissionIsThrottledByParticleFactorAndEmitterCount(float factor, int limit, int emitters, float ratio)
        {
            // The rows fit a rate of 5 × factor × min(1, limit / emitters) at throttle 0.5: 0.5 ×
            // 1, then 1 × 2/4, then 1 × 1.
            var perf = ProfileManager.Instance.GetModule<MPerformance>();
            var ps = new GameObject("ps").AddComponent<ParticleSystem>();
            var manager = new ParticleEffectManager(ps.transform);
            manager.Init(1f, 1f, 1f, -1f);
            EngineHost.RunFrame(0.02f);
            try
            {
                perf.ParticleFactor = factor;
                perf.ParticleEmittersNumber = limit;
                for (int i = 0; i < emitters; i++)
                {
                    manager.EmissionUpdate(1f, false, Color.clear);
                }
                EngineHost.RunFrame(0.02f);
                // The count read here is the number of EmissionUpdate calls made in the frame that
                // just ended.
                Assert.Equal(emitters, MPerformance.NbParticlesManagerThisFrame);
                manager.EmissionUpdate(0.5f, false, Color.clear);
                Assert.Equal(5f * ratio, ps.emission.rateOverTime.constant, 4);
            }
            finally
            {
                // Puts the shared profile module back to factor 1 and limit 100, then runs one
                // more frame, because these settings outlive the test.
                perf.ParticleFactor = 1f;
                perf.ParticleEmittersNumber = 100;
                EngineHost.RunFrame(0.02f);
            }
        }

        [Theory]
        [InlineData(50f, 60f, LevelOfDetail.High)]
        [InlineData(300f, 60f, LevelOfDetail.Standard)]
        [InlineData(500f, 60f, LevelOfDetail.Low)]
        [InlineData(300f, 15f, LevelOfDetail.High)]
        public void DetailFollowsDistanceScaledByFieldOfView(float distance, float fov, LevelOfDetail expected)
        {
            // With a 60° view the level is High at 50, Standard at 300 and Low at 500. Narrowing
            // the view to 15° turns 300 into High, so distance is scaled by the field of view.
            MainCamera.GetComponent<Camera>().fieldOfView = fov;
            EngineHost.RunFrame(0.02f);
            var cd = new CamDistance(() => Get.CamData);
            var box = new Box { center = new Vector3(0f, 0f, distance) };
            // Update returns true only when the level changes, so the first call reports a change
            // unless the level is Standard. A repeat with the same box reports none.
            Assert.Equal(expected != LevelOfDetail.Standard, cd.Update(box));
            Assert.Equal(expected, cd.CurrentLevelOfDetail);
            Assert.False(cd.Update(box));
        }

        [Fact]
        public void SmokerPerParentPlaceAndForwardLivesWhileAskedForAndHidesWithItsParent()
        {
            var ship = new GameObject("ship");
            ship.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            var parent = new Parent { MyTransform = ship.transform };
            // Smokers are keyed by parent, place and forward: the same three give the same smoker,
            // and another forward gives a new one.
            ISmoker smoker = Smokers.Instance.GetSmoker(parent, Vector3.up, Vector3.forward);
            Assert.Same(smoker, Smokers.Instance.GetSmoker(parent, Vector3.up, Vector3.forward));
            Assert.NotSame(smoker, Smokers.Instance.GetSmoker(parent, Vector3.up, Vector3.right));
            Transform go = ship.transform.GetChild(0);
            // The smoker is the ship's first child, at local up. With the ship turned 90° about y,
            // local forward points along world x.
            Assert.True(go.localPosition == Vector3.up && go.forward == Vector3.right);
            smoker.SetFlameColor(Color.red, Color.white);
            smoker.SetFlameRateAndSize(30f, 2f);
            smoker.SetFlameSecondarySmokePerFlameParticle(4);
            smoker.SetExhaustColor(Color.clear);
            smoker.SetExhaustRateAndSize(40f, 3f);
            smoker.SetFlameRefFrame(ParticleSystemSimulationSpace.World);
            ParticleSystem flame = PS(go, "Flame"), exhaust = PS(go, "Exhaust");
            // Each setter lands on its particle system: flame and secondary smoke colours; flame
            // rate, size and simulation space; four smoke per flame particle as a rate of 4; and
            // the exhaust colour, rate and size.
            Assert.True(flame.main.startColor.color == Color.red && PS(go, "Flame/Smoke").main.startColor.color == Color.white);
            Assert.True(flame.emission.rateOverTime.constant == 30f && flame.main.startSize.constant == 2f && flame.main.simulationSpace == ParticleSystemSimulationSpace.World);
            Assert.Equal(4f, PS(go, "Flame/Smoke").emission.rateOverTime.constant);
            Assert.True(exhaust.main.startColor.color == Color.clear && exhaust.emission.rateOverTime.constant == 40f && exhaust.main.startSize.constant == 3f);

            // The parent's visibility is applied on the next run, hiding and then showing the
            // child.
            parent.Visible = false;
            Run(0.1f);
            Assert.False(go.gameObject.activeSelf);
            parent.Visible = true;
            Run(0.1f);
            Assert.True(go.gameObject.activeSelf);
            // Asking for the smoker once a second keeps a single child alive for four seconds.
            // After 1.3 s without a request it is destroyed, and the next request makes a new
            // smoker.
            for (int i = 0; i < 4; i++)
            {
                Run(1f);
                Smokers.Instance.GetSmoker(parent, Vector3.up, Vector3.forward);
            }
            Assert.Equal(1, ship.transform.childCount);
            Run(1.3f);
            // Unity's overloaded == makes a destroyed transform compare equal to null.
            Assert.True(go == null);
            Assert.NotSame(smoker, Smokers.Instance.GetSmoker(parent, Vector3.up, Vector3.forward));
        }
    }
}

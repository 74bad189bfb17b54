/*
 * Checks how the frame-rate regulator moves between full and degraded mode, and what that does to
 * particle systems, trails and pooled effects. It also checks the LimitInTime rate limiter and the
 * shared reusable particle systems. Settings live in the static MPerformance module and in
 * ProcessorLoading's single instance. Each test that changes them puts them back in finally and
 * calls RestoreFullMode.
 */
using System;
using System.IO;
using System.Linq;
using SeltaVel.Core.Pooling;
using SeltaVel.Effects.Pools.Distortions;
using SeltaVel.Effects.Pools.Impacts;
using SeltaVel.Effects.Pools.Smashes;
using SeltaVel.Effects.Regulation;
using SeltaVel.Effects.Regulation.Particles;
using SeltaVel.Effects.Regulation.Trails;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class RegulationTests : SceneTest
    {
        /// <summary>
        /// Read once per class, so settings changed on it stay changed for later tests unless
        /// reset.
        /// </summary>
        private static readonly MPerformance Perf = ProfileManager.Instance.GetModule<MPerformance>();

        /// <summary>
        /// Back to full mode, with a once-a-second pass so the managers allow effects again.
        /// </summary>
        internal static void RestoreFullMode()
        {
            ((ProcessorLoading)ProcessorLoading.Instance).Starting();
            Run(1.1f);
        }

        private static TrailRenderer Trail(bool active)
        {
            var go = new GameObject("trail");
            go.SetActive(active);
            var tr = go.AddComponent<TrailRenderer>();
            tr.sharedMaterial = Resources.Load<Material>("Materials/trail");
            // The trail time is set to 2 s through the wrapper. With TrailLengthFactor at 0.5, the
            // test expects 1 s in full mode.
            new TrailWrapper(tr).Time = 2f;
            return tr;
        }

        private static string PoolEffects(Vector3 p)
        {
            var hits = Pooler.GetPool<MetalHitPool>();
            var smashes = Pooler.GetPool<SmashPool>();
            var distorts = Pooler.GetPool<DistortPool>();
            hits.ActivateHere(p, Quaternion.identity);
            smashes.ActivateHere(p, Quaternion.identity);
            distorts.ActivateHere(p, Quaternion.identity, 1f, 2f);
            // Three digits: the counts of active hits, smashes and distortions. "000" means all
            // were skipped, and "111" that each started one.
            return $"{hits.PoolArray.Count(h => h.IsActive)}{smashes.PoolArray.Count(s => s.IsActive)}{distorts.PoolArray.Count(d => d.IsActive)}";
        }

        [Fact]
        public void SlowFramesTurnParticlesTrailsAndPoolEffectsOffUntilFramesAreFastAgain()
        {
            var ps = new GameObject("ps").AddComponent<ParticleSystem>();
            new ParticleSystemWrapper(ps);
            Perf.TrailLengthFactor = 0.5f;
            TrailRenderer tr = Trail(true), hidden = Trail(false);
            var pl = ProcessorLoading.Instance;
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Pooler.GetPool<SmashPool>();
                Run(0.1f);
                // Frames of 0.1 s, which is 10 fps, drag the average down until full mode ends.
                // The 60 s cap ends the loop if it never does.
                while (pl.FullMode && Time.time < 60f)
                {
                    EngineHost.RunFrame(0.1f);
                }
                Assert.Contains("entering degraded mode", log.ToString());
                Assert.Equal("000", PoolEffects(Vector3.one));
                // Emission goes off some frames after the mode changes, so this loop waits for it,
                // capped at 70 s.
                while (ps.emission.enabled && Time.time < 70f)
                {
                    EngineHost.RunFrame(0.1f);
                }
                Assert.Equal(0f, ps.emission.rateOverTime.constant);
                // The visible trail shortens from its full 1 s without turning off yet, and the
                // inactive trail is disabled. A wrapper made during degraded mode starts with
                // emission off. Three more seconds turn the visible trail off.
                Assert.True(tr.enabled && tr.time < 1f && tr.time > 0.5f);
                Assert.False(hidden.enabled);
                var late = new GameObject("late").AddComponent<ParticleSystem>();
                new ParticleSystemWrapper(late);
                Assert.False(late.emission.enabled);
                Run(3f, 0.1f);
                Assert.False(tr.enabled);

                while (!pl.FullMode)
                {
                    // Frames of 0.005 s, which is 200 fps, raise the average until full mode
                    // returns. Emission at rate 10 and both trails come back afterwards.
                    EngineHost.RunFrame(0.005f);
                }
                Assert.Contains("leaving degraded mode", log.ToString());
                while (!ps.emission.enabled)
                {
                    EngineHost.RunFrame(0.005f);
                }
                Assert.Equal(10f, ps.emission.rateOverTime.constant);
                Assert.True(late.emission.enabled);
                Assert.True(hidden.enabled);
                Assert.Equal(1f, hidden.time);
                // The visible trail restarts near zero and grows back to 1 s over one second.
                Assert.True(tr.enabled && tr.time < 0.05f);
                Run(1f, 0.005f);
                Assert.Equal(1f, tr.time);
                Assert.Equal("111", PoolEffects(Vector3.one));
            }
            finally
            {
                Console.SetOut(console);
                Perf.TrailLengthFactor = 1f;
                RestoreFullMode();
            }
        }

        [Theory]
        [InlineData(20f, true)]
        [InlineData(39f, false)]
        public void FirstSampleAfterStartCoversTwentyFramesAndMeetsTheProfileThreshold(float enterBelow, bool full)
        {
            // Each pass calls Starting, then runs 1 s of 0.05 s frames, twenty frames at 20 fps,
            // to fill the first sample. The second pass gives the same result, so Starting begins
            // a fresh sample each time. The average of 38 stays above a 20 fps threshold but is
            // below 39, so full mode ends.
            var pl = (ProcessorLoading)ProcessorLoading.Instance;
            try
            {
                for (int i = 0; i < 2; i++)
                {
                    Run(0.2f);
                    pl.Starting();
                    Perf.DegradedEnterFPS = enterBelow;
                    Run(1f, 0.05f);
                    // 0.9 x 40 + 0.1 x 20 fps.
                    Assert.Equal(38f, pl.AverageFrameRate, 3);
                    Assert.Equal(full, pl.FullMode);
                }
            }
            finally
            {
                Perf.DegradedEnterFPS = 20f;
                RestoreFullMode();
            }
        }

        [Theory]
        [InlineData(3, 1f, 0.25f, "11100111001")]
        [InlineData(1, 0f, 0.0625f, "10101")]
        public void LimitInTimeGrantsSoManyCallsPerWindowOfAtLeastATenth(int max, float seconds, float step, string expected)
        {
            // With 3 calls per 1 s and a call every 0.25 s, the calls at 0, 0.25 and 0.5 s pass
            // and those at 0.75 and 1 s fail. New windows open at 1.25 and 2.5 s. With a zero
            // window the span is raised to a tenth of a second, so at 0.0625 s steps every other
            // call passes.
            var limit = new LimitInTime(max, seconds);
            string got = "";
            foreach (char _ in expected)
            {
                got += limit.CanI() ? "1" : "0";
                EngineHost.RunFrame(step);
            }
            Assert.Equal(expected, got);
        }

        [Fact]
        public void ReusableSystemsAreSharedUnderGameState()
        {
            // Systems are looked up by name, made once and then reused, and parented under the
            // GAME STATE object that SceneTest creates. An unknown name gives null.
            ParticleSystemWrapper steam = ReusableParticleSystems.Instance.Get("vented steam");
            ParticleSystemWrapper fuel = ReusableParticleSystems.Instance.Get("fuel engine");
            Assert.Same(steam, ReusableParticleSystems.Instance.Get("vented steam"));
            Assert.Equal("GAME STATE", steam.Transform.parent.name);
            Assert.Equal("GAME STATE", fuel.Transform.parent.name);
            Assert.Equal(ParticleSystemSimulationSpace.World, fuel.GetSystem().main.simulationSpace);
            Assert.Equal(-0.1f, fuel.GetSystem().main.gravityModifier.constant);
            Assert.Null(ReusableParticleSystems.Instance.Get("none"));
        }
    }
}

/*
 * Checks the pooled effects taken from Pooler.GetPool: hits, smashes, distortions, splashes, laser
 * pulses, placement markers and trails. Each test activates members, advances frames with Run, and
 * inspects PoolArray to see which members are active, where they stand, and their particle, line,
 * trail and material values. A finished member is deactivated and moved back to PoolLocation.
 * Limits per frame, per fixed step and per half second cap how many activations start, and outside
 * full mode some pools start nothing.
 */
using System.Linq;
using System.Threading;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.UniverseRepresentation;
using SeltaVel.Effects;
using SeltaVel.Effects.Pools.Distortions;
using SeltaVel.Effects.Pools.Impacts;
using SeltaVel.Effects.Pools.Lasers;
using SeltaVel.Effects.Pools.Placements;
using SeltaVel.Effects.Pools.Smashes;
using SeltaVel.Effects.Pools.Splashes;
using SeltaVel.Effects.Pools.Trails;
using SeltaVel.Effects.Regulation;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class PoolTests : SceneTest
    {
        /// <summary>
        /// Minimal reference for a trail to follow. The test moves it through the setters and ends
        /// it by setting Exists to false.
        /// </summary>
        private sealed class Ref : IPositionAndRotation
        {
            public Vector3 SafePosition { get; set; }
            public Quaternion SafeRotation { get; set; } = Quaternion.identity;
            public bool Exists { get; set; } = true;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HitsPlayThreeAFrameForHalfASecond(bool wood)
        {
            HitPool pool = wood ? Pooler.GetPool<WoodHitPool>() : Pooler.GetPool<MetalHitPool>();
            for (int i = 0; i < 5; i++)
            {
                // Five calls in one frame start only three. Members are handed out in array order,
                // so index 2 is the third one, placed at (2, 1, 0).
                pool.ActivateHere(new Vector3(i, 1, 0), Quaternion.identity);
            }
            HitEffect hit = pool.PoolArray[2];
            Assert.Equal(3, pool.PoolArray.Count(h => h.IsActive));
            Assert.Equal(new Vector3(2, 1, 0), hit.transform.position);
            Assert.True(hit.PS.isPlaying);
            Run(0.02f);
            for (int i = 0; i < 5; i++)
            {
                pool.ActivateHere(Vector3.one, Quaternion.identity);
            }
            // One frame later three more start, making six in all.
            Assert.Equal(6, pool.PoolArray.Count(h => h.IsActive));
            Run(0.48f);
            // This 0.01 s frame lands just past 0.5 s after the first batch, which has ended. The
            // second batch, started 0.02 s later, is still on.
            Run(0.01f, 0.01f);
            Assert.Equal(3, pool.PoolArray.Count(h => h.IsActive));
            Assert.False(hit.gameObject.activeSelf);
            Assert.False(hit.PS.isPlaying);
            Assert.Equal(pool.PoolLocation, hit.transform.position);
        }

        [Fact]
        public void OutsideFullModeHitsSmashesAndDistortionsAreSkipped()
        {
            MetalHitPool hits = Pooler.GetPool<MetalHitPool>();
            SmashPool smashes = Pooler.GetPool<SmashPool>();
            DistortPool distortions = Pooler.GetPool<DistortPool>();
            Run(0.1f);
            var loading = (ProcessorLoading)ProcessorLoading.Instance;
            // With FullMode off, each of the three pools is expected to start nothing. The finally
            // block restores full mode even if an activation throws.
            loading.FullMode = false;
            try
            {
                hits.ActivateHere(Vector3.one, Quaternion.identity);
                smashes.ActivateHere(Vector3.one, Quaternion.identity);
                distortions.ActivateHere(Vector3.one, Quaternion.identity, 1f, 5f);
            }
            finally
            {
                loading.FullMode = true;
            }
            Assert.DoesNotContain(hits.PoolArray, h => h.IsActive);
            Assert.DoesNotContain(smashes.PoolArray, s => s.IsActive);
            Assert.DoesNotContain(distortions.PoolArray, d => d.IsActive);
        }

        /// <summary>
        /// Two starts a fixed step, at most five banked, and five a half second.
        /// </summary>
        [Fact]
        public void SmashesKeepTheirStepBudgetAndHalfSecondCount()
        {
            SmashPool pool = Pooler.GetPool<SmashPool>();
            Vector3 at = new Vector3(3, 0, 0);
            int[] started = new int[4];
            float[] waits = { 0.02f, 0.1f, 0.02f, 4.1f };
            // Seven starts are tried each round. After one 0.02 s step, 2 start. After 0.1 s more,
            // 5 are active in total. After another step there are still 5, because five have
            // started within the half second. After 4.1 s all have ended and returned, and the
            // last round gives 5 again.
            for (int round = 0; round < 4; round++)
            {
                Run(waits[round]);
                if (round == 3)
                {
                    Assert.DoesNotContain(pool.PoolArray, s => s.IsActive);
                    Assert.Equal(pool.PoolLocation, pool.PoolArray[0].transform.position);
                }
                for (int i = 0; i < 7; i++)
                {
                    pool.ActivateHere(at, Quaternion.identity);
                }
                started[round] = pool.PoolArray.Count(s => s.IsActive);
            }
            Assert.Equal(new[] { 2, 5, 5, 5 }, started);
            // Every member was back at PoolLocation before the last round, so index 9 standing at
            // the target means it was started in that round.
            Assert.Equal(at, pool.PoolArray[9].transform.position);
        }

        [Fact]
        public void SplashesPlayOnceWhenBuiltThenBySize()
        {
            SplashPool pool = Pooler.GetPool<SplashPool>();
            // Right after the pool is built, every splash is already playing once, at the small
            // start size 0.175 to 0.25.
            Assert.All(pool.PoolArray, s => Assert.True(s.IsActive && s.PS.isPlaying));
            Assert.InRange(pool.PoolArray[0].PS.main.startSize.constant, 0.175f, 0.25f);
            Vector3 at = new Vector3(4, 0, 2);
            pool.ActivateProjectileSplashHere(at, Quaternion.identity, 15);
            // An activation during that first play leaves index 0 at PoolLocation.
            Assert.Equal(pool.PoolLocation, pool.PoolArray[0].transform.position);
            Run(2.52f);
            Assert.DoesNotContain(pool.PoolArray, s => s.IsActive || s.gameObject.activeSelf);
            // Once all have finished after 2.52 s, a size-15 splash takes index 1. Its start size
            // is three times the first range (0.525 to 0.75), the water splash and cloud get 1.5,
            // and the ring gets 0.975 to 1.875.
            pool.ActivateProjectileSplashHere(at, Quaternion.identity, 15);
            Splash splash = pool.PoolArray[1];
            Assert.True(splash.IsActive && splash.PS.isPlaying);
            Assert.Equal(at, splash.transform.position);
            Assert.InRange(splash.PS.main.startSize.constant, 0.525f, 0.75f);
            Assert.Equal(1.5f, splash.WaterSplash.main.startSize.constant);
            Assert.Equal(1.5f, splash.WaterCloud.main.startSize.constant);
            Assert.InRange(splash.WaterRing.main.startSize.constant, 0.975f, 1.875f);
        }

        [Fact]
        public void DistortionsExpandAndFade()
        {
            DistortPool pool = Pooler.GetPool<DistortPool>();
            // The asserts treat 1 as the duration in seconds and 10 as the final scale. At 0.5 s
            // the scale is 5 and the opacity 0.197. After 1.04 s the sphere is off, with scale 10
            // and opacity 0.
            pool.ActivateHere(new Vector3(0, 3, 0), Quaternion.identity, 1f, 10f);
            DistortSphere sphere = pool.PoolArray[0];
            Material mat = sphere.GetComponent<MeshRenderer>().sharedMaterial;
            Run(0.5f);
            Assert.Equal(new Vector3(0, 3, 0), sphere.transform.position);
            Assert.Equal(5f, sphere.transform.localScale.x, 3);
            Assert.Equal(0.197f, mat.GetFloat("_Opacity"), 3);
            Run(0.54f);
            Assert.False(sphere.IsActive || sphere.gameObject.activeSelf);
            Assert.Equal(10f, sphere.transform.localScale.x);
            Assert.Equal(0f, mat.GetFloat("_Opacity"));

            GameObject lone = Object.Instantiate(R_Pools.Distortion.Get());
            DistortSphereStandalone standalone = lone.AddComponent<DistortSphereStandalone>();
            mat = lone.GetComponent<MeshRenderer>().sharedMaterial;
            // The standalone copy grows in a coroutine that the test starts itself.
            standalone.StartCoroutine(standalone.ActivateHere(Vector3.one, Quaternion.identity, 0.5f, 4f));
            Run(0.26f);
            // 0.26 s of a 0.5 s run is 0.52 of the final scale 4, which gives 2.08.
            Assert.Equal(2.08f, lone.transform.localScale.x, 3);
            Assert.Equal(24f, mat.GetFloat("_BumpAmt"), 3);
            Run(0.26f);
            // Unity's overloaded == reports the destroyed object, and its material, as null once
            // the run ends.
            Assert.True(lone == null);
            Assert.True(mat == null);
        }

        [Fact]
        public void LaserPulseDrawsWidensFadesAndFrees()
        {
            LaserPulsePool pool = Pooler.GetPool<LaserPulsePool>();
            Vector3 end = new Vector3(-3, 7, 2);
            LaserPulseRender pulse = pool.ActivateHere(new LaserPulseSpecification(new Vector3(1, 2, 3), end));
            LineRenderer line = pulse.GetComponent<LineRenderer>();
            // Line positions are local to the pulse, so they are turned into world points before
            // comparing.
            Vector3 drawnEnd = pulse.transform.TransformPoint(line.GetPosition(1));
            Assert.Equal(0f, (drawnEnd - end).magnitude, 4);
            Assert.True(pulse.transform.TransformPoint(line.GetPosition(0)) == new Vector3(1, 2, 3));
            Assert.Equal(Color.red, line.startColor);
            // After 0.1 s the pulse is still on, widened to 0.6 and 0.4, with its colour alpha at
            // 0.4. After 0.12 s more it is off.
            Run(0.1f);
            Assert.True(pulse.IsActive);
            Assert.Equal(0.6f, line.startWidth, 4);
            Assert.Equal(0.4f, line.endWidth, 4);
            Assert.Equal(0.4f, line.sharedMaterial.GetColor("_Color").a, 3);
            Run(0.12f);
            Assert.False(pulse.IsActive);
            Assert.False(pulse.gameObject.activeSelf);
        }

        [Fact]
        public void PlacementMarkersShowAtThePoseAndHideEachFrame()
        {
            PlacementPool pool = Pooler.GetPool<PlacementPool>();
            Quaternion parent = Quaternion.Euler(0, 90, 0);
            Quaternion local = Quaternion.Euler(0, 0, 45);
            // The local offset is turned by the parent rotation: 90 degrees about y sends (0, 0,
            // 2) to (2, 0, 0), so the marker stands at (12, 0, 0). Its rotation is parent times
            // local.
            pool.ActivateHere(new Vector3(10, 0, 0), parent, new Vector3(0, 0, 2), local, PlacementIndicatorType.receive, PlacementIndicatorColor.Red);
            pool.ActivateHere(Vector3.zero, Quaternion.identity, PlacementIndicatorType.give, PlacementIndicatorColor.Green);
            PlacementIndicator marker = pool.PoolArray[0];
            Assert.True(marker.gameObject.activeSelf);
            Assert.Equal(0f, (marker.transform.position - new Vector3(12, 0, 0)).magnitude, 4);
            Assert.Equal(0f, (marker.transform.rotation * Vector3.one - parent * (local * Vector3.one)).magnitude, 4);
            // The receive type uses the in mesh and the give type the out mesh; the colour selects
            // the outline material.
            Assert.Same(R_Pools.MeshIn.Get().GetMesh(), marker.GetComponent<MeshFilter>().mesh);
            Assert.Same(R_Effects.RedOutline.Get(), marker.GetComponent<MeshRenderer>().sharedMaterial);
            Assert.Same(R_Pools.MeshOut.Get().GetMesh(), pool.PoolArray[1].GetComponent<MeshFilter>().mesh);
            Assert.Same(R_Effects.GreenOutline.Get(), pool.PoolArray[1].GetComponent<MeshRenderer>().sharedMaterial);
            // Markers last one frame: after 0.02 s none is shown.
            Run(0.02f);
            Assert.DoesNotContain(pool.PoolArray, m => m.IsActive || m.gameObject.activeSelf);
            pool.ShrinkAll();
            Assert.Equal(new Vector3(0.4f, 0.4f, 0.4f), pool.PoolArray[199].transform.localScale);
            pool.FullSizeAll(2f);
            Assert.Equal(new Vector3(2, 2, 2), marker.transform.localScale);
        }

        [Fact]
        public void TrailMadeOffTheMainThreadFollowsItsReferenceThenTurnsOff()
        {
            TrailPool pool = Pooler.GetPool<TrailPool>();
            var reference = new Ref { SafePosition = new Vector3(1, 1, 1) };
            // The trail is requested from another thread. It is only checked after Join and a
            // frame on the main thread.
            var thread = new Thread(() => pool.CreateTrailHere(reference, Color.red, 2f, 0.5f));
            thread.Start();
            thread.Join();
            Run(0.02f);
            TrailFollower trail = pool.PoolArray[0];
            TrailRenderer renderer = trail.GetComponent<TrailRenderer>();
            Assert.True(trail.IsActive);
            Assert.Equal(new Vector3(1, 1, 1), trail.transform.position);
            Assert.Equal(Color.red, renderer.sharedMaterial.GetColor("_TintColor"));
            Assert.Equal(2f, renderer.startWidth);
            // The call's width 2 and time 0.5 appear as the start width and trail time, with an
            // end width of 0.4.
            Assert.Equal(0.4f, renderer.endWidth, 5);
            Assert.Equal(0.5f, renderer.time);
            reference.SafePosition = new Vector3(5, 6, 7);
            reference.SafeRotation = Quaternion.Euler(0, 30, 0);
            // One frame later the trail has moved and turned to the reference's new pose.
            Run(0.02f);
            Assert.Equal(new Vector3(5, 6, 7), trail.transform.position);
            // Vector3 == compares within a small tolerance, so the rotated forward vector need not
            // match exactly.
            Assert.True(trail.transform.forward == reference.SafeRotation * Vector3.forward);
            reference.Exists = false;
            // Once the reference no longer exists, the trail stops being active within 0.5 s. Its
            // object stays on until 0.14 s later.
            Run(0.5f);
            Assert.False(trail.IsActive);
            Assert.True(trail.gameObject.activeSelf);
            Run(0.14f);
            Assert.False(trail.gameObject.activeSelf);
        }

        [Fact]
        public void TrailTakenOverWhileLiveStaysOnForItsNewReference()
        {
            TrailPool pool = Pooler.GetPool<TrailPool>();
            var next = new Ref { SafePosition = new Vector3(0, 9, 0) };
            // Index 0 is first given to a reference at the origin. The test expects it to end up
            // following next after the thousand further calls, still on and at (0, 9, 0).
            pool.CreateTrailHere(new Ref(), Color.red, 1f, 0.2f);
            for (int i = 0; i < 1000; i++)
            {
                pool.CreateTrailHere(next, Color.red, 1f, 0.2f);
            }
            Run(0.4f);
            TrailFollower trail = pool.PoolArray[0];
            Assert.True(trail.IsActive && trail.gameObject.activeSelf);
            Assert.Equal(new Vector3(0, 9, 0), trail.transform.position);
        }
    }
}

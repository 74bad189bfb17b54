/*
 * Tests the floating wreckage effects: a pooled Debris made of several Damage blocks, and a lone
 * SingleBlockDamage. Each test takes its objects from the pools through Pooler and steps the scene
 * with Run. It then checks the rigidbody's mass, centre of mass, inertia, drag and vertical speed
 * against a buoyancy of 10.05 kN per submerged cubic metre. MakeDebris fixes the build order:
 * fetch the Debris, attach each block, then Activate. The last checks are that spent blocks and
 * debris go back to their pools, whether they age out or are cleared by DeactivateAll or Reset.
 */
using SeltaVel.Core.AssetReadWrite.Obj;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.SeaSurface;
using SeltaVel.Core.Units;
using SeltaVel.Effects;
using SeltaVel.Effects.Pools.DamageAndDebris;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class DebrisTests : SceneTest
    {
        /// <summary>
        /// Test block of one cubic metre with the given mass in kilograms, a mesh taken from the
        /// mesh pool and no material.
        /// </summary>
        private sealed class Block : IRenderableAsDamage
        {
            private readonly double _kg;
            public Block(double kg) { _kg = kg; }
            public Mass GetMass() => new Mass(_kg);
            public Volume GetDisplacedVolume() => new Volume(1);
            public ISafeMesh GetOurMesh() => R_Pools.MeshIn.Get();
            public Material GetMaterial() => null;
        }

        // 1 m3 of 1000 kg (or what is asked) in sea water of 10050 N/m3 under waves of the amplitude.
        private sealed class Sea : ISingleBlockDamageSettings
        {
            public Sea(float amplitude, double kg = 1000) { LocalWaveSettings = new WaveSettings { Amplitude = amplitude }; Mass = new Mass(kg); }
            public ForcePerVolume BuoyancyPerVolume => new ForcePerVolume(10050);
            public WaveSettings LocalWaveSettings { get; }
            public Mass Mass { get; }
            public Volume Volume => new Volume(1);
        }

        /// <summary>
        /// Takes a debris at the point and adds one block per (x, kg) pair, each offset along x
        /// from that point and assigned before debris.Activate is called.
        /// </summary>
        private static Debris MakeDebris(Vector3 at, Sea sea, params (float x, double kg)[] blocks)
        {
            Debris debris = Pooler.GetPool<DebrisPool>().MoveIntoNewPosition(at, Quaternion.identity, sea);
            foreach ((float x, double kg) in blocks)
            {
                Pooler.GetPool<DamagePool>().ActivateHere(at + new Vector3(x, 0, 0), Quaternion.identity, new Block(kg)).AssignToDebris(debris);
            }
            debris.Activate();
            return debris;
        }

        [Fact]
        public void DebrisFloatsOnItsBlocksLosesThemAndReturnsToThePool()
        {
            Pooler.GetPool<DamagePool>();
            Run(1.5f);
            Debris debris = MakeDebris(new Vector3(0, -1, 0), new Sea(0), (0, 200), (3, 100));
            Damage[] blocks = debris.GetComponentsInChildren<Damage>();
            Rigidbody body = debris.MyRigidbody;
            // The 300 kg of blocks read as a body mass of about 0.3, checked to five places.
            Assert.Equal(0.300001f, body.mass, 5);
            // Centre of mass: (0×200 + 3×100) / 300 = 1 along x.
            Assert.True(body.centerOfMass == new Vector3(1, 0, 0));
            // The y and z entries, 600, equal 200×1² + 100×2², each block's mass times its squared
            // distance from x 1.
            Assert.Equal(0f, Vector3.Distance(new Vector3(1, 600, 600), body.inertiaTensor), 3);
            float start = Time.time;
            Run(0.02f);
            // Both blocks under water: 20.1 (kN) lifts 0.3 (t) against gravity; drag 0.014 then eased.
            Assert.Equal((20.1f / 0.300001f - 9.81f) * 0.02f, body.velocity.y, 2);
            Assert.Equal(0.0258f, body.drag, 4);
            // Steps at most 100 ticks of 0.02 s, stopping as soon as either block has deactivated.
            for (int i = 0; i < 100 && blocks[0].IsActive && blocks[1].IsActive; i++)
            {
                Run(0.02f);
            }
            // With one block gone, the body's mass is the survivor's kilograms over 1000, and the
            // centre of mass moves onto that block's local x.
            Damage left = blocks[0].IsActive ? blocks[0] : blocks[1];
            Assert.Equal((float)left.Mass.Kg / 1000f, body.mass, 4);
            Assert.Equal(left.MyTransform.localPosition.x, body.centerOfMass.x, 3);
            for (int i = 0; i < 100 && left.IsActive; i++)
            {
                Run(0.02f);
            }
            // Four ticks of 0.2 to 0.3 s from a random phase.
            Assert.InRange(Time.time - start, 0.6f, 1.3f);
            // Once the last block is gone, the debris is back in its pool: inactive, parked at the
            // pool location, with no children, and the block is reparented under the damage pool's
            // transform.
            Assert.False(debris.IsActive);
            Assert.False(debris.gameObject.activeSelf);
            Assert.Equal(Pooler.GetPool<DebrisPool>().PoolLocation, debris.transform.position);
            Assert.Equal(0, debris.transform.childCount);
            Assert.Same(Pooler.GetPool<DamagePool>().transform, left.transform.parent);
        }

        [Fact]
        public void LoneBlockFloatsDragsAndDiesAlone()
        {
            // 500 kg in 1 m³ fully under water: (10.05 / 0.5 − 9.81) × 0.02 = 0.2058 upward after
            // one tick, checked to three places.
            SingleBlockDamage block = Pooler.GetPool<SingleBlockDamagePool>().ActivateHere(new Vector3(0, -2, 0), Quaternion.identity, new Sea(0, 500), R_Pools.MeshIn.Get().GetMesh(), null, Color.red);
            Run(0.02f);
            Assert.Equal(0.5f, block.MyRigidbody.mass);
            Assert.Equal((10.05f / 0.5f - 9.81f) * 0.02f, block.MyRigidbody.velocity.y, 3);
            Assert.Equal(0.01f, block.MyRigidbody.drag, 5);
            // The block must still be alive after nine more seconds, then deactivate within at
            // most 210 further steps of 0.1 s, with Time.time between 10 and 30.1.
            Run(9f, 0.1f);
            Assert.True(block.IsActive);
            for (int i = 0; i < 210 && block.IsActive; i++)
            {
                Run(0.1f, 0.1f);
            }
            Assert.False(block.IsActive);
            Assert.False(block.gameObject.activeSelf);
            Assert.InRange(Time.time, 10f, 30.1f);
        }

        /// <summary>
        /// The submerged share from the water height of the waves at the body: under a crest of 2 at
        /// x 25 a block at 1.8 is 0.7 under.
        /// </summary>
        [Theory]
        [InlineData(25f, 1.8f, 2f, 0.7f)]
        [InlineData(0f, 0.2f, 0f, 0.3f)]
        [InlineData(0f, -3f, 0f, 1f)]
        [InlineData(25f, 0f, -2f, 0f)]
        public void BuoyancyFollowsTheWaterHeightOfTheWaves(float x, float y, float amplitude, float submerged)
        {
            // Each row puts a one-block debris and a lone block of 1000 kg at the same point, so
            // both must reach (10.05 × share − 9.81) × 0.02. The rows fit a share of 0.5 plus the
            // water height minus y, kept within 0 to 1. Over flat water at y 0.2 that is 0.3, and
            // at y −3 it is capped at 1. Under a trough of −2, a block at 0 gets 0 and falls at
            // 0.1962.
            Vector3 at = new Vector3(x, y, 0);
            Debris debris = MakeDebris(at, new Sea(amplitude), (0, 1000));
            SingleBlockDamage block = Pooler.GetPool<SingleBlockDamagePool>().ActivateHere(at, Quaternion.identity, new Sea(amplitude), R_Pools.MeshIn.Get().GetMesh(), null, Color.red);
            Run(0.02f);
            float expected = (10.05f * submerged - 9.81f) * 0.02f;
            Assert.Equal(expected, debris.MyRigidbody.velocity.y, 2);
            Assert.Equal(expected, block.MyRigidbody.velocity.y, 2);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DeactivateAllAndResetReturnEverything(bool reset)
        {
            // Two 100 kg blocks one metre apart plus a lone block at x 5. Both DeactivateAll and
            // Reset must leave every piece inactive, the debris's blocks back under the damage
            // pool and the lone block at its pool location.
            Debris debris = MakeDebris(Vector3.zero, new Sea(0), (0, 100), (1, 100));
            Damage block = debris.GetComponentsInChildren<Damage>()[0];
            SingleBlockDamagePool singles = Pooler.GetPool<SingleBlockDamagePool>();
            SingleBlockDamage single = singles.ActivateHere(new Vector3(5, 0, 0), Quaternion.identity, new Sea(0), R_Pools.MeshIn.Get().GetMesh(), null, Color.red);
            if (reset)
            {
                Pooler.GetPool<DebrisPool>().Reset();
                singles.Reset();
            }
            else
            {
                Pooler.GetPool<DebrisPool>().DeactivateAll();
                singles.DeactivateAll();
            }
            Assert.False(debris.gameObject.activeSelf);
            Assert.False(block.IsActive);
            Assert.False(block.gameObject.activeSelf);
            Assert.Same(Pooler.GetPool<DamagePool>().transform, block.transform.parent);
            Assert.False(single.IsActive);
            Assert.Equal(singles.PoolLocation, single.transform.position);
        }
    }
}

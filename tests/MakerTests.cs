/*
 * Tests the effect makers, builders whose settable properties shape a prefab copy placed under a
 * parent transform or at a world pose. The objects made are arrows, audio sources, line and trail
 * renderers, simple and fancy muzzle flashes, and laser beams. Pose checks combine the maker's
 * LocalPosition and LocalRotation with the parent or world pose, mostly the 90° yaw Turn. Flash
 * tests fire, step the scene with Run and count visible variants. Laser tests place box colliders
 * on chosen layers and read where the beam stops.
 */
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core.Unity;
using SeltaVel.Effects.Creators;
using SeltaVel.Effects.Creators.FancyFlashes;
using SeltaVel.Effects.Creators.Lasers;
using SeltaVel.Effects.Creators.SimpleFlashes;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class MakerTests : SceneTest
    {
        /// <summary>
        /// A 90° turn about y: local forward (0, 0, 1) becomes world (1, 0, 0), and local right
        /// becomes (0, 0, −1).
        /// </summary>
        private static readonly Quaternion Turn = Quaternion.Euler(0f, 90f, 0f);

        /// <summary>
        /// Parent at x 10 with Turn applied, so local offsets come out rotated and then shifted 10
        /// along x.
        /// </summary>
        private static Transform Parent()
        {
            var parent = new GameObject("parent").transform;
            parent.position = new Vector3(10f, 0f, 0f);
            parent.rotation = Turn;
            return parent;
        }

        /// <summary>
        /// Number of flash variants whose game objects are active; a fired flasher should show
        /// exactly one.
        /// </summary>
        private static int Shown(MuzzleFlasher f) => f.flashes.Count(t => t.gameObject.activeSelf);

        private static ParticleSystem Part(Component c, string name) => c.transform.Find(name).GetComponent<ParticleSystem>();

        /// <summary>
        /// Flasher at the origin with a 0.1 s flash; the tests below show that it has four
        /// variants.
        /// </summary>
        private static MuzzleFlasher Flasher() =>
            new MuzzleFlashMaker(Vector3.zero, Quaternion.identity) { FlashTime = 0.1f }.CreateMuzzleFlash();

        [Fact]
        public void MakeArrow_UnderAParent_OffsetRedAndScaled()
        {
            Transform parent = Parent();
            GameObject arrow = new ArrowMaker(parent) { LocalPosition = new Vector3(0f, 0f, 1f), LocalRotation = Turn, Length = 3f, ThicknessFactor = 0.5f }.MakeArrow();
            Assert.Same(parent, arrow.transform.parent);
            Assert.Equal("arrow(Clone)", arrow.name);
            // Local (0, 0, 1) turned by the parent becomes (1, 0, 0), giving x 11. The arrow's own
            // Turn on top of the parent's makes 180°, so forward is −z.
            Assert.True(arrow.transform.position == new Vector3(11f, 0f, 0f));
            Assert.True(arrow.transform.forward == new Vector3(0f, 0f, -1f));
            // ThicknessFactor scales x and y, and Length scales z; the material is red when no
            // colour is set.
            Assert.True(arrow.transform.localScale == new Vector3(0.5f, 0.5f, 3f));
            Assert.Equal("red", arrow.GetComponent<MeshRenderer>().sharedMaterial.name);
        }

        [Theory]
        [InlineData(false, ArrowColor.Green, "arrowOriginAtBack(Clone)", "green")]
        [InlineData(true, ArrowColor.Blue, "arrow(Clone)", "blue")]
        public void MakeArrow_AtAWorldPose_PrefabByOriginMaterialByColour(bool front, ArrowColor color, string prefab, string material)
        {
            // OriginAtFront picks the prefab (false gives the back-origin one) and Color picks the
            // material. With no length or thickness set, the scale is (2, 2, 1).
            GameObject arrow = new ArrowMaker(new Vector3(1f, 2f, 3f), Turn) { LocalPosition = new Vector3(0f, 0f, 1f), OriginAtFront = front, Color = color }.MakeArrow();
            Assert.Equal(prefab, arrow.name);
            Assert.Equal(material, arrow.GetComponent<MeshRenderer>().sharedMaterial.name);
            // (1, 2, 3) plus local z 1 turned onto x.
            Assert.True(arrow.transform.position == new Vector3(2f, 2f, 3f));
            Assert.True(arrow.transform.localScale == new Vector3(2f, 2f, 1f));
        }

        [Fact]
        public void MakeAudioSource_AtAWorldPose_WithItsDistancesAndVolume()
        {
            AudioSource source = new AudioSourceMaker(new Vector3(1f, 2f, 3f), Turn) { LocalPosition = new Vector3(0f, 0f, 2f), Volume = 0.5f, MinDistance = 2f, MaxDistance = 50f }.MakeAudioSource();
            // Local z 2 turned onto x takes (1, 2, 3) to (3, 2, 3).
            Assert.True(source.transform.position == new Vector3(3f, 2f, 3f));
            Assert.Equal((0.5f, 2f, 50f), (source.volume, source.minDistance, source.maxDistance));
        }

        [Fact]
        public void MakeLineRenderer_UnderAParent_WithMaterialAndWidths()
        {
            Transform parent = Parent();
            var material = new Material(SeltaVel.Effects.R_Effects.Red.Get());
            LineRenderer line = new LineRendererMaker(parent) { LocalPosition = new Vector3(0f, 1f, 2f), MaterialToUse = material, WidthStart = 0.3f, WidthEnd = 0.1f }.MakeLineRenderer();
            Assert.Same(parent, line.transform.parent);
            // Local (0, 1, 2) turns to (2, 1, 0) under the parent, and adding x 10 gives (12, 1,
            // 0). The material is the same instance, not a copy.
            Assert.True(line.transform.position == new Vector3(12f, 1f, 0f));
            Assert.Same(material, line.sharedMaterial);
            Assert.Equal((0.3f, 0.1f), (line.startWidth, line.endWidth));
        }

        [Fact]
        public void MakeTrailRenderer_AtAWorldPose_WithDurationAndWidths()
        {
            TrailRenderer trail = new TrailRendererMaker(new Vector3(0f, 5f, 0f), Turn) { LocalPosition = new Vector3(0f, 0f, 1f), LocalRotation = Turn, Duration = 2f, StartWidth = 0.5f }.MakeTrailRenderer();
            Assert.True(trail.transform.position == new Vector3(1f, 5f, 0f));
            Assert.True(trail.transform.forward == new Vector3(0f, 0f, -1f));
            // With no end width set, the trail narrows to half the start width, 0.25.
            Assert.Equal((2f, 0.5f, 0.25f), (trail.time, trail.startWidth, trail.endWidth));
        }

        [Fact]
        public void MuzzleFlash_FireShowsOneVariantForTheFlashTime()
        {
            Transform parent = Parent();
            // Shotgun keeps 10 of the 30 variants asked for. The flash's x scale comes from Size,
            // while z varies by up to a quarter around 0.5, giving 0.375 to 0.625.
            MuzzleFlasher f = new MuzzleFlashMaker(parent) { Type = MuzzleFlashType.Shotgun, NumberOfInstances = 30, FlashTime = 0.1f, Size = new Vector3(0.2f, 0.2f, 0.5f) }.CreateMuzzleFlash();
            Assert.Same(parent, f.transform.parent);
            Assert.Equal(10, f.flashes.Length);
            Assert.Equal(0, Shown(f));
            f.Fire();
            // flashChoice is the index of the variant the last Fire showed.
            Transform flash = f.flashes[f.flashChoice];
            Assert.Equal(1, Shown(f));
            Assert.True(flash.gameObject.activeInHierarchy);
            Assert.Equal(0.2f, flash.localScale.x);
            Assert.InRange(flash.localScale.z, 0.375f, 0.625f);
            // The flash is still up at 0.08 s and gone by 0.12 s, past the 0.1 s FlashTime.
            Run(0.08f);
            Assert.Equal(1, Shown(f));
            Run(0.04f);
            Assert.Equal(0, Shown(f));
        }

        [Theory]
        [InlineData(MuzzleFlashType.Pistol, 30, 20)]
        [InlineData(MuzzleFlashType.Rifle, 30, 20)]
        [InlineData(MuzzleFlashType.Shotgun, 30, 10)]
        [InlineData(MuzzleFlashType.Heavy, 30, 4)]
        [InlineData(MuzzleFlashType.Heavy, 2, 2)]
        public void CreateMuzzleFlash_VariantCountBoundedPerType(MuzzleFlashType type, int asked, int made)
        {
            // Pistol and Rifle are capped at 20 variants, Shotgun at 10 and Heavy at 4; a smaller
            // request, such as 2 for Heavy, is kept as asked.
            MuzzleFlasher f = new MuzzleFlashMaker(new Vector3(1f, 2f, 3f), Quaternion.identity) { Type = type, NumberOfInstances = asked }.CreateMuzzleFlash();
            Assert.Equal(made, f.flashes.Length);
            Assert.True(f.transform.position == new Vector3(1f, 2f, 3f));
        }

        [Fact]
        public void MuzzleFlash_EachFireHidesThePreviousAndEveryVariantComesUp()
        {
            MuzzleFlasher f = Flasher();
            var seen = new HashSet<int>();
            // Over 60 fires each fire shows exactly one variant, hiding the one before, and
            // indices 0 to 3 all turn up.
            for (int i = 0; i < 60; i++)
            {
                f.Fire();
                Assert.Equal(1, Shown(f));
                seen.Add(f.flashChoice);
            }
            Assert.Equal(new[] { 0, 1, 2, 3 }, seen.OrderBy(i => i));
        }

        [Fact]
        public void MuzzleFlash_FireSeveralShowsOneAtATimeThenHidesTheLast()
        {
            MuzzleFlasher f = Flasher();
            // Three flashes of 0.1 s span 0.3 s. The 13 steps of 0.02 s (0.26 s) stay inside that
            // span with one flash shown at each, and 0.1 s more ends with none.
            f.FireSeveral(3);
            for (int i = 0; i < 13; i++)
            {
                Assert.Equal(1, Shown(f));
                Run(0.02f);
            }
            Run(0.1f);
            Assert.Equal(0, Shown(f));
        }

        [Fact]
        public void MuzzleFlash_DeactivationsHideTheFlashes()
        {
            MuzzleFlasher f = Flasher();
            // Each way of stopping, whether DeactivateAll, Deactivate or switching the game object
            // off and on, hides a fired flash.
            f.Fire();
            f.DeactivateAll();
            Assert.Equal(0, Shown(f));
            f.Fire();
            f.Deactivate();
            Assert.Equal(0, Shown(f));
            f.Fire();
            f.gameObject.SetActive(false);
            f.gameObject.SetActive(true);
            Assert.Equal(0, Shown(f));
            // Lets the last single Fire run out before the FireSeveral below.
            Run(0.2f);
            // A FireSeveral cut short by deactivation leaves its flash showing; ForceDeactivate
            // clears it once no Fire is in progress.
            f.FireSeveral(3);
            f.gameObject.SetActive(false);
            f.gameObject.SetActive(true);
            Assert.Equal(1, Shown(f));
            f.ForceDeactivate();
            Assert.Equal(0, Shown(f));
        }

        [Fact]
        public void FancyMuzzleFlash_FirePlaysThePartsAndTheLightFollowsItsCurve()
        {
            FancyMuzzleFlasher f = new FancyMuzzleFlashMaker(Vector3.zero, Quaternion.identity).CreateMuzzleFlash();
            Light light = f.transform.Find("L").GetComponent<Light>();
            // Fire(7) sets the light's range to 7 and starts the MAIN and HD parts.
            f.Fire(7f);
            Assert.True(Part(f, "MAIN").isPlaying && Part(f, "HD").isPlaying);
            Assert.Equal(7f, light.range);
            // Intensity rises to 1 at 0.1 s and then falls: 0.896 at 0.2 s and 0 by 0.7 s. After
            // the first frame the range is 3, and at 0.2 s it is 2.688 = 3 × 0.896.
            Run(0.02f);
            Assert.Equal(0.104f, light.intensity, 3);
            Assert.Equal(3f, light.range, 3);
            Run(0.08f);
            Assert.Equal(1f, light.intensity, 2);
            Run(0.1f);
            Assert.Equal(0.896f, light.intensity, 2);
            Assert.Equal(2.688f, light.range, 2);
            Run(0.5f);
            Assert.Equal(0f, light.intensity);
        }

        [Theory]
        [InlineData(FancyMuzzleFlashType.Unassigned, 0.5f, true, true)]
        [InlineData(FancyMuzzleFlashType.Small, 0.5f, false, true)]
        [InlineData(FancyMuzzleFlashType.Medium, 1f, true, false)]
        [InlineData(FancyMuzzleFlashType.Large, 2f, true, true)]
        [InlineData(FancyMuzzleFlashType.Huge, 4f, false, false)]
        public void FancyMuzzleFlash_PartsOfTheSizeType_FlagsSkipParts(FancyMuzzleFlashType type, float size, bool heat, bool light)
        {
            Transform parent = Parent();
            // Type sets both parts' start size: 0.5 for Unassigned and Small, then 1, 2 and 4.
            // Size becomes the flasher's local scale. With BotherWithHeatDistort off HD never
            // plays, and with BotherWithLight off the light stays at or below 0.5 at 0.1 s.
            FancyMuzzleFlasher f = new FancyMuzzleFlashMaker(parent) { Type = type, Size = new Vector3(2f, 2f, 3f), BotherWithHeatDistort = heat, BotherWithLight = light }.CreateMuzzleFlash();
            Assert.Same(parent, f.transform.parent);
            Assert.True(f.transform.localScale == new Vector3(2f, 2f, 3f));
            Assert.Equal((size, size), (Part(f, "MAIN").main.startSize.constant, Part(f, "HD").main.startSize.constant));
            Assert.False(Part(f, "MAIN").isPlaying || Part(f, "HD").isPlaying);
            f.Fire();
            Run(0.1f);
            Assert.True(Part(f, "MAIN").isPlaying);
            Assert.Equal(heat, Part(f, "HD").isPlaying);
            Assert.Equal(light, f.transform.Find("L").GetComponent<Light>().intensity > 0.5f);
        }

        /// <summary>
        /// Box collider of 4 × 4 × 2 centred at z on the given layer, so its faces along z sit at z
        /// − 1 and z + 1.
        /// </summary>
        private static GameObject Box(float z, Layers layer)
        {
            var box = new GameObject("box " + z) { layer = (int)layer };
            box.transform.position = new Vector3(0f, 0f, z);
            box.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 2f);
            return box;
        }

        [Fact]
        public void LaserBeam_StopsAtTheFirstColliderOutsideTheShieldLayer()
        {
            // The beam starts at z 30 looking down −z. The shield box at 25 is passed through, and
            // the wall at 20 stops the beam at its face, z 21. The line's second point is (0, 0,
            // 9), the 9 m along the beam's own axis.
            Box(25f, Layers.Shield);
            GameObject wall = Box(20f, Layers.Default);
            var green = new Color(0f, 1f, 0f);
            GameObject go = new LaserBeamMaker(new Vector3(0f, 0f, 30f), Quaternion.Euler(0f, 180f, 0f)) { MaxLength = 100f, Width = 0.3f, Color = green }.MakeBeam<LaserBeam>();
            var beam = go.GetComponent<LaserBeam>();
            var line = go.GetComponent<LineRenderer>();
            Assert.Equal((0.3f, 0.3f), (line.startWidth, line.endWidth));
            Assert.Equal(green, line.startColor);
            Assert.Equal(green, line.material.GetColor("_Color"));
            Run(0.02f);
            Assert.Same(wall.transform, beam.thingHit);
            Assert.True(line.GetPosition(1) == new Vector3(0f, 0f, 9f));
            Assert.True(beam.endPoint == new Vector3(0f, 0f, 21f));
            // With the wall gone nothing is hit, and the line runs the full MaxLength of 100.
            wall.SetActive(false);
            Run(0.02f);
            Assert.Null(beam.thingHit);
            Assert.True(line.GetPosition(1) == new Vector3(0f, 0f, 100f));
        }

        [Fact]
        public void LaserBeam_LineRunsFromItsMountInWorldSpace()
        {
            var turret = new GameObject("turret").transform;
            turret.position = new Vector3(0f, 1f, 0f);
            turret.rotation = Quaternion.Euler(0f, 90f, 0f);
            // The box's near face is at x 7, so the beam from (0, 1, 0) along +x ends there. Its
            // Bounds span the 7 m from mount to hit, centred at x 3.5 and flat in y and z.
            Box(0f, Layers.Default).transform.position = new Vector3(9f, 1f, 0f);
            var beam = new LaserBeamMaker(turret).MakeBeam<LaserBeam>().GetComponent<LaserBeam>();
            Run(0.02f);
            Assert.True(beam.endPoint == new Vector3(7f, 1f, 0f));
            Bounds bounds = beam.Bounds();
            Assert.True(bounds.center == new Vector3(3.5f, 1f, 0f) && bounds.size == new Vector3(7f, 0f, 0f), bounds.ToString());
        }

        [Theory]
        [InlineData(Layers.Default, 20f, 100f, 19f)]
        [InlineData(Layers.Nothing, 20f, 100f, 100f)]
        [InlineData(Layers.Default, 20f, 15f, 15f)]
        [InlineData(Layers.Default, 0f, 100f, 100f)]
        public void LaserBeam_LengthByLayerRangeAndItsOwnMount(Layers layer, float z, float range, float length)
        {
            // A Default box at 20 stops the beam at its face, 19. A box on Nothing is not hit, nor
            // is one around the start point at 0, so both beams run the full 100. A range of 15
            // ends short of the box. thingHit is set only when the beam ends before its range.
            Box(z, layer);
            var beam = new LaserBeamMaker(Vector3.zero, Quaternion.identity) { MaxLength = range }.MakeBeam<LaserBeam>().GetComponent<LaserBeam>();
            Run(0.02f);
            Assert.Equal(length, beam.endPoint.z, 3);
            Assert.Equal(length < range, beam.thingHit != null);
        }

        [Fact]
        public void LaserBeamFixedTarget_DrawsToItsTargetWhileActive()
        {
            var turret = new GameObject("turret").transform;
            turret.position = new Vector3(0f, 0f, 30f);
            turret.rotation = Quaternion.Euler(0f, 180f, 0f);
            // The beam sits one unit up on a turret at z 30 facing −z, so it starts at (0, 1, 30).
            // The target 5 m ahead appears as (0, 0, 5).
            GameObject go = new LaserBeamMaker(turret) { LocalPosition = new Vector3(0f, 1f, 0f) }.MakeBeam<LaserBeamFixedTarget>();
            var beam = go.GetComponent<LaserBeamFixedTarget>();
            var line = go.GetComponent<LineRenderer>();
            beam.fixedTarget = new Vector3(0f, 1f, 25f);
            Run(0.02f);
            // While isActive is false the line has no points; set true, it draws two, and clearing
            // it empties the line again.
            Assert.Equal(0, line.positionCount);
            beam.isActive = true;
            Run(0.02f);
            Assert.Equal(2, line.positionCount);
            Assert.True(line.GetPosition(1) == new Vector3(0f, 0f, 5f));
            beam.isActive = false;
            Run(0.02f);
            Assert.Equal(0, line.positionCount);
        }
    }
}

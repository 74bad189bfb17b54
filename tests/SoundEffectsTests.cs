/*
 * Checks the looping sound components. Special sounds such as jets or steam take position requests
 * each fixed step and play at the closest one. Ambient noises set their volumes and pitch from the
 * camera's altitude. The pitch maintainer keeps pitch in step with the time scale. Listener
 * position and velocity are static on SpecialSound, so a test that sets them resets them in
 * finally.
 */
using System;
using System.Linq;
using SeltaVel.Core.ResourceAccess;
using SeltaVel.Effects;
using SeltaVel.Effects.BasicSounds;
using SeltaVel.Effects.SpecialSounds;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class SoundEffectsTests : SceneTest
    {
        private sealed class Driver : MonoBehaviour
        {
            public static Action Step;

            /// <summary>
            /// Calls the static Step on every fixed update, so the requests arrive once per fixed
            /// step.
            /// </summary>
            private void FixedUpdate() => Step?.Invoke();
        }

        /// <summary>
        /// Adds the sound component by type and points Driver.Step at a closure that sends all
        /// requests again on each call. Returns the AudioSource on the sound's own object.
        /// </summary>
        private static AudioSource Special(Type type, params (float z, float minDistance, float pitch)[] requests)
        {
            var sound = (ISpecialSound)new GameObject(type.Name).AddComponent(type);
            Driver.Step = () =>
            {
                foreach (var (z, minDistance, pitch) in requests)
                {
                    sound.NoiseHere(new Vector3(0, 0, z), minDistance, pitch);
                }
            };
            new GameObject("driver").AddComponent<Driver>();
            return ((Component)sound).GetComponent<AudioSource>();
        }

        [Theory]
        [InlineData(typeof(JetSound), 1.65f)]
        [InlineData(typeof(SteamSound), 1.5f)]
        public void SpecialSoundFollowsTheClosestRequest(Type type, float pitch)
        {
            SpecialSound.PositionOfListener = new Vector3(0, 0, 100);
            SpecialSound.VelocityOfListener = new Vector3(0, 0, -34);
            try
            {
                // The listener sits at z = 100, so the requests at 20, 90 and 150 are 80, 10 and
                // 50 away. The one at 90 wins: its pitch of 1.5 comes out as 1.65 for the jet and
                // 1.5 for steam, with min distance 10 and volume 0.6.
                AudioSource source = Special(type, (20, 10, 0.5f), (90, 10, 1.5f), (150, 10, 2f));
                Run(3f);
                Assert.True(source.enabled);
                Assert.Equal(new Vector3(0, 0, 90), source.transform.position);
                Assert.Equal(pitch, source.pitch, 3);
                Assert.Equal(10f, source.minDistance, 3);
                Assert.Equal(0.6f, source.volume, 2);
                Time.timeScale = 0.5f;
                Run(1f);
                // Halving the time scale halves the pitch.
                Assert.Equal(pitch / 2, source.pitch, 3);
                // A destroyed sound leaves the fixed step.
                UnityEngine.Object.Destroy(source.gameObject);
                Run(0.02f);
                source.pitch = 0f;
                Run(0.1f);
                Assert.Equal(0f, source.pitch);
            }
            finally
            {
                SpecialSound.PositionOfListener = Vector3.zero;
                SpecialSound.VelocityOfListener = Vector3.zero;
            }
        }

        [Theory]
        [InlineData(99f, false, true)]
        [InlineData(101f, false, false)]
        [InlineData(50f, true, false)]
        public void SpecialSoundIsSilentBeyondTenMinDistancesOrWhilePaused(float distance, bool paused, bool audible)
        {
            // With min distance 10 the cut-off is 100: a request 99 away is heard and one 101 away
            // is not. A time scale of 0 silences even a request 50 away.
            AudioSource source = Special(typeof(JetSound), (distance, 10, 1));
            Run(3f);
            Time.timeScale = paused ? 0f : 1f;
            Run(2f);
            Assert.Equal(audible, source.enabled && source.isPlaying);
        }

        [Fact]
        public void RepeatedSpecialSoundFadesWithNoiseReduction()
        {
            var audio = ProfileManager.Instance.GetModule<MAudio>();
            audio.RepetativeNoiseReduction = 10;
            try
            {
                AudioSource source = Special(typeof(JetSound), (20, 10, 1));
                Run(1f);
                // Volume per second of play at about 1 s. After 4 s more, the volume must be under
                // 5% of that figure while the source stays enabled.
                float early = source.volume / Time.time;
                Run(4f);
                Assert.InRange(source.volume, 0f, early * 0.05f);
                Assert.True(source.enabled);
            }
            finally
            {
                audio.RepetativeNoiseReduction = 0;
            }
        }

        [Fact]
        public void EachSpecialSoundPlaysItsOwnClip()
        {
            var sounds = new (Type, AudioClipLoader)[]
            {
                (typeof(ShieldSound), R_SoundEffects.Shield), (typeof(TurretSound), R_SoundEffects.Turret),
                (typeof(BarrelSound), R_SoundEffects.Barrel), (typeof(CramSound), R_SoundEffects.Cram),
                (typeof(HelicopterSound), R_SoundEffects.Helicopter), (typeof(IonSound), R_SoundEffects.Ion),
                (typeof(JetSound), R_SoundEffects.Jet), (typeof(LaserSound), R_SoundEffects.Laser),
                (typeof(MissileSound), R_SoundEffects.Missile), (typeof(PropSound), R_SoundEffects.Propeller),
                (typeof(CJESound), null), (typeof(SteamSound), null)
            };
            AudioClip given = Resources.Load<AudioClip>("Sounds/Guns/cannon 4in #4in");
            // Ten types load their own clip and play it looped as soon as they are added. The two
            // with a null loader start with no clip and play only once SetNewClip hands them one.
            foreach (var (type, loader) in sounds)
            {
                var sound = (SpecialSound)new GameObject(type.Name).AddComponent(type);
                var source = sound.GetComponent<AudioSource>();
                if (loader == null)
                {
                    Assert.Null(source.clip);
                    sound.SetNewClip(given);
                }
                // The expected clip is the loader's, or the given clip where the loader is null.
                Assert.Same(loader?.Get() ?? given, source.clip);
                Assert.True(source.isPlaying && source.loop, type.Name);
            }
        }

        [Fact]
        public void AmbientNoisesLoopTheirClipsAndFadeIn()
        {
            // The AudioSource is added after the noise component in the same frame, and the
            // component still takes it up.
            AudioSource ocean = new GameObject("ocean").AddComponent<OceanNoise>().gameObject.AddComponent<AudioSource>();
            AudioSource wind = new GameObject("wind").AddComponent<WindNoise>().gameObject.AddComponent<AudioSource>();
            AudioSource space = new GameObject("space").AddComponent<SpaceNoise>().gameObject.AddComponent<AudioSource>();
            AudioSource under = new GameObject("under").AddComponent<UnderwaterNoise>().gameObject.AddComponent<AudioSource>();
            Run(2.5f);
            // The ocean fades in: 0.5 at 2.5 s and 1 at 5.5 s. The underwater noise reuses the
            // high-altitude wind clip.
            Assert.Equal(0.5f, ocean.volume, 2);
            Run(3f);
            Assert.Equal(1f, ocean.volume, 3);
            Assert.Equal((R_SoundEffects.Ocean.Get(), R_SoundEffects.WindHighAlt.Get(), R_SoundEffects.Space.Get(), R_SoundEffects.WindHighAlt.Get()),
                (ocean.clip, wind.clip, space.clip, under.clip));
            Assert.All(new[] { ocean, wind, space, under }, s => Assert.True(s.isPlaying && s.loop));
        }

        [Theory]
        [InlineData(-100f, 0f, 0f, 0f, 0.4f, 0.4f)]
        [InlineData(125f, 0.5f, 0.1667f, 0f, 0f, 1f)]
        [InlineData(800f, 0f, 0.4f, 0f, 0f, 1f)]
        [InlineData(1050f, 0f, 0f, 0.5f, 0f, 1f)]
        public void AmbientVolumesFollowAltitude(float altitude, float ocean, float wind, float space, float under, float oceanPitch)
        {
            // Expected values by altitude: below the surface, only the underwater noise plays, at
            // 0.4, with ocean pitch 0.4. At 125 the ocean is at 0.5 and the wind about 0.1667. At
            // 800 the wind is at 0.4, and at 1050 space is at 0.5. Six seconds covers the 5.5 s
            // fade seen above.
            MainCamera.transform.position = new Vector3(0, altitude, 0);
            AudioSource[] sources = Array.ConvertAll(new[] { typeof(OceanNoise), typeof(WindNoise), typeof(SpaceNoise), typeof(UnderwaterNoise) },
                t => new GameObject(t.Name).AddComponent(t).gameObject.AddComponent<AudioSource>());
            Run(6f);
            float[] expected = { ocean, wind, space, under, oceanPitch };
            float[] actual = { sources[0].volume, sources[1].volume, sources[2].volume, sources[3].volume, sources[0].pitch };
            Assert.All(Enumerable.Range(0, 5), i => Assert.Equal(expected[i], actual[i], 3));
        }

        [Fact]
        public void PitchMaintainerKeepsPitchInStepWithTimeScale()
        {
            var wind = new GameObject("wind").AddComponent<WindNoise>();
            AudioSource source = wind.gameObject.AddComponent<AudioSource>();
            Run(0.1f);
            // WindNoise adds the maintainer on its own object, and it is found there after a few
            // frames.
            var maintainer = wind.GetComponent<SoundPitchMaintainer>();
            Time.timeScale = 0.5f;
            Run(0.1f);
            Assert.Equal(0.5f, source.pitch);
            // The pitch is the factor times the time scale: 1 × 0.5 and 2 × 0.25 both give 0.5.
            maintainer.SetPitchFactor(2f);
            Time.timeScale = 0.25f;
            Run(0.1f);
            Assert.Equal(0.5f, source.pitch);
        }
    }
}

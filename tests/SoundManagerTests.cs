/*
 * Tests for the pooled sound manager and the systems that feed it: plain sound requests, gun
 * sounds, clip lookup and explosions. Each test queues requests, calls Run with a duration in
 * seconds, then inspects the pooled AdvSoundPlayer objects whose AudioSource is playing. Requests
 * are told apart by the z coordinate of their position, which PlayingZ returns sorted. The
 * assertions rely on a pool of 40 players. Explosion tests clear the visualiser's static instance
 * first, and tests that change global settings (time scale, speed-of-sound delay, server flag) set
 * them back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SeltaVel.Core.Networking;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Timing;
using SeltaVel.Effects;
using SeltaVel.Effects.Explosions;
using SeltaVel.Effects.GunSounds;
using SeltaVel.Effects.SoundSystem;
using SeltaVel.Effects.SoundSystem.Internal;
using SeltaVel.Modding;
using SeltaVel.Modding.Types.Helpful;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class SoundManagerTests : SceneTest
    {
        /// <summary>
        /// Test clip that wraps a sound loaded from Resources. Its duration comes from the wrapped
        /// AudioClip, so setting AudioClip to null gives a request with nothing to play.
        /// </summary>
        private sealed class Clip : IAudioClip
        {
            public AudioClip AudioClip { get; set; } = Resources.Load<AudioClip>("R_SoundEffects/Ocean");
            public string Name => "clip";
            public float TimeBeforeRestartCanBePerformed { get; set; }
            public float ClipDuration => AudioClip.length;
        }

        private static AdvSoundManager Manager => Pooler.GetPool<AdvSoundManager>();

        /// <summary>
        /// Only players whose AudioSource reports isPlaying count, so a released or idle player in
        /// the pool is left out.
        /// </summary>
        private static List<AdvSoundPlayer> Playing() =>
            Manager.PoolArray.Where(p => p.GetComponent<AudioSource>().isPlaying).ToList();

        /// <summary>
        /// Sorting means assertions compare sets of z values without depending on the order of the
        /// pool.
        /// </summary>
        private static float[] PlayingZ() => Playing().Select(p => p.transform.position.z).OrderBy(z => z).ToArray();

        private static void Play(IAudioClip clip, float z, SoundPriority priority = SoundPriority.NiceToHave, float volume = 1f) =>
            Manager.PlaySound(new SoundRequest(clip, new Vector3(0, 0, z)) { Priority = priority, Volume = volume });

        [Fact]
        public void ManagerPlaysDueRequestWithItsSettingsAndReleasesThePlayer()
        {
            var clip = new Clip();
            Manager.PlaySound(new SoundRequest(clip, new Vector3(0, 0, 680)) { Volume = 0.5f, Pitch = 1.5f, MinDistance = 20 });
            // This request has a null AudioClip, and the single-player assertion below shows it
            // never reaches a playing source.
            Play(new Clip { AudioClip = null }, 1);
            Time.timeScale = 0.5f;
            Run(0.02f);
            AdvSoundPlayer player = Assert.Single(Playing());
            var source = player.GetComponent<AudioSource>();
            Assert.Same(clip.AudioClip, source.clip);
            Assert.Equal(new Vector3(0, 0, 680), player.transform.position);
            // The pitch is scaled by the time scale: the request asks for 1.5 and the time scale
            // is 0.5, giving 0.75. Volume and min distance pass through unchanged.
            Assert.Equal((0.5f, 0.75f, 20f), (source.volume, source.pitch, source.minDistance));
            var reverb = player.GetComponent<AudioReverbFilter>();
            var echo = player.GetComponent<AudioEchoFilter>();
            Assert.Equal(6.32f, reverb.decayTime, 3);
            Assert.Equal(-89f, reverb.reverbLevel, 2);
            Assert.Equal(0.05f, reverb.reverbDelay, 4);
            Assert.Equal(0.125f, echo.decayRatio, 4);
            Assert.Equal(0.175f, echo.delay, 4);
            Time.timeScale = 1f;
            // After the clip's full length plus a margin, the player must have gone back to the
            // pool, leaving all 40 sources free.
            Run(clip.ClipDuration + 0.1f);
            Assert.Equal(40, Manager.SoundSourcesAvailable);
        }

        [Fact]
        public void ManagerServesClassesInOrderThenByPriorityValue()
        {
            var clip = new Clip();
            // There are 42 requests for 40 players. The MustHear, Important and ShouldHear
            // requests get a player despite their volume of 0.01. The 38 NiceToHave requests
            // compete for the remaining 37 players by volume, so the quietest one (z 0, volume
            // 0.02) loses. The Lowest request at z 500 gets nothing.
            Play(clip, 500, SoundPriority.Lowest);
            for (int i = 0; i < 38; i++)
            {
                Play(clip, i, SoundPriority.NiceToHave, 0.02f * (i + 1));
            }
            Play(clip, 300, SoundPriority.ShouldHear, 0.01f);
            Play(clip, 200, SoundPriority.MustHear, 0.01f);
            Play(clip, 201, SoundPriority.Important, 0.01f);
            Run(0.02f);
            float[] expected = Enumerable.Range(1, 37).Select(i => (float)i).Concat(new[] { 200f, 201f, 300f }).ToArray();
            Assert.Equal(expected, PlayingZ());
        }

        [Fact]
        public void SpeedOfSoundDelaysAFarSound()
        {
            var audio = ProfileManager.Instance.GetModule<MAudio>();
            // The setting lives in the profile module and outlasts this test, so the finally block
            // turns it off again.
            audio.EnableSpeedOfSoundDelays = true;
            try
            {
                Play(new Clip(), 3);
                // This sound is 340 units away. It is still silent after 0.9 s and playing by 1.1
                // s, a delay of about one second, while the sound 3 units away plays at once.
                Play(new Clip(), 340);
                Run(0.9f);
                Assert.Equal(new[] { 3f }, PlayingZ());
                Run(0.2f);
                Assert.Equal(new[] { 3f, 340f }, PlayingZ());
            }
            finally
            {
                audio.EnableSpeedOfSoundDelays = false;
            }
        }

        [Fact]
        public void RegulatedRequestsReuseTheirOwnPlayersOnceAllSlotsAreBusy()
        {
            // The regulator allows two players. Four requests arrive 0.1 s apart, and only the two
            // newest (z 3 and 4) are playing at the end. That means 38 players stay free rather
            // than 36.
            var regulator = new SoundEventRegulator(2);
            for (int i = 1; i <= 4; i++)
            {
                Manager.PlaySound(new SoundRequest(new Clip(), new Vector3(0, 0, i)) { Regulator = regulator });
                Run(0.1f);
            }
            Assert.Equal(new[] { 3f, 4f }, PlayingZ());
            Assert.Equal(38, Manager.SoundSourcesAvailable);
        }

        [Fact]
        public void RestartableRequestReplacesOnePlayingCopyAFrameWhenNoPlayerIsFree()
        {
            var clip = new Clip { TimeBeforeRestartCanBePerformed = 0.5f };
            // Forty copies of the same clip (z 10 to 49) fill every player.
            for (int i = 10; i < 50; i++)
            {
                Play(clip, i);
            }
            Run(0.2f);
            // The playing copies are only 0.2 s old, under the 0.5 s restart time. z 5 never
            // appears, so it was not played, and z 10 is still the lowest playing value.
            Play(clip, 5);
            Run(0.4f);
            Assert.Equal(10f, PlayingZ()[0]);
            // The copies are now 0.6 s old and may be replaced. The ShouldHear request at z 1
            // plays on the first frame while z 2 waits. z 2 plays a frame later, z 1000 never
            // plays, and the total stays at 40.
            Play(clip, 2);
            Play(clip, 1000);
            Play(clip, 1, SoundPriority.ShouldHear);
            Play(new Clip(), 3);
            Run(0.02f);
            Assert.Contains(1f, PlayingZ());
            Assert.DoesNotContain(2f, PlayingZ());
            Run(0.2f);
            Assert.Equal(new[] { 1f, 2f }, PlayingZ().Take(2));
            Assert.DoesNotContain(1000f, PlayingZ());
            Assert.Equal(40, PlayingZ().Length);
        }

        [Fact]
        public void CreateSoundRequestFindsClipByReferenceElseByCollectionName()
        {
            var sounds = new SoundClipReferencecCollection();
            // Three entries: one with a non-empty GUID, and two with an empty GUID whose names are
            // "Explosions" and "none".
            foreach (var (guid, name) in new[] { ("6f1e0c2a-4b7d-4c1e-9a3f-000000000002", "x"), (Guid.Empty.ToString(), "Explosions"), (Guid.Empty.ToString(), "none") })
            {
                var sound = new SoundClipReference { Volume = 0.3f, MinDistance = 7, Priority = SoundPriority.ShouldHear, Pitch = 1.2f };
                sound.SoundReference.Reference = new AssetReference { Guid = Guid.Parse(guid), Name = name };
                sounds.Sounds.Add(sound);
            }
            // Entry 0 resolves through its GUID to "Explosion 2". Its volume, min distance,
            // priority and pitch are copied onto the request, along with the position passed in.
            SoundRequest request = sounds.CreateSoundRequest(0, Vector3.one);
            Assert.Equal(("Explosion 2", 0.3f, 7f, SoundPriority.ShouldHear, 1.2f, Vector3.one),
                (request.ClipDefinition.Name, request.Volume, request.MinDistance, request.Priority, request.Pitch, request.GameWorldPositionOfSound));
            // Entry 1 has no GUID, so its clip comes from the collection named "Explosions". Entry
            // 2 matches neither a GUID nor a collection name, and index 3 is past the end; both
            // return null.
            Assert.StartsWith("Explosion ", sounds.CreateSoundRequest(1, Vector3.one).ClipDefinition.Name);
            Assert.Null(sounds.CreateSoundRequest(2, Vector3.one));
            Assert.Null(sounds.CreateSoundRequest(3, Vector3.one));
            Manager.PlaySound(request);
            Run(0.02f);
            Assert.Equal("Explosion 2", Assert.Single(Playing()).GetComponent<AudioSource>().clip.name);
        }

        [Theory]
        [InlineData(0.01f, "#0in", 5f)]
        [InlineData(0.04f, "#1in", 7f)]
        [InlineData(0.12f, "#4in", 13f)]
        [InlineData(0.455f, "#17in", 39f)]
        [InlineData(0.6f, "#20in", 45f)]
        public void GunSoundPicksCalibreSound(float gauge, string tag, float minDistance)
        {
            var regulator = new SoundEventRegulator(1);
            GunSoundSystem.PlaySound(new Vector3(1, 2, 3), gauge, regulator);
            Run(0.02f);
            AdvSoundPlayer player = Assert.Single(Playing());
            var source = player.GetComponent<AudioSource>();
            Assert.EndsWith(" " + tag, source.clip.name);
            Assert.Equal(minDistance, source.minDistance);
            // Pitch is randomised within ±10% and the test expects it not to land on exactly 1.
            Assert.InRange(source.pitch, 0.9f, 1.1f);
            Assert.NotEqual(1f, source.pitch);
            Assert.Equal(new Vector3(1, 2, 3), player.transform.position);
            // The regulator given to GunSoundSystem must reach the request held by the player.
            Assert.Same(regulator, player.RequestLatch.Them.Request.Regulator);
        }

        /// <summary>
        /// Size divisor for each explosion prefab class, used to work out the expected particle
        /// scale.
        /// </summary>
        private static readonly Dictionary<string, int> SizeOfClass = new Dictionary<string, int>
            { { "Exp_Small", 3 }, { "Exp_Med", 6 }, { "Exp_Large", 9 }, { "Exp_Huge", 15 } };

        /// <summary>
        /// Only root particle systems named Exp_ count, so child emitters of one explosion are not
        /// counted twice.
        /// </summary>
        private static List<ParticleSystem> Explosions() => UnityEngine.Object.FindObjectsOfType<ParticleSystem>()
            .Where(p => p.transform.parent == null && p.name.StartsWith("Exp_")).ToList();

        /// <summary>
        /// Sets the private static _instance field to null by reflection. Each explosion test calls
        /// this before using ExplosionVisualiser.Instance.
        /// </summary>
        private static void FreshVisualiser() =>
            typeof(ExplosionVisualiser).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        [Theory]
        [InlineData(12f, "Exp_")]
        [InlineData(1000f, "Exp_Huge")]
        public void ExplosionSpawnsScaledParticlesAndAnImportantSound(float size, string prefab)
        {
            FreshVisualiser();
            var position = new Vector3(5, 0, 9);
            ExplosionVisualiser.Instance.MakeExplosion(size, position);
            Run(0.02f);
            ParticleSystem particle = Assert.Single(Explosions());
            Assert.StartsWith(prefab, particle.name);
            // Example: a size of 1000 picks Exp_Huge, so the scale is 1000 / 15 ≈ 66.67. Each
            // child system's simulation speed is then min(1, 1 / 66.67) ≈ 0.015. When the scale is
            // 1 or less, the speed stays at 1.
            float scale = size / SizeOfClass[particle.name.Substring(0, particle.name.LastIndexOf('_'))];
            Assert.Equal(scale, particle.transform.localScale.x, 4);
            Assert.Equal(position, particle.transform.position);
            Assert.All(particle.GetComponentsInChildren<ParticleSystem>(), p => Assert.Equal(Mathf.Min(1f, 1f / scale), p.main.simulationSpeed, 4));
            AdvSoundPlayer player = Assert.Single(Playing());
            Assert.StartsWith("Explosion ", player.GetComponent<AudioSource>().clip.name);
            // The explosion sound is MustHear and its min distance is five times the size, 60 for
            // a size of 12.
            Assert.Equal((SoundPriority.MustHear, size * 5f, position),
                (player.RequestLatch.Them.Request.Priority, player.GetComponent<AudioSource>().minDistance, player.transform.position));
            // Five seconds later no explosion object is left.
            Run(5f);
            Assert.Empty(Explosions());
        }

        [Theory]
        [InlineData(0f)]
        [InlineData(float.PositiveInfinity)]
        [InlineData(float.NegativeInfinity)]
        [InlineData(float.NaN)]
        public void ExplosionOfImpossibleSizeIsRefused(float size)
        {
            FreshVisualiser();
            ExplosionVisualiser.Instance.MakeExplosion(size, Vector3.zero, new Clip());
            Run(0.02f);
            Assert.Empty(Explosions());
            Assert.Empty(Playing());
        }

        [Fact]
        public void ExplosionsPastFivePerHalfSecondAreRefused()
        {
            FreshVisualiser();
            for (int i = 0; i < 6; i++)
            {
                // Six explosions arrive at once and only five spawn.
                ExplosionVisualiser.Instance.MakeExplosion(4f, Vector3.zero);
            }
            Run(0.5f);
            Assert.Equal(5, Explosions().Count);
            // Once the half-second has passed, an explosion dispatched through the main-thread
            // callback queue is accepted again and appears at its own position.
            GameEvents.Callbacks.DispatchToMainThread(new ExploderCallback(4f, Vector3.one));
            Run(0.04f);
            Assert.Single(Explosions(), p => p.transform.position == Vector3.one);
        }

        [Theory]
        [InlineData(true, true, 2)]
        [InlineData(true, false, 1)]
        [InlineData(false, true, 1)]
        public void ServerPushesExplosionToOtherPeers(bool server, bool push, int expected)
        {
            FreshVisualiser();
            var peer = new GameObject("Peer");
            peer.AddComponent<NetworkView>();
            peer.AddComponent<EffectRpcs>();
            // The server flag is reset right after MakeExplosion, before Run. Only a server that
            // is asked to push gets a second explosion at the same spot, which arrives through the
            // peer's EffectRpcs.
            Net.IsServer = server;
            try
            {
                ExplosionVisualiser.Instance.MakeExplosion(4f, new Vector3(1, 2, 3), null, push);
            }
            finally
            {
                Net.IsServer = false;
            }
            Run(0.02f);
            Assert.Equal(expected, Explosions().Count(p => p.transform.position == new Vector3(1, 2, 3)));
            // Every explosion of size 4, local or pushed, brings a sound with min distance 4 × 5 =
            // 20.
            Assert.Equal(Enumerable.Repeat(20f, expected), Playing().Select(p => p.GetComponent<AudioSource>().minDistance));
        }
    }
}

/*
 * Turns profiling on for each test and off again in Dispose. The tests read the timed groups from
 * P.Collection by name to check that sound and music work is counted and timed.
 */
using System;
using System.Linq;
using System.Threading;
using SeltaVel.Core.ImageFinder;
using SeltaVel.Core.Pooling;
using SeltaVel.Effects.MusicManagers;
using SeltaVel.Effects.SoundSystem;
using SeltaVel.Profiling;
using SeltaVel.Profiling.ProfileTypes;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class ProfilingTests : SceneTest, IDisposable
    {
        public ProfilingTests()
        {
            P.Active = true;
        }

        public new void Dispose()
        {
            P.Active = false;
            base.Dispose();
        }

        /// <summary>
        /// Single throws unless exactly one group has the name, so a missing group fails the test
        /// here.
        /// </summary>
        private static BasicProfileInDefault[] Group(string name) =>
            P.Collection.Groups.Single(g => g.Name == name).Profiles.Cast<BasicProfileInDefault>().ToArray();

        [Fact]
        public void SoundProfilesTimeTheUpdateAndThePlayButNotIdleFrames()
        {
            AdvSoundManager manager = Pooler.GetPool<AdvSoundManager>();
            SoundFinder.FindTag("#4in", false, out var gun);
            manager.PlaySound(new SoundRequest(gun[0], Vector3.zero));
            Run(0.1f);
            // The Audio group holds these four profiles in this order.
            BasicProfileInDefault[] audio = Group("Audio");
            Assert.Equal(new[] { "Sound manager update", "Sound manager update (no locks)", "Audio source play", "Particle control (all)" },
                audio.Select(p => p.Name));
            int[] calls = audio.Select(p => p.Calls).ToArray();
            double seconds = audio[0].TotalSeconds;
            // The 300 ms sleep between frames is not charged. The update time grows by less than
            // 0.2 s while each of the first three profiles gains one call.
            Thread.Sleep(300);
            manager.PlaySound(new SoundRequest(gun[0], Vector3.zero));
            Run(0.02f);
            Assert.Equal(calls.Take(3).Select(c => c + 1), audio.Take(3).Select(p => p.Calls));
            Assert.InRange(audio[0].TotalSeconds - seconds, 1e-7, 0.2);
        }

        /// <summary>
        /// Each way to a selection adds exactly one call to the single Music profile: a retrigger,
        /// a special request, or a queued special run after its 2.1 s wait.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void EachSelectionOfNewTracksIsTimed(int path)
        {
            IAdvMusicManager<FtdSong> manager = AdvMusicPlayer.MusicManager;
            manager.TriggerAgain(0f);
            BasicProfileInDefault selection = Group("Music").Single();
            int calls = selection.Calls;
            if (path == 0)
            {
                manager.TriggerAgain(0f);
            }
            else if (path == 1)
            {
                manager.TriggerSpecial(new MusicRequest("none"));
            }
            else
            {
                manager.TriggerSpecialQueued(new MusicRequest("none"));
                Run(2.1f);
                manager.RunSpecialTriggerQueue();
            }
            Assert.Equal("Selection of new tracks", selection.Name);
            Assert.Equal(calls + 1, selection.Calls);
        }
    }
}

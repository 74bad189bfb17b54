/*
 * Exercises the music player and its static manager with real frames: song picks, fade-in at the
 * profile's music volume, replays, cross-fades, stopping and resuming, request-line parsing and
 * the odds of special requests. The static constructor fills the shared library once. Each test
 * instance hooks Listen to the selection event, so every selection also receives that instance's
 * _request. Dispose unhooks it and puts the music volume back to 1.
 */
using System;
using System.Globalization;
using SeltaVel.Core.ImageFinder;
using SeltaVel.Core.Timing;
using SeltaVel.Effects.MusicManagers;
using SeltaVel.PlayerProfiles;
using UnityEngine;
using Xunit;

namespace Effects.Tests
{
    public class MusicTests : SceneTest, IDisposable
    {
        private static IAdvMusicManager<FtdSong> Manager => AdvMusicPlayer.MusicManager;

        // The library is static: the songs go in once, under tags of these tests only.
        static MusicTests()
        {
            SoundFinder.FindTag("#calm", false, out var calm);
            SoundFinder.FindTag("#war", false, out var war);
            // Only the first war sound goes in, so a pick of the war tag always yields that one
            // song, which the first test checks by name.
            calm.ForEach(s => Manager.AddToLibrary("#TCalm", new FtdSong(s)));
            Manager.AddToLibrary("T#WAR", new FtdSong(war[0]));
        }

        private readonly MusicRequest _request = new MusicRequest("twar[1000]");

        /// <summary>
        /// Runs after SceneTest has reset the engine; NewSongPlayed.Now() restarts the
        /// time-since-new-song clock, and the special-request odds depend on that clock.
        /// </summary>
        public MusicTests()
        {
            // Drops the retrigger registrations of earlier tests' players.
            TestTearDown.TearDown();
            Manager.OnSelectionOfMusic.RegWithEvent(Listen);
            Manager.NewSongPlayed.Now();
        }

        private void Listen(SongSelector<FtdSong> selector) => selector.AddRequest(_request);

        /// <summary>
        /// xUnit reaches this method because the class lists IDisposable again. The handler is
        /// removed before the base reset runs.
        /// </summary>
        public new void Dispose()
        {
            Manager.OnSelectionOfMusic.UnregWithEvent(Listen);
            ProfileManager.Instance.GetModule<MAudio>().MusicVolume = 1f;
            base.Dispose();
        }

        /// <summary>
        /// The tests treat child source 0 as the song now playing and source 1 as the one fading
        /// out.
        /// </summary>
        private static AudioSource[] Player() =>
            new GameObject("Music").AddComponent<AdvMusicPlayer>().GetComponentsInChildren<AudioSource>();

        private static string Playing(AudioSource s) => s.isPlaying ? s.clip.name : null;

        [Fact]
        public void SongsArePickedFadedInAtMusicVolumeReplayedAndCrossFaded()
        {
            ProfileManager.Instance.GetModule<MAudio>().MusicVolume = 0.5f;
            AudioSource[] s = Player();
            // Nothing plays at 1.9 s. At 3.02 s the war song plays at 0.25, half of the 0.5 music
            // volume, and two seconds later it has reached 0.5.
            Run(1.9f);
            Assert.Null(Playing(s[0]));
            Run(1.12f);
            Assert.Equal("Battle stations #war #music", Playing(s[0]));
            Assert.Equal(0.25f, s[0].volume, 2);
            Run(2f);
            Assert.Equal(0.5f, s[0].volume, 2);
            Run(17.1f);
            Assert.True(s[0].isPlaying && s[0].time < 1f, "the ended song is picked again");
            Run(3f);
            _request.Change("tcalm");
            // With _request now asking for calm, the N key forces a pick at once. The war song
            // moves to source 1 at 0.5, falls to 0.25 after 1.75 s and reaches 0 after 3.5 s.
            EngineHost.SetKey(KeyCode.N, true);
            Run(0.02f);
            Assert.Contains("#calm", Playing(s[0]));
            Assert.Equal("Battle stations #war #music", Playing(s[1]));
            Assert.Equal(0.5f, s[1].volume, 2);
            Run(1.75f);
            Assert.Equal(0.25f, s[1].volume, 2);
            Run(1.75f);
            Assert.Equal(0f, s[1].volume, 2);
        }

        /// <summary>
        /// Tags lose their case, hash signs and spaces, and commas separate them. A weight that is
        /// missing or not a number counts as 1.
        /// </summary>
        [Theory]
        [InlineData("#Calm[2], war", "calm: 2|war: 1")]
        [InlineData("Big Battle[x]", "bigbattle: 1")]
        [InlineData("calm[2.5]", "calm: 2,5")]
        public void TagLinesParse(string line, string tags)
        {
            // Weights are written with a dot whatever the language; this one prints 2.5 as 2,5.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(tags, string.Join("|", new MusicRequest(line).Tags));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData(KeyCode.N, true)]
        [InlineData(KeyCode.LeftShift, false)]
        [InlineData(KeyCode.None, true)]
        public void NextSongKeyWithoutModifiersAndGlobalRetriggerPickAtOnce(KeyCode held, bool picks)
        {
            AudioSource[] s = Player();
            // Half a second is before the automatic first pick, so a source playing afterwards was
            // started only by the trigger.
            Run(0.5f);
            if (held == KeyCode.None)
            {
                GameEvents.RetriggerMusic.Fire(null);
            }
            else
            {
                EngineHost.SetKey(held, true);
                EngineHost.SetKey(KeyCode.N, true);
            }
            Run(0.04f);
            Assert.Equal(picks, s[0].isPlaying);
        }

        /// <summary>
        /// StopMusic silences source 0 at once and leaves source 1 to fade to 0. The N key is
        /// ignored while stopped, and AllowMusic starts a song within two frames.
        /// </summary>
        [Fact]
        public void StopMusicFadesOutAndHoldsUntilAllowed()
        {
            AudioSource[] s = Player();
            IAdvMusicPlayer player = AdvMusicPlayer.GetSingleton();
            Assert.Same(s[0].GetComponent<AdvMusicPlayer>(), player);
            player.TriggerAgain("test", 0f);
            Run(1f);
            player.StopMusic();
            Assert.False(s[0].isPlaying);
            Assert.True(s[1].isPlaying);
            EngineHost.SetKey(KeyCode.N, true);
            Run(6f);
            Assert.False(s[0].isPlaying);
            Assert.Equal(0f, s[1].volume);
            player.AllowMusic();
            Run(0.04f);
            Assert.True(s[0].isPlaying);
        }

        /// <summary>
        /// One second after a new song, the calm special wins at most 5 of 100 tries; after 61 s it
        /// wins 35 to 65. Against the war request at weight 1000 it again wins at most 5. SceneTest
        /// seeds Random with 1, so the counts repeat.
        /// </summary>
        [Theory]
        [InlineData(1f, "", 0, 5)]
        [InlineData(61f, "", 35, 65)]
        [InlineData(61f, "twar[1000]", 0, 5)]
        public void SpecialRequestsWinMoreOftenLongAfterANewSongAndOnlyByTheirOwnPick(float since, string others, int least, int most)
        {
            _request.Change(others);
            Run(since, 0.5f);
            var special = new MusicRequest("tcalm");
            int wins = 0;
            for (int i = 0; i < 100; i++)
            {
                wins += Manager.TriggerSpecial(special) != null ? 1 : 0;
            }
            Assert.InRange(wins, least, most);
        }

        /// <summary>
        /// The second queued call restarts the two-second wait, so calm starts between 1.5 and 2.1
        /// s after that call and not earlier.
        /// </summary>
        [Fact]
        public void QueuedSpecialsRunTwoSecondsAfterTheLastRequest()
        {
            AudioSource[] s = Player();
            IAdvMusicPlayer player = AdvMusicPlayer.GetSingleton();
            _request.Change("");
            Run(61f, 0.5f);
            player.TriggerSpecialQueued(new MusicRequest("tcalm[1000]"), "test");
            Run(1.5f);
            player.TriggerSpecialQueued(new MusicRequest("tcalm[1000]"), "test");
            Run(1.5f);
            Assert.False(s[0].isPlaying);
            Run(0.6f);
            Assert.Contains("#calm", Playing(s[0]));
            Assert.Equal(0.01f, Manager.WeightingForSpecialCalls());
        }
    }
}

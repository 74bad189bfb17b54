/*
 * Keeps a tag-to-songs library and picks songs through SongSelector rounds. Each round builds a
 * selector over the library and raises OnSelectionOfMusic so listeners can add requests, then
 * takes Pick's result. Special requests, immediate or queued, get a weight that grows with time
 * since NewSongPlayed, and a special round counts only if one of them wins.
 */
using System.Collections.Generic;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Widgets;
using SeltaVel.Profiling;

namespace SeltaVel.Effects.MusicManagers
{
    public class AdvMusicManager<TSong> : IAdvMusicManager<TSong>
    {
        private Dictionary<string, List<TSong>> _tagsAndSongs = new Dictionary<string, List<TSong>>();

        public CallbackWithArg<SongSelector<TSong>> OnSelectionOfMusic { get; } =
            new CallbackWithArg<SongSelector<TSong>>("Song Select Event");

        public RealTime NewSongPlayed { get; } = new RealTime();

        private List<IMusicRequest> _specialRequests = new List<IMusicRequest>();
        private GameTimeOrRealTime _activateTime = new GameTimeOrRealTime();

        public SongChance<TSong> TriggerAgain(float nullChance)
        {
            if (P.Active) MusicProfiler.Instance.Selection.Start();
            var requests = new SongSelector<TSong>(_tagsAndSongs, nullChance);

            OnSelectionOfMusic.CallMyEvent(requests);
            var songChance = requests.Pick();
            if (P.Active) MusicProfiler.Instance.Selection.Finish();
            return songChance;
        }

        /// <summary>
        /// Maps NewSongPlayed.Since from the 20–60 range onto a clamped weight of 0.01–1, so
        /// special requests weigh little right after a song starts.
        /// </summary>
        public float WeightingForSpecialCalls()
        {
            return Interp.TwoPointsClamped(20f, 60f, 0.01f, 1f, NewSongPlayed.Since);
        }

        public SongChance<TSong> TriggerSpecial(IMusicRequest specialRequest)
        {
            var weight = WeightingForSpecialCalls();

            if (P.Active) MusicProfiler.Instance.Selection.Start();
            var requests = new SongSelector<TSong>(_tagsAndSongs, 1f);
            requests.AddRequest(specialRequest, weight);

            OnSelectionOfMusic.CallMyEvent(requests);
            var songChance = requests.Pick();
            if (P.Active) MusicProfiler.Instance.Selection.Finish();
            // A win by a request some listener added, or no pick at all, comes back as null.
            if (songChance?.Request != specialRequest)
                return null;
            return songChance;
        }

        public void TriggerSpecialQueued(IMusicRequest specialRequest)
        {
            _specialRequests.Add(specialRequest);
            // Each new request restarts the timer, so the queue runs only once _activateTime.Since
            // passes 2.0 after the latest request.
            _activateTime.Now();
        }

        public SongChance<TSong> RunSpecialTriggerQueue()
        {
            if (_specialRequests.Count > 0 && _activateTime.Since > 2.0)
            {
                var weight = WeightingForSpecialCalls();
                if (AdvMusicPlayer._debug)
                {
                    AdvLogger.LogInfo(
                        $"Delayed special selection now running with {_specialRequests.Count} choices ({Rounding.R0(weight*100f)}%)",
                        LogOptions.Local);
                }
                if (P.Active) MusicProfiler.Instance.Selection.Start();
                var requests = new SongSelector<TSong>(_tagsAndSongs, 1f);
                // All queued requests share one weight, and duplicates stay in the list.
                foreach (var request in _specialRequests)
                    requests.AddRequest(request, weight);

                OnSelectionOfMusic.CallMyEvent(requests);
                var songChance = requests.Pick();
                if (P.Active) MusicProfiler.Instance.Selection.Finish();
                if (songChance != null)
                {
                    if (!_specialRequests.Contains(songChance.Request))
                        songChance = null;
                }
                // Clears the queue whether or not a queued request won, so losing requests are
                // dropped.
                _specialRequests.Clear();
                return songChance;
            }
            return null;
        }

        public void AddToLibrary(string tag, TSong song)
        {
            // Tags are lowercased and stripped of '#', so '#Battle' and 'battle' share one list;
            // adding the same song twice lists it twice.
            tag = tag.ToLowerInvariant();
            tag = tag.Replace("#", "");
            if (!_tagsAndSongs.TryGetValue(tag, out var list))
            {
                list = new List<TSong>();
                _tagsAndSongs[tag] = list;
            }

            list.Add(song);
        }
    }
}

/*
 * Queues sound requests from any thread and, once per frame as a last-phase job, hands them to a
 * pool of AdvSoundPlayer objects. PlaySound adds wrapped requests under LOCK. Perform copies the
 * queue, measures each request's distance to the camera, and fills players tier by tier: MustHear,
 * then ShouldHear, NiceToHave and Lowest, each sorted by priority. A request's regulator may route
 * it to a player it already holds. When no player is free, one restartable request per Perform may
 * take over a player already playing the same clip. Finished, non-restartable playing and stale
 * idle requests are then removed from the queue.
 */
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Threading.Pools;
using SeltaVel.Core.Timing;
using SeltaVel.Effects.SoundSystem.Internal;
using SeltaVel.PlayerProfiles;
using SeltaVel.Profiling;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    public class AdvSoundManager : GenericPool<AdvSoundPlayer>, IAdvSoundManager, IThreadTask
    {
        /// <summary>
        /// Signatures shared by SelectAndSort; the speed-of-sound flag is passed through so every
        /// due-time test in one Perform uses the same timing model.
        /// </summary>
        public delegate bool DSelector(SoundRequestWrapper wrapper, bool useSpeedOfSound);

        public delegate float DSorter(SoundRequestWrapper wrapper, bool useSpeedOfSound);

        /// <summary>
        /// Guards only _requests; PlaySound locks it to add, and Perform locks it to copy at the
        /// start and to prune at the end.
        /// </summary>
        private readonly object LOCK = new object();
        private readonly List<SoundRequestWrapper> _requests = new List<SoundRequestWrapper>();

        /// <summary>
        /// Cleared at the start of each Perform; it allows at most one takeover of a playing player
        /// per Perform and decides whether lower tiers still run.
        /// </summary>
        private bool _replacementMadeThisFrame;
        private MAudio _audioOptions;

        public virtual bool HasToBeFinishedAtTheEndOfThePhase
        {
            get { return false; }
        }

        public virtual bool HasToBeFinishedAtTheEndOfTheFrame
        {
            get { return false; }
        }

        public override void Reset()
        {
            //do nothing for now!
        }

        public int TotalSoundSources
        {
            get { return PoolSize; }
        }

        public int SoundSourcesAvailable
        {
            // Scans the whole pool on every call, so Perform reads it once and then counts down
            // its own copy as players are started.
            get { return PoolArray.Count(t => !(t.IsActive)); }
        }

        public void PlaySound(SoundRequest request)
        {
            // Requests without a clip are dropped here, so later code can read ClipDefinition and
            // its clip without null checks.
            if (request == null || request.ClipDefinition == null || request.ClipDefinition.AudioClip == null)
            {
                return;
            }

            lock (LOCK)
            {
                // Wrapping at enqueue time stamps TimeOfRequest now, so time spent waiting in the
                // queue counts toward how late a request is.
                _requests.Add(new SoundRequestWrapper(request));
            }
        }

        public override void Awake()
        {
            base.Awake();

            _audioOptions = ProfileManager.Instance.GetModule<MAudio>();
            // Registration makes Perform run in the last phase of each frame; OnDestroy removes
            // the job so it stops once this object is destroyed.
            GameEvents.Pool.LastPhase.AddJob(this);

            // Pre-spawns 40 players, which are all the sources TotalSoundSources and
            // SoundSourcesAvailable report on.
            base.Spawn(40, R_Pools.SoundPlayer.Get(), true);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            GameEvents.Pool.LastPhase.RemoveJob(this);
        }

        public void Perform(ITimeStep dt)
        {
            #region Profiling

            if (P.Active) EffectsProfile.Instance.AdvSoundManagerUpdate.Start();

            #endregion

            _replacementMadeThisFrame = false;

            List<SoundRequestWrapper> requests = null;

            lock (LOCK)
            {
                // Works on a copy so the lock is not held while sorting and starting players;
                // requests queued meanwhile wait for the next Perform, but the final prune still
                // tests them.
                requests = new List<SoundRequestWrapper>(_requests);
            }

            if (requests.Count == 0)
            {
                // This early return skips the normal end, so the outer profiler section has to be
                // closed here.
                if (P.Active) EffectsProfile.Instance.AdvSoundManagerUpdate.Finish();
                return; //nothing to do
            }

            int numberSourcesAvailable;

            bool useSpeedOfSound;

            #region Profiling

            if (P.Active) EffectsProfile.Instance.AdvSoundManagerUpdateWithoutLocks.Start();

            #endregion

            #region Main

            Vector3 listenerPosition = Core.Constants.Get.CamData.Position;

            // Must run before any selection: distance feeds DelayDueToRange, and through it due
            // times, priorities and RestartMetric.
            requests.ForEach(t => t.EarIsHere(listenerPosition));

            numberSourcesAvailable = SoundSourcesAvailable;

            useSpeedOfSound = _audioOptions.EnableSpeedOfSoundDelays;

            // Built once as a list: playing, restartable requests past their restart wait, largest
            // lateness times volume first; these are the only takeover targets.
            var playingSounds = SelectAndSort(requests, SelectRestartable,
                SortByVolume, useSpeedOfSound).ToList();

            IEnumerable<SoundRequestWrapper> selection = SelectAndSort(requests, SelectByMustHear, SortByPriority,
                useSpeedOfSound);


            // The MustHear tier always runs; the flag and the count it leaves behind decide
            // whether the lower tiers get a turn.
            ProcessThese(selection, playingSounds, ref numberSourcesAvailable);

            // Lower tiers are skipped only when a takeover already happened and no free player
            // remains; with no takeover, a restartable request in this tier can still try one.
            if (!_replacementMadeThisFrame || numberSourcesAvailable > 0)
            {
                IEnumerable<SoundRequestWrapper> should = SelectAndSort(requests, SelectByShouldHear,
                    SortByPriority, useSpeedOfSound);

                ProcessThese(should, playingSounds, ref numberSourcesAvailable);
            }

            if (!_replacementMadeThisFrame || numberSourcesAvailable > 0)
            {
                IEnumerable<SoundRequestWrapper> niceToHave = SelectAndSort(requests,
                    SelectByNiceToHave, SortByPriority, useSpeedOfSound);

                ProcessThese(niceToHave, playingSounds, ref numberSourcesAvailable);
            }


            if (!_replacementMadeThisFrame || numberSourcesAvailable > 0)
            {
                IEnumerable<SoundRequestWrapper> lowest = SelectAndSort(requests, SelectByLowest,
                    SortByPriority, useSpeedOfSound);

                ProcessThese(lowest, playingSounds, ref numberSourcesAvailable);
            }

            #region Profiling

            if (P.Active) EffectsProfile.Instance.AdvSoundManagerUpdateWithoutLocks.Finish();

            #endregion

            lock (LOCK)
            {
                // Done requests go; playing ones stay only if restartable, as takeover targets;
                // idle ones go once PointlessToPlayNow reports them too late to be worth starting.
                _requests.RemoveAll(
                    t =>
                        t.State == SoundRequestState.Done ||
                        (t.State == SoundRequestState.Playing && !t.Restartable)
                        || (t.State == SoundRequestState.Idle && t.PointlessToPlayNow(useSpeedOfSound)));
            }

            #endregion

            #region Profiling

            if (P.Active) EffectsProfile.Instance.AdvSoundManagerUpdate.Finish();

            #endregion
        }


        /// <summary>
        /// Starts each request in the given order and counts down available; the regulator's own
        /// player comes first, then a free pool player, then a takeover of a playing copy of the
        /// same clip.
        /// </summary>
        private void ProcessThese(IEnumerable<SoundRequestWrapper> requests,
            List<SoundRequestWrapper> alreadyPlaying, ref int available)
        {
            foreach (var t in requests)
            {
                if (t.Request.Regulator != null)
                {
                    // A non-null result means the regulator has used up its slots; that player is
                    // restarted with this request and no free source is used.
                    AdvSoundPlayer selected = t.Request.Regulator.ReturnExistingPlayer();

                    if (selected != null)
                    {
                        ThisOneHasBeenSelected_ReplaceExistingWithIt(t, selected, false);
                        continue;
                    }
                }

                if (available > 0)
                {
                    ThisOneHasBeenSelected_PlayIt(t);

                    available--;
                }
                else if (t.Restartable && !_replacementMadeThisFrame)
                {
                    // alreadyPlaying is in SortByVolume order, so the first playing copy of the
                    // same clip with a strictly larger RestartMetric is taken; e.g. a copy at 10
                    // gives way to a request at 4.
                    foreach (SoundRequestWrapper request in alreadyPlaying)
                    {
                        if (request.Request.ClipDefinition != t.Request.ClipDefinition) continue;

                        if (!(request.RestartMetric > t.RestartMetric)) continue;

                        ThisOneHasBeenSelected_ReplaceExistingWithIt(t, request.PlayerLatch.Them, true);
                        _replacementMadeThisFrame = true;

                        // Returning ends the whole tier after one takeover, not just this loop,
                        // since only one is allowed per Perform.
                        return;
                    }
                }
            }
        }

        private void ThisOneHasBeenSelected_PlayIt(SoundRequestWrapper request)
        {
            // Takes the first inactive player; if there is none the request stays Idle, while the
            // caller has already counted a source as used.
            var player = PoolArray.FirstOrDefault(t => !t.IsActive);

            if (player == null) return;

            if (request.Request.Regulator != null)
            {
                // The regulator records the player before it starts, so its later
                // ReturnExistingPlayer calls can find it.
                request.Request.Regulator.ThisIsYourPlayer(player);
            }

            player.AnyThreadStart(request);

            // AnyThreadStart runs on this job's thread; the player is then queued for the main
            // thread through DispatchToMainThread.
            GameEvents.Callbacks.DispatchToMainThread(player);
        }

        private void ThisOneHasBeenSelected_ReplaceExistingWithIt(SoundRequestWrapper request, AdvSoundPlayer selected,
            bool logInRegulator)
        {
            if (selected != null)
            {
                // The flag is false when the player came from ReturnExistingPlayer, because it is
                // already in that regulator's slots.
                if (logInRegulator && request.Request.Regulator != null)
                {
                    request.Request.Regulator.ThisIsYourPlayer(selected);
                }

                selected.AnyThreadStart(request);
                GameEvents.Callbacks.DispatchToMainThread(selected);
            }
        }

        public IEnumerable<SoundRequestWrapper> SelectAndSort(List<SoundRequestWrapper> requests, DSelector select,
            DSorter sort,
            bool useSpeedOfSound)
        {
            // Lazy: the filter and sort run when ProcessThese enumerates; descending order puts
            // the largest key first.
            return requests.Where(t => select(t, useSpeedOfSound)).OrderByDescending(tt => sort(tt, useSpeedOfSound));
        }

        #region Sorters

        private float SortByPriority(SoundRequestWrapper wrapper, bool useSpeedOfSound)
        {
            return wrapper.Priority(useSpeedOfSound);
        }

        private float SortByVolume(SoundRequestWrapper wrapper, bool useSpeedOfSound)
        {
            // Seconds past the scheduled start times MinDistance times Volume, so loud sounds that
            // have been playing long are checked first for takeover.
            return wrapper.DeltaToPlayTime(useSpeedOfSound)*wrapper.VolumeToPlayAt;
        }

        #endregion

        #region Selectors

        private bool SelectRestartable(SoundRequestWrapper wrapper, bool useSpeedOfSound)
        {
            // Reads TimeBeforeRestartCanBePerformed from the request at each call, while
            // Restartable was fixed when the wrapper was made.
            return wrapper.State == SoundRequestState.Playing &&
                   wrapper.Restartable &&
                   wrapper.TimeSincePlayingBegan > wrapper.Request.TimeBeforeRestartCanBePerformed;
        }

        private bool SelectByMustHear(SoundRequestWrapper wrapper, bool useSpeedOfSound)
        {
            // Each tier selector needs an idle request of exactly that priority whose due time has
            // passed; the other three differ only in the priority compared.
            return wrapper.State == SoundRequestState.Idle &&
                   wrapper.Request.Priority == SoundPriority.MustHear &&
                   wrapper.ShouldHavePlayedByNow(useSpeedOfSound);
        }

        private bool SelectByShouldHear(SoundRequestWrapper wrapper, bool useSpeedOfSound)
        {
            return wrapper.State == SoundRequestState.Idle &&
                   wrapper.Request.Priority == SoundPriority.ShouldHear &&
                   wrapper.ShouldHavePlayedByNow(useSpeedOfSound);
        }

        private bool SelectByNiceToHave(SoundRequestWrapper wrapper, bool useSpeedOfSound)
        {
            return wrapper.State == SoundRequestState.Idle &&
                   wrapper.Request.Priority == SoundPriority.NiceToHave &&
                   wrapper.ShouldHavePlayedByNow(useSpeedOfSound);
        }

        private bool SelectByLowest(SoundRequestWrapper wrapper, bool useSpeedOfSound)
        {
            return wrapper.State == SoundRequestState.Idle &&
                   wrapper.Request.Priority == SoundPriority.Lowest &&
                   wrapper.ShouldHavePlayedByNow(useSpeedOfSound);
        }

        #endregion
    }
}

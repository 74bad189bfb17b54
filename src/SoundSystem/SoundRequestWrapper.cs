/*
 * Tracks one queued SoundRequest for AdvSoundManager: its state, when it was asked for, and its
 * distance from the listener. Due time, lateness, priority and RestartMetric are all worked out
 * from the game timer's TimeCache. EarIsHere must be called to set the distance first, so that
 * range delays and metrics are current. The timing can also include a speed-of-sound delay.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.Timing;
using SeltaVel.Core.Widgets;
using SeltaVel.Effects.SoundSystem.Internal;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    public class SoundRequestWrapper
    {
        /// <summary>
        /// Fixed at construction from the request's restart wait; later changes to the request do
        /// not change it.
        /// </summary>
        public readonly bool Restartable;
        public GenericLatch<AdvSoundPlayer> PlayerLatch { get; private set; }

        public SoundRequest Request { get; }

        public SoundRequestWrapper(SoundRequest request)
        {
            // The two callbacks latch and unlatch this wrapper on the player's own RequestLatch;
            // AdvSoundManager reads PlayerLatch.Them to find the player a playing request is on.
            PlayerLatch =
                new GenericLatch<AdvSoundPlayer>(
                    t =>
                        t.RequestLatch.LatchToThis(this),
                    t =>
                        t.RequestLatch.Unlatch(this));

            Request = request;
            Restartable = Request.TimeBeforeRestartCanBePerformed > 0;
            TimeOfRequest = GameTimer.Instance.TimeCache;
        }

        public SoundRequestState State = SoundRequestState.Idle;


        public bool PointlessToPlayNow(bool useSpeedOfSound)
        {
            if (useSpeedOfSound)
            {
                return DeltaToPlayTime(true) > 0.1f;
            }

            // Without the speed-of-sound delay, lateness may reach 20% of the range delay, clamped
            // to 0.1–1 s; e.g. 170 away gives 0.5·0.2 = 0.1 s, and 2000 away gives 1 s.
            return DeltaToPlayTime(false) > Mathf.Clamp(DelayDueToRange*0.2f, 0.1f, 1f);
        }

        public override string ToString()
        {
            return Request.ClipDefinition.Name;
        }

        public float TimeOfRequest { get; }

        public float TimeToPlayAt(bool useSpeedOfSound)
        {
            if (useSpeedOfSound)
            {
                return TimeOfRequest + Request.DelayInRequest + DelayDueToRange;
            }

            return TimeOfRequest + Request.DelayInRequest;
        }

        public float DelayDueToRange
        {
            // 340 is the speed of sound in metres per second, so a sound 680 away is delayed 2 s.
            get { return DistanceFromEar/340f; }
        }

        public float DistanceFromEar { get; private set; }

        public float VolumeToPlayAt
        {
            get { return Request.MinDistance*Request.Volume; }
        }

        public float RestartMetric
        {
            get
            {
                // Grows with progress and distance and shrinks with loudness, so a far, quiet copy
                // well into its clip is replaced first; e.g. 0.5·100/5 = 10. Volume has a floor of
                // 1e-3 so the division never fails.
                return FractionalCompletion*DistanceFromEar/Mathf.Max(VolumeToPlayAt, 1e-3f);
            }
        }

        public float FractionalCompletion
        {
            get
            {
                var timePlaying = TimeSincePlayingBegan;
                if (timePlaying > 0)
                {
                    // The clip duration is floored at 0.01 s to avoid dividing by zero; the result
                    // is clamped to 0–1.
                    return (timePlaying/Mathf.Max(Request.ClipDefinition.ClipDuration, 0.01f)).Clamp01();
                }
                return 0f;
            }
        }

        public float DeltaToPlayTime(bool useSpeedOfSound)
        {
            // Seconds past the due time, never negative, so a request that is not yet due scores 0
            // in sorts.
            return Mathf.Max(0f, GameTimer.Instance.TimeCache - TimeToPlayAt(useSpeedOfSound));
        }

        public float Priority(bool useSpeedOfSound)
        {
            // Loudness times weighting times lateness; e.g. MinDistance 5, Volume 1, weighting 1
            // and 0.2 s late gives 1.
            return ShouldHavePlayedByNow(useSpeedOfSound)
                ? VolumeToPlayAt*Request.PriorityWeighting*DeltaToPlayTime(useSpeedOfSound)
                : 0f;
        }

        public bool ShouldHavePlayedByNow(bool useSpeedOfSound)
        {
            return GameTimer.Instance.TimeCache > TimeToPlayAt(useSpeedOfSound);
        }

        public float PlayingBegan { get; set; }

        public float TimeSincePlayingBegan
        {
            get { return GameTimer.Instance.TimeCache - PlayingBegan; }
        }

        public void EarIsHere(Vector3 p)
        {
            DistanceFromEar = Vector3.Distance(Request.GameWorldPositionOfSound, p);
        }
    }
}

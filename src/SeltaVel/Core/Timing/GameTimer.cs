namespace SeltaVel.Core.Timing
{
    /// <summary>
    /// The engine's clocks, cached by the event runner so that any thread can read them.
    /// </summary>
    public class GameTimer
    {
        public static GameTimer Instance { get; } = new GameTimer();

        /// <summary>
        /// Game time in seconds.
        /// </summary>
        public float TimeCache { get; internal set; }

        /// <summary>
        /// Real time since the start in seconds.
        /// </summary>
        public float RealTimeSinceStartUpCache { get; internal set; }
    }
}

using UnityEngine;

namespace SeltaVel.Core.Widgets
{
    /// <summary>
    /// Seconds of real (unscaled) time since Now was last called.
    /// </summary>
    public class RealTime
    {
        private float _stamp;

        public void Now()
        {
            _stamp = Time.realtimeSinceStartup;
        }

        public float Since
        {
            get { return Time.realtimeSinceStartup - _stamp; }
        }
    }

    /// <summary>
    /// Seconds of game time since Now was last called; it stands still while the game is paused.
    /// </summary>
    public class GameTime
    {
        private float _stamp;

        public void Now()
        {
            _stamp = Time.time;
        }

        public float Since
        {
            get { return Time.time - _stamp; }
        }
    }

    /// <summary>
    /// Seconds of game time since Now was last called, or of real time while the game is paused.
    /// </summary>
    public class GameTimeOrRealTime
    {
        private readonly GameTime _game = new GameTime();
        private readonly RealTime _real = new RealTime();

        public void Now()
        {
            _game.Now();
            _real.Now();
        }

        public float Since
        {
            get { return Time.timeScale > 0f ? _game.Since : _real.Since; }
        }
    }
}

using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    /// <summary>
    /// A clip the game can play, with the time a playing copy must run before another request may
    /// take its player (0: never).
    /// </summary>
    public interface IAudioClip
    {
        AudioClip AudioClip { get; }

        string Name { get; }

        float TimeBeforeRestartCanBePerformed { get; }

        /// <summary>
        /// Seconds.
        /// </summary>
        float ClipDuration { get; }
    }

    /// <summary>
    /// The classes that the sound manager serves in this order; Important is the class of the
    /// sounds that must be heard.
    /// </summary>
    public enum SoundPriority
    {
        MustHear,
        ShouldHear,
        NiceToHave,
        Lowest,
        Important = MustHear
    }
}

using System;
using SeltaVel.Core.Timing;

namespace SeltaVel.Core.Threading
{
    /// <summary>
    /// Marks a method that runs only on the main thread, with the reason.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MainThreadAttribute : Attribute
    {
        public MainThreadAttribute(string reason)
        {
        }
    }
}

namespace SeltaVel.Core.Threading.Callbacks
{
    /// <summary>
    /// Work handed to the main thread (GameEvents.Callbacks.DispatchToMainThread).
    /// </summary>
    public interface ICallback
    {
        void Do();
    }
}

namespace SeltaVel.Core.Threading.Pools
{
    /// <summary>
    /// A job of a thread-pool phase (GameEvents.Pool), performed once a frame.
    /// </summary>
    public interface IThreadTask
    {
        void Perform(ITimeStep dt);

        bool HasToBeFinishedAtTheEndOfThePhase { get; }

        bool HasToBeFinishedAtTheEndOfTheFrame { get; }
    }
}

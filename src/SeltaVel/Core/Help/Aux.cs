using System.Threading;

namespace SeltaVel.Core.Help
{
    public static class Aux
    {
        /// <summary>
        /// The thread that runs the engine's frames, recorded by the game's event runner.
        /// </summary>
        internal static int MainThreadId = Thread.CurrentThread.ManagedThreadId;

        public static bool IsMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == MainThreadId; }
        }
    }
}

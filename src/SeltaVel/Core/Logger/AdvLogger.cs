/*
 * Writes the game's errors, warnings and info messages to the engine's log, and drops a repeated
 * error or info text when the LogOnce flag is given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.Logger
{
    [Flags]
    public enum LogOptions
    {
        None = 0,
        LogOnce = 1,
        Local = 2,
        AdminOnly = 4,
        LogBoth = 8,
        RequireUnityThread = 16,
        OnlyWriteInDebugModeToAllLogs = 32
    }

    /// <summary>
    /// The game's log, written to the engine's log. A message with LogOnce is written only the first
    /// time.
    /// </summary>
    public static class AdvLogger
    {
        /// <summary>
        /// Holds every text written with LogOnce, and nothing removes entries from it.
        /// </summary>
        private static readonly HashSet<string> Logged = new HashSet<string>();

        public static void LogError(string message, LogOptions options = LogOptions.None)
        {
            if (First(message, options))
            {
                Debug.LogError(message);
            }
        }

        public static void LogWarning(string message)
        {
            Debug.LogWarning(message);
        }

        public static void LogInfo(string message, LogOptions options)
        {
            if (First(message, options))
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// Returns true when LogOnce is not set. With LogOnce, Add returns false for a text already
        /// in the set, so a second identical message is skipped. The lock serves callers on several
        /// threads.
        /// </summary>
        private static bool First(string message, LogOptions options)
        {
            if ((options & LogOptions.LogOnce) == 0)
            {
                return true;
            }
            lock (Logged)
            {
                return Logged.Add(message);
            }
        }
    }
}

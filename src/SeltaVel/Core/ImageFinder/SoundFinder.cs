/*
 * Finds .wav files under the Resources/Sounds folder beside the application and matches them by
 * the '#' words in their file names. The first FindTag call scans the folder and caches one
 * SoundFile per file, and later calls only filter that cached list. Each SoundFile keeps its
 * Resources path and loads its clip on first use of AudioClip, ClipDuration or StartASyncLoad.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SeltaVel.Core.Logger;
using SeltaVel.Effects.SoundSystem;
using UnityEngine;

namespace SeltaVel.Core.ImageFinder
{
    /// <summary>
    /// A sound file that loads its clip when asked.
    /// </summary>
    public interface ISound : IAudioClip
    {
        /// <summary>
        /// Starts loading the clip; true once it is loaded.
        /// </summary>
        bool StartASyncLoad();
    }

    /// <summary>
    /// Finds the game's sound files by the '#' tags in their names, such as "#4in" in
    /// "Sounds/Guns/cannon #4in.wav". The files lie under Resources/Sounds.
    /// </summary>
    public class SoundFinder
    {
        private const string Folder = "Sounds";

        /// <summary>
        /// Null until the first scan. After that it is never rebuilt, so files added later are not
        /// found and a missing folder stays an empty list.
        /// </summary>
        private static List<SoundFile> _sounds;

        public static bool FindTag(string tag, bool logIfMissing, out List<ISound> sounds)
        {
            // Tags are stored lowercase with their '#', so the tag must include it: #4IN matches
            // cannon #4in, while 4in matches nothing.
            string wanted = tag.ToLowerInvariant();
            sounds = All().Where(s => s.Tags.Contains(wanted)).Cast<ISound>().ToList();
            if (sounds.Count == 0 && logIfMissing)
            {
                AdvLogger.LogWarning("No sound tagged " + tag);
            }
            return sounds.Count > 0;
        }

        private static List<SoundFile> All()
        {
            if (_sounds == null)
            {
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                string folder = Path.Combine(root, Folder);
                // Ordinal sorting gives the same order on every platform. For example,
                // Resources/Sounds/Guns/cannon #4in.wav becomes the load path Sounds/Guns/cannon
                // #4in: it is made relative to Resources, its extension is dropped and backslashes
                // become slashes.
                _sounds = !Directory.Exists(folder)
                    ? new List<SoundFile>()
                    : Directory.GetFiles(folder, "*.wav", SearchOption.AllDirectories)
                        .OrderBy(f => f, StringComparer.Ordinal)
                        .Select(f => new SoundFile(Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/')))
                        .ToList();
            }
            return _sounds;
        }

        private sealed class SoundFile : ISound
        {
            private readonly string _path;
            private AudioClip _clip;

            public SoundFile(string path)
            {
                _path = path;
                Name = Path.GetFileName(path);
                // Only words separated by single spaces and beginning with '#' count as tags, and
                // repeated tags merge in the set.
                Tags = new HashSet<string>(Name.Split(' ').Where(w => w.StartsWith("#")).Select(w => w.ToLowerInvariant()));
            }

            public HashSet<string> Tags { get; }

            public string Name { get; }

            public AudioClip AudioClip
            {
                get
                {
                    StartASyncLoad();
                    return _clip;
                }
            }

            public float TimeBeforeRestartCanBePerformed => 0f;

            public float ClipDuration => AudioClip != null ? AudioClip.length : 0f;

            public bool StartASyncLoad()
            {
                // A failed load leaves _clip null, so the next call tries again.
                if (_clip == null)
                {
                    _clip = Resources.Load<AudioClip>(_path);
                }
                return _clip != null;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SeltaVel.Core.CSharp;
using SeltaVel.Effects.SoundSystem;
using UnityEngine;

namespace SeltaVel.Modding
{
    /// <summary>
    /// The assets that the game's mods configure.
    /// </summary>
    public static class Configured
    {
        private static AssetHolder _i;

        public static AssetHolder i
        {
            get { return _i ?? (_i = AssetHolder.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Modding", "audio.json"))); }
        }
    }

    /// <summary>
    /// Points at a mod asset by its id; the name is what people call it.
    /// </summary>
    public class AssetReference
    {
        public Guid Guid { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The mods' audio clips and named collections of them, read from a data file that lists each
    /// clip (id, name, asset path, restart guard in seconds) and each collection (name, clip names).
    /// </summary>
    public class AssetHolder
    {
        public ModAudioClips AudioClips { get; } = new ModAudioClips();

        public AudioCollections AudioCollections { get; } = new AudioCollections();

        internal static AssetHolder Load(string file)
        {
            var holder = new AssetHolder();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonElement clip in doc.RootElement.GetProperty("clips").EnumerateArray())
                {
                    holder.AudioClips.Add(new ModAudioClip(
                        clip.GetProperty("id").GetGuid(),
                        clip.GetProperty("name").GetString(),
                        clip.GetProperty("path").GetString(),
                        clip.TryGetProperty("restartAfter", out JsonElement restart) ? restart.GetSingle() : 0f));
                }
                foreach (JsonElement collection in doc.RootElement.GetProperty("collections").EnumerateArray())
                {
                    holder.AudioCollections.Add(
                        collection.GetProperty("name").GetString(),
                        collection.GetProperty("clips").EnumerateArray().Select(n => holder.AudioClips.ByName(n.GetString())).ToList());
                }
            }
            return holder;
        }
    }

    public class ModAudioClip : IAudioClip
    {
        private readonly string _path;
        private AudioClip _clip;

        public ModAudioClip(Guid guid, string name, string path, float timeBeforeRestart)
        {
            Guid = guid;
            Name = name;
            _path = path;
            TimeBeforeRestartCanBePerformed = timeBeforeRestart;
        }

        public Guid Guid { get; }

        public string Name { get; }

        public AudioClip AudioClip
        {
            get { return _clip != null ? _clip : (_clip = Resources.Load<AudioClip>(_path)); }
        }

        public float TimeBeforeRestartCanBePerformed { get; }

        public float ClipDuration => AudioClip != null ? AudioClip.length : 0f;
    }

    public class ModAudioClips
    {
        private readonly List<ModAudioClip> _clips = new List<ModAudioClip>();

        internal void Add(ModAudioClip clip)
        {
            _clips.Add(clip);
        }

        internal ModAudioClip ByName(string name)
        {
            return _clips.First(c => c.Name == name);
        }

        /// <summary>
        /// The clip with the reference's id; found tells whether there is one.
        /// </summary>
        public IAudioClip Find(AssetReference reference, ref bool found)
        {
            ModAudioClip clip = _clips.FirstOrDefault(c => c.Guid == reference.Guid);
            found = clip != null;
            return clip;
        }
    }

    public class AudioCollections
    {
        private readonly Dictionary<string, List<ModAudioClip>> _collections = new Dictionary<string, List<ModAudioClip>>();

        internal void Add(string name, List<ModAudioClip> clips)
        {
            _collections[name] = clips;
        }

        /// <summary>
        /// A random clip of the named collection, or null when there is no such collection.
        /// </summary>
        public IAudioClip GetRandomClipByCollectionName(string name)
        {
            return name != null && _collections.TryGetValue(name, out List<ModAudioClip> clips) ? clips.RandomItem() : null;
        }
    }
}

/*
 * Looks up the sounds filed under a tag, picks one at random and wraps it in a SoundRequest at the
 * given position, returning null if the tag finds nothing or the chosen item is null.
 */
using SeltaVel.Core.CSharp;
using SeltaVel.Core.ImageFinder;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem
{
    public static class Extensions
    {
        public static SoundRequest GetRequest(this SoundFinder finder, Vector3 gameWorldPosition, string tag)
        {
            if (SoundFinder.FindTag(tag, false, out var sounds))
            {
                ISound sound = sounds.RandomItem();

                if (sound != null)
                {
                    return new SoundRequest(sound, gameWorldPosition);
                }
            }
            return null;
        }
    }
}

/*
 * Turns one entry of a sound clip collection into a SoundRequest at position p. The clip is found
 * by its reference, or else picked at random from the audio collection with that reference's name.
 * Volume, MinDistance, Priority and Pitch are copied through the clamping setters, and null is
 * returned for an index out of range or no clip.
 */
using UnityEngine;
using SeltaVel.Modding;
using SeltaVel.Modding.Types.Helpful;
namespace SeltaVel.Effects.SoundSystem
{
    public static class SoundExtensions
    {
		public static SoundRequest CreateSoundRequest(this SoundClipReferencecCollection collection, int index, Vector3 p)
		{
			if (collection.SoundCount > index && index >= 0)
			{
                var soundClipSet = collection.Sounds[index];
				
				bool found = false;
				var clip = Configured.i.AudioClips.Find(soundClipSet.SoundReference.Reference, ref found);
				if (!found)
				{
					clip = Configured.i.AudioCollections.GetRandomClipByCollectionName(soundClipSet.SoundReference.Reference.Name);
				}
				if (clip != null)
				{
					return new SoundRequest(clip, p)
					{
						Volume = soundClipSet.Volume,
						MinDistance = soundClipSet.MinDistance,
						Priority = soundClipSet.Priority,
						Pitch = soundClipSet.Pitch
					};
				}
			}

			return null;
		}
    }
}

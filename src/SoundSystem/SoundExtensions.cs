using UnityEngine;
using SeltaVel.Modding;
using SeltaVel.Modding.Types.Helpful;
namespace SeltaVel.Effects.SoundSystem
{
    public static class SoundExtensions
    {
		public static SoundRequest CreateSoundRequest(this SoundClipReferencecCollection obj, int index, Vector3 p)
		{
			// Returns null for an out-of-range index or an unresolved clip.
			if (obj.SoundCount > index && index >= 0)
			{
                var soundClipSet = obj.Sounds[index];
				
				bool flag = false;
				var type = Configured.i.AudioClips.Find(soundClipSet.SoundReference.Reference, ref flag);
				// Falls back to a random clip from a collection of the same name when no single
				// clip matches.
				if (!flag)
				{
					type = Configured.i.AudioCollections.GetRandomClipByCollectionName(soundClipSet.SoundReference.Reference.Name);
				}
				if (type != null)
				{
					return new SoundRequest(type, p)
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

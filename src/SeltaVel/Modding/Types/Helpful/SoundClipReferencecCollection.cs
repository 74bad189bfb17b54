using System.Collections.Generic;
using SeltaVel.Effects.SoundSystem;

namespace SeltaVel.Modding.Types.Helpful
{
    /// <summary>
    /// The sounds a mod item makes: each a clip (or collection) reference with how to play it.
    /// </summary>
    public class SoundClipReferencecCollection
    {
        public List<SoundClipReference> Sounds { get; } = new List<SoundClipReference>();

        public int SoundCount => Sounds.Count;
    }

    public class SoundClipReference
    {
        public SoundReference SoundReference { get; set; } = new SoundReference();

        public float Volume { get; set; } = 1f;

        public float MinDistance { get; set; } = 5f;

        public SoundPriority Priority { get; set; } = SoundPriority.NiceToHave;

        public float Pitch { get; set; } = 1f;
    }

    public class SoundReference
    {
        public AssetReference Reference { get; set; } = new AssetReference();
    }
}

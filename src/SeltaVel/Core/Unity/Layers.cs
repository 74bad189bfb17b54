using UnityEngine;

namespace SeltaVel.Core.Unity
{
    /// <summary>
    /// The game's physics layers.
    /// </summary>
    public enum Layers
    {
        Default = 0,
        Shield = 8,
        Nothing = 31
    }

    /// <summary>
    /// Layer masks for raycasts.
    /// </summary>
    public enum LayerMasks
    {
        /// <summary>
        /// Every layer but the shields and the Nothing layer.
        /// </summary>
        noShield = ~((1 << (int)Layers.Shield) | (1 << (int)Layers.Nothing))
    }

    public static class LayerExtensions
    {
        /// <summary>
        /// Puts the object and all its children on the layer.
        /// </summary>
        public static void SetLayer(this GameObject gameObject, Layers layer)
        {
            gameObject.layer = (int)layer;
            foreach (Transform child in gameObject.transform)
            {
                child.gameObject.SetLayer(layer);
            }
        }
    }
}

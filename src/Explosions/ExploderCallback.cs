/*
 * Carries an explosion's radius and position as a callback whose Do asks ExplosionVisualiser to
 * show it with a random clip from the "Explosions" audio collection.
 */
using SeltaVel.Modding;
using UnityEngine;

namespace SeltaVel.Effects.Explosions
{
    public struct ExploderCallback : Core.Threading.Callbacks.ICallback
    {
        private readonly float _radius;
        private readonly Vector3 _position;

        public ExploderCallback(float radius, Vector3 position) => 
            (_radius, _position) = (radius, position);

        public void Do() =>
            ExplosionVisualiser.Instance.MakeExplosion(_radius, _position, Configured.i.AudioCollections.GetRandomClipByCollectionName("Explosions"), true);
    }
}

/*
 * Draws an explosion of a given size at a world position, with an optional sound and an optional
 * push to the client.
 */
using SeltaVel.Effects.SoundSystem;
using UnityEngine;

namespace SeltaVel.Effects.Explosions
{
	public interface IExplosionVisualiser
	{
		void MakeExplosion(float size, Vector3 gameWorldPosition, IAudioClip sound = null, bool pushToClient = false);
	}
}

/*
 * Sends explosion effects to other network peers and plays the ones it receives.
 */
namespace SeltaVel.Effects
{
	using SeltaVel.Effects.Explosions;
	using UnityEngine;

	public class EffectRpcs : MonoBehaviour
	{
		[RPC]
		public void Explosion(Vector3 position, float size)
		{
			ExplosionVisualiser.Instance.MakeExplosion(size, position, null, false);
		}
		public static void Explosion(NetworkView n, Vector3 position, float size)
		{
			// RPCMode.Others skips the calling peer, and the name string must match the RPC method
			// above.
			n.RPC("Explosion", RPCMode.Others, position, size);
		}
	}
}

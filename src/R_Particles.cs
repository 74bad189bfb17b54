/*
 * Holds static loaders for flare stack flame and smoke prefabs and for the StabiliserEffect
 * component under R_Particles.
 */
namespace SeltaVel.Effects
{
	using SeltaVel.Core.ResourceAccess;
	using UnityEngine;

	public class R_Particles
	{
		public static GameObjectLoader FlareStackFlame = new GameObjectLoader("R_Particles/FlareStackFlame");
		public static GameObjectLoader GenSmoke = new GameObjectLoader("R_Particles/GenSmoke");

		public static ComponentLoader<StabiliserEffect> StabiliserEffect = new ComponentLoader<StabiliserEffect>("R_Particles/StabiliserEffect");
	}
}

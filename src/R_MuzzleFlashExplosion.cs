/*
 * Holds static loaders for muzzle flash and explosion assets in four sizes: small, medium, large
 * and huge. Each muzzle size has three prefab loaders: the flash itself, a heat distortion prefab
 * with the _HD suffix and a light prefab with the _L suffix. Each explosion size is an array of
 * three ParticleSystem loaders, so a caller picks a variant by index from 0 to 2.
 */
namespace SeltaVel.Effects
{
	using SeltaVel.Core.ResourceAccess;
	using UnityEngine;
	public class R_MuzzleFlashExplosion
	{
		// Muzzles
		public static GameObjectLoader MF_Small = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Small_1");
		/// <summary>
		/// _HD fields load the heat distortion prefab for their size and _L fields load the light
		/// prefab; the plain field loads the flash numbered 1.
		/// </summary>
		public static GameObjectLoader MF_Small_HD = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Small_HeatDistortion");
		public static GameObjectLoader MF_Small_L = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Small_light");
		public static GameObjectLoader MF_Medium = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Medium_1");
		public static GameObjectLoader MF_Medium_HD = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Medium_HeatDistortion");
		public static GameObjectLoader MF_Medium_L = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Medium_light");
		public static GameObjectLoader MF_Large = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Large_1");
		public static GameObjectLoader MF_Large_HD = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Large_HeatDistortion");
		public static GameObjectLoader MF_Large_L = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Large_light");
		public static GameObjectLoader MF_Huge = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Huge_1");
		public static GameObjectLoader MF_Huge_HD = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Huge_HeatDistortion");
		public static GameObjectLoader MF_Huge_L = new GameObjectLoader("R_MuzzleFlashExplosion/Muzzle_Huge_light");
		// Explosions
		public static ComponentLoader<ParticleSystem>[] EXP_Huge = new ComponentLoader<ParticleSystem>[]
		{
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Huge_1"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Huge_2"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Huge_3")
		};
		/// <summary>
		/// Each explosion array has a fixed length of three, so an index outside 0 to 2 throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static ComponentLoader<ParticleSystem>[] EXP_Large = new ComponentLoader<ParticleSystem>[]
		{
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Large_1"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Large_2"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Large_3")
		};
		/// <summary>
		/// These paths use Med rather than Medium, so the field name cannot be used to build a
		/// medium explosion path.
		/// </summary>
		public static ComponentLoader<ParticleSystem>[] EXP_Medium = new ComponentLoader<ParticleSystem>[]
		{
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Med_1"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Med_2"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Med_3")
		};
		/// <summary>
		/// The arrays are declared from huge down to small; this order does not affect how they are
		/// accessed.
		/// </summary>
		public static ComponentLoader<ParticleSystem>[] EXP_Small = new ComponentLoader<ParticleSystem>[]
		{
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Small_1"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Small_2"),
				new ComponentLoader<ParticleSystem>("R_MuzzleFlashExplosion/Exp_Small_3")
		};
	}
}

/*
 * Holds static loaders for assets under R_Pools: impact, debris, damage, sound, laser, distortion
 * and trail prefabs as GameObjects, plus placement meshes.
 */
namespace SeltaVel.Effects
{
	using SeltaVel.Core.ResourceAccess;
	/// <summary>
	/// Resources from pools
	/// </summary>
	public class R_Pools
	{
		public static GameObjectLoader BlockSmash = new GameObjectLoader("R_Pools/block smash");
		/// <summary>
		/// SoundPlayer's path ends in advsound, so search for that name and not the field name.
		/// </summary>
		public static GameObjectLoader SoundPlayer = new GameObjectLoader("R_Pools/advsound");
		public static GameObjectLoader WoodHit = new GameObjectLoader("R_Pools/impactWood");
		public static GameObjectLoader MetalHit = new GameObjectLoader("R_Pools/impactMetal");
		/// <summary>
		/// Splash loads the water impact prefab, alongside the wood and metal hit prefabs above.
		/// </summary>
		public static GameObjectLoader Splash = new GameObjectLoader("R_Pools/impactWater");
		public static GameObjectLoader Debris = new GameObjectLoader("R_Pools/debris");
		public static GameObjectLoader Damage = new GameObjectLoader("R_Pools/damage");
		public static GameObjectLoader SingleBlockDamage = new GameObjectLoader("R_Pools/single block damage");
		/// <summary>
		/// These four fields load Mesh assets rather than GameObjects, and MeshPlacement points at
		/// a different path from the Placement prefab below.
		/// </summary>
		public static MeshLoader MeshPlacement = new MeshLoader("R_Pools/placement mesh");
		public static MeshLoader MeshIn = new MeshLoader("R_Pools/in");
		public static MeshLoader MeshOut = new MeshLoader("R_Pools/out");
		public static MeshLoader MeshBoth = new MeshLoader("R_Pools/both");
		public static GameObjectLoader Placement = new GameObjectLoader("R_Pools/placement");
		public static GameObjectLoader LaserPulse = new GameObjectLoader("R_Pools/Laser Pulse");
		public static GameObjectLoader Distortion = new GameObjectLoader("R_Pools/distort sphere");
		public static GameObjectLoader Trail = new GameObjectLoader("R_Pools/trail");
	}
}

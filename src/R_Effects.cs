/*
 * Holds static loaders that tie each effect asset to its resource path under R_Effects, so every
 * caller reaches the same loader instance through one field. Line and arrow prefabs, coloured
 * materials, smoke prefabs, engine flame components, a propeller wake and a harpoon line are all
 * reached this way.
 */
namespace SeltaVel.Effects
{
	using SeltaVel.Core.Particles;
	using SeltaVel.Core.ResourceAccess;
	using UnityEngine;

	public class R_Effects
	{
		/// <summary>
		/// Despite its name, this field is a GameObjectLoader, so it yields the prefab object and
		/// not a LineRenderer component.
		/// </summary>
		public static GameObjectLoader LaserBeamJustLineRenderer = new GameObjectLoader("R_Effects/LaserBeam");
		public static GameObjectLoader AudioSource = new GameObjectLoader("R_Effects/AudioSource");

		/// <summary>
		/// The two arrow fields load separate prefabs, so swapping one for the other changes which
		/// asset appears.
		/// </summary>
		public static GameObjectLoader Arrow = new GameObjectLoader("R_Effects/arrow");
		public static GameObjectLoader ArrowOriginAtBack = new GameObjectLoader("R_Effects/arrowOriginAtBack");

		/// <summary>
		/// Every material loader here passes true as its second argument; its meaning is set by
		/// MaterialLoader.
		/// </summary>
		public static MaterialLoader Red = new MaterialLoader("R_Effects/red", true);
		public static MaterialLoader Green = new MaterialLoader("R_Effects/green", true);
		public static MaterialLoader Blue = new MaterialLoader("R_Effects/blue", true);

		public static MaterialLoader RedOutline = new MaterialLoader("R_Effects/red outline", true);
		public static MaterialLoader GreenOutline = new MaterialLoader("R_Effects/green outline", true);
        
		/// <summary>
		/// Smoke and venting effects are loaded as whole GameObjects, with no component type picked
		/// out.
		/// </summary>
		public static GameObjectLoader SteamVenting = new GameObjectLoader("R_Effects/SteamVenting");
		public static GameObjectLoader FuelEngineSmoke = new GameObjectLoader("R_Effects/FuelEngineSmoke");
		public static GameObjectLoader Smoker = new GameObjectLoader("R_Effects/Smoker");

		/// <summary>
		/// These seven loaders share the AdvancedJetEffects type, so any of them fits where that
		/// component is expected; only the propeller wake below uses AdvancedPropellerEffects.
		/// </summary>
		public static ComponentLoader<AdvancedJetEffects> JetEffect_A = new ComponentLoader<AdvancedJetEffects>("R_Effects/Jet_Engine_Flames_A");
		public static ComponentLoader<AdvancedJetEffects> JetEffect_B = new ComponentLoader<AdvancedJetEffects>("R_Effects/Jet_Engine_Flames_B");
		public static ComponentLoader<AdvancedJetEffects> JetEffect_C = new ComponentLoader<AdvancedJetEffects>("R_Effects/Jet_Engine_Flames_C");
		public static ComponentLoader<AdvancedJetEffects> JetEffect_E = new ComponentLoader<AdvancedJetEffects>("R_Effects/Jet_Engine_Flames_E");
		public static ComponentLoader<AdvancedJetEffects> AdvancedJetEffect = new ComponentLoader<AdvancedJetEffects>("R_Effects/AdvancedJetEffect");
		public static ComponentLoader<AdvancedJetEffects> AdvancedCustomJetEffect = new ComponentLoader<AdvancedJetEffects>("R_Effects/AdvancedCustomJetEffect");
		public static ComponentLoader<AdvancedJetEffects> AdvancedIonEffect       = new ComponentLoader<AdvancedJetEffects>("R_Effects/AdvancedIonEffect");
		/// <summary>
		/// The field name differs from its path, which points at the underwater propeller wake
		/// asset.
		/// </summary>
		public static ComponentLoader<AdvancedPropellerEffects> AdvPropEffect = new ComponentLoader<AdvancedPropellerEffects>("R_Effects/Underwater_Propeller_Wake");

		/// <summary>
		/// Typing this loader to LineRenderer gives callers the renderer component directly, unlike
		/// LaserBeamJustLineRenderer above.
		/// </summary>
		public static ComponentLoader<LineRenderer> HarpoonLine = new ComponentLoader<LineRenderer>("R_Effects/HarpoonLine");
	}
}

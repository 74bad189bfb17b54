using System;
using SeltaVel.Effects.Creators.FancyFlashes;
using UnityEngine;

namespace SeltaVel.Effects.Creators
{
	/// <summary>
	/// Builds a ready FancyMuzzleFlasher from the main, heat-distortion and light prefabs that
	/// belong to the chosen size. An empty root object is created, the three copies are renamed
	/// MAIN, HD and L, and they are placed at the root's origin with no rotation. Only then is
	/// FancyMuzzleFlasher added, because its Awake looks the children up by those names. The heat
	/// and light flags are copied onto it, and the root is placed through the base class and scaled
	/// by Size.
	/// </summary>
	public class FancyMuzzleFlashMaker : AbstractMaker
	{
		public FancyMuzzleFlashMaker(Transform parentTransform) : base(parentTransform)
		{
		}

		public FancyMuzzleFlashMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation) : base(parentGameWorldPosition, parentGameWorldRotation)
		{
		}

		public bool BotherWithHeatDistort { get; set; } = true;

		public bool BotherWithLight { get; set; } = true;

		public FancyMuzzleFlashType Type { get; set; } = FancyMuzzleFlashType.Small;

		public Vector3 Size { get; set; } = new Vector3(0.1f, 0.1f, 0.2f);

		public FancyMuzzleFlasher CreateMuzzleFlash()
		{
			GameObject gameObject = new GameObject();
			GameObject requestedMain;
			GameObject requestedHD;
			GameObject requestedLight;
			switch (this.Type)
			{
				// Unassigned is treated the same as Small.
				case FancyMuzzleFlashType.Unassigned:
				case FancyMuzzleFlashType.Small:
				{
					requestedMain = R_MuzzleFlashExplosion.MF_Small.InstantiateACopy();
					requestedHD = R_MuzzleFlashExplosion.MF_Small_HD.InstantiateACopy();
					requestedLight = R_MuzzleFlashExplosion.MF_Small_L.InstantiateACopy();
					break;
				}
				case FancyMuzzleFlashType.Medium:
				{
					requestedMain = R_MuzzleFlashExplosion.MF_Medium.InstantiateACopy();
					requestedHD = R_MuzzleFlashExplosion.MF_Medium_HD.InstantiateACopy();
					requestedLight = R_MuzzleFlashExplosion.MF_Medium_L.InstantiateACopy();
					break;
				}
				case FancyMuzzleFlashType.Large:
				{
					requestedMain = R_MuzzleFlashExplosion.MF_Large.InstantiateACopy();
					requestedHD = R_MuzzleFlashExplosion.MF_Large_HD.InstantiateACopy();
					requestedLight = R_MuzzleFlashExplosion.MF_Large_L.InstantiateACopy();
					break;
				}
				case FancyMuzzleFlashType.Huge:
				{
					requestedMain = R_MuzzleFlashExplosion.MF_Huge.InstantiateACopy();
					requestedHD = R_MuzzleFlashExplosion.MF_Huge_HD.InstantiateACopy();
					requestedLight = R_MuzzleFlashExplosion.MF_Huge_L.InstantiateACopy();
					break;
				}
				// Any value outside the five listed cases throws, and the empty root made above is
				// left in the scene.
				default:
				{
					throw new ArgumentOutOfRangeException();
				}
			}

			// These names must match the strings FancyMuzzleFlasher.Awake passes to
			// Transform.Find.
			requestedMain.name = "MAIN";
			requestedHD.name = "HD";
			requestedLight.name = "L";
			requestedMain.transform.parent = gameObject.transform;
			requestedHD.transform.parent = gameObject.transform;
			requestedLight.transform.parent = gameObject.transform;
			requestedMain.transform.localPosition = Vector3.zero;
			requestedHD.transform.localPosition = Vector3.zero;
			requestedLight.transform.localPosition = Vector3.zero;
			requestedMain.transform.localRotation = Quaternion.identity;
			requestedHD.transform.localRotation = Quaternion.identity;
			requestedLight.transform.localRotation = Quaternion.identity;
			// On an active object, AddComponent runs Awake at once, so the children must already
			// be named and parented at this point.
			FancyMuzzleFlasher result = gameObject.AddComponent<FancyMuzzleFlasher>();
			// Setting the flags after Awake is enough, because only Fire reads them.
			result.BotherWithHeatDistort = this.BotherWithHeatDistort;
			result.BotherWithLight = this.BotherWithLight;
			this.PositionThis(gameObject.transform);
			gameObject.name = "Procedural Fancy Flasher";
			// Scale is set after placement, so in the parented case Size is relative to the
			// parent's scale; the default is (0.1, 0.1, 0.2).
			gameObject.transform.localScale = Size;
			return result;
		}
	}
}

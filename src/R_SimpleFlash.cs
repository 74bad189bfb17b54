/*
 * Instantiates muzzle flash prefabs chosen by type name and index.
 */
namespace SeltaVel.Effects
{
	using UnityEngine;
	/// <summary>
	/// Resources for simple flashes
	/// </summary>
	public class R_SimpleFlash
	{
		public static GameObject GetFlash(string typeName, int index)
		{
			// The arguments are appended directly, so ("Small", 2) loads
			// R_SimpleFlash/MuzzleFlashSmall2.
			return (GameObject)Object.Instantiate(Resources.Load(string.Format("R_SimpleFlash/MuzzleFlash{0}{1}", typeName, index)));
		}
	}
}

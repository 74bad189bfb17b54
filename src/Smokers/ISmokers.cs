/*
 * Hands out a smoker for a parent at a local position and forward direction.
 */
using UnityEngine;

namespace SeltaVel.Effects.Smokers
{
	public interface ISmokers
	{
		ISmoker GetSmoker(IParent parent, Vector3 localPosition, Vector3 localForward);
	}
}

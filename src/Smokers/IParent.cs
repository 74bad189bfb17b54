/*
 * The owner of a smoker, giving its transform and whether it is visible.
 */
using UnityEngine;

namespace SeltaVel.Effects.Smokers
{
	public interface IParent
	{
		Transform MyTransform
		{
			get;
		}

		bool Visible
		{
			get;
		}
	}
}

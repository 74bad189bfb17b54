/*
 * Controls for a laser beam: its maximum length, its width and its colour.
 */
using UnityEngine;

namespace SeltaVel.Effects.Creators.Lasers
{
	public interface ILaserBeam
	{
		void SetRange(float maxLength);

		void SetWidth(float width);

		void ChangeColor(Color color);
	}
}

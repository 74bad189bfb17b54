/*
 * Wraps a trail. It can clear the line and set or wipe its material, and it reads and writes the
 * trail's time, colour, on-state, start width and end width.
 */
using UnityEngine;

namespace SeltaVel.Effects.Regulation.Trails
{
	public interface ITrailWrapper
	{
		void ClearLine();

		void SetMaterial(Material material);

		void WipeMaterial();

		float Time
		{
			get;
			set;
		}

		Color Color
		{
			get;
			set;
		}

		bool On
		{
			get;
			set;
		}

		float StartWidth
		{
			get;
			set;
		}

		float EndWidth
		{
			get;
			set;
		}
	}
}

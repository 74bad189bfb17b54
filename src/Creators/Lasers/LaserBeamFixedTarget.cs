using SeltaVel.Core.CSharp;
using SeltaVel.Modding;
using UnityEngine;

namespace SeltaVel.Effects.Creators.Lasers
{
	/// <summary>
	/// While isActive is set, draws a beam from this object to a fixed world point each frame;
	/// otherwise the line has no points and nothing is drawn.
	/// </summary>
	public class LaserBeamFixedTarget : LaserBeams
	{
		public void Update()
		{
			if (!this.isActive)
			{
				base.LineRenderer.positionCount = 0;
			}
			else
			{
				base.LineRenderer.positionCount = 2;
				this.RenderLaser();
			}
		}

		public override void RenderLaser()
		{
			// InverseTransformPoint turns the world target into this object's local space before
			// it is used as point 1.
			this.LineRenderer.SetPosition(1, base.transform.InverseTransformPoint(this.fixedTarget));
		}

		public Vector3 fixedTarget;

		public bool isActive;
	}
}

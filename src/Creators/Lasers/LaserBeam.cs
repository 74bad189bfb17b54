using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.Unity;
using UnityEngine;

namespace SeltaVel.Effects.Creators.Lasers
{
	/// <summary>
	/// Each frame, casts a ray forward on the noShield mask and shortens the beam to the hit
	/// distance, or draws it at full maxLength when nothing is hit. It also records what was hit
	/// and the end point in world space.
	/// </summary>
	public class LaserBeam : LaserBeams
	{
		public void Update()
		{
			this.RenderLaser();
		}

		public override void RenderLaser()
		{
			float length = 0f;
			RaycastHit raycastHit;
			if (Physics.Raycast(this.myTransform.position, this.myTransform.forward, out raycastHit, this.maxLength, (int)LayerMasks.noShield))
			{
				length = raycastHit.distance;
				// Holds the transform of the hit collider's object, not of its rigidbody root.
				this.thingHit = raycastHit.collider.transform;
			}
			else
			{
				length = this.maxLength;
				this.thingHit = null;
			}

			// Point 0 stays at (0,0,0) from CommonStart, and point 1 lies on the z axis at the
			// computed length.
			this.LineRenderer.SetPosition(1, new Vector3(0f, 0f, length));
			this.endPoint = this.myTransform.position + this.myTransform.forward * length;
		}

		public Vector3 endPoint;

		public Transform thingHit;
	}
}

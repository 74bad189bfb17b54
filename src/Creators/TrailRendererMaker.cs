using SeltaVel.Modding;
using UnityEngine;

namespace SeltaVel.Effects.Creators
{
	/// <summary>
	/// Creates an empty object, places it through the base class and adds a TrailRenderer with the
	/// chosen shared material, widths and lifetime.
	/// </summary>
	public class TrailRendererMaker : AbstractMaker
	{
		public TrailRendererMaker(Transform parentTransform) : base(parentTransform)
		{
		}

		public TrailRendererMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation) : base(parentGameWorldPosition, parentGameWorldRotation)
		{
		}

		public TrailRenderer MakeTrailRenderer()
		{
			GameObject target = new GameObject();
			base.PositionThis(target.transform);
			TrailRenderer tr = target.AddComponent<TrailRenderer>();
			tr.sharedMaterial = this.MaterialToUse;
			tr.startWidth = this.StartWidth;
			tr.endWidth = this.EndWidth;
			// TrailRenderer.time is how many seconds each trail point lasts, so the default trail
			// fades within 1 second, tapering from width 1 to 0.25.
			tr.time = Duration;
			return tr;
		}

		public Material MaterialToUse;
		public float Duration = 1f;
		public float EndWidth = 0.25f;

		public float Length = 1f;

		public float StartWidth = 1f;
	}
}

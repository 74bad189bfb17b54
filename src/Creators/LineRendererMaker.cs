using UnityEngine;

namespace SeltaVel.Effects.Creators
{
	/// <summary>
	/// Creates an empty object, places it through the base class and adds a LineRenderer with the
	/// chosen shared material and start and end widths.
	/// </summary>
	public class LineRendererMaker : AbstractMaker
	{
		public LineRendererMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation) : base(parentGameWorldPosition, parentGameWorldRotation)
		{
		}

		public LineRendererMaker(Transform parentTransform) : base(parentTransform)
		{
		}

		public LineRenderer MakeLineRenderer()
		{
			GameObject gb = new GameObject();
			base.PositionThis(gb.transform);
			LineRenderer lr = gb.AddComponent<LineRenderer>();
			// The material is assigned as shared, so every renderer made with the same material
			// uses the same asset.
			lr.sharedMaterial = this.MaterialToUse;
			lr.startWidth = this.WidthStart;
			lr.endWidth = this.WidthEnd;

			return lr;
		}

		public Material MaterialToUse;
		public float Length = 1f;
		public float WidthEnd = 0.2f;

		public float WidthStart = 0.2f;
	}
}

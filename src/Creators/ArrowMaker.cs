/*
 * Builds an arrow from one of two prefabs, places it through the base class, then gives it a
 * coloured shared material and scales it by thickness and length.
 */
using SeltaVel.Modding;
using UnityEngine;

namespace SeltaVel.Effects.Creators
{
	public class ArrowMaker : AbstractMaker
	{
		public ArrowMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation) : base(parentGameWorldPosition, parentGameWorldRotation)
		{
			this.OriginAtFront = true;
		}

		public ArrowMaker(Transform parentTransform) : base(parentTransform)
		{
			this.OriginAtFront = true;
		}

		public ArrowColor Color { get; set; }

		public bool OriginAtFront { get; set; }

		public GameObject MakeArrow()
		{
			GameObject arrow = null;
			// OriginAtFront is true after either constructor, so the back-origin prefab is used
			// only if a caller clears it.
			if (this.OriginAtFront)
			{
				arrow = R_Effects.Arrow.InstantiateACopy(ParentTransform, LocalPosition, LocalRotation);
			}
			else
			{
				arrow = R_Effects.ArrowOriginAtBack.InstantiateACopy(ParentTransform, LocalPosition, LocalRotation);
			}

			// The pose given at instantiation is then replaced by the base class placement.
			this.PositionThis(arrow.transform);
			var renderer = arrow.GetComponent<MeshRenderer>();
			// Any colour other than Red, Green or Blue keeps the prefab's own material.
			if (this.Color == ArrowColor.Red)
			{
				renderer.sharedMaterial = R_Effects.Red.Get();
			}
			else if (this.Color == ArrowColor.Green)
			{
				renderer.sharedMaterial = R_Effects.Green.Get();
			}
			else if (this.Color == ArrowColor.Blue)
			{
				renderer.sharedMaterial = R_Effects.Blue.Get();
			}
			// With the defaults the arrow is scaled to (2, 2, 1): thickness on x and y, length on
			// z.
			renderer.transform.localScale = new Vector3(ThicknessFactor, ThicknessFactor, Length);
			return arrow;
		}
		/// <summary>
		/// Separate from the base class parent, and only handed to the prefab copy at
		/// instantiation.
		/// </summary>
		public Transform ParentTransform;

		public float Length = 1f;

		public float ThicknessFactor = 2f;
	}
}

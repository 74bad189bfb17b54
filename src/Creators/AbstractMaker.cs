/*
 * Places effect objects made by the subclasses in one of two ways, chosen by which constructor was
 * used. With a parent Transform, the new object is parented to it and takes LocalPosition and
 * LocalRotation as its local pose. With a fixed world position and rotation, the same local offset
 * is turned into a world pose through the Transforms helpers, and the object stays unparented.
 * Callers set LocalPosition and LocalRotation before a subclass calls PositionThis.
 */
using System;
using SeltaVel.Core.Help;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SeltaVel.Effects.Creators
{
	public abstract class AbstractMaker
	{
		protected AbstractMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation)
		{
			this._parentGameWorldPosition = parentGameWorldPosition;
			this._parentGameWorldRotation = parentGameWorldRotation;
		}

		protected AbstractMaker(Transform parentTransform)
		{
			this._parentTransform = parentTransform;
		}

		/// <summary>
		/// Both branches set position and rotation, so any pose the object had before is replaced.
		/// </summary>
		protected void PositionThis(Transform transform)
		{
			if (this._parentTransform != null)
			{
				transform.parent = this._parentTransform;
				transform.localPosition = this.LocalPosition;
				transform.localRotation = this.LocalRotation;
			}
			else
			{
				CalculateGlobalPositionAndRotation(out Vector3 position, out Quaternion rotation);
				transform.position = position;
				transform.rotation = rotation;
			}
		}

		/// <summary>
		/// In the parented branch TransformPoint also applies the parent's scale, so a
		/// LocalPosition of (0,0,1) under a parent scaled by 2 lands 2 units ahead in world space.
		/// </summary>
		protected void CalculateGlobalPositionAndRotation(out Vector3 pos, out Quaternion rot)
		{
			if (this._parentTransform == null)
			{
				pos = Transforms.LocalToGlobal(LocalPosition, this._parentGameWorldPosition, this._parentGameWorldRotation);
				rot = Transforms.LocalRotationToGlobalRotation(LocalRotation, this._parentGameWorldRotation);
			}
			else
			{
				pos = _parentTransform.TransformPoint(LocalPosition);
				rot = Transforms.LocalRotationToGlobalRotation(LocalRotation, _parentTransform.rotation);
			}
		}

		/// <summary>
		/// Left null by the world-pose constructor, and that null is what selects the world branch
		/// in both methods above.
		/// </summary>
		private readonly Transform _parentTransform;

		/// <summary>
		/// Read only when no parent Transform was given.
		/// </summary>
		private readonly Vector3 _parentGameWorldPosition = Vector3.zero;

		private readonly Quaternion _parentGameWorldRotation = Quaternion.identity;

		public Vector3 LocalPosition { get; set; } = Vector3.zero;

		public Quaternion LocalRotation { get; set; } = Quaternion.identity;

	}
}

using SeltaVel.Effects.Creators.Lasers;
using UnityEngine;

namespace SeltaVel.Effects.Creators
{
	/// <summary>
	/// Instantiates the line renderer prefab, places it, adds the laser component T and pushes the
	/// maker's range, width and colour onto it.
	/// </summary>
	public class LaserBeamMaker : AbstractMaker
	{
		public LaserBeamMaker(Transform parentTransform) : base(parentTransform)
		{
		}

		public LaserBeamMaker(Vector3 parentGameWorldPosition, Quaternion parentGameWorldRotation) : base(parentGameWorldPosition, parentGameWorldRotation)
		{
		}

		public GameObject MakeBeam<T>() where T : Component, ILaserBeam
		{
			GameObject gb = R_Effects.LaserBeamJustLineRenderer.InstantiateACopy();
			base.PositionThis(gb.transform);
			// T's Awake runs inside AddComponent and applies the component's own defaults, which
			// the three calls below then replace.
			var lb = gb.AddComponent<T>();
			lb.SetRange(this.MaxLength);
			lb.SetWidth(this.Width);
			lb.ChangeColor(this.Color);
			return gb;
		}
		public Color Color = Color.red;
		public float MaxLength = 1000f;
		public float Width = 0.1f;
	}
}

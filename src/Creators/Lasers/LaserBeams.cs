using System;
using SeltaVel.Core.CSharp;
using UnityEngine;

namespace SeltaVel.Effects.Creators.Lasers
{
	/// <summary>
	/// Base for the laser components, holding the LineRenderer, the width, the range and a
	/// per-object material for the colour. Awake runs CommonStart and then the UncommonStart hook.
	/// CommonStart caches the transform, applies the width and colour, and sets up a two-point line
	/// from the origin. Subclasses draw by overriding RenderLaser, and OnDestroy destroys the
	/// material copy this component created.
	/// </summary>
	public class LaserBeams : MonoBehaviour, ILaserBeam
	{
		public LineRenderer LineRenderer
		{
			get
			{
				if (this._lineRenderer == null)
				{
					// The renderer is looked up or added on first access and cached afterwards.
					this._lineRenderer = base.gameObject.EnsureComponent<LineRenderer>();
				}

				return this._lineRenderer;
			}
		}

		public void ChangeColor(Color color)
		{
			this.Color = color;
			this.LineRenderer.startColor = color;
			this.LineRenderer.endColor = color;
			if (this._instancedMaterial == null)
			{
				// Renderer.material makes a copy of the material for this renderer only, so
				// changing its colour leaves other beams alone; the copy is cached here so it is
				// made just once.
				this._instancedMaterial = this.LineRenderer.GetComponent<Renderer>().material;
			}

			this._instancedMaterial.SetColor("_Color", color);
		}

		public Bounds Bounds()
		{
			// This reads the cached field directly, so it relies on LineRenderer having been
			// accessed first, which Awake does.
			return this._lineRenderer.bounds;
		}

		public void SetRange(float n)
		{
			// This only stores the value; a subclass applies it the next time it renders.
			this.maxLength = n;
		}

		public void SetWidth(float n)
		{
			this.laserWidth = n;
			this.LineRenderer.startWidth = this.laserWidth;
			this.LineRenderer.endWidth = this.laserWidth;
		}

		public void Awake()
		{
			this.CommonStart();
			this.UncommonStart();
		}

		public virtual void UncommonStart()
		{
		}

		public void CommonStart()
		{
			this.myTransform = base.transform;
			// Pushes the serialized width onto the renderer.
			this.SetWidth(this.laserWidth);
			if (this._instancedMaterial == null)
			{
				this._instancedMaterial = this.LineRenderer.GetComponent<Renderer>().material;
			}

			this._instancedMaterial.SetColor("_Color", this.Color);
			this.LineRenderer.positionCount = 2;
			this.LineRenderer.SetPosition(0, new Vector3(0f, 0f, 0f));
		}

		public virtual void RenderLaser()
		{
		}

		protected virtual void OnDestroy()
		{
			if (this._instancedMaterial != null)
			{
				UnityEngine.Object.Destroy(this._instancedMaterial);
			}
		}

		public Color Color = Color.red;

		private LineRenderer _lineRenderer;

		[SerializeField]
		private float laserWidth = 0.1f;

		[SerializeField]
		protected float maxLength = 50f;

		public Transform myTransform;

		private Material _instancedMaterial;
	}
}

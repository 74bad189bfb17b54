/*
 * Wraps a TrailRenderer and caches its time, widths, colour and enabled state in fields. Each
 * setter stores the value, then either applies it directly on the main thread or queues this
 * object for main-thread dispatch. In the dispatched Do, every cached value is written to the
 * renderer. Time is stored unscaled and applied multiplied by the profile's TrailLengthFactor.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.Threading;
using SeltaVel.Core.Threading.Callbacks;
using SeltaVel.Core.Timing;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Effects.Regulation.Trails
{
	public abstract class TrailWrapperAbstract : ITrailWrapper, ICallback
	{
		protected float _time;
		public abstract bool On { get; set; }

		protected readonly TrailRenderer _trail;
		protected bool _desired = true;
		private readonly Material _matCache;

		/// <summary>
		/// Allows only one pending dispatch at a time. Do clears it before applying, so a value set
		/// while Do runs dispatches again.
		/// </summary>
		private bool _changeLogged = false;
		private bool _enabled = true;
		private bool _materialSwapped = false;
		private float _startWidth = 0.1f;
		private float _endWidth = 0.1f;
		private bool _colorChanged = false;
		private Color _color = Color.white;
		private Material _instancedMaterial;
		protected MPerformance _options;

		/// <summary>
		/// Snapshots the renderer's current state. The shared material must have a _TintColor
		/// property for GetColor.
		/// </summary>
		protected TrailWrapperAbstract(TrailRenderer tr)
		{
			_trail = tr;
			_desired = _trail.enabled;
			_time = _trail.time;
			_color = _trail.sharedMaterial.GetColor("_TintColor");
			_startWidth = _trail.startWidth;
			_endWidth = _trail.endWidth;
			_enabled = _trail.enabled;
			_matCache = _trail.sharedMaterial;
			_options = ProfileManager.Instance.GetModule<MPerformance>();
		}

		public void SetMaterial(Material mat)
		{
			_materialSwapped = true;
			_trail.sharedMaterial = mat;
		}

		/// <summary>
		/// Restores the shared material captured at construction; it does nothing if SetMaterial
		/// was never called.
		/// </summary>
		public void WipeMaterial()
		{
			if (_materialSwapped)
				_trail.sharedMaterial = _matCache;
		}

		public float Time
		{
			get { return _time; }
			set
			{
				_time = value;
				if (Aux.IsMainThread)
				{
					// For example, a time of 2 with a TrailLengthFactor of 0.5 gives the renderer
					// a 1 s trail.
					_trail.time = _time*_options.TrailLengthFactor;
				}
				else if (!_changeLogged)
				{
					_changeLogged = true;
					GameEvents.Callbacks.DispatchToMainThread(this);
				}
			}
		}

		[MainThread("Called only on main thread via dispatch")]
		public void Do()
		{
			_changeLogged = false;
			_trail.time = _time*_options.TrailLengthFactor;
			_trail.startWidth = _startWidth;
			_trail.endWidth = _endWidth;
			// Colour is applied only after it has been set once, because reading .material makes a
			// per-renderer material instance.
			if (_colorChanged)
			{
				_instancedMaterial = _trail.material;
				_instancedMaterial.SetColor("_TintColor", _color);
			}
			_trail.enabled = _enabled;
		}

		public void ClearLine()
		{
			if (_trail != null)
				_trail.Clear();
		}

		public float StartWidth
		{
			get { return _startWidth; }
			set
			{
				_startWidth = value;
				if (Aux.IsMainThread)
				{
					_trail.startWidth = value;
				}
				else if (!_changeLogged)
				{
					_changeLogged = true;
					GameEvents.Callbacks.DispatchToMainThread(this);
				}
			}
		}


		public float EndWidth
		{
			get { return _endWidth; }
			set
			{
				_endWidth = value;
				if (Aux.IsMainThread)
				{
					_trail.endWidth = value;
				}
				else if (!_changeLogged)
				{
					_changeLogged = true;
					GameEvents.Callbacks.DispatchToMainThread(this);
				}
			}
		}

		public Color Color
		{
			get { return _color; }
			set
			{
				_color = value;
				_colorChanged = true;
				if (Aux.IsMainThread)
				{
					_instancedMaterial = _trail.material;
					_instancedMaterial.SetColor("_TintColor", value);
				}
				else if (!_changeLogged)
				{
					_changeLogged = true;
					GameEvents.Callbacks.DispatchToMainThread(this);
				}
			}
		}

		protected bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (Aux.IsMainThread)
				{
					_trail.enabled = _enabled;
				}
				else if (!_changeLogged)
				{
					_changeLogged = true;
					GameEvents.Callbacks.DispatchToMainThread(this);
				}
			}
		}

		/// <summary>
		/// Destroys the per-renderer material instance made by colour changes; the shared material
		/// is left alone.
		/// </summary>
		public void OnDestroy()
		{
			if (_instancedMaterial != null)
				Object.Destroy(_instancedMaterial);
		}
	}
}

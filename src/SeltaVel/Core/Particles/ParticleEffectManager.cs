namespace SeltaVel.Core.Particles
{
	using System.Threading;
	using SeltaVel.Core.Timing;
	using SeltaVel.Effects.Regulation.Particles;
	using SeltaVel.PlayerProfiles;
	using UnityEngine;
	/// <summary>
	/// Effect Manager handler
	/// </summary>
	public class ParticleEffectManager
	{
		#region Constants
		/// <summary>
		/// Minimal emission rate.
		/// </summary>
		private const int MIN_PARTICLES = 200;
		/// <summary>
		/// Maximal emission rate.
		/// </summary>
		private const int MAX_PARTICLES = 5000;
		#endregion
		#region Variables
		/// <summary>
		/// Performance options related to the particle system
		/// </summary>
		private static MPerformance _options = null;
		/// <summary>
		/// Current throttling ratio that is automatically adjusted by the particles
		/// system, where automatic throttling might be enabled
		/// </summary>
		protected static float _throttlingRatio = 1.0f;
		/// <summary>
		/// Number of registered particle emitters in total in the current frame.
		/// </summary>
		protected static int _nbParticlesManagerThisFrame = 0;
		/// <summary>
		/// True if the throttling mechanism is enabled/active.
		/// </summary>
		protected static bool _isThrottlingEnabled = false;
		/// <summary>
		/// Fixed alpha used for the initial particle colour.
		/// </summary>
		public static float ParticleAlphaConstant = 0.075f;
		/// <summary>
		/// Transform (if any) linked to this particle manager.
		/// </summary>
		protected Transform _transform = null;
		/// <summary>
		/// True if particle effects shall always be turned on.
		/// </summary>
		protected bool _alwaysOn = false;
		/// <summary>
		/// Current particle system wrapper.
		/// </summary>
		public ParticleSystemWrapper PSW = null;
		/// <summary>
		/// Initial emission rate (per second) of the particles in the particle
		/// effect at creation time.
		/// </summary>
		protected float _initialEmissionRate = 0.0f;
		/// <summary>
		/// Initial color of the particles in the particle effects.
		/// </summary>
		protected Color _initialColor = Color.clear;
		/// <summary>
		/// Initial life time of the particles.
		/// </summary>
		protected float _initialLifeTime = 0.0f;
		/// <summary>
		/// Initial maximal number of particles
		/// </summary>
		protected int _initialMaxParticles = 0;
		/// <summary>
		/// Last previous color used for particles (if any)
		/// </summary>
		protected Color _previousColor = Color.clear;
		/// <summary>
		/// True if previous color had all its fields set equal to zero, meaning
		/// that the particle effect shall be forced to disable its emission.
		/// </summary>
		protected bool _isColordisablingEmission = false;
		#endregion
		#region Properties
		/// <summary>
		/// True if there is an active particle effect.
		/// </summary>
		public bool IsActive
		{
			// Only a successful Init creates the wrapper, so false means Init was never called,
			// found no ParticleSystem, or Destroy has run.
			get { return (PSW != null); }
		}

		/// <summary>
		/// True if is emitting particles.
		/// </summary>
		public bool IsEmitting
		{
			get { return (IsActive && PSW.EnableEmission); }
		}
		/// <summary>
		/// Throttling ratio to use
		/// </summary>
		public static float ThrottlingRatio
		{
			get { return _throttlingRatio; }
		}

		/// <summary>
		/// Determines if we shall we just use a fixed alpha instead of the one
		/// in the palette supplied for the colour.
		/// </summary>
		protected virtual bool SwapInFixedAlpha
		{
			get { return true; }
		}
		#endregion
		#region Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="transform">Transform to use for this particle effect manager.</param>
		/// <param name="alwaysOn">if set to <c>true</c> [always on].</param>
		public ParticleEffectManager(Transform transform, bool alwaysOn = false)
		{
			// 1) Enable throttling if not already done
			if (!_isThrottlingEnabled)
			{
				_isThrottlingEnabled = true;
				// Static and guarded by the flag, so the per-frame throttle handler is registered
				// once for all managers, not once per instance.
				InitParticlesThrottling();
			}

			// 2) Transform
			_transform = transform;

			// 3) Option is always on
			_alwaysOn = alwaysOn;
		}
		#endregion

		/// <summary>
		/// Init the stuff required for regulating the particles based on a throttling mechanism.
		/// </summary>
		public static void InitParticlesThrottling()
		{
			GameEvents.AfterLateUpdate.RegWithEvent(ThrottleParticles, true);
		}

		/// <summary> 
		/// Throttle the internal particle stuff. 
		/// </summary>
		public static void ThrottleParticles()
		{
			if (_options == null)
			{
				// Fetched lazily on the first throttle pass rather than in a static initializer,
				// so the profile module is read only once the game is running.
				_options = ProfileManager.Instance.GetModule<MPerformance>();
			}

			_throttlingRatio = _options.ParticleFactor;
			// Emitters are only counted in EmissionUpdate, so this is last frame's total. A limit
			// of 100 or more turns the count-based reduction off.
			if ((_nbParticlesManagerThisFrame > _options.ParticleEmittersNumber) &&
				(_options.ParticleEmittersNumber < 100))
			{
				// Example: ParticleFactor 1, limit 20, 50 emitters counted gives a ratio of 1 * 20
				// / 50 = 0.4. The division cannot be by zero because the count must exceed the
				// limit first.
				_throttlingRatio *= ((float)_options.ParticleEmittersNumber / _nbParticlesManagerThisFrame);
			}
			// Published before the reset so the performance module sees the finished frame's
			// count, not zero.
			MPerformance.NbParticlesManagerThisFrame = _nbParticlesManagerThisFrame;

			// Restart for another round
			_nbParticlesManagerThisFrame = 0;
		}

		/// <summary>
		/// Initials function for particle related stuffs.
		/// </summary>
		/// <param name="effectSize">Effect size to use.</param>
		/// <param name="sizeFactor">Size factor.</param>
		/// <param name="densityFactor">Density factor.</param>
		/// <param name="duration">Duration of the particle.</param>
		public virtual void Init(float effectSize, float sizeFactor, float densityFactor, float duration)
		{
			// A manager built without a transform stays inactive; every later call checks IsActive
			// or the transform and does nothing.
			if (null == _transform)
			{
				return;
			}

			// A zero or negative size or density hides the object and leaves PSW null, so the
			// effect counts as inactive.
			if (effectSize > 0.0f && densityFactor > 0.0f)
			{
				ParticleSystem PS = _transform.GetComponent<ParticleSystem>();
				if (null != PS)
				{
					_transform.gameObject.SetActive(true);
					PSW = new ParticleSystemWrapper(PS, _alwaysOn);
					_initialEmissionRate = PSW.EmissionRate;
					_initialColor = PSW.Color;
					if (SwapInFixedAlpha)
					{
						// The colour is stored with the fixed alpha, so every later fall back to
						// the default colour uses it, not the asset's alpha.
						_initialColor.a = ParticleAlphaConstant;
					}
					if (sizeFactor > 0.0f)
					{
						PSW.StartSizeMultiplier = effectSize * sizeFactor;
					}

					// Density scales the stored base rate, so every later fraction in
					// EmissionUpdate and every Restart is relative to the scaled rate.
					_initialEmissionRate *= densityFactor;
					if (duration > 0.0f)
					{
						// Sized to hold one lifetime of emission. Example: 100 per second over 3
						// seconds gives 300, and anything outside 200 to 5000 is clamped.
						PSW.MaxParticles = Mathf.Clamp((int)(_initialEmissionRate * duration), MIN_PARTICLES, MAX_PARTICLES);
						PSW.Lifetime = duration;
					}

					_initialLifeTime = PSW.Lifetime;
					_initialMaxParticles = PSW.MaxParticles;

					// Do this last, since we use it to effect the apparent particle count when throttling
					PSW.EmissionRate = _initialEmissionRate;
				}
				else
				{
					_transform.gameObject.SetActive(false);
				}
			}
			else
			{
				_transform.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Function to call at each frame to update the emission rate of the particle effect.
		/// </summary>
		/// <param name="fraction">Current fraction of full emission to use.</param>
		/// <param name="useSpecificColor">True if use a specific colour rather than default colour</param>
		/// <param name="color">Specific colour str to use instead of the default one</param>
		/// <param name="forceNoUpdate">If true, don't update the colour of the particle system.</param>
		public virtual void EmissionUpdate(float fraction, bool useSpecificColor, Color color, bool forceNoUpdate = false)
		{
			if (IsActive)
			{
				if (!forceNoUpdate)
				{
					// The fraction is always applied to the initial rate, never to the current
					// rate, so repeated calls don't compound.
					PSW.EmissionRate = _initialEmissionRate * fraction;
					// The colour is only reassigned when the passed colour changes. Switching
					// useSpecificColor while keeping the same colour has no effect until the
					// colour changes.
					if (_previousColor != color)
					{
						_previousColor = color;
						PSW.Color = useSpecificColor ? color : _initialColor;
						// Pure black, when a specific colour is used, stops emission whatever the
						// rate. Alpha is ignored.
						_isColordisablingEmission = useSpecificColor && color.r == 0.0f && color.g == 0.0f && color.b == 0.0f;
					}

					bool isEmiting = (PSW.EmissionRate > 0.0f && !_isColordisablingEmission);
					if (isEmiting != PSW.EnableEmission)
					{
						// Only written on change, to avoid touching the particle system every
						// frame.
						PSW.EnableEmission = isEmiting;
					}
				}

				// This runs even when forceNoUpdate is set, so emitters left emitting still count
				// toward next frame's throttling.
				if (PSW.EnableEmission)
				{
					// Count the number of particles for the entire instance
					Interlocked.Increment(ref _nbParticlesManagerThisFrame);
				}
			}
		}
		/// <summary>
		/// Restarts the particle effect system from the start.
		/// </summary>
		/// <param name="forceEmissionRateReset">
		/// True if we shall reset the emission rate to its default value
		/// </param>
		public void FullRestart(bool forceEmissionRateReset = true)
		{
			if (IsActive)
			{
				PSW.ForceStart();
			}

			Restart(forceEmissionRateReset);
		}
		/// <summary>
		/// Restart the emission of particles.
		/// </summary>
		/// <param name="forceEmissionRateReset">
		/// True if we shall reset the emission rate to its default value
		/// </param>
		public void Restart(bool forceEmissionRateReset = true)
		{
			if (IsActive)
			{
				if (forceEmissionRateReset)
				{
					// Make sure the emission rate is it's initial value
					PSW.EmissionRate = _initialEmissionRate;
				}

				// Don't allow us to stop the emission by coinsidence
				PSW.ForceEnableEmission = true;
			}
		}
		/// <summary>
		/// Stop emitting particles.
		/// </summary>
		/// <param name="forceEmissionRateReset">
		/// True if we shall reset the emission rate to zero.
		/// </param>
		public void Stop(bool forceEmissionRateReset = true)
		{
			if (IsActive)
			{
				if (forceEmissionRateReset)
				{
					// Make sure the emission rate is zero
					PSW.EmissionRate = 0.0f;
				}

				// Don't allow us to start the emission by coinsidence
				PSW.EnableEmission = false;
			} 
		}
		/// <summary>
		/// Enables the particle system emission, if active.
		/// </summary>
		/// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
		public void Enable(bool isEnabled)
		{
			if (null != _transform)
			{
				if (isEnabled)
				{
					Restart(true);
				}
				else
				{
					Stop(true);
				}
				// Emission state is set before the object is shown or hidden, so a re-enabled
				// object starts at the initial rate.
				_transform.gameObject.SetActive(isEnabled);
			}	
		}
		/// <summary>
		/// Destroy the effect system, make sure everything stops.
		/// </summary>
		public virtual void Destroy()
		{
			Stop(true);
			// Dropping the wrapper makes IsActive false, so later Stop, Restart and EmissionUpdate
			// calls do nothing.
			PSW = null;
		}
	}
}

/*
 * Switches every registered particle wrapper on or off to match the processor-loading mode. Once a
 * second, MakeDecision compares FullMode with the manager's own flag and acts only when they
 * differ. Before toggling, it drops wrappers whose systems no longer exist. Wrappers added while
 * particles are disallowed are switched off at once, so they match the rest.
 */
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core.Timing;
using SeltaVel.Effects.Regulation.Particles;

namespace SeltaVel.Effects.Regulation
{
	public class ProcessorLoadingParticleSystemManager
	{
		private static ProcessorLoadingParticleSystemManager _instance;

		private bool _allowingParticles = true;

		private List<ParticleSystemWrapper> _particles = new List<ParticleSystemWrapper>();

		/// <summary>
		/// Doing nothing when the mode is unchanged avoids calling Loading_On or Loading_Off again
		/// every second.
		/// </summary>
		private void MakeDecision(ITimeStep dt)
		{
			if (ProcessorLoading.Instance.FullMode && !_allowingParticles)
			{
				_particles.RemoveAll(t => !t.Exists);

				_allowingParticles = true;
				foreach (ParticleSystemWrapper t in _particles)
					t.Loading_On();
			}
			else if (!ProcessorLoading.Instance.FullMode && _allowingParticles)
			{
				_particles.RemoveAll(t => !t.Exists);

				_allowingParticles = false;
				foreach (ParticleSystemWrapper t in _particles)
					t.Loading_Off();
			}
		}

		private void ResetOnStart()
		{
			_particles.RemoveAll(t => !t.Exists);
		}

		/// <summary>
		/// A duplicate add is ignored, so one wrapper is never toggled twice.
		/// </summary>
		public void Add(ParticleSystemWrapper wrapper)
		{
			if (!_particles.Contains(wrapper))
			{
				_particles.Add(wrapper);
				if (!_allowingParticles)
					wrapper.Loading_Off();
			}
		}

		public void Remove(ParticleSystemWrapper wrapper)
		{
			if (_particles.Contains(wrapper))
				_particles.Remove(wrapper);
		}

		public static ProcessorLoadingParticleSystemManager Instance
		{
			get { return _instance ?? (_instance = new ProcessorLoadingParticleSystemManager()); }
		}

		private ProcessorLoadingParticleSystemManager()
		{
			GameEvents.StartEvent.RegWithEvent(ResetOnStart, false);
			GameEvents.Once_Second.RegWithEvent(MakeDecision);
		}
	}
}

/*
 * Manages trail renderers under processor loading in the same way as the particle manager. Once a
 * second, MakeDecision compares FullMode with its own flag, rebuilds the list without destroyed
 * trails, and then tells each trail to fade in or out. TrailWrapper instances register themselves
 * through AddTrail when they are constructed.
 */
using System.Collections.Generic;
using System.Linq;
using SeltaVel.Core.Timing;
using SeltaVel.Effects.Regulation.Trails;

namespace SeltaVel.Effects.Regulation
{
	public class ProcessorLoadingTrailManager
	{
		private ProcessorLoadingTrailManager()
		{
			GameEvents.StartEvent.RegWithEvent(ResetOnStart, false);
			GameEvents.Once_Second.RegWithEvent(MakeDecision);
		}

		private static ProcessorLoadingTrailManager _instance;

		public static ProcessorLoadingTrailManager  Instance
		{
			get { return _instance ?? (_instance = new ProcessorLoadingTrailManager()); }
		}

		private bool _allowingTrails = true;

		private List<TrailWrapper> _trails = new List<TrailWrapper>();

		private void MakeDecision(ITimeStep dt)
		{
			if (ProcessorLoading.Instance.FullMode && !_allowingTrails)
			{
				// Builds a new list instead of removing in place; the result is the same, with
				// only trails whose renderer still exists.
				_trails = _trails.Where(t => t.Exists).ToList();

				_allowingTrails = true;
				foreach (TrailWrapper t in _trails)
					t.Loading_On();
			}
			else if (!ProcessorLoading.Instance.FullMode && _allowingTrails)
			{
				_trails = _trails.Where(t => t.Exists).ToList();

				_allowingTrails = false;
				foreach (TrailWrapper t in _trails)
					t.Loading_Off();
			}
		}

		private void ResetOnStart()
		{
			_trails = _trails.Where(t => t.Exists).ToList();
		}

		/// <summary>
		/// A trail added while trails are disallowed uses the immediate switch-off, so it
		/// disappears at once instead of shrinking.
		/// </summary>
		public void AddTrail(TrailWrapper newTrail)
		{
			if (!_trails.Contains(newTrail))
			{
				_trails.Add(newTrail);
				if (!_allowingTrails)
					newTrail.Loading_OffImmediate();
			}
		}

		public void RemoveTrail(TrailWrapper oldTrail)
		{
			if (_trails.Contains(oldTrail))
				_trails.Remove(oldTrail);
		}
	}
}

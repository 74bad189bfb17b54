/*
 * Tracks the frame rate and switches between full and degraded mode with a gap between the two
 * thresholds, so the mode does not flip back and forth. The singleton runs Update every frame and
 * Starting on the start event. Every 20 updates, Update measures the real elapsed time and folds
 * that sample into a moving average. It raises the enter or leave degraded-mode event when the
 * average crosses the thresholds, which are read from the performance profile on each update.
 * Under unit testing, Instance returns a fixed-value implementation that always reports full mode
 * at 40 fps.
 */
using SeltaVel.Core.Constants;
using SeltaVel.Core.Timing;
using SeltaVel.Modding;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Effects.Regulation
{
	public class FakeProcessorLoading : IProcessorLoading
	{
		public bool FullMode { get { return true; } }
		public float AverageFrameRate { get { return 40f; } }
		public float FrameRateNotPaused { get { return 40f; } }
	}
	public class ProcessorLoading : IProcessorLoading
	{
		public bool FullMode { get; set; } = true;
		public float AverageFrameRate { get; private set; } = 40f;
		public float FrameRateNotPaused { get; private set; }

		private int _count;
		private float _lastTime;

		private float _frameRate = 40f;
		private float _enterBelow = 20f;
		private float _leaveAbove = 40f;

		private static IProcessorLoading _instance;

		private MPerformance _profile;

		/// <summary>
		/// Created on first access, so the event registrations in the private constructor happen
		/// only once.
		/// </summary>
		public static IProcessorLoading  Instance
		{
			get
			{
				return _instance ?? (_instance = Get.IsUnitTesting
					? new FakeProcessorLoading()
					: new ProcessorLoading());
			}
		}

		private ProcessorLoading()
		{
			_profile = ProfileManager.Instance.GetModule<MPerformance>();
		
			GameEvents.UpdateEvent.RegWithEvent(Update);
			GameEvents.StartEvent.RegWithEvent(Starting, false);
		}

		private void SetDegradedModeEnterAndExit(float enterFps, float leaveFps)
		{
			_enterBelow = enterFps;
			_leaveAbove = leaveFps;
		}

		public void Starting()
		{
			// Resetting the timer and the count here keeps time spent before start out of the first
			// sample.
			_lastTime = Time.realtimeSinceStartup;
			_count = 0;

			_frameRate = 40f;
			AverageFrameRate = 40f;
			FullMode = true;
		}

		/// <summary>
		/// Re-reads the thresholds every frame, so profile edits take effect without a restart.
		/// </summary>
		public void Update(ITimeStep t)
		{
			SetDegradedModeEnterAndExit(_profile.DegradedEnterFPS, _profile.DegradedExitFPS);

			_count++;
			if (_count == 20)
			{
				_count = 0;
				// One sample covers 20 frames; if they took 0.5 s of real time, the sample is 20 /
				// 0.5 = 40 fps.
				_frameRate = 20f / (Time.realtimeSinceStartup - _lastTime);
				_lastTime = Time.realtimeSinceStartup;

				// Each sample moves the average a tenth of the way toward it: from 40 with a 10
				// fps sample, the average becomes 0.9·40 + 0.1·10 = 37.
				AverageFrameRate = 0.9f * AverageFrameRate + 0.1f * _frameRate;

				// Only the threshold for the current mode is checked: with the defaults, mode
				// enters degraded below 20 and returns to full only above 40.
				if (FullMode)
				{
					if (AverageFrameRate < _enterBelow)
					{
						FullMode = false;
						new GameEvents().__EnterDegradedMode();
					}
				}
				else
				{
					if (AverageFrameRate > _leaveAbove)
					{
						FullMode = true;
						new GameEvents().__LeaveDegradedMode();
					}
				}
			}


			// While the game is paused, FrameRateNotPaused keeps the last sample taken before the
			// pause.
			if (Time.timeScale > 0f)
				FrameRateNotPaused = _frameRate;
		}
	}
}

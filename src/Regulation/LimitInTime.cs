using SeltaVel.Core.Logger;
using SeltaVel.Core.Timing;
using UnityEngine;

namespace SeltaVel.Effects.Regulation
{
	/// <summary>
	/// Fixed-window limiter. It allows up to maximumNumber calls per window of at least 0.1 s, and a
	/// window opens on the first call after the previous one expired. For example, (5, 0.5f) grants
	/// five calls and then refuses until the window lapses.
	/// </summary>
	public class LimitInTime : ILimiter
	{
		private float TimeNow
		{
			get { return GameTimer.Instance.RealTimeSinceStartUpCache; }
		}

		private readonly float _timeSpan;
		private readonly int _allowable;
		private float _spanStartTime;
		private int _counter;

		public LimitInTime(int maximumNumber, float seconds)
		{
			_timeSpan = Mathf.Max(seconds, 0.1f);
			_allowable = maximumNumber;
			// Starting far in the past makes the first call open a window. With 3 calls per 1 s:
			// calls at 0, 0.2 and 0.4 pass, 0.6 fails, 1.1 passes.
			_spanStartTime = -100000f;
		}

		public bool CanI()
		{
			float t = TimeNow;
			if (t - _spanStartTime > _timeSpan)
			{
				_spanStartTime = t;
				_counter = 0;
			}

			if (_counter < _allowable)
			{
				_counter++;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Counts the current window as holding one call.
		/// </summary>
		public void Reset()
		{
			_counter = 1;
		}
	}
}

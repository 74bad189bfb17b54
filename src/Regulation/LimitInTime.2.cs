using SeltaVel.Core.Help;
using UnityEngine;

namespace SeltaVel.Effects.Regulation
{
	/// <summary>
	/// Allows at most iterations calls in each window of time seconds. For example, (5, 0.5f)
	/// grants five calls and then refuses until the window lapses.
	/// </summary>
	public class LimitInTime : ILimiter
	{
		public LimitInTime(int iterations, float time)
		{
			this.iterations = iterations;
			this.time = Mathf.Max(time, 0.1f);
		}

		public bool CanI()
		{
			// Windows run on Time.time, so they do not advance while the game's time scale is
			// zero.
			if (Time.time - this.lastTime > this.time)
			{
				this.completedThisTime = 0;
				this.lastTime = Time.time;
			}

			bool result;
			if (this.completedThisTime >= this.iterations)
			{
				result = false;
			}
			else
			{
				this.completedThisTime++;
				result = true;
			}

			return result;
		}

		public void Reset()
		{
			this.completedThisTime = 1;
		}

		public float lastTime;
		public int completedThisTime;
		public int iterations;
		public float time;
	}
}

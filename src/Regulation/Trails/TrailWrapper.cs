/*
 * Controls a trail renderer through two flags: _desired, which is what the owner sets through On,
 * and _loadingDesired, which is what the processor-loading manager allows. The renderer is on only
 * when both are true. When loading changes while the trail is visible, the length fades instead of
 * snapping: a coroutine shrinks the trail to zero, or grows it back to full length. _growing and
 * _shrinking keep only one of the two coroutines in effect, since each exits once the other
 * starts.
 */
using System.Collections;
using SeltaVel.Core.Timing;
using UnityEngine;

namespace SeltaVel.Effects.Regulation.Trails
{
	public class TrailWrapper : TrailWrapperAbstract
	{
		private bool _growing;
		private bool _shrinking;
		private bool _loadingDesired = true;

		public TrailWrapper(TrailRenderer tr)
			: base(tr)
		{
			ProcessorLoadingTrailManager.Instance.AddTrail(this);
		}

		public bool Exists { get { return _trail != null; } }

		public bool ExistsAndActive
		{
			get { return Exists && _trail.gameObject.activeSelf; }
		}

		public bool Active
		{
			get { return _trail.gameObject.activeSelf; }
		}

		/// <summary>
		/// Turning on while loading is disallowed only records the wish; Loading_On enables the
		/// trail later.
		/// </summary>
		public override bool On
		{
			get { return _desired; }
			set
			{
				if (value)
				{
					if (!_desired)
					{
						_desired = true;
						if(_loadingDesired)
							Enabled = true;
					}
				}
				else
				{
					if (_desired)
					{
						_desired = false;
						Enabled = false;
					}
				}
			}
		}

		public void Loading_Off()
		{
			if (!Exists)
				return;

			if (_loadingDesired)
			{
				_loadingDesired = false;
				// On an inactive object the shrink coroutine would stop at once, so the trail is
				// disabled directly.
				if (!Active)
					Enabled = false;
				else if (_trail.enabled)
				{
					if (!_shrinking)
						CoroutineLaunch.StartThisCoroutine(ShrinkAndDisable());
				}
			}

		}

		public void Loading_OffImmediate()
		{
			if (!Exists)
				return;

			_loadingDesired = false;
			Enabled = false;
		}

		public void Loading_On()
		{
			if (!Exists)
				return;

			if (!_loadingDesired)
			{
				_loadingDesired = true;
				if (_desired)
					if (!Active)
					{
						Enabled = true;
						// Restores the full scaled length at once, since there is nothing visible
						// to grow.
						_trail.time = Time * _options.TrailLengthFactor;
					}
					else
					{
						if (!_growing)
							CoroutineLaunch.StartThisCoroutine(EnableAndGrow());
					}
			}
		}

		/// <summary>
		/// Each frame the length becomes max(0, time·0.9 − 0.01); from 1.0 it goes 0.89, 0.791,
		/// 0.702 and so on until it reaches 0. It stops early if growth started, the object went
		/// away, or loading was allowed again.
		/// </summary>
		IEnumerator ShrinkAndDisable()
		{
			_shrinking = true;
			_growing = false;
			while (true)
			{
				if (_growing)
				{
					_shrinking = false;
					yield break;
				}
				if (!ExistsAndActive)
				{
					_shrinking = false;
					yield break;
				}
				if (_loadingDesired)
				{
					_shrinking = false;
					yield break;
				}
				if (_trail.time == 0f || !_desired)
				{
					Enabled = false;
					_shrinking = false;
					yield break;
				}

				_trail.time = Mathf.Max(0f, (_trail.time*0.9f) - 0.01f);

				yield return null;
			}
		}

		IEnumerator EnableAndGrow()
		{
			_growing = true;
			_shrinking = false;

			// Clearing first stops the old points from reappearing at once when the renderer is
			// re-enabled.
			_trail.Clear();
			Enabled = true;
			_trail.time = 0f;
			while (true)
			{
				if (_shrinking)
				{
					_growing = false;
					yield break;
				}
				if (!ExistsAndActive)
				{
					_growing = false;
					yield break;
				}
				if (!_loadingDesired || !_desired)
				{
					Enabled = false;
					_growing = false;
					yield break;
				}
				// Exact equality holds because the step below clamps with Min to exactly this
				// length.
				float length = _time * _options.TrailLengthFactor;
				if (_trail.time == length)
				{
					_growing = false;
					yield break;
				}

				// Grows 0.01 s per frame, so reaching a length of 1.0 takes 100 frames.
				_trail.time = Mathf.Min(length, _trail.time + 0.01f);

				yield return null;
			}
		}
	}
}

/*
 * Pooled audio player that plays one sound request at a time. AnyThreadStart latches the request,
 * marks it Playing and ends any request it replaces. Do, run as a main-thread callback, starts a
 * coroutine that sets up the source and its filters from the request, plays the clip, and marks
 * the request Done once the clip length has passed. AnyThreadStart must therefore be called before
 * Do, so RequestLatch.Them is set.
 */
using System.Collections;
using SeltaVel.Core;
using SeltaVel.Core.Constants;
using SeltaVel.Core.Help;
using SeltaVel.Core.Pooling;
using SeltaVel.Core.Threading.Callbacks;
using SeltaVel.Core.Timing;
using SeltaVel.Core.Widgets;
using SeltaVel.PlayerProfiles;
using SeltaVel.Profiling;
using UnityEngine;

namespace SeltaVel.Effects.SoundSystem.Internal
{
	public class AdvSoundPlayer : MonoBehaviour, IPooled, ICallback
	{
		public bool IsActive { get; private set; }
		public GenericLatch<SoundRequestWrapper> RequestLatch { get; private set; }
		
		private AudioSource _audioSource;
		private AudioReverbFilter _reverb;
		private AudioLowPassFilter _lowPass;
		private AudioEchoFilter _echo;
		private Transform _myTransform;
		
		public IPool Pool { get; set; }
		public int IndexInPool { get; set; }

		public void Awake()
		{
			// The latch's callbacks link the request's own PlayerLatch back to this player when
			// latching, and unlink it when unlatching.
			RequestLatch = new GenericLatch<SoundRequestWrapper>(t => t.PlayerLatch.LatchToThis(this), t => t.PlayerLatch.Unlatch(this));
			_audioSource = GetComponent<AudioSource>();
			_myTransform = transform;
			_reverb = GetComponent<AudioReverbFilter>();
			_lowPass = GetComponent<AudioLowPassFilter>();
			_echo = GetComponent<AudioEchoFilter>();
			_audioSource.maxDistance = 1000f;
		}

		public void AnyThreadStart(SoundRequestWrapper newRequest)
		{
			// A still-running earlier request is marked Done before the new one replaces it.
			if (RequestLatch.IsLatched)
			{
				RequestLatch.Them.State = SoundRequestState.Done;
			}

			RequestLatch.LatchToThis(newRequest);
			newRequest.PlayingBegan = GameTimer.Instance.TimeCache;
			newRequest.State = SoundRequestState.Playing;
			IsActive = true;
		}

		public void Do()
		{
			StartCoroutine(PlayOnceHere(RequestLatch.Them));
		}

		public IEnumerator PlayOnceHere(SoundRequestWrapper request)
		{
			if (P.Active)
				EffectsProfile.Instance.AudioSourcePlay.Start();
			_audioSource.volume = request.Request.Volume;
			// Pitch follows time scale, so slowed time lowers the pitch, and a time scale of 0
			// gives a pitch of 0.
			_audioSource.pitch = request.Request.Pitch * Time.timeScale;
			_audioSource.minDistance = request.Request.MinDistance;

			// Reverb grows with DelayDueToRange: a value of 2 gives a decay time of 6.32, a level
			// of −89 and a delay of 0.05.
			_reverb.decayTime = 4.32f + request.DelayDueToRange;
			_reverb.reverbLevel = -289 + 100 * request.DelayDueToRange;
			_reverb.reverbDelay = 0.03f + 0.01f * request.DelayDueToRange;

			_echo.decayRatio = Interp.TwoPointsClamped(1, 3, 0f, 0.25f, request.DelayDueToRange);
			_echo.delay = Interp.TwoPointsClamped(1, 3, 0.1f, 0.25f, request.DelayDueToRange);

			_myTransform.position = request.Request.GameWorldPositionOfSound;

			_audioSource.clip = request.Request.ClipDefinition.AudioClip;
			_audioSource.Play();
			if (P.Active)
				EffectsProfile.Instance.AudioSourcePlay.Finish(-1);

			// Waits 0.05 s longer than the clip itself before the request is marked finished.
			yield return new WaitForSeconds(request.Request.ClipDefinition.AudioClip.length + 0.05f);

			// A newer request may have taken this player during the wait; only the request still
			// latched is marked Done, and only then is the player marked inactive.
			if (request == RequestLatch.Them)
			{
				IsActive = false;
				RequestLatch.Them.State = SoundRequestState.Done;
			}
		}
	}
}

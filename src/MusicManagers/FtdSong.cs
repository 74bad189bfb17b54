/*
 * Wraps one sound as a song that fades in on one AudioSource and can move to another source to
 * fade out. InterpData holds a volume ramp keyed by the playback time within the clip, and Update
 * scales that ramp by the master music volume. FadeIn has to run before FadeOut for a real
 * cross-fade. FadeOut copies the clip, its position and its volume onto the fading source, then
 * stops the first source.
 */
using SeltaVel.Core.Help;
using SeltaVel.Core.ImageFinder;
using SeltaVel.Effects.SoundSystem;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Effects.MusicManagers
{
	public class FtdSong
	{
		public class InterpData
		{
			/// <summary>
			/// The fade-in covers the first 2 seconds of the clip. A fade-out lasts 3.5 seconds
			/// from wherever it begins.
			/// </summary>
			private float _fadeInTime = 2f;

			private float _fadeOutTime = 3.5f;

			private float _fadeTimeFinish = 0f;

			private float _fadeTimeStart = 0f;

			private float _desiredVolumeFinish = 0f;

			private float _desiredVolumeStart = 0f;

			public void FadeIn()
			{
				this._desiredVolumeStart = 0f;
				this._desiredVolumeFinish = 1f;
				this._fadeTimeStart = 0f;
				this._fadeTimeFinish = this._fadeInTime;
			}

			/// <summary>
			/// Outside the ramp, the end values are held. After FadeIn, time 0 gives 0 and time 3
			/// gives 1. Between the ends, the value comes from Interp.TwoPoints.
			/// </summary>
			public float GetVolume(float timeThroughSong)
			{
				if (timeThroughSong >= this._fadeTimeFinish)
				{
					return this._desiredVolumeFinish;
				}
				else if (timeThroughSong <= this._fadeTimeStart)
				{
					return this._desiredVolumeStart;
				}
				else
				{
					return Interp.TwoPoints(this._fadeTimeStart, this._fadeTimeFinish, this._desiredVolumeStart, this._desiredVolumeFinish, timeThroughSong);
				}
			}

			/// <summary>
			/// Starting at 60 s with volume 1, the ramp runs from 1 at 60 s down to 0 at 63.5 s.
			/// </summary>
			public void FadeOut(float currentVolume, float timeThroughSong)
			{
				this._fadeTimeStart = timeThroughSong;
				this._fadeTimeFinish = timeThroughSong + this._fadeOutTime;
				this._desiredVolumeStart = currentVolume;
				this._desiredVolumeFinish = 0f;
			}
		}

		private AudioSource _ourAudioSource;

		public ISound Sound
		{
			get;
		}

		public FtdSong.InterpData VolumeInterp = new FtdSong.InterpData();

		public string Author
		{
			get;
			set;
		} = "";

		public string Title
		{
			get
			{
				return this.Sound.Name;
			}
		}

		public FtdSong(ISound sound)
		{
			this.Sound = sound;
			// Loading starts as soon as the song is built. AdvMusicPlayer polls StartASyncLoad
			// again before playing.
			sound.StartASyncLoad();
		}

		public void FadeIn(AudioSource primarySource)
		{
			this._ourAudioSource = primarySource;
			this.VolumeInterp.FadeIn();
			this._ourAudioSource.clip = this.GetClip();
			this._ourAudioSource.Play();
			// With looping off, the source stops at the end of the clip. IsPlaying then turns
			// false, and AdvMusicPlayer picks the next song.
			this._ourAudioSource.loop = false;
			this._ourAudioSource.volume = 0f;
		}

		public AudioClip GetClip()
		{
			return this.Sound.AudioClip;
		}

		public void FadeOut(AudioSource fadingSource)
		{
			if (this._ourAudioSource != null && this._ourAudioSource.isPlaying)
			{
				// The start volume is the ramp value, not scaled by the master volume, so the
				// fade-out picks up where the ramp stood.
				this.VolumeInterp.FadeOut(this.VolumeInterp.GetVolume(this._ourAudioSource.time), this._ourAudioSource.time);
				fadingSource.clip = this.GetClip();
				fadingSource.Play();
				// The time is set after Play so the fading copy carries on from the same point in
				// the clip.
				fadingSource.time = this._ourAudioSource.time;
				fadingSource.volume = this._ourAudioSource.volume;
				this._ourAudioSource.Stop();
				this._ourAudioSource = fadingSource;
			}
			else
			{
				// If the song is not playing, it simply adopts the fading source without playing,
				// so IsPlaying stays false.
				this._ourAudioSource = fadingSource;
			}
		}

		public void Stop()
		{
			if (this._ourAudioSource != null)
			{
				this._ourAudioSource.Stop();
				// Clearing the source stops both Update and IsPlaying from touching it.
				this._ourAudioSource = null;
			}
		}

		public void Update(float masterMusicVolume)
		{
			if (this._ourAudioSource != null)
			{
				this._ourAudioSource.volume = this.VolumeInterp.GetVolume(this._ourAudioSource.time) * masterMusicVolume;
			}
		}

		public bool IsPlaying()
		{
			return this._ourAudioSource != null && this._ourAudioSource.isPlaying;
		}
	}
}

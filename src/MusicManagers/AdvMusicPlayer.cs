/*
 * Plays background music by asking the shared music manager for song picks and cross-fading
 * between them. Picks can come from TriggerAgain, TriggerSpecial, the special queue drained in
 * Update, the global retrigger event or the next-song key. Every pick goes through PlaySong, which
 * starts the PlayInternal coroutine unless a song is still loading. Each frame, Update feeds the
 * profile's music volume to both songs. While music is allowed, it also re-selects a song after
 * the current one ends, at most once every 2 seconds. GetSingleton returns the instance that last
 * ran Awake, or a MockAdvMusicPlayer if none has.
 */
using System.Collections;
using SeltaVel.Core;
using SeltaVel.Core.CSharp;
using SeltaVel.Core.Help;
using SeltaVel.Core.Logger;
using SeltaVel.Core.Timing;
using SeltaVel.Core.Widgets;
using SeltaVel.PlayerProfiles;
using UnityEngine;

namespace SeltaVel.Effects.MusicManagers
{
	/// <summary>
	/// Unity component that owns two audio sources: the primary source carries the incoming song and the fading source the song
	/// fading out, so a cross-fade needs both.
	/// </summary>
	public class AdvMusicPlayer : MonoBehaviour, IAdvMusicPlayer
	{
		/// <summary>
		/// This song owns the primary source, or holds none after StopMusic. PlaySong compares
		/// picks against it.
		/// </summary>
		public FtdSong _currentSong = null;

		public FtdSong _fadingSong = null;

		/// <summary>
		/// StopMusic sets this flag and AllowMusic clears it. It only blocks the automatic picks
		/// made in Update; TriggerAgain, TriggerSpecial and the global retrigger still call
		/// PlaySong.
		/// </summary>
		private bool MusicStopped = false;

		private static AdvMusicPlayer i;

		/// <summary>
		/// A single static manager shared by every instance. It holds the library and the
		/// special-request queue.
		/// </summary>
		public static IAdvMusicManager<FtdSong> MusicManager = new AdvMusicManager<FtdSong>();

		public static bool _debug = false;

		private AudioSource _primarySource;

		private AudioSource _fadingSource;

		/// <summary>
		/// This stays true for the whole wait in PlayInternal. PlaySong returns false for any pick
		/// made in that time, so that pick is dropped rather than queued.
		/// </summary>
		private bool _spoolingUpANewSong = false;

		private MAudio _audioOptions;

		private FtdKeyMap _keyMap;

		/// <summary>
		/// Limits the "Song finished" re-selection in Update to one attempt every 2 seconds.
		/// </summary>
		private GameTimeOrRealTime _searchTimer = new GameTimeOrRealTime();

		public static IAdvMusicPlayer GetSingleton()
		{
			IAdvMusicPlayer result = AdvMusicPlayer.i;
			if (result == null)
			{
				return new MockAdvMusicPlayer();
			}
			return result;
		}

		public AdvMusicPlayer()
		{
			// This handler is removed again by TearDown, which runs in the second teardown phase.
			GameEvents.RetriggerMusic.RegWithEvent(RetriggerAgainGlobal, false);
			TestTearDown.RegisterForSingletonTeardown(TeardownPhase.Second, TearDown);
			this._audioOptions = ProfileManager.Instance.GetModule<MAudio>();
			this._keyMap = ProfileManager.Instance.GetModule<FtdKeyMap>();
		}

		private void TearDown()
		{
			GameEvents.RetriggerMusic.UnregWithEvent(RetriggerAgainGlobal);
		}

		private void RetriggerAgainGlobal()
		{
			this.TriggerAgain("Global callback", 0f);
		}

		public bool PlaySong(SongChance<FtdSong> songSelection)
		{
			if (_debug)
			{
				if (songSelection == null)
				{
					AdvLogger.LogInfo("No song selected", LogOptions.None);
				}
				else
				{
					AdvLogger.LogInfo("tags: " + songSelection.Request.RawTagString + " is the request behind the selection of song " + songSelection.Song.Title, LogOptions.None);
				}
			}
			if (songSelection != null)
			{
				if (!this._spoolingUpANewSong)
				{
					// A pick starts playing when it is a different song, or when the current song
					// has stopped. Picking the song that is already playing returns false.
					if (this._currentSong != songSelection.Song || this._currentSong == null || !this._currentSong.IsPlaying())
					{
						CoroutineLaunch.StartThisCoroutine(this.PlayInternal(songSelection.Song));
						return true;
					}
				}
			}
			return false;
		}

		private IEnumerator PlayInternal(FtdSong song)
		{
			this._spoolingUpANewSong = true;
			// Polls StartASyncLoad every 0.25 seconds until it reports true. Only then is any
			// source touched.
			while (!song.Sound.StartASyncLoad())
			{
				yield return new WaitForSeconds(0.25f);
			}
			// Only one song may fade at a time: an earlier fade is cut off before the current song
			// takes over the fading source.
			if (this._fadingSong != null)
			{
				this._fadingSong.Stop();
				this._fadingSong = null;
			}
			// When the same song is picked again after it has ended, it is not faded out; FadeIn
			// restarts it on the primary source.
			if (this._currentSong != null && this._currentSong != song)
			{
				this._fadingSong = this._currentSong;
				this._fadingSong.FadeOut(this._fadingSource);
			}
			this._currentSong = song;
			this._currentSong.FadeIn(this._primarySource);
			this._spoolingUpANewSong = false;
		}

		public void TriggerAgain(string reason, float nullChance)
		{
			if (_debug)
			{
				AdvLogger.LogInfo("Music re-selection triggered (" + reason + ")", LogOptions.OnlyWriteInDebugModeToAllLogs);
			}
			// The manager's result may be null, in which case PlaySong returns false and the
			// current song keeps playing.
			this.PlaySong(AdvMusicPlayer.MusicManager.TriggerAgain(nullChance));
		}

		public void TriggerSpecial(IMusicRequest specialRequest, string reason)
		{
			if (_debug)
			{
				AdvLogger.LogInfo(string.Format("Music special-selection triggered  ({0}) [{1}] ({2}%)", reason, specialRequest.RawTagString, (AdvMusicPlayer.MusicManager.WeightingForSpecialCalls() * 100f).R0()), LogOptions.OnlyWriteInDebugModeToAllLogs);
			}
			// NewSongPlayed is reset only when the special pick actually started a song.
			if (this.PlaySong(AdvMusicPlayer.MusicManager.TriggerSpecial(specialRequest)))
			{
				AdvMusicPlayer.MusicManager.NewSongPlayed.Now();
			}
		}

		public void TriggerSpecialQueued(IMusicRequest specialRequest, string reason)
		{
			if (_debug)
			{
				AdvLogger.LogInfo("Music delayed-special-selection added (" + reason + ") [" + specialRequest.RawTagString + "]", LogOptions.OnlyWriteInDebugModeToAllLogs);
			}
			AdvMusicPlayer.MusicManager.TriggerSpecialQueued(specialRequest);
		}

		/// <summary>
		/// Uses the same hand-over as PlayInternal but starts no new song, so the current song
		/// fades out on the fading source and nothing replaces it.
		/// </summary>
		public void StopMusic()
		{
			if (this._fadingSong != null)
			{
				this._fadingSong.Stop();
				this._fadingSong = null;
			}
			if (this._currentSong != null)
			{
				this._fadingSong = this._currentSong;
				this._fadingSong.FadeOut(this._fadingSource);
			}
			this._currentSong = null;
			this.MusicStopped = true;
		}

		public void AllowMusic()
		{
			this.MusicStopped = false;
		}

		public void Awake()
		{
			// Both sources are created if either one is missing. EnsureComponent reuses an
			// existing AudioSource, while AddComponent always adds a second one, so the two
			// sources are separate components. Priority 0 is Unity's highest priority.
			if (!this._primarySource || !this._fadingSource)
			{
				this._primarySource = this.gameObject.EnsureComponent<AudioSource>();
				this._fadingSource = this.gameObject.AddComponent<AudioSource>();
				this._primarySource.priority = 0;
				this._fadingSource.priority = 0;
			}
			AdvMusicPlayer.i = this;
		}

		public void Update()
		{
			// The volume is read every frame, so a change to the option applies at once through
			// FtdSong.Update.
			float musicVolume = this._audioOptions.MusicVolume;
			if (this._currentSong != null)
			{
				this._currentSong.Update(musicVolume);
			}
			if (this._fadingSong != null)
			{
				this._fadingSong.Update(musicVolume);
			}
			if (!this.MusicStopped)
			{
				if (this._currentSong == null || !this._currentSong.IsPlaying())
				{
					if (this._searchTimer.Since > 2f)
					{
						this._searchTimer.Now();
						// Re-selects with nullChance 1 after the song ends. The key press below
						// uses 0 instead.
						this.TriggerAgain("Song finished", 1f);
					}
				}
				// The special queue is drained once per frame, and only while music is allowed.
				SongChance<FtdSong> songChance = AdvMusicPlayer.MusicManager.RunSpecialTriggerQueue();
				if (songChance != null)
				{
					if (this.PlaySong(songChance))
					{
						AdvMusicPlayer.MusicManager.NewSongPlayed.Now();
					}
				}
				if (this._keyMap.IsKey(KeyInputsFtd.night, KeyInputEventType.KeyDown, ModifierAllows.noModifiers))
				{
					this.TriggerAgain("Next song pressed.", 0f);
				}
			}
		}
	}
}

using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

/// <summary>
/// Base model for all audio. Don't put game-specific stuff here.
/// Game implementations should create their own model, inherit from this one,
/// then link the resulting AudioModel.cs in each project's AudioModel.
/// </summary>
public class AudioModel : MonoBehaviour {

	[FoldoutGroup("Settings")]
	public bool debugSounds = false;
	[FoldoutGroup("Settings")]
	public float pitchStepBig = 0.05f;
	[FoldoutGroup("Settings")]
	public float pitchStepSmall = 0.02f;
	[FoldoutGroup("Settings")]
	public float pitchRandomBig = 0.3f;
	[FoldoutGroup("Settings")]
	public float pitchRandomSmall = 0.1f;
	[FoldoutGroup("Settings")]
	public int stepOffset = -10;
	[FoldoutGroup("Settings")]
	public float musicFadeIn = 0.5f;
	[FoldoutGroup("Settings")]
	public float musicFadeOut = 0.5f;
	static public bool hapticEnabled = true;
	static public bool musicEnabled = true;
	static public bool audioEnabled = true;
	static public float musicVolume = 1f;
	static public float audioVolume = 1f;
	static public AudioSource activeMusic;

	#region FUN STUFF
	/// <summary>
	/// Remembers each source's volume from the first time it is played here, so repeated scaling
	/// starts from that value and doesn't shrink it each call.
	/// </summary>
	protected Dictionary<AudioSource, float> baseVolume = new Dictionary<AudioSource, float>(); 
	/// <summary>
	/// Maps a 0..1 slider to a gain that rises slowly at first: 0.5 gives 1 - sqrt(0.75), about
	/// 0.13, and 1 gives 1. The input is squared before clamping, so negative values act like their
	/// positive size.
	/// </summary>
	static public float EffectiveVolume(float pct) {
		return 1f - Mathf.Sqrt(1f-Mathf.Clamp01(pct*pct));
	}
	/// <summary>
	/// Resets the source to its stored base volume and then scales it by EffectiveVolume(pct). The
	/// first call stores whatever volume the source has at that moment as its base.
	/// </summary>
	public float applyBaseVolume(AudioSource src, float pct) {
		if(!baseVolume.ContainsKey(src)) {
			baseVolume[src] = src.volume;
		} else {
			src.volume = baseVolume[src];
		}
		return src.volume = (EffectiveVolume(pct) * src.volume);
	}
	#endregion

	#region VOLUME SETTINGS

	/// <summary>
	/// Reads the stored settings. Volumes are kept as whole percents, so 75 loads as 0.75 and
	/// out-of-range values are clamped into 0..1. Skillz's own effect and music volumes are set to
	/// zero on every load.
	/// </summary>
	static public void loadSettings() {
		int hapticIn = PlayerPrefs.GetInt("Setting-haptic", 1);
		int audioIn = PlayerPrefs.GetInt("AudioVolume", 75);
		int musicIn = PlayerPrefs.GetInt("MusicVolume", 60);
		int enabledAudioIn = PlayerPrefs.GetInt("AudioEnabled", 1);
		int enabledMusicIn = PlayerPrefs.GetInt("MusicEnabled", 1);

		// Both Skillz volumes are forced to zero so only this model's sounds are heard.
		SkillzCrossPlatform.setSFXVolume(0f);
		SkillzCrossPlatform.setSkillzMusicVolume(0f);

		hapticEnabled = (hapticIn != 0);
		audioEnabled = (enabledAudioIn != 0);
		musicEnabled = (enabledMusicIn != 0);
		audioVolume = Mathf.Clamp01(audioIn / 100f);
		musicVolume = Mathf.Clamp01(musicIn / 100f);
	}

	static public void enableHaptic(bool enabled) {
		if (hapticEnabled != enabled) {
			hapticEnabled = enabled;
			PlayerPrefs.SetInt("Setting-haptic", enabled ? 1 : 0);
		}
	}

	
	/// <summary>
	/// Master switch to disable sounds for all effects.
	/// </summary>
	static public void enableAudio(bool enabled) {
		if (audioEnabled != enabled) {
			audioEnabled = enabled;
			PlayerPrefs.SetInt("AudioEnabled", enabled ? 1 : 0);
		}
	}

	/// <summary>
	/// Master switch to disable music.
	/// </summary>
	static public void enableMusic(bool enabled) {
		if (musicEnabled != enabled) {
			musicEnabled = enabled;
			PlayerPrefs.SetInt("MusicEnabled", enabled ? 1 : 0);
			if (activeMusic != null) {
				// we're switching active states - either pause or resume
				if (enabled) {
					activeMusic.Play();
				} else {
					activeMusic.Pause();
				}
			}
		}
	}

	/// <summary>
	/// Sets the volume percentage for non-music sounds.
	/// </summary>
	static public void setVolumeAudio(float value) {
		if (audioVolume != value) {
			audioVolume = value;
			// Saved as a rounded percent, so 0.333 is stored as 33 and loads back as 0.33.
			PlayerPrefs.SetInt("AudioVolume", Mathf.RoundToInt(value * 100f));
		}
	}

	/// <summary>
	/// Sets the music volume percentage.
	/// </summary>
	static public void setVolumeMusic(float value) {
		float set = Mathf.Clamp01(value);
		if (musicVolume != set) {
			musicVolume = set;
			PlayerPrefs.SetInt("MusicVolume", Mathf.RoundToInt(set * 100f));
			
			// if music is currently playing, update its volume here (otherwise it
			// gets fixed the next time we switch to a new music track (ie game start)
			if (activeMusic != null) {
				// This sets the effective volume directly and ignores any base volume stored for
				// the track.
				activeMusic.volume = EffectiveVolume(set);
			}
		}
	}
	#endregion

	#region MAIN FUNCTIONALITY

	// Here a sound is an AudioSource

	// plays a Audiosource with pitch shifted by step size. positive and negative steps will end up faster or slower.
	// src: Audiosource, clip
	// pitchSteps: number of steps from the base pitch
	// size: if range is not 0 use BIG else use small
	public bool PlayPitched(AudioSource src, int pitchSteps=0, int size=0) {
		if(src == null)
			return false;
		// Any size of zero or below uses the small step, and any positive size uses the big one.
		float step = (size <= 0) ? pitchStepSmall : pitchStepBig;
		// stepOffset moves every pitch. With the defaults, pitchSteps 0 and the small step give 1
		// + 0.02 * (0 - 10) = 0.8.
		src.pitch = 1f + (step * (pitchSteps + stepOffset));
		// The pitch is set even when audio is off, so the source keeps this pitch afterwards.
		if(audioEnabled && audioVolume > 0f) {
			applyBaseVolume(src, audioVolume);
			if(debugSounds) Debug.LogFormat("Playing Pitched Clip: {0}, pitch: {1}", src, src.pitch);
			src.Play();
			return true;
		}
		return false;
	}

	// plays a random audio source, for layering sounds that should overlap.
	// src: array of AudioSources
	public bool PlayRandomPitch(AudioSource[] srcs) {
		if(srcs == null || srcs.Length == 0)
			return false;
		int index = UnityEngine.Random.Range(0, srcs.Length);
		return PlayRandomPitch(srcs[index]);
	}

	// plays an Audiosource with a random pitch modifier. +size means within a larger range
	// src: Audiosource, clip
	// size: 0 small adjust, non-zero larger adjust
	public bool PlayRandomPitch(AudioSource src, int size=0, float delay=0) {
		if(src == null)
			return false;
		float range = (size <= 0) ? pitchRandomSmall : pitchRandomBig;
        // With the default small range, the pitch is a random value from 0.9 to 1.1.
        src.pitch = 1f + UnityEngine.Random.Range(-range, range);
		if(audioEnabled && audioVolume > 0f) {
			applyBaseVolume(src, audioVolume);
			if(delay > 0f) {
				if(debugSounds) Debug.LogFormat("Playing Random Clip: {0}, delay: {1}", src, delay);
				src.PlayDelayed(delay);
			} else {
				if(debugSounds) Debug.LogFormat("Playing Random Clip: {0}", src);
				src.Play();
			}
			return true;
		}
		return false;
	}

	// simple playTrack for sounds without a specific pitch
	// src: Audiosource, clip
	public bool Play(AudioSource src, float delay = 0f) {
		if(src == null)
			return false;
		if(audioEnabled && audioVolume > 0f) {
			applyBaseVolume(src, audioVolume);
			if(delay > 0f) {
				if(debugSounds) Debug.LogFormat("Playing Clip: {0}, delay:{1}", src, delay);
				src.PlayDelayed(delay);
			} else {
				if(debugSounds) Debug.LogFormat("Playing Clip: {0}", src);
				src.Play();
			}
			return true;
		}
		return false;
	}	
	// Array version - picks one randomly
	public bool Play(AudioSource[] srcs) {
		// A null array throws here, unlike the single-source overloads, which return false on
		// null.
		if(srcs.Length == 0)
			return false;
		int index = UnityEngine.Random.Range(0, srcs.Length);
		return Play(srcs[index]);
	}
	// Array version - picks one at the specified index (capped at the highest value)
	public bool Play(AudioSource[] srcs, int index, float delay=0f) {
		if(srcs.Length == 0)
			return false;
		// The index is clamped into the valid range: -3 picks 0, and 99 picks the last entry.
		int pick = Mathf.Max(0, Mathf.Min(index, srcs.Length -1));
		return Play(srcs[pick], delay);
	}

	// plays an Audiosource with a pitch adjustment and a delay
	// src: Audiosource, clip
	// delay: delay in seconds to play sound
	// pitchsteps: wether to go up (positive) or down (negative) on the pitch scale based on step variable
	// size:
	public bool PlayDelayed(AudioSource src, float delay, int pitchSteps, int size) {
		if(src == null)
			return false;

		if(audioEnabled && audioVolume > 0f) {
			if(debugSounds) Debug.LogFormat("Playing Delayed Clip: {0}", src);
			applyBaseVolume(src, audioVolume);
			// Returns true once scheduled. The play runs later through this component's coroutine,
			// so it is lost if the component is disabled or destroyed first. It also ignores any
			// change to the audio setting made in the meantime.
			StartCoroutine(Anims.delay(delay, () => {
				float step = (size <= 0) ? pitchStepSmall : pitchStepBig;
				src.pitch = 1f + (step * (pitchSteps + stepOffset));
				src.Play();
			}));
			return true;
		}
		return false;
	}
	// simple version that plays the Audiosource without a pitch adjustment
	// src: Audiosource, clip
	// delay: delay in seconds to play sound
	public bool PlayDelayed(AudioSource src, float delay) {
		if(src == null)
			return false;
		if(audioEnabled && audioVolume > 0f) {
			if(debugSounds) Debug.LogFormat("Playing Delayed Clip: {0}", src);
			applyBaseVolume(src, audioVolume);
			StartCoroutine(Anims.delay(delay, () => {
				src.Play();
			}));
			return true;
		}
		return false;
	}	
	// Array version - picks one randomly and plays with delay
	public bool PlayDelayed(AudioSource[] srcs, float delay=0f) {
		if(srcs.Length == 0)
			return false;
		int index = UnityEngine.Random.Range(0, srcs.Length);
		return PlayDelayed(srcs[index], delay);
	}
	// Array version - picks one at the specified index (capped at the highest value)
	public bool PlayDelayed(AudioSource[] srcs, int index, float delay=0f) {
		if(srcs.Length == 0)
			return false;
		int pick = Mathf.Max(0, Mathf.Min(index, srcs.Length -1));
		return PlayDelayed(srcs[pick], delay);
	}

	// Plays a looping sound.
	// src: Audiosource, clip
	// animated: wether the pausing and resuming of sound is animated of not
	public bool PlayLoop(AudioSource src, bool animated = false) {
		if(src == null)
			return false;
		// A source that is already playing is left alone and the method returns false, so repeated
		// calls don't restart the loop.
		if(audioEnabled && audioVolume > 0f && !src.isPlaying) {
			if(debugSounds) Debug.LogFormat("Playing Looping Clip: {0}", src);
			applyBaseVolume(src, audioVolume);
			src.Play();
			if(animated) {
				StartCoroutine(Anims.fadeIn(src, audioVolume, musicFadeIn, 0, Anims.Modes.EaseIn));
			}
			return true;
		}
		return false;
	}

	// Sets the given audio sources's playback volume
	public bool SetLoopVolume(AudioSource src, float pct) {
		if(src == null)
			return false;
		if(audioEnabled && audioVolume > 0f) {
			// Sets the volume directly, bypassing the stored base volume. When audio is off, the
			// loop is muted to 0 instead of being stopped.
			src.volume = EffectiveVolume(audioVolume) * pct;
			return true;
		}
		src.volume = 0f;
		return false;
	}
	public bool StopLoop(AudioSource src, bool animated = false) {
		if(src == null)
			return false;
		// Returns false when the source isn't playing, even if a stop was asked for.
		if(src.isPlaying) {	
			if(animated) {
				StartCoroutine(Anims.fadeOut(src, musicFadeOut, 0, Anims.Modes.EaseInOut, ()=> { 
					src.Stop();
				}));
			} else {
				src.Stop();
			}
			return true;
		}
		return false;
	}
	public void Stop(AudioSource src) {
		if (src != null) {
			src.Stop();
		}
	}

	// Plays the given sound as background music, large volume (1x) looping.
	// src: Audiosource, clip of music
	// animated: wether the pausing and resuming of sound is animated of not
	// forceRestart: make this song play from the beginning of the audio clip and not just resume from its last played position if its already playing
	public bool PlayMusic(AudioSource src, bool animated = true, bool forceRestart = false, float delay = 0f) {
		// Returns false when asked to replay the current track without forceRestart. The && binds
		// before ||.
		if(src == null || src == activeMusic && !forceRestart)
			return false;

		if(activeMusic != null && activeMusic != src) {
			// switching to different audio - stop the current
			StopMusic(activeMusic, animated);
		}

		// The source becomes activeMusic even when music is disabled, so enableMusic(true) or
		// ResumeMusic can start it later.
		activeMusic = src;
		applyBaseVolume(activeMusic, musicVolume);

		if(musicEnabled && musicVolume > 0f) {
			if(debugSounds) Debug.LogFormat("Playing Music Clip: {0}", src);
			if(animated) {
				// The fade coroutine is started before Play and handles the delay itself. Play
				// still starts at once.
				StartCoroutine(Anims.fadeIn(activeMusic, musicVolume, musicFadeIn, delay, Anims.Modes.EaseIn));
			}
			activeMusic.Play();
			return true;
		}

		return false;
	}
		
	// Array version - picks one randomly
	public bool PlayMusic(AudioSource[] srcs, bool animated = false,  bool forceRestart = false) {
		// A null array throws here. With exactly one entry, it is played without a random pick.
		if(srcs.Length > 1) {
			int index = UnityEngine.Random.Range(0, srcs.Length);
			return PlayMusic(srcs[index], animated, forceRestart);
		} else if(srcs.Length == 1) {
			return PlayMusic(srcs[0], animated, forceRestart);
		}
		return false;
	}

	public bool ResumeMusic(bool animated = false) {
		if(activeMusic != null) {
			if(animated) {
				StartCoroutine(Anims.fadeIn(activeMusic, musicVolume, musicFadeIn, 0f, Anims.Modes.EaseIn));
			}
			// When not animated, this restores the track's volume, which the non-animated
			// PauseMusic had set to zero.
			applyBaseVolume(activeMusic, musicVolume);
			if (musicEnabled && musicVolume > 0f) {
				activeMusic.Play();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Pauses the music.
	/// </summary>
	/// <param name="animated">If set to <c>true</c> animated.</param>
	public bool PauseMusic(bool animated = false) {
		if(activeMusic != null) {
			if(animated) {
				AudioSource src = activeMusic;
				StartCoroutine(Anims.fadeOut(src, musicFadeOut, 0f, Anims.Modes.EaseIn, ()=>{
					src.Pause();
				}));
			} else {
				// Sets the volume to zero as well as pausing, so ResumeMusic must reapply the
				// volume before playing.
				applyBaseVolume(activeMusic, 0f);
				activeMusic.Pause();
			}
			return true;
		}
		return false;
	}

	private void FadeOutAnimated(AudioSource src) {
		StartCoroutine(Anims.fadeOut(src, musicFadeOut, 0f, Anims.Modes.EaseIn, ()=>{
			src.Stop();
		}));
	}
	/// <summary>
	/// Stops the active music (if any), which is then no longer the active track.
	/// </summary>
	/// <param name="animated">If set to <c>true</c> fades the track out.</param>
	public bool StopMusic(bool animated = false) {
		if(activeMusic != null) {
			if(animated) {
				FadeOutAnimated(activeMusic);
			} else {
				activeMusic.Stop();
			}
			activeMusic = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stops the given music AudioSource.
	/// </summary>
	public void StopMusic(AudioSource src, bool animated = true) {
		if(src == null)
			return;
		if(animated) {
			StartCoroutine(Anims.fadeOut(src, musicFadeOut, 0f, Anims.Modes.EaseIn, ()=>{
				src.Stop();
			}));
		} else {
			src.Stop();
		}
	}

	#endregion

	#region APP LIFECYCLE
	
	/// <summary>
	/// Called when the game is being suspended.
	/// </summary>
	public void PauseListener() {
		// nothing special
	}
	
	/// <summary>
	/// Called when the game is being resumed.
	/// </summary>
	public void ResumeListener() {
		// nothing special
	}

	/// <summary>
	/// Stop all audio which is not finished in a timely fashion 
	/// like constant looping sounds or ambience sounds or musical scores
	/// (canceling it won't get in audibly effect)
	/// </summary>
	public virtual void StopTrailingSounds() {}
	#endregion
	
	#region Impacts

	/// <summary>
	/// None is skipped by TriggerImpact's switch, so it never vibrates.
	/// </summary>
	public enum Impact {
		Light, Medium, Heavy, None
	};

	/// <summary>
	/// Simple version of haptic you can set in Play Maker.
	/// </summary>
	public void triggerImpact(Impact which) {
		TriggerImpact(which);
	}

	/// <summary>
	/// The delay parameter is not used. Nothing happens when haptics are off or no
	/// iOSHapticController instance exists.
	/// </summary>
	public static void TriggerImpact(Impact which, float delay=0f) {
		if (hapticEnabled && iOSHapticController.instance != null) {
			switch (which) {
			case Impact.Heavy: iOSHapticController.instance.TriggerImpactHeavy(); return;
			case Impact.Medium: iOSHapticController.instance.TriggerImpactMedium(); return;
			case Impact.Light: iOSHapticController.instance.TriggerImpactLight(); return;
			}
		}
	}

	#endregion
}

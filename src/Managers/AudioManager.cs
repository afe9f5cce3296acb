/*
 * Play overloads funnel into the four-argument Play, and Stop overloads into the four-argument
 * Stop, which ends a source at once or through the Fade coroutine; both paths reset volume to 1 in
 * End. Looping sources are tracked in loopingSources so the pause menu and the sound option can
 * stop and restart them together. Options are read fresh from the profile on each check, so a
 * saved change takes effect on the next call. One instance survives scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Plays the game's sounds and music, as the player's sound and music options allow (saved in the profile).
public class AudioManager : MonoBehaviour
{
	public static AudioManager instance;

	public AudioSource musicSource;
	public AudioSource fxSource;
	public AudioClip victoryClip;
	public AudioClip defeatClip;

	readonly List<AudioSource> loopingSources = new List<AudioSource>();

	public bool isSoundFX { get { return Profile.instance.RestoreInt(SaveKey.CONFIG_SOUND_FX_OFF) == 0; } }
	public bool isMusic { get { return Profile.instance.RestoreInt(SaveKey.CONFIG_MUSIC_OFF) == 0; } }

	void Awake()
	{
		// A later copy destroys its own GameObject, so the first instance and the sources it
		// tracks stay the only ones.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Play(AudioClip clip)
	{
		if (clip != null && isSoundFX && fxSource != null) fxSource.PlayOneShot(clip);
	}

	public void Play(AudioSource source) { Play(source, false); }
	public void Play(AudioSource source, bool loop) { Play(source, loop, false); }
	public void Play(AudioSource source, bool loop, bool restart)
	{
		if (source == null) return;
		Play(source, source.clip, loop, restart);
	}
	public void Play(AudioSource source, AudioClip clip) { Play(source, clip, false); }
	public void Play(AudioSource source, AudioClip clip, bool loop) { Play(source, clip, loop, false); }
	// restart false leaves a source already playing this clip as it is.
	public void Play(AudioSource source, AudioClip clip, bool loop, bool restart)
	{
		if (source == null) return;
		if (!restart && source.clip == clip && source.isPlaying) return;
		source.clip = clip;
		source.loop = loop;
		// Fades and stops change volume, so each play starts again at full volume.
		source.volume = 1f;
		// Only looping plays are tracked; a clip is added once however often it is played.
		if (loop && !loopingSources.Contains(source)) loopingSources.Add(source);
		// With effects off, the source is still set up and tracked but stays silent.
		if (isSoundFX && clip != null) source.Play();
	}

	public void Stop(AudioSource source) { Stop(source, false); }
	public void Stop(AudioSource source, bool clearClip) { Stop(source, clearClip, false, 0f); }
	public void Stop(AudioSource source, bool clearClip, bool fade, float fadeTime)
	{
		if (source == null) return;
		// Dropped before any fade starts, so LoopSounds(true) during the fade cannot restart it.
		loopingSources.Remove(source);
		if (fade) StartCoroutine(Fade(source, fadeTime, clearClip));
		else End(source, clearClip);
	}

	public void FadeOutSource(AudioSource source) { Stop(source, false, true, 1f); }

	IEnumerator Fade(AudioSource source, float time, bool clearClip)
	{
		float start = source.volume;
		// Example: start volume 0.8 and time 1, at t 0.5 the volume is 0.4; with time 0 or less
		// the loop never runs and End follows at once.
		for (float t = 0f; t < time && source != null; t += Time.deltaTime)
		{
			source.volume = Mathf.Lerp(start, 0f, t / time);
			yield return null;
		}
		if (source != null) End(source, clearClip);
	}

	void End(AudioSource source, bool clearClip)
	{
		source.Stop();
		source.volume = 1f;
		if (clearClip) source.clip = null;
	}

	// Pauses (false) or resumes (true) the looping sounds, as the pause menu does.
	public void LoopSounds(bool on)
	{
		loopingSources.RemoveAll(s => s == null);
		foreach (AudioSource s in loopingSources)
		{
			// Resuming with effects off leaves the tracked sources silent but still tracked.
			if (on && isSoundFX) s.Play();
			else if (!on) s.Stop();
		}
	}

	public void PlayMusic()
	{
		if (musicSource != null && isMusic)
		{
			musicSource.loop = true;
			musicSource.Play();
		}
	}
	public void StopMusic() { if (musicSource != null) musicSource.Stop(); }
	public void PlayVictory(bool won)
	{
		StopMusic();
		// The result clip goes through Play(AudioClip), so it follows the effects option, not the
		// music option.
		Play(won ? victoryClip : defeatClip);
	}

	public void TurnOnSoundFX() { Profile.instance.Save(SaveKey.CONFIG_SOUND_FX_OFF, 0); }
	public void TurnOffSoundFX()
	{
		Profile.instance.Save(SaveKey.CONFIG_SOUND_FX_OFF, 1);
		// Looping sources stay tracked; turning effects back on does not resume them until
		// LoopSounds(true) is called.
		LoopSounds(false);
	}
	public void TurnOnMusic()
	{
		Profile.instance.Save(SaveKey.CONFIG_MUSIC_OFF, 0);
		PlayMusic();
	}
	public void TurnOffMusic()
	{
		Profile.instance.Save(SaveKey.CONFIG_MUSIC_OFF, 1);
		StopMusic();
	}
}

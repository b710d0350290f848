using UnityEngine;
using System.Collections.Generic;

public class Sounds : MonoBehaviour
{
	public AudioSource musicSource;

	List<AudioSource> effects = new List<AudioSource>();

	public void PlayMusic(AudioClip clip)
	{
		musicSource.clip = clip;
		musicSource.loop = true;
		musicSource.volume = PlayerPrefs.GetFloat("MusicVol");
		musicSource.Play();
	}

	public void StopMusic()
	{
		musicSource.Stop();
	}

	public void PlayAudio(AudioClip clip, bool loop)
	{
		if(clip == null) return;

		// A source that has stopped, or one already holding this clip, is reused; otherwise a new
		// one is added so the other effects keep playing.
		AudioSource source = null;
		foreach(AudioSource effect in effects)
		{
			if(!effect.isPlaying || (effect.clip == clip && !effect.loop))
			{
				source = effect;
				break;
			}
		}
		if(source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			effects.Add(source);
		}

		source.clip = clip;
		source.loop = loop;
		source.volume = PlayerPrefs.GetFloat("SoundVol");
		source.Play();
	}

	public void StopAudio(AudioClip clip)
	{
		foreach(AudioSource effect in effects)
		{
			if(effect.clip == clip) effect.Stop();
		}
	}

	public void StopAllAudios()
	{
		foreach(AudioSource effect in effects)
		{
			effect.Stop();
		}
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays each sound on its own AudioSource; the id it returns names that sound.
/// </summary>
public class AudioManager : MonoBehaviour
{
	private AudioSource music;
	private List<AudioSource> sounds = new List<AudioSource>();

	void Awake()
	{
		this.music = this.gameObject.AddComponent<AudioSource>();
	}

	public int PlaySound(AudioClip clip)
	{
		AudioSource source = this.gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		this.sounds.Add(source);
		return this.sounds.Count - 1;
	}

	public void PauseSound(int id)
	{
		this.sounds[id].Pause();
	}

	public void ResumeSound(int id)
	{
		this.sounds[id].UnPause();
	}

	public void SetMusicVolume(float volume)
	{
		this.music.volume = volume;
	}
}

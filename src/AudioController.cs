using UnityEngine;

/// <summary>
/// Plays the game's sounds through the AudioSource of its object, picking the clip by name.
/// </summary>
public class AudioController : MonoBehaviour
{
	public AudioClip[] Clips;
	
	public void AudioPlay(string _sName)
	{
		AudioSource kSource = GetComponent<AudioSource>();
		foreach (AudioClip kClip in Clips)
		{
			if (null != kClip && _sName == kClip.name)
			{
				kSource.clip = kClip;
				kSource.Play();
				return;
			}
		}
	}
	
	public void Reset()
	{
		GetComponent<AudioSource>().Stop();
	}
};

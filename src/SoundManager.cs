/*
 * Plays clips through a pool of AudioSource components on this object. PlayAudio reuses the first
 * idle source and adds a new one only when every source is busy, so the pool grows to the largest
 * number of sounds that overlap. SM is set in Start.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager SM;
	public AudioClip W1,W2,W3,W4,W5,W6,W7,W9,W10,W11,Reload1,Reload2,Impact,Dead,Bullet_dirt,GetPoint,GetCoin,GetSpeed,GetMedi,Change,Levelup,Grenade,sword,Ammo;

	// Use this for initialization
	void Start ()
	{
		SM = this;
	}
	
	public void PlayAudio(AudioClip ac, float vol)
	{
		bool played = false;

		AudioSource[] sources = GetComponents<AudioSource>();
		for(int i = 0; i < sources.Length; i++)
		{
			if(!sources[i].isPlaying)
			{
				played = true;
				PlaySource(sources[i], ac, vol);
				break;
			}
		}

		if(!played)
		{
			PlaySource(gameObject.AddComponent<AudioSource>(), ac, vol);
		}
	}

	private void PlaySource(AudioSource source, AudioClip ac, float volume)
	{
		source.playOnAwake = false;
		source.clip = ac;
		source.volume = volume;
		source.Play();
	}
}

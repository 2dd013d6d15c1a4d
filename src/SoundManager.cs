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
	
	/// <summary>
	/// Reuses the first idle AudioSource on this object, and adds a new one only when all are busy.
	/// Sources therefore grow to the peak overlap and stay.
	/// </summary>
	public void PlayAudio(AudioClip ac, float vol)
	{
		bool isPlaying = false;

		AudioSource[] ass = GetComponents<AudioSource>();
		for(int i = 0; i < ass.Length; i++)
		{
			if(!ass[i].isPlaying)
			{
				isPlaying = true;
				PlaySource(ass[i], ac, vol);
				break;
			}
		}

		if(!isPlaying)
		{
			PlaySource(gameObject.AddComponent<AudioSource>(), ac, vol);
		}
	}

	private void PlaySource(AudioSource ads, AudioClip ac, float volume)
	{
		ads.playOnAwake = false;
		ads.clip = ac;
		ads.volume = volume;
		ads.Play();
	}
}

using UnityEngine;

public class Sword : MonoBehaviour {

	public Player_Controller PC;
	private AudioSource AS;
	public int Power = 3;

	// Use this for initialization
	void Awake()
	{
		AS = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update ()
	{
		// Only copies controlled by other players loop the sound; the local player's sword stays
		// silent here.
		if (!AS.isPlaying && !PC.pv.isMine)
		{
			AS.loop = true;
			AS.Play();
		}
	}
	
}

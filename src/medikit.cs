/*
 * Spinning networked health item that heals the local player's character when it touches the item.
 * It uses the same one-second self-rescheduling check as the coin, but puts itself under the Medi
 * object and is destroyed by the master client once age passes 50. On touch, every client hides
 * the item and spins it faster. Only the touching player's client heals and asks the master client
 * to destroy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class medikit : MonoBehaviour
{
	private float age;
	private bool active = true;

	private Vector3 spin = new Vector3(0f,1f,0f);
	private Vector3 fastSpin = new Vector3(0f,10f,0f);

	void Start ()
	{
		check ();
		StartCoroutine ("FUpdate");
	}

	IEnumerator FUpdate()
	{
		while (true)
		{
			if (active == true)
			{
				transform.Rotate (spin);
			}
			else
			{
				transform.Rotate (fastSpin);
			}

			yield return new WaitForEndOfFrame();
		}
	}

	void check()
	{
		if (transform.parent == null)
		{
			transform.parent = GameObject.Find ("Medi").transform;
		}

		if (PhotonNetwork.isMasterClient)
		{
			age += 1f;

			if (age > 50f)
			{
				PhotonNetwork.Destroy (gameObject);
			}
		}

		Invoke ("check", 1f);
	}
		
	public void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag("Player") && active == true)
		{
			if (coll.GetComponent<Player_Controller>().pv.isMine)
			{
				SoundManager.SM.PlayAudio (SoundManager.SM.GetMedi, 1f);

				// The int overload of Random.Range excludes its upper bound, so HPHitp receives a
				// whole number from 2 to 8.
				coll.GetComponent<Player_Controller> ().GM.HPHitp (UnityEngine.Random.Range (2, 9));

				GetComponent<PhotonView> ().RPC ("Deleted", PhotonTargets.MasterClient, null);
			}

			GetComponent<MeshRenderer> ().enabled = false;
			// Clearing active stops any further touch from healing again.
			active = false;
		}
	}

	[PunRPC]
	public void Deleted()
	{
		PhotonNetwork.Destroy (gameObject);
	}
}

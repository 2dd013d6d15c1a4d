/*
 * Spinning networked coin that adds one to a gold total saved on this device when the local
 * player's character touches it. Start tilts it, starts a spin that runs every frame, and begins a
 * check that reschedules itself each second. Each check puts it under the GoldManager object; on
 * the master client, the check also destroys it once age passes 30, about 30 seconds after Start.
 * On touch, every client hides the coin and spins it faster. Only the touching player's client
 * counts the coin and asks the master client to destroy it through Deleted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class gold : MonoBehaviour
{
	private float age;
	private bool active = true;

	private Vector3 spin = new Vector3(0f,1f,0f);
	private Vector3 fastSpin = new Vector3(0f,5f,0f);

	void Start ()
	{
		transform.rotation = Quaternion.Euler (new Vector3 (0f, 90f, 30f));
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
			transform.parent = GameObject.Find ("GoldManager").transform;
		}

		if (PhotonNetwork.isMasterClient)
		{
			age += 1f;

			// Start calls check at once, so age is already 1 at time zero and reaches 31 after 30
			// seconds.
			if (age > 30f)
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
				SoundManager.SM.PlayAudio (SoundManager.SM.GetCoin, 1f);

				// With no saved key the count starts at 10, so the first coin stores 11.
				PlayerPrefs.SetInt ("Gold", PlayerPrefs.GetInt ("Gold", 10) + 1);
				PlayerPrefs.Save ();

				GetComponent<PhotonView> ().RPC ("Deleted", PhotonTargets.MasterClient, null);
			}

			GetComponent<MeshRenderer> ().enabled = false;
			// Clearing active makes later touches do nothing, so one client can count this coin
			// only once.
			active = false;
		}
	}

	[PunRPC]
	public void Deleted()
	{
		PhotonNetwork.Destroy (gameObject);
	}
}

/*
 * Runs a spinning dynamite pickup shared over Photon. A per-frame coroutine spins it, and a
 * once-a-second check loop parents it under GManager and lets the master client expire it. A local
 * player touching it gains one dynamite, updates the HUD count and asks the master client to
 * destroy it, while every client hides it on contact.
 */
using UnityEngine;
using System.Collections;

public class Dyna : MonoBehaviour
{
	private float age;
	
	/// <summary>
	/// check runs immediately and schedules itself again every second.
	/// </summary>
	void Start ()
	{
		transform.rotation = Quaternion.Euler (new Vector3 (0, 90, 30));
		check ();
		StartCoroutine ("FUpdate");
	}

	private bool active = true;
	private Vector3 spin = new Vector3 (0, 1, 0);
	private Vector3 fastSpin = new Vector3 (0, 5, 0);

	IEnumerator FUpdate ()
	{
		while (true) {
			if (active) {
				transform.Rotate (spin);
			} else {
				transform.Rotate (fastSpin);
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	void check ()
	{
		if (transform.parent == null) {
			transform.parent = GameObject.Find ("GManager").transform;
		}
		if (PhotonNetwork.isMasterClient) {
			// Because check runs once a second from Start, age passes 50 on the 51st call, about
			// 50 seconds in.
			age++;
			if (age > 50)
				PhotonNetwork.Destroy (gameObject);
		}

		Invoke ("check", 1);
	}

	public void OnTriggerEnter (Collider coll)
	{
		if (coll.CompareTag("Player") && active) {
			if (coll.GetComponent<Player_Controller>().pv.isMine) {
				SoundManager.SM.PlayAudio (SoundManager.SM.Grenade, 1.0f);
				coll.GetComponent<Player_Controller>().DynamiteCount++;
				GetComponent<PhotonView>().RPC("Deleted", PhotonTargets.MasterClient, null);
				ViewManager.VM.inDynamite(true);
				ViewManager.VM.Dynamite.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = coll.GetComponent<Player_Controller>().DynamiteCount + "";
			}
            GetComponent<MeshRenderer>().enabled = false;
            active = false;
        }
    }
	
	[PunRPC]
	public void Deleted()
	{
		PhotonNetwork.Destroy (gameObject);
	}
}

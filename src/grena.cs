/*
 * Grenade pickup that works like the ammo pickup, but it parents under GManager, expires on the
 * master after about 50 seconds, and gives one grenade. check runs from Start and then every
 * second, and it counts age on the master. A pickup clears active, which hides the mesh and speeds
 * the spin until the master destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class grena : MonoBehaviour
{
    float age;
    bool active = true;
    private Vector3 spin = new Vector3(0, 1, 0);
    private Vector3 fastSpin = new Vector3(0, 5, 0);

    // Use this for initialization
    void Start()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 90, 30));
        check();
        StartCoroutine("FUpdate");
    }

    IEnumerator FUpdate()
    {
        while (true)
        {
            if (active)
            {
                transform.Rotate(spin);
            }
            else
            {
                transform.Rotate(fastSpin);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void check()
    {
        if (transform.parent == null)
        {
            transform.parent = GameObject.Find("GManager").transform;
        }

        if (PhotonNetwork.isMasterClient)
        {
            age++;
            // check runs at once and then each second, so age passes 50 on the 51st run, about 50
            // seconds in.
            if (age > 50f)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        Invoke("check", 1f);
    }

    public void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player") && active)
        {
            if (coll.GetComponent<Player_Controller>().pv.isMine)
            {
                SoundManager.SM.PlayAudio(SoundManager.SM.Grenade, 1f);
                coll.GetComponent<Player_Controller>().GrenadeCount++;
                GetComponent<PhotonView>().RPC("Deleted", PhotonTargets.MasterClient);
                // Shows the grenade display and writes the new count into the Text on its first
                // child.
                ViewManager.VM.inGrenade(true);
                ViewManager.VM.Grenade.transform.GetChild(0).GetComponent<Text>().text = "" + coll.GetComponent<Player_Controller>().GrenadeCount;
            }
            GetComponent<MeshRenderer>().enabled = false;
            active = false;
        }
    }

    [PunRPC]
    public void Deleted()
    {
        PhotonNetwork.Destroy(gameObject);
    }
}

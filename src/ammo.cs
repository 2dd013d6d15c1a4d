/*
 * Ammo pickup that spins in place, expires on the master client after about a minute, and, when
 * the local player's character touches it, adds a random amount of ammo for its ammotype. Start
 * runs check once and then starts the FUpdate loop. Clearing active on pickup hides the mesh and
 * switches to fastSpin until the master destroys the object.
 */
using UnityEngine;
using System.Collections;

public class ammo : MonoBehaviour
{
    float age;
    bool active = true;
    private Vector3 spin = new Vector3(0, 2, 0);
    private Vector3 fastSpin = new Vector3(0, 20, 0);
    /// <summary>
    /// Picks which weapon counter is refilled; only 3, 6, 7, 9, 10 and 11 add ammo.
    /// </summary>
    public int ammotype = 9;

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
            transform.parent = GameObject.Find("AmmoManager").transform;
        }

        if (PhotonNetwork.isMasterClient)
        {
            // check runs at once in Start and then every second, so age reaches 61, and the object
            // is destroyed, about 60 seconds after spawning.
            age++;
            if (age > 60f)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }

        // Every client reschedules itself, so one that later becomes master starts counting age
        // from then.
        Invoke("check", 1f);
    }

    public void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player") && active)
        {
            Player_Controller pc = coll.GetComponent<Player_Controller>();
            // Only the client that owns this player applies the pickup.
            if (pc.pv.isMine)
            {
                SoundManager.SM.PlayAudio(SoundManager.SM.Ammo, 1f);
                if (ammotype == 3)
                {
                    // Random.Range with ints excludes the maximum, so this adds 5 to 16.
                    pc.Weapon3ammo += Random.Range(5, 17);
                    if (pc.Weapon == 3)
                    {
                        pc.GunReText(3);
                    }
                }
                else if (ammotype == 6)
                {
                    pc.Weapon6ammo += Random.Range(35, 70);
                    if (pc.Weapon == 6)
                    {
                        pc.GunReText(6);
                    }
                }
                else if (ammotype == 7)
                {
                    pc.Weapon7ammo += Random.Range(3, 10);
                    if (pc.Weapon == 7)
                    {
                        pc.GunReText(7);
                    }
                }
                else if (ammotype == 9)
                {
                    pc.Weapon9ammo += Random.Range(10, 27);
                    if (pc.Weapon == 9)
                    {
                        pc.GunReText(9);
                    }
                }
                else if (ammotype == 10)
                {
                    pc.Weapon10ammo += Random.Range(5, 15);
                    if (pc.Weapon == 10)
                    {
                        pc.GunReText(10);
                    }
                }
                else if (ammotype == 11)
                {
                    pc.Weapon11ammo += Random.Range(10, 25);
                    if (pc.Weapon == 11)
                    {
                        pc.GunReText(11);
                    }
                }
                // The master client receives Deleted and destroys the object over the network.
                GetComponent<PhotonView>().RPC("Deleted", PhotonTargets.MasterClient);
            }
            // Any client that sees the contact hides the pickup and clears active, so it ignores
            // further triggers while it waits.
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

using UnityEngine;

/// <summary>
/// Explodes 3.3 s after spawning or on the first contact with a non-item object, whichever comes
/// first.
/// </summary>
public class Grenade : MonoBehaviour {
    public int Owner = 1;
    bool active = true;

	void Start () {
        Invoke("boom", 3.3f);
	}

    void boom()
    {
        // Destroy waits for the frame's end, so a timer and a contact, or two contacts, may both
        // land here; only the first explodes.
        if (!active)
        {
            return;
        }
        active = false;
        GameObject explosion = Instantiate(Resources.Load("Explosion"), transform.position, Quaternion.identity) as GameObject;
        explosion.GetComponent<Explosion>().setExplosion(Owner,10);
        Destroy(gameObject);
    }

    public void OnCollisionEnter(Collision coll)
    {
        // Items are ignored so pickups don't set the grenade off.
        if (!coll.transform.CompareTag("Items"))
        {
            boom();   
        }
    }


}

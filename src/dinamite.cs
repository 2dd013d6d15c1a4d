using UnityEngine;

public class dinamite : MonoBehaviour
{
    public int Owner= 1;
    bool active = true;

	void Start()
	{
	}

    /// <summary>
    /// Spawns the explosion credited to Owner, then removes the local dynamite object.
    /// </summary>
    void boom()
	{
		// Two contacts in one step both land here before the deferred Destroy; only the first explodes.
		if (!active)
		{
			return;
		}
		active = false;
		GameObject explosion = Instantiate(Resources.Load("Explosion"), transform.position, Quaternion.identity) as GameObject;
		explosion.GetComponent<Explosion>().setExplosion(Owner, 10);
        Destroy(gameObject);
	}

	public void OnCollisionEnter(Collision coll)
	{
		// Explodes on any contact except objects tagged "Items".
		if (!coll.transform.CompareTag("Items"))
		{
			boom();
		}
	}
}

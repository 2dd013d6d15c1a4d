using UnityEngine;

public class dinamite : MonoBehaviour
{
    public int Owner= 1;

	void Start()
	{
	}

    /// <summary>
    /// Spawns the explosion credited to Owner, then removes the local dynamite object.
    /// </summary>
    void boom()
	{
		GameObject bullet = Instantiate(Resources.Load("Explosion"), transform.position, Quaternion.identity) as GameObject;
		bullet.GetComponent<Explosion>().setExplosion(Owner, 10);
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

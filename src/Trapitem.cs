using UnityEngine;

/// <summary>
/// Thrown trap. It lies where it lands and explodes when a player other than its owner, or a bot,
/// touches it.
/// </summary>
public class Trapitem : MonoBehaviour
{
    public int Owner = 1;
    bool active = true;

    void boom()
    {
        // Two touches in one step both land here before the deferred Destroy; only the first explodes.
        if (!active)
        {
            return;
        }
        active = false;
        GameObject explosion = Instantiate(Resources.Load("Explosion"), transform.position, Quaternion.identity) as GameObject;
        explosion.GetComponent<Explosion>().setExplosion(Owner, 10);
        Destroy(gameObject);
    }

    public void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player") && coll.GetComponent<Player_Controller>().PID != Owner)
        {
            boom();
        }
        else if (coll.GetComponent<Ai>() != null)
        {
            boom();
        }
    }
}

using UnityEngine;

/// <summary>
/// Thrown trap. It lies where it lands and explodes when a player other than its owner, or a bot,
/// touches it.
/// </summary>
public class Trapitem : MonoBehaviour
{
    public int Owner = 1;

    void boom()
    {
        GameObject cubesc = Instantiate(Resources.Load("Explosion"), transform.position, Quaternion.identity) as GameObject;
        cubesc.GetComponent<Explosion>().setExplosion(Owner, 10);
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

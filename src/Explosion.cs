/*
 * Holds a blast's owner and power, set through setExplosion, and disables its sphere collider one
 * second after Start so it only hits briefly.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public int Owner = 16;
    public int Power = 10;

    // Use this for initialization
    void Start()
    {
        Invoke("expdiss", 1f);
    }

    void expdiss()
    {
        GetComponent<SphereCollider>().enabled = false;
    }

    public void setExplosion(int owner, int power)
    {
        Owner = owner;
        Power = power;
    }
}

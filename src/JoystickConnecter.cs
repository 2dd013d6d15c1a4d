/*
 * Forwards on-screen movement, fire and throw input to the assigned Player_Controller. Every
 * method does nothing while PC is null, so input that arrives before a player is attached is
 * dropped.
 */
using UnityEngine;

public class JoystickConnecter : MonoBehaviour {
    public Player_Controller PC;

    /// <summary>
    /// Control receives the stick vector while it is moved, and Controld is called once it is
    /// released.
    /// </summary>
    public void Move(Vector2 vec)
    {
        if (PC != null)
        {
            PC.Control(vec);
        }
    }
    public void MoveEnd()
    {
        if (PC != null)
        {
            PC.Controld();
        }
    }

    public void Fire()
    {
        if (PC != null)
        {
            PC.Shoot();
        }
    }
    public void Grenade()
    {
        if (PC != null)
        {
            PC.throwGrenade();
        }
    }

    public void Dynamite()
    {
       if (PC != null)
        {
            PC.throwDynamite();
        }
    }

    public void Trap()
    {
        if (PC != null)
        {
            PC.throwTrap();
        }
    }


    public void dFire()
    {
        if (PC != null)
        {
            PC.dShoot();
        }
    }



}

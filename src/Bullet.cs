using UnityEngine;

/// <summary>
/// Pooled bullet. It flies along its rotation until its range is spent or it hits, then goes back,
/// hidden, under the pool it was given.
/// </summary>
public class Bullet : MonoBehaviour
{
	public int Weapon = 1;
	public int Owner;
	public string Name;
	public int Power = 1;
	float Speed;
	float Range;
	bool ismine;
	Transform pool;

	// Power, speed and range by weapon type. Index 0 is unused and 8 is the sword, which fires no
	// bullet. Powers stay small beside the 10 HP a player starts with.
	int[] power = { 0, 1, 1, 1, 2, 4, 1, 5, 0, 2, 4, 2 };
	float[] speed = { 0f, 40f, 45f, 35f, 45f, 50f, 45f, 30f, 0f, 45f, 50f, 40f };
	float[] range = { 0f, 20f, 22f, 12f, 25f, 35f, 22f, 18f, 0f, 25f, 30f, 22f };

	public void SetBullet(int weapon, Transform pool, int owner, Vector3 position, Quaternion rotation, int index, string name, float scale, bool ismine)
	{
		transform.position = position;
		transform.rotation = rotation;
		SetBullet(weapon, pool, owner, index, name, scale, ismine);
	}

	/// <summary>
	/// The shooter's scale grows speed and range. index fans the six shotgun pellets 6 degrees
	/// apart around the aim.
	/// </summary>
	public void SetBullet(int weapon, Transform pool, int owner, int index, string name, float scale, bool ismine)
	{
		Weapon = weapon;
		this.pool = pool;
		Owner = owner;
		Name = name;
		this.ismine = ismine;
		Power = power[weapon];
		Speed = speed[weapon] * scale;
		Range = range[weapon] * scale;
		if (weapon == 3)
		{
			transform.Rotate(new Vector3(0f, (index - 2.5f) * 6f, 0f));
		}
		gameObject.SetActive(true);
	}

	void Update()
	{
		float step = Speed * Time.deltaTime;
		transform.position += transform.forward * step;
		Range -= step;
		if (Range <= 0f)
		{
			back();
		}
	}

	void back()
	{
		gameObject.SetActive(false);
		transform.parent = pool;
	}

	public void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag("Player"))
		{
			Player_Controller pc = coll.GetComponent<Player_Controller>();
			if (pc.PID == Owner)
			{
				return;
			}
			// Only the hit player's own client applies the damage.
			if (pc.pv.isMine && pc.Alive)
			{
				SoundManager.SM.PlayAudio(SoundManager.SM.Impact, 0.8f);
				pc.GM.HPHitm(Power);
				pc.hptime = 12f;
				// A bot (-1) is never found among the players, so only a player is remembered.
				if (Owner != -1)
				{
					pc.LastHitOwner = Owner;
				}
				if (pc.HP <= 0)
				{
					string killer = Name;
					for (int i = 0; i < pc.GM.PM.childCount && string.IsNullOrEmpty(killer); i++)
					{
						Player_Controller epc = pc.GM.PM.GetChild(i).GetComponent<Player_Controller>();
						if (epc.PID == Owner)
						{
							killer = epc.name;
						}
					}
					pc.dead(Owner, killer);
				}
			}
			back();
		}
		else if (coll.GetComponent<Ai>() != null)
		{
			// Every client sees the hit; only the shooter's own bullet reports it, once.
			if (ismine)
			{
				coll.GetComponent<Ai>().pv.RPC("shot", PhotonTargets.MasterClient, Power, Owner);
			}
			back();
		}
	}
}

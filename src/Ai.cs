using UnityEngine;

/// <summary>
/// A bot that the master client spawns as a scene object with data {name, weapon}. On the master it
/// roams toward score boxes and fires at a live player nearby; its aiget child collects the boxes
/// and passes on sword and explosion hits.
/// </summary>
public class Ai : MonoBehaviour
{
	public string Name;
	public int score;
	public int HP = 10;
	public int Weapon = 1;
	public GameManager GM;
	public PhotonView pv;
	public float Sight = 12f;
	public float Speed = 8f;
	bool Alive = true;
	CharacterController cc;
	Transform BG;
	Transform BS;
	Transform SL;
	Vector3 target;
	float _timespan;
	float _turn;

	void Start()
	{
		pv = GetComponent<PhotonView>();
		cc = GetComponent<CharacterController>();
		GM = GameObject.Find("GameManager").GetComponent<GameManager>();
		BG = GameObject.Find("Bullet_Gabage").transform;
		BS = GameObject.Find("Bullets").transform;
		SL = GameObject.Find("Scorelist").transform;
		Name = (string)pv.instantiationData[0];
		Weapon = (int)pv.instantiationData[1];
		// Named after the bot, so Player_Controller.kill can find it under AIManager.
		name = Name;
		transform.parent = GM.AM;
		target = transform.position;
	}

	void Update()
	{
		if (!pv.isMine || !Alive)
		{
			return;
		}
		cc.Move(new Vector3(0f, -0.1f, 0f));
		_timespan += Time.deltaTime;

		Player_Controller enemy = null;
		float near = Sight;
		for (int i = 0; i < GM.PM.childCount; i++)
		{
			Player_Controller pc = GM.PM.GetChild(i).GetComponent<Player_Controller>();
			float d = Vector3.Distance(pc.transform.position, transform.position);
			if (pc.Alive && d < near)
			{
				enemy = pc;
				near = d;
			}
		}
		if (enemy != null)
		{
			transform.LookAt(new Vector3(enemy.transform.position.x, transform.position.y, enemy.transform.position.z));
			// One shot every 1.5 s.
			if (_timespan >= 1.5f)
			{
				_timespan = 0f;
				pv.RPC("Fire", PhotonTargets.All, transform.position + Vector3.up * 1.5f + transform.forward * 1.5f, transform.rotation);
			}
			return;
		}

		// Heads for the nearest score box, choosing again on arrival or every 5 s.
		_turn -= Time.deltaTime;
		Vector3 way = new Vector3(target.x - transform.position.x, 0f, target.z - transform.position.z);
		if (_turn <= 0f || way.magnitude < 1f)
		{
			_turn = 5f;
			float best = float.MaxValue;
			for (int i = 0; i < SL.childCount; i++)
			{
				float d = Vector3.Distance(SL.GetChild(i).position, transform.position);
				if (d < best)
				{
					best = d;
					target = SL.GetChild(i).position;
				}
			}
			way = new Vector3(target.x - transform.position.x, 0f, target.z - transform.position.z);
		}
		if (way.magnitude > 0.1f)
		{
			cc.Move(way.normalized * Speed * Time.deltaTime);
			transform.LookAt(new Vector3(target.x, transform.position.y, target.z));
		}
	}

	/// <summary>
	/// The bot's body takes a box it walks into out of play, as a player's does.
	/// </summary>
	public void OnTriggerEnter(Collider coll)
	{
		if (coll.CompareTag("ScoreBox"))
		{
			coll.transform.position = new Vector3(0, -10f, 0);
			coll.transform.parent = GM.scorelistg;
		}
	}

	[PunRPC]
	void Fire(Vector3 position, Quaternion rotation)
	{
		int count = 1;
		if (Weapon == 3)
		{
			count = 6;
		}
		for (int j = 0; j < count; j++)
		{
			GameObject _bullet = null;
			if (BG.childCount > 0)
			{
				_bullet = BG.GetChild(0).gameObject;
			}
			else
			{
				_bullet = Instantiate(Resources.Load("Bullet"), position, rotation) as GameObject;
			}
			// Owner -1 and the bot's name, so a player it kills reads "Killed By" this bot.
			_bullet.GetComponent<Bullet>().SetBullet(Weapon, BG, -1, position, rotation, j, Name, transform.localScale.x, false);
			_bullet.transform.parent = BS;
		}
	}

	[PunRPC]
	void scoreup(int s)
	{
		score += s;
	}

	/// <summary>
	/// Runs on the master, which removes the bot at 0 HP so that setMaster spawns another.
	/// </summary>
	[PunRPC]
	void shot(int power, int owner)
	{
		if (!Alive)
		{
			return;
		}
		HP -= power;
		if (HP <= 0)
		{
			pv.RPC("dead", PhotonTargets.All, owner);
			PhotonNetwork.Destroy(gameObject);
		}
	}

	/// <summary>
	/// The killer's client gets the kill and experience worth half the bot's score plus 50.
	/// </summary>
	[PunRPC]
	void dead(int owner)
	{
		Alive = false;
		if (GM.MyID == owner)
		{
			GM.AlretText.GetComponent<AlertText>().setText("You Killed " + Name, 1, 3f);
			GM.addExp(score / 2 + 50);
		}
	}
}

/*
 * A trigger relay on a child of an AI. A ScoreBox hit sends scoreup to all clients, and a sword or
 * explosion hit sends shot, with its power and owner, to the master client.
 */
using UnityEngine;

public class aiget : MonoBehaviour {

	public Ai AI;
	// Use this for initialization
	void Start () {
		AI = transform.parent.GetComponent<Ai>();
	}

	public void OnTriggerEnter(Collider coll)
	{

		if(coll.CompareTag("ScoreBox"))
		{
			// Integer division, floored at 1: aiai 7 and childCount 2 give 2, and aiai 2 with
			// childCount 2 gives 1.
			int multiplier = (AI.GM.aiai-AI.GM.PM.childCount)/2;
			if(multiplier<1)
				multiplier=1;

			AI.pv.RPC("scoreup",PhotonTargets.All,coll.GetComponent<ScoreBox>().Score*multiplier);
		}
		if(coll.CompareTag("Sword"))//\uce7c
		{
			AI.pv.RPC("shot",PhotonTargets.MasterClient,coll.GetComponent<Sword>().Power,coll.GetComponent<Sword>().PC.PID);
			
		}
		else if(coll.CompareTag("Explosion"))
		{
			AI.pv.RPC("shot",PhotonTargets.MasterClient,coll.GetComponent<Explosion>().Power,coll.GetComponent<Explosion>().Owner);
			
		}
	}
}

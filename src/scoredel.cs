/*
 * Two seconds after starting, moves its first child, if any, under g.
 */
using UnityEngine;

public class scoredel : MonoBehaviour {
	public Transform g;
	// Use this for initialization
	void Start () 
	{
		Invoke("del", 2f);
	}
	
	void del()
	{
		if(transform.childCount>0)
        {
            transform.GetChild(0).parent = g;
        }
	}
}

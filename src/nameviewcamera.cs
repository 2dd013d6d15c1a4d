/*
 * Turns this object toward the main camera every 0.2 seconds.
 */
using UnityEngine;

public class nameviewcamera : MonoBehaviour
{
	void Start ()
	{
		InvokeRepeating ("ViewCameraInvoke", 0.2f, 0.2f);
	}

	void ViewCameraInvoke ()
	{
		transform.LookAt (Camera.main.transform.position);
	}
}

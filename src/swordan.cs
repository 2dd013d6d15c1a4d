/*
 * Clears the Shoot_c animator flag whenever its attached state is exited.
 */
using UnityEngine;

public class swordan : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator,AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool("Shoot_c", false);
	}
}

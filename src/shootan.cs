/*
 * Clears the Shoot_b animator flag when its attached state is exited.
 */
using UnityEngine;

public class shootan : StateMachineBehaviour {
	public override void OnStateExit(Animator animator,AnimatorStateInfo stateInfo, int layerIndex )
	{
		animator.SetBool("Shoot_b", false);
	}
}

/*
 * A button handler that opens the weapon picker through ViewManager.VM.inWeapon.
 */
using UnityEngine;

public class WeaponSelectButton : MonoBehaviour
{

	public void OnClicked()
	{
		ViewManager.VM.inWeapon();
	}

}

/*
 * Switches which UI panels and preview model are visible for the login, menu and in-game states,
 * and toggles the grenade, trap and dynamite objects. VM is set in Start, which also shows the
 * login state; inLogin also resets GM.
 */
using UnityEngine;

public class ViewManager : MonoBehaviour
{
	public static ViewManager VM;
	public GameObject MainMenu;
	public GameObject PlayMenu;
	public GameObject WeaponMenu;
	public GameObject LobbyMenu;
	public GameObject ServerPanel;

	public GameObject Alret;

	public GameObject Model;

	public GameObject Trap;
	public GameObject Grenade;
	public GameObject Dynamite;

	public GameManager GM;


	// Use this for initialization
	void Start ()
	{
		VM = this;
		inLogin();
	}
	
	public  void inLogin()//로비에서 보이는 화면
	{
		ServerPanel.SetActive(false);
		MainMenu.SetActive(false);
		PlayMenu.SetActive(false);
		WeaponMenu.SetActive(false);
		Model.SetActive(false);
		LobbyMenu.SetActive(true);
		GM.Reset();
	}

	public void inMenu()
	{
		// inMenu changes neither WeaponMenu nor ServerPanel; it also reloads the gold display
		// through GM.getGold.
		MainMenu.SetActive(true);
		GM.getGold();
		PlayMenu.SetActive(false);
		Model.SetActive(true);	
		LobbyMenu.SetActive(true);
	}

	public void inGame()//게임 할때
	{
		LobbyMenu.SetActive(false);

		MainMenu.SetActive(false);
		PlayMenu.SetActive(true);
		Model.SetActive(false);
	}

	public void inWeapon()
	{
		WeaponMenu.SetActive(true);
		// The picker is activated before open is called, which refreshes its buttons from the
		// current level and ammo.
		WeaponMenu.GetComponent<WeaponSelect>().open();
	}

	public void inGrenade(bool vis)
	{
		if(vis)
			Grenade.SetActive(true);
		else
			Grenade.SetActive(false);
	}
	public void inTrap(bool vis)
	{
		if(vis)
			Trap.SetActive(true);
		else
			Trap.SetActive(false);
	}
	public void inDynamite(bool vis)
	{
		if(vis)
			Dynamite.SetActive(true);
		else
			Dynamite.SetActive(false);
	}

	/// <summary>
	/// The two alert helpers differ only in the last setText argument, 2f here and 1f below.
	/// </summary>
	public void AlretText(string s)
	{
		Alret.GetComponent<AlertText>().setText(s,3,2f);		
	}
	public void AlretText1s(string s)
	{
		Alret.GetComponent<AlertText>().setText(s,3,1f);
		
	}
}

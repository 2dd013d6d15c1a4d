/*
 * Fills the weapon picker from the player's level and ammo, then applies a choice. open first sets
 * children 1–10 to their locked sprites with disabled buttons. It then unlocks children 1, 3, 4
 * and 7 at levels 4, 8, 12 and 16, with each check nested inside the one before. Children 2, 5, 6,
 * 8, 9 and 10 are enabled only while the matching ammo count exceeds weaponammoen, and they show
 * the difference. OnClicked maps weapon n to sprite w[n-1], sends the choice to GM.PC and hides
 * the picker. GM is looked up by name the first time it is needed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelect : MonoBehaviour
{
	GameManager GM;
	public Image WC;
	public Sprite[] w = new Sprite[10];
	public Sprite[] wd = new Sprite[10];
	public void open()
	{
		if(GM ==null)
			GM = GameObject.Find("GameManager").GetComponent<GameManager>();

		
		// Child 0 is never changed here; child i takes wd[i], so both sprite arrays are indexed by
		// child position.
		for(int i=1;i<11; i++)
		{
			transform.GetChild(i).GetComponent<Image>().sprite = wd[i];
			transform.GetChild(i).GetComponent<Button>().enabled = false;
		}

		// Example: at level 10 children 1 and 3 are unlocked, and 4 and 7 stay locked.
		if(GM.Level>=4)
		{
			transform.GetChild(1).GetComponent<Image>().sprite = w[1];
			transform.GetChild(1).GetComponent<Button>().enabled = true;


			if(GM.Level>=8)
			{
				transform.GetChild(3).GetComponent<Image>().sprite = w[3];
				transform.GetChild(3).GetComponent<Button>().enabled = true;

				if(GM.Level>=12)
				{
					transform.GetChild(4).GetComponent<Image>().sprite = w[4];
					transform.GetChild(4).GetComponent<Button>().enabled = true;

					if(GM.Level>=16)
					{
							transform.GetChild(7).GetComponent<Image>().sprite = w[7];
							transform.GetChild(7).GetComponent<Button>().enabled = true;
					}
				}
			}
			
		}
		// Example: Weapon3ammo 5 and weaponammoen 2 give the label "3". In the else branch the
		// image is hidden, and the button stays disabled from the loop above.
		if(GM.PC.Weapon3ammo>GM.weaponammoen)
		{
			Transform a = transform.GetChild(2);
			a.GetComponent<Image>().enabled = true;
			a.GetComponent<Image>().sprite = w[2];
			a.GetComponent<Button>().enabled = true;
			a.GetChild(0).GetComponent<Text>().text =(GM.PC.Weapon3ammo-GM.weaponammoen).ToString();
		}		
		else
		{
			Transform a = transform.GetChild(2);
			a.GetComponent<Image>().enabled = false;
			a.GetChild(0).GetComponent<Text>().text =string.Empty;
		}
		if(GM.PC.Weapon6ammo>GM.weaponammoen)
		{
			Transform a = transform.GetChild(5);
			a.GetComponent<Image>().enabled = true;
			a.GetComponent<Image>().sprite = w[5];
			a.GetComponent<Button>().enabled = true;
			a.GetChild(0).GetComponent<Text>().text =(GM.PC.Weapon6ammo-GM.weaponammoen).ToString();
		}	
		else
		{
			Transform a = transform.GetChild(5);
			a.GetComponent<Image>().enabled = false;
			a.GetChild(0).GetComponent<Text>().text =string.Empty;
		}
		if(GM.PC.Weapon7ammo>GM.weaponammoen)
		{
			Transform a = transform.GetChild(6);
			a.GetComponent<Image>().enabled = true;
			a.GetComponent<Image>().sprite = w[6];
			a.GetComponent<Button>().enabled = true;
			a.GetChild(0).GetComponent<Text>().text =(GM.PC.Weapon7ammo-GM.weaponammoen).ToString();
		}		
		else
		{
			Transform a = transform.GetChild(6);
			a.GetComponent<Image>().enabled = false;
			a.GetChild(0).GetComponent<Text>().text =string.Empty;
		}		
		if(GM.PC.Weapon9ammo>GM.weaponammoen)
		{
			Transform a = transform.GetChild(8);
			a.GetComponent<Image>().enabled = true;
			a.GetComponent<Image>().sprite = w[8];
			a.GetComponent<Button>().enabled = true;
			a.GetChild(0).GetComponent<Text>().text =(GM.PC.Weapon9ammo-GM.weaponammoen).ToString();
		}		
		else
		{
			Transform a = transform.GetChild(8);
			a.GetComponent<Image>().enabled = false;
			a.GetChild(0).GetComponent<Text>().text =string.Empty;
		}
		if(GM.PC.Weapon10ammo>GM.weaponammoen)
		{
			Transform a = transform.GetChild(9);
			a.GetComponent<Image>().enabled = true;
			a.GetComponent<Image>().sprite = w[9];
			a.GetComponent<Button>().enabled = true;
			a.GetChild(0).GetComponent<Text>().text =(GM.PC.Weapon10ammo-GM.weaponammoen).ToString();
		}		
		else
		{
			Transform a = transform.GetChild(9);
			a.GetComponent<Image>().enabled = false;
			a.GetChild(0).GetComponent<Text>().text =string.Empty;
		}		
		if(GM.PC.Weapon11ammo>GM.weaponammoen)
		{
			Transform a = transform.GetChild(10);
			a.GetComponent<Image>().enabled = true;
			a.GetComponent<Image>().sprite = w[10];
			a.GetComponent<Button>().enabled = true;
			a.GetChild(0).GetComponent<Text>().text =(GM.PC.Weapon11ammo-GM.weaponammoen).ToString();
		}		
		else
		{
			Transform a = transform.GetChild(10);
			a.GetComponent<Image>().enabled = false;
			a.GetChild(0).GetComponent<Text>().text =string.Empty;
		}		
	}

	

	public void OnClicked(int Weapon)
	{
		if(GM ==null)
			GM = GameObject.Find("GameManager").GetComponent<GameManager>();
		// The ammo label resets to "0" for every pick; only weapon 8 overwrites it with "Sword".
		GM.AmmoText.text = "0";
		// Weapons 1–11 map to w[0]–w[10]; any other number leaves WC unchanged but is still sent
		// to the player.
		if(Weapon ==1)
		{
			WC.sprite = w[0];
		}
		else if(Weapon ==2)
		{
			WC.sprite = w[1];
		}
		else if(Weapon ==3)
		{
			WC.sprite = w[2];
		}
		else if(Weapon ==4)
		{
			WC.sprite = w[3];
		}
		else if(Weapon ==5)
		{
			WC.sprite = w[4];
		}
		else if(Weapon ==6)
		{
			WC.sprite = w[5];
		}
		else if(Weapon ==7)
		{
			WC.sprite = w[6];
		}
		else if(Weapon ==8)
		{
			WC.sprite = w[7];
			GM.AmmoText.text = "Sword";
		}
		else if(Weapon ==9)
		{
			WC.sprite = w[8];
		}
		else if(Weapon ==10)
		{
			WC.sprite = w[9];
		}
		else if(Weapon ==11)
		{
			WC.sprite = w[10];
		}

		// When PC is null the send is skipped, but the sprite change and the closing of the picker
		// still happen.
		if(GM.PC !=null)
		GM.PC.WeaponSend(Weapon);
	
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the picker without changing the weapon.
	/// </summary>
	public void OnClicked2()
	{
		if(GM ==null)
			GM = GameObject.Find("GameManager").GetComponent<GameManager>();
		this.gameObject.SetActive(false);
	}
}

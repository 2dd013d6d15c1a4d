/*
 * Saves the chosen server index to PlayerPrefs, then passes it to ServerManager.
 */
using UnityEngine;

public class serverselect : MonoBehaviour {
    public GameObject sp; //serverObject

    public void OnClicked(int i)
    {
        PlayerPrefs.SetInt("ServerSelect", i);
        PlayerPrefs.Save();
        ServerManager.SM.ServerSelect(i);
    }
}

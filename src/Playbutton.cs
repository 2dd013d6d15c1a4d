/*
 * Spawns the local player into the Photon room under a checked name, then sets level 1 and
 * switches the view to the game. OnClicked is the normal start. OnClicked5 does the same and then
 * adds 2000 experience through addExpd. NickAds_Button calls it after a finished ad. Check decides
 * whether a typed name may be used.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Playbutton : MonoBehaviour {

    public InputField input;

    /// <summary>
    /// Returns true when the text contains any of a fixed list of blocked substrings.
    /// string.Contains compares ordinally and is case-sensitive.
    /// </summary>
    public bool Check(String text)
    {
        Boolean blocked = false;
        if (text.Contains("느금")){
            blocked = true;
        }else if(text.Contains("애미")){
            blocked = true;
        }else if (text.Contains("애비")){
            blocked = true;
        }else if (text.Contains("씨발")){
            blocked = true;
        }else if (text.Contains("좆")){
            blocked = true;
        }
        else if (text.Contains("개새끼")){
            blocked = true;
        }else if (text.Contains("니미")){
            blocked = true;
        }else if (text.Contains("창년")){
            blocked = true;
        }else if (text.Contains("창녀")){
            blocked = true;
        }else if (text.Contains("sex")){
            blocked = true;
        }else if (text.Contains("섹스")){
            blocked = true;
        }else if (text.Contains("따먹")){
             blocked = true;
        }else if (text.Contains("보지")){
             blocked = true;
        }else if (text.Contains("자지")) {
            blocked = true;
        }
        return blocked;
    }

    /// <summary>
    /// The fallback name is "P" followed by a number from 1000 to 9998. The typed name is used only
    /// when it is non-empty and passes Check.
    /// </summary>
    public void OnClicked()
    {
        var SB = new StringBuilder();
        SB.Append("P");
        SB.Append(UnityEngine.Random.Range(1000, 9999));
        string ranName = SB.ToString();
        if (input != null && input.text.Length > 0 && !Check(input.text))
        {
            // A name starting with a space gets a "P" in front, so " bob" becomes "P bob". The new
            // text is also written back to the input field.
            if (input.text.StartsWith(" "))
            {
                var SB2 = new StringBuilder();
                SB2.Append("P");
                SB2.Append(input.text);
                input.text = SB2.ToString();
            }
            ranName = input.text;
        }

        PhotonNetwork.player.name = ranName;
        // Spawn data: player id, name, saved "Base" (default 36), saved "Item" (default 20), and
        // the handgun.
        object[] dat = new object[5];
        dat[0] = PhotonNetwork.player.ID;
        dat[1] = ranName;
        dat[2] = PlayerPrefs.GetInt("Base",36);
        dat[3] = PlayerPrefs.GetInt("Item", 20);
        dat[4] = GameManager.Weapon_Handgun;
        // Integer Random.Range excludes 4, so one of the four spawn areas is chosen.
        int r = UnityEngine.Random.Range(0,4);
        if (r==0)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(122, 159f), 12f, UnityEngine.Random.Range(-91f, -170f)),
            Quaternion.identity, 0, dat);
        }
         else if (r == 1)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(-221, -20f), 12f, UnityEngine.Random.Range(-135f, -180f)),
            Quaternion.identity, 0, dat);
        }
         else if (r == 2)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(-217, -155f), 12f, UnityEngine.Random.Range(115f, 15f)),
            Quaternion.identity, 0, dat);
        } else if (r == 3)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(71, 136f), 12f, UnityEngine.Random.Range(214f, 166f)),
            Quaternion.identity, 0, dat);
        }
        // setLevel(1) sets the level and its threshold but keeps any Exp still in GameManager.
        GameObject.Find("GameManager").GetComponent<GameManager>().setLevel(1);
        ViewManager.VM.inGame();
    }

    /// <summary>
    /// Same spawn as OnClicked. The extra 2000 experience skips LevelUp, so levels come with the
    /// next addExp. Starting from level 1 with no experience, 2000 gives level 9 with 200 of 450.
    /// </summary>
    public void OnClicked5()
    {
        var SB = new StringBuilder();
        SB.Append("P");
        SB.Append(UnityEngine.Random.Range(1000, 9999));
        string ranName = SB.ToString();
        if (input != null && input.text.Length > 0 && !Check(input.text))
        {
            if (input.text.StartsWith(" "))
            {
                var SB2 = new StringBuilder();
                SB2.Append("P");
                SB2.Append(input.text);
                input.text = SB2.ToString();
            }
            ranName = input.text;
        }

        PhotonNetwork.player.name = ranName;
        object[] dat = new object[5];
        dat[0] = PhotonNetwork.player.ID;
        dat[1] = ranName;
        dat[2] = PlayerPrefs.GetInt("Base", 36);
        dat[3] = PlayerPrefs.GetInt("Item", 20);
        dat[4] = GameManager.Weapon_Handgun;
        int r = UnityEngine.Random.Range(0, 4);
        if (r == 0)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(122, 159f), 12f, UnityEngine.Random.Range(-91f, -170f)),
            Quaternion.identity, 0, dat);
        }
        else if (r == 1)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(-221, -20f), 12f, UnityEngine.Random.Range(-135f, -180f)),
            Quaternion.identity, 0, dat);
        }
        else if (r == 2)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(-217, -155f), 12f, UnityEngine.Random.Range(115f, 15f)),
            Quaternion.identity, 0, dat);
        }
        else if (r == 3)
        {
            PhotonNetwork.Instantiate("Player_01", new Vector3(UnityEngine.Random.Range(71, 136f), 12f, UnityEngine.Random.Range(214f, 166f)),
            Quaternion.identity, 0, dat);
        }
        GameObject.Find("GameManager").GetComponent<GameManager>().setLevel(1);
        ViewManager.VM.inGame();
        GameObject.Find("GameManager").GetComponent<GameManager>().addExpd(2000);
    }
}

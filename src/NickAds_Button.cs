/*
 * Shows rewarded ads. A gold button adds 10 gold to PlayerPrefs when the ad is watched to the end;
 * any other button spawns the player through Playbutton.OnClicked5.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class NickAds_Button : MonoBehaviour {

    public bool gold;
    public Playbutton Pb;

    /// <summary>
    /// Initializes ads once on Android or iOS. On any other platform, non-gold buttons are
    /// destroyed and gold buttons stay.
    /// </summary>
    void Awake()
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize("YOUR_ANDROID_GAME_ID", false);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize("YOUR_IOS_GAME_ID", false);
            }
        }

        else if (!gold)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Sets ServerManager.SM.ad before showing the ad, and HandleShowResult clears it. A gold
    /// button hides itself as soon as the ad starts, so it can pay out only once while it exists.
    /// </summary>
    public void OnClicked()
    {
        ServerManager.SM.ad = true;
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(null, options);
            if (gold)
            {
                
                gameObject.SetActive(false);
            }
        }
        else
        {
            ViewManager.VM.AlretText("No Ads");
        }
    }

    /// <summary>
    /// Only a finished ad gives a reward; a skipped or failed ad just shows an alert.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        ServerManager.SM.ad = false;
        switch (result)
        {
            case ShowResult.Finished:
                {

                    if (gold)
                    {
                        // Adds 10 to the stored total and saves at once, then refreshes the gold
                        // label.
                        PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold", 0) + 10);
                        PlayerPrefs.Save();
                        SoundManager.SM.PlayAudio(SoundManager.SM.GetCoin, 1f);
                        GameManager.GM.getGold();
                    }
                    else
                    {
                        Pb.OnClicked5();
                    }
				    break;
                }
			case ShowResult.Skipped:
			{
				ViewManager.VM.AlretText("Ad Cancle");
				break;
			}
            case ShowResult.Failed:
            {
                ViewManager.VM.AlretText("Ad Failed");
                break;
            }
        }
    }
}

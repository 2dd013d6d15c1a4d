/*
 * Runs one match on this client: it sets up the frame rate, ads and analytics, then tracks the
 * local player's level, experience, score, HP and gold and shows them in the UI. Start begins two
 * loops that re-arm themselves with Invoke. setMaster tops up pickups and bots, but only on the
 * Photon master client, and it refills local score boxes on every client. updateRank redraws the
 * ping label and the ranking every 3 seconds. Level, Exp and the local HP each have a shadow copy
 * kept at a fixed offset (Levelb, Expb, hp). addExp and HPHitm compare each pair and call bugdead
 * on any mismatch while the player is alive, so every change to one value must also be made to its
 * copy.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so code that reads GameManager.GM before this Start has run gets null.
    /// </summary>
    public static GameManager GM;
    public Player_Controller PC;
    public int Level = 1;
    /// <summary>
    /// Kept at Level + 1265 by setLevel and LevelUp; addExp and HPHitm treat any other gap as
    /// tampering.
    /// </summary>
    private int Levelb = 1000 + 266;
    public int NeedExp = 50;
    public int MyID;
    public GameObject Bulletobj;
    public GameObject Grenadeobj;
    public int Exp;
    /// <summary>
    /// Kept at Exp + 1268; every change to Exp in this class is also applied here.
    /// </summary>
    private int Expb = 1000 + 268;
    public int Score;
    public Slider Exp_Gauge;
    public Text Exp_Level;
    public Text Score_Text;
    public Text AmmoText;
    public Text RankList;
    public Text AlretText;
    public Slider HP_Gauge;
    public Text HPText;
    public Text GoldText;
    public Text PingText;
    public Transform Medi;
    public Transform Gold;
    public Transform Item;
    public Transform Grenade;
    public Transform Ammo;
    public Transform AI;
    public Transform Barrel;
    public WeaponSelect WS;
    public Transform PM;
    public Transform AM;
    public GameObject WA;
    public GameObject GA;
    private Transform scorelist;
    public Transform scorelistg;
    public float killtime;
    public int killcount;
    /// <summary>
    /// Mirrors PC.HP at an offset of 1168; HPHitp and HPHitm change both values, and HPHitm checks
    /// the gap.
    /// </summary>
    private int hp = 1000 + 168;
    public int ADCount;
    public int myGold;
    private int ExpPerLevel = 50;
    /// <summary>
    /// Bot names picked at random in setMaster; the array has 67 slots.
    /// </summary>
    private string[] ainame = new string[67];
    public float ping;
    /// <summary>
    /// Set from the ping in updateRank.
    /// </summary>
    public float ping2;
    /// <summary>
    /// Total of players plus bots that the master client fills the match up to; Start raises it to
    /// 12 in the Windows editor.
    /// </summary>
    public int aiai = 9;
    /// <summary>
    /// Counts updateRank runs, and every 20th run triggers the analytics hit and the room-size cap.
    /// </summary>
    private int rankRefreshes;
    public int weaponammoen = 1000 + 238;
    public static int Weapon_Handgun = 1; 

    void Start()
    {
        GM = this;
        // vSync is switched off so that the targetFrameRate of 45 set below takes effect.
        QualitySettings.vSyncCount = 0;
        FCamera= Camera.main.GetComponent<Follow_Camera>();
        // Keeps the screen from dimming while the match is running.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 45;

        scorelist = GameObject.Find("Scorelist").transform;
        scorelistg = GameObject.Find("Scorelist_G").transform;

        GoogleMobileAd.Init();
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!GoogleMobileAd.InterstisialUnitId.Equals("YOUR_ANDROID_INTERSTITIAL_UNIT_ID"))
            {
                Application.Quit();
            }
        } 
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!GoogleMobileAd.InterstisialUnitId.Equals("YOUR_IOS_INTERSTITIAL_UNIT_ID"))
            {
                Application.Quit();
            }
        }
        
        // These handlers set ServerManager.SM.ad to true once an interstitial has loaded and back
        // to false once it closes.
        GoogleMobileAd.OnInterstitialLoaded += GoogleMobileAd_OnInterstitialLoaded;
        GoogleMobileAd.OnInterstitialClosed += GoogleMobileAd_OnInterstitialClosed;

        GoogleAnalytics.StartTracking();

        ainame[0] = "Jez";
        ainame[1] = "asdasd";
        ainame[2] = "TORRRRR";
        ainame[3] = "g";
        ainame[4] = "kkk";
        ainame[5] = "oh";
        ainame[6] = "Mike";
        ainame[7] = "shark";
        ainame[8] = "SOSOS";
        ainame[9] = "spainM";
        ainame[10] = "TAIWAN";
        ainame[11] = "tt";
        ainame[12] = "2315";
        ainame[13] = "ArenaCloser";
        ainame[14] = "song";
        ainame[15] = "jedi";
        ainame[16] = "ddd";
        ainame[17] = "Recca";
        ainame[18] = "good";
        ainame[19] = "PlzKillMe";
        ainame[20] = "Adam";
        ainame[21] = "RX93";
        ainame[22] = "ㅋㅋ";
        ainame[23] = "킬러";
        ainame[24] = "Stable";
        ainame[25] = "P.Z.T";
        ainame[26] = "홍길동";
        ainame[27] = "스트라이커";
        ainame[28] = "Killer";
        ainame[29] = "ㅜ.ㅜ";
        ainame[29] = "ㅡㅡ";
        ainame[30] = "My";
        ainame[31] = "Baby";
        ainame[32] = "fewrga";
        ainame[33] = "만두";
        ainame[34] = "wwwwwww";
        ainame[35] = "K I L L";
        ainame[36] = "P.....";
        ainame[37] = "Maker";
        ainame[38] = "Lelor";
        ainame[39] = ":)";
        ainame[40] = "lol";
        ainame[41] = "foxman";
        ainame[42] = "totos";
        ainame[43] = "99281982";
        ainame[44] = "omainK";
        ainame[45] = "1.34";
        ainame[46] = "니코니코니";
        ainame[47] = "안녕하세요";
        ainame[48] = "초보";
        ainame[49] = "bin";
        ainame[50] = "RWWWQQ";
        ainame[51] = "ToonCha";
        ainame[52] = "????";
        ainame[53] = "Nihao";
        ainame[54] = "socool";
        ainame[55] = "coooooool";
        ainame[56] = "Market";
        ainame[57] = "6.6";
        ainame[58] = "weapon";
        ainame[59] = "Dont Touch";
        ainame[60] = "V";
        ainame[61] = "DDT";
        ainame[62] = "Soccer";
        ainame[63] = "8";
        ainame[64] = ".";
        ainame[65] = "Rollor";
        ainame[66] = "zzzzz";

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            aiai = 12;
        }
        PM = GameObject.Find("PlayerManager").transform;
        AM = GameObject.Find("AIManager").transform;
        // Starts both loops: updateRank after 3 s, then every 3 s; setMaster after 1 s, then every
        // 0.1 s or 1 s.
        Invoke("updateRank", 3f);
        Invoke("setMaster", 1f);

    }

    void GoogleMobileAd_OnInterstitialLoaded() {
        ServerManager.SM.ad = true;
    }

    void GoogleMobileAd_OnInterstitialClosed() {
        ServerManager.SM.ad = false;
    }
    public void selfdead()
    {
        PC.mydead();
    }
    public void setKilltime()
    {
        killtime = 10;
    }
    public void setKillcount()
    {
        killcount += 1;
    }
    public int getKillcount()
    {
        return killcount;
    }
    Follow_Camera FCamera;
    /// <summary>
    /// The type argument is not read, so every failed check ends the same way: an alert for 5 s,
    /// then the player's death.
    /// </summary>
    public void bugdead(int type)
    {
        AlretText.GetComponent<AlertText>().setText("Checked Hacking \nYou Dead", 2, 5f);
        PC.mydead();
    }
    /// <summary>
    /// Returns to level-one state, re-equips the handgun, clears the kill counters and the camera
    /// offset, and rerolls WA's ammo. GA is turned on only when Random.Range(0, 10) gives 0 or 1,
    /// which is 2 resets in 10.
    /// </summary>
    public void Reset()
    {
        Level = 1;
        Levelb = 1000 + 266;
        NeedExp = ExpPerLevel;
        hp = 1000 + 178;
        Exp = 0;
        Expb = 1000 + 268;
        Score = 0;
        Exp_Level.text = "LV.1";
        Score_Text.text = "0";
        Exp_Gauge.value = 0;
        HP_Gauge.value = 1;
        HPText.text = "HP 10 / 10";
        WS.OnClicked(Weapon_Handgun);
        killcount = 0;
        killtime = 0;
        FCamera.vogan2 = 0;
        WA.SetActive(true);
        WA.GetComponent<RandomAmmo>().ran();

        if (Random.Range(0, 10) <= 1)
        {
            GA.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the level together with its shadow Levelb, and sets the threshold to l * 50; for
    /// example, level 3 needs 150. Exp is left as it is.
    /// </summary>
    public void setLevel(int l)
    {
        Level = l;
        Levelb = 1000 + l + 265;

        NeedExp = l * ExpPerLevel;
        Exp_Level.text = "LV." + l;
    }
    /// <summary>
    /// Scene objects belong to the room, not to this client. Each capped group grows by at most one
    /// spawn per call, so the pickups fill up gradually over many calls.
    /// </summary>
    public void setMaster()
    {
        try
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (Medi.childCount < 9)
                {
                    PhotonNetwork.InstantiateSceneObject("MediKit", new Vector3(Random.Range(-165, 140f), 2f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                }

                if (Gold.childCount < 3)
                {
                    PhotonNetwork.InstantiateSceneObject("Gold", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                }
                if (Item.childCount < 12)
                {
                    PhotonNetwork.InstantiateSceneObject("Speed", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                }

                // While fewer than 14 exist, each call adds three kinds of item at once.
                if (Grenade.childCount < 14)
                {
                    PhotonNetwork.InstantiateSceneObject("GItem", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    PhotonNetwork.InstantiateSceneObject("DItem", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    PhotonNetwork.InstantiateSceneObject("TItem", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                }
                if (Ammo.childCount < 30)
                {
                    // Integer Random.Range leaves out the upper bound, so each of the six ammo
                    // prefabs has a 1-in-6 chance.
                    int r3 = Random.Range(0, 6);
                    if (r3 == 0)
                    {
                        PhotonNetwork.InstantiateSceneObject("3ammo", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    }
                    else if (r3 == 1)
                    {
                        PhotonNetwork.InstantiateSceneObject("6ammo", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    }
                    else if (r3 == 2)
                    {
                        PhotonNetwork.InstantiateSceneObject("7ammo", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    }
                    else if (r3 == 3)
                    {
                        PhotonNetwork.InstantiateSceneObject("9ammo", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    }
                    else if (r3 == 4)
                    {
                        PhotonNetwork.InstantiateSceneObject("10ammo", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    }
                    else
                    {
                        PhotonNetwork.InstantiateSceneObject("11ammo", new Vector3(Random.Range(-165, 140f), 3f, Random.Range(-120f, 160f)), Quaternion.identity, 0, null);
                    }
                }
                // Bots fill whatever space the players leave. With aiai 9 and 3 players, one bot
                // spawns per call while fewer than 6 exist.
                int playerCount = PM.childCount;
                if (AI.childCount < aiai - playerCount)
                {
                    object[] datin = new object[2];
                    // The values 0 to 2 out of 0 to 10 give 3 bots in 11 a name of "A" plus a
                    // number from 1000 to 9998; the rest take a name from ainame.
                    if (Random.Range(0, 11) <= 2)
                    {
                        datin[0] = "A" + Random.Range(1000, 9999);
                    }
                    else
                    {
                        datin[0] = ainame[Random.Range(0, ainame.Length)];
                    }
                    // The second spawn value is 1, 2 or 3.
                    datin[1] = Random.Range(1, 4);
                    // These are the same four spawn areas that Playbutton uses for players, with a
                    // lower height.
                    int r = Random.Range(0, 4);
                    if (r == 0)
                    {
                        PhotonNetwork.InstantiateSceneObject("Player_AI", new Vector3(Random.Range(122, 159f), 1f, Random.Range(-91f, -170f)),
                            Quaternion.identity, 0, datin);
                    }
                    else if (r == 1)
                    {
                        PhotonNetwork.InstantiateSceneObject("Player_AI", new Vector3(Random.Range(-221, -20f), 1f, Random.Range(-135f, -180f)),
                            Quaternion.identity, 0, datin);
                    }
                    else if (r == 2)
                    {
                        PhotonNetwork.InstantiateSceneObject("Player_AI", new Vector3(Random.Range(-217, -155f), 1f, Random.Range(115f, 15f)),
                            Quaternion.identity, 0, datin);
                    }
                    else if (r == 3)
                    {
                        PhotonNetwork.InstantiateSceneObject("Player_AI", new Vector3(Random.Range(71, 136f), 1f, Random.Range(214f, 166f)),
                            Quaternion.identity, 0, datin);
                    }
                }

            }
            // Runs on every client, not only the master. It first reuses the first box parked
            // under scorelistg and loads a new ScoreBox only when that pool is empty.
            if (scorelist.transform.childCount < 300)
            {

                if (scorelistg.childCount > 0)
                {
                    GameObject cubesc = scorelistg.GetChild(0).gameObject;
                    cubesc.transform.position = new Vector3(Random.Range(-165, 140f), 1f, Random.Range(-120f, 160f));
                    cubesc.GetComponent<ScoreBox>().setScore(Random.Range(12, 40));
                    cubesc.transform.parent = scorelist;
                }
                else
                {
                    GameObject cubesc = Instantiate(Resources.Load("ScoreBox"), new Vector3(Random.Range(-165, 140f), 1f, Random.Range(-120f, 160f)), Quaternion.identity) as GameObject;
                    cubesc.transform.parent = scorelist;
                    cubesc.GetComponent<ScoreBox>().setScore(Random.Range(10, 40));
                }
            }
        }
        catch (System.Exception)
        {
        }
        // Any exception above is swallowed, so the loop always re-arms here: every 0.1 s while
        // there are fewer than 200 boxes, then every 1 s.
        if (scorelist.transform.childCount < 200)
        {
            Invoke("setMaster", 0.1f);
        }
        else
        {
            Invoke("setMaster", 1f);
        }
    }
    /// <summary>
    /// Runs the three shadow checks before adding, then adds exp to Exp, Expb and Score, updates
    /// the score label and calls PC._scoreup.
    /// </summary>
    public void addExp(int exp)
    {
        if (Level+1265 != Levelb && PC.Alive)
        {
            bugdead(1);
        }
        if (Expb != Exp+1268 && PC.Alive)
        {
            bugdead(2);
        }
        if (PC.MaxHP > Level + 9 && PC.Alive)
        {
            bugdead(3);
        }
        Exp += exp;
        Expb += exp;
        Score += exp;
        Score_Text.text = Score.ToString();
        PC._scoreup();
        // LevelUp calls itself while experience is still left over, so one large gain can raise
        // several levels.
        if (Exp >= NeedExp)
        {
            LevelUp();
        }
        setGauge();
    }


    /// <summary>
    /// Adds experience without the shadow checks, PC._scoreup or LevelUp. The surplus is only
    /// turned into levels by the next addExp.
    /// </summary>
    public void addExpd(int exp)
    {
        Exp += exp;
        Expb += exp;
        Score += exp;
        Score_Text.text = Score.ToString();

        setGauge();
    }

    void updateRank()
    {
        int currentPing = PhotonNetwork.GetPing();
        StringBuilder sbping = new StringBuilder();
        sbping.Append("Ping : ");
        sbping.Append(currentPing);
        PingText.text = sbping.ToString();
        // For example, a 100 ms ping gives 0.12.
        ping2 = currentPing * 0.0012f;

        Dictionary<string, int> dic = new Dictionary<string, int>();

        StringBuilder sb = new StringBuilder();

        // Returning here skips the Invoke at the end, so the refresh loop stops for good.
        if (PM == null)
        {
            return;
        }
        for (int i = 0; i < PM.childCount; i++)
        {

            Player_Controller player = PM.GetChild(i).GetComponent<Player_Controller>();

            StringBuilder sb2 = new StringBuilder();
            sb2.Append(player.name);
            sb2.Append(" (");
            sb2.Append(player.score);
            sb2.Append(")");
            // The key is "name (score)", so two entries with the same name and score merge into
            // one row.
            dic[sb2.ToString()] = player.score;
        }

        for (int i = 0; i < AM.childCount; i++)
        {

            Ai bot = AM.GetChild(i).GetComponent<Ai>();

            StringBuilder sb2 = new StringBuilder();
            sb2.Append(bot.Name);
            sb2.Append(" (");
            sb2.Append(bot.score);
            sb2.Append(")");
            dic[sb2.ToString()] = bot.score;
        }

        var sort = dic.OrderByDescending(n => n.Value);



        for (int z = 0; z < sort.Count(); z++)
        {
            StringBuilder sb2 = new StringBuilder();
            sb2.Append(sort.ElementAt(z).Key);
            sb2.Append(" .");
            sb2.Append("#");
            sb2.Append(z + 1);
            sb2.Append("\n");
            sb.Append(sb2.ToString());


            // The loop breaks after z reaches 8, so at most nine rows are shown.
            if (z >= 8)
            {
                break;
            }

        }
        RankList.text = sb.ToString();
        Invoke("updateRank", 3f);
        rankRefreshes += 1;
        if (rankRefreshes >= 20)
        {
            rankRefreshes = 0;
            StringBuilder screenName = new StringBuilder();
            screenName.Append("Game-");
            screenName.Append(Application.platform.ToString());
            GoogleAnalytics.Client.SendScreenHit(screenName.ToString());

            // Every 20th refresh, which is about once a minute, the master client caps the room at
            // 23 players.
            if (PhotonNetwork.isMasterClient && PhotonNetwork.room.maxPlayers > 23)
            {
                PhotonNetwork.room.maxPlayers = 23;
            }
        }
    }

    /// <summary>
    /// Saves the amount to PlayerPrefs; getGold then shows the stored value rather than myGold.
    /// </summary>
    public void setGold(int gold)
    {
        myGold = gold;
        PlayerPrefs.SetInt("Gold", gold);
        getGold();
    }
    public void getGold()
    {
        GoldText.text = PlayerPrefs.GetInt("Gold", 0).ToString();
    }

    /// <summary>
    /// Raises Level, Levelb and MaxHP by one each and heals 1 HP. It subtracts the old threshold
    /// and sets NeedExp to Level * 50. For example, Level 1 with 120 Exp becomes Level 2 with 70 of
    /// 100.
    /// </summary>
    void LevelUp()
    {
        Level += 1;
        Levelb += 1;
        PC.MaxHP += 1;
        HPHitp(1);
        Exp = Exp - NeedExp;
        Expb = Expb - NeedExp;
        NeedExp = Level * ExpPerLevel;
        StringBuilder sb = new StringBuilder();
        sb.Append("LV.");
        sb.Append(Level);
        Exp_Level.text = sb.ToString();
        if (PC.pv.isMine)
        {
            // fs is Level * 0.03 below level 68 and a fixed 2.04 from 68 on, which equals 68 *
            // 0.03, so the size does not jump. At level 10 the scale is 1.3 and vogan2 is 0.66.
            float fs = 0;
            if (Level < 68)
            {
                fs = Level * 0.03f;
            }
            else
            {
                fs = 2.04f;
            }
            PC.transform.localScale = new Vector3(1 + fs, 1 + fs, 1 + fs);
            if (fs > 3)
            {
                fs = 3f;
            }
            FCamera.vogan2 = fs * 2.2f;
        }
        // The leftover Exp is checked against the new threshold; the sound plays only on the final
        // level.
        if (Exp >= NeedExp)
        {

            LevelUp();
        }
        else
        {
            SoundManager.SM.PlayAudio(SoundManager.SM.Levelup, 1f);
        }


    }

    /// <summary>
    /// Heals by h and caps HP at MaxHP; on a cap, hp is set to MaxHP + 1168 so the offset holds.
    /// Speed_Vogan3 grows with lost HP; for example, 4 of 10 HP gives 0.6.
    /// </summary>
    public void HPHitp(int h)
    {
        PC.HP += h;
        hp += h;
        if (PC.HP > PC.MaxHP)
        {
            PC.HP = PC.MaxHP;
            hp = PC.MaxHP+1168;
        }
        PC.Speed_Vogan3 = 1f - (float)PC.HP / PC.MaxHP;
        HP_Gauge.value = (float)PC.HP / PC.MaxHP;
        StringBuilder sb = new StringBuilder();
        sb.Append("HP ");
        sb.Append(PC.HP);
        sb.Append(" / ");
        sb.Append(PC.MaxHP);
        HPText.text = sb.ToString();
    }
    /// <summary>
    /// Subtracts the damage from both HP values first, then runs all four shadow checks, including
    /// the HP offset.
    /// </summary>
    public void HPHitm(int h)
    {
        PC.HP -= h;
        hp -= h;
        PC.Speed_Vogan3 = 1f - (float)PC.HP / PC.MaxHP;
        if (Level + 1265 != Levelb && PC.Alive)
        {
            bugdead(1);
        }
        if (Expb != Exp + 1268 && PC.Alive)
        {
            bugdead(2);
        }
        if (PC.MaxHP > Level + 9 && PC.Alive)
        {
            bugdead(3);
        }
        // Checked before the clamp, which moves both values together, so overkill damage still
        // leaves them at the same offset.
        if (PC.HP+1168 != hp)
        {
            bugdead(5);
        }
        
        // Clamps at zero and resets the shadow to 1168, keeping the offset.
        if (PC.HP < 0)
        {
            PC.HP = 0;
            hp = 1168;
        }
        
        HP_Gauge.value = (float)PC.HP / PC.MaxHP;
        StringBuilder sb = new StringBuilder();
        sb.Append("HP ");
        sb.Append(PC.HP);
        sb.Append(" / ");
        sb.Append(PC.MaxHP);
        HPText.text = sb.ToString();
    }


    /// <summary>
    /// The gauge shows the fraction of the threshold reached; for example, 30 Exp of 100 gives 0.3.
    /// </summary>
    void setGauge()
    {
        Exp_Gauge.value = (float)Exp / NeedExp;
    }

}

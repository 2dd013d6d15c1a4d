/*
 * Covers a running match from the local player's side: entering with saved preferences, naming,
 * movement and falls, each weapon's firing and reload, and the level-locked weapon menu. It also
 * covers experience and levelling, tamper checks, pickups and throwables. Each test sets
 * PlayerPrefs or GM values first, then calls Enter or drives the menus through Do. It then reads
 * UI texts, prefs and scene objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    [Fact]
    public void Enter_SpawnsTheNamedPlayerWithTheSavedLookAndAmmoPack()
    {
        // Base picks the skin texture and Item the accessory. TAT names the weapon of a stored
        // ammo pack and TAA holds its amount plus 1010, so 1060 gives weapon 6 fifty extra rounds,
        // and TAT reads 99 once the pack is used.
        PlayerPrefs.SetInt("Base", 40);
        PlayerPrefs.SetInt("Item", 3);
        PlayerPrefs.SetInt("TAT", 6);
        PlayerPrefs.SetInt("TAA", 1010 + 50);
        Enter("Tester");
        Assert.Equal("Tester", Player.name);
        Assert.Equal("Tester", Player.NamePan.text);
        Assert.Equal(0f, Player.transform.position.y, 2);
        Assert.True(Obj("PlayMenu").activeInHierarchy);
        Assert.Equal("LV.1", Text("Exp_Level"));
        Assert.Same(Player.transform, Camera.main.GetComponent<Follow_Camera>().Target);
        Assert.Equal("Skin/40", Player.GetComponent<SkinManager>().m.GetTexture("_MainTex").name);
        Assert.Equal("Item3", Player.transform.Find("Items").GetChild(0).name);
        Assert.Equal(1, Player.transform.Find("Items").childCount);
        Assert.Equal(GM.weaponammoen + 50, Player.Weapon6ammo);
        Assert.Equal(99, PlayerPrefs.GetInt("TAT", 0));
    }

    [Fact]
    public void Names_EmptyOrBlockedGetARandomPName_ALeadingSpaceAPrefix()
    {
        Do("wait 4");
        Playbutton pb = Obj("PlayButton").GetComponent<Playbutton>();
        // Types a name into the play button's field, presses it, waits a moment and returns the
        // name the new player got.
        string Spawn(string typed)
        {
            pb.input.text = typed;
            pb.OnClicked();
            Do("wait 0.1");
            return Player.name;
        }
        // An empty or blocked name becomes P followed by four digits, and a name starting with a
        // space keeps it behind a P, so " Tester" becomes "P Tester".
        Assert.Matches("^P[0-9]{4}$", Spawn(""));
        Assert.Matches("^P[0-9]{4}$", Spawn("sexy"));
        Assert.Equal("P Tester", Spawn(" Tester"));
    }

    [Fact]
    public void Move_WalksTurnsAndStandsOnTheGround_FasterWithASpeedBoost()
    {
        Enter();
        int toCentre = Player.transform.position.x < -31f ? 1 : -1;
        float x = Player.transform.position.x;
        Do("move " + toCentre + " 0 1");
        float plain = (Player.transform.position.x - x) * toCentre;
        // One second of walking covers 14 to 16 units, about 15 per second, and the player ends
        // facing the walk direction at ground height.
        Assert.InRange(plain, 14f, 16f);
        Assert.Equal(toCentre, Player.transform.forward.x, 2);
        Assert.Equal(0f, Player.transform.position.y, 2);
        Player.speedtime = 10f;
        x = Player.transform.position.x;
        Do("move " + -toCentre + " 0 1");
        Assert.True((x - Player.transform.position.x) * toCentre > plain + 2f);
    }

    [Fact]
    public void WalkingOffTheMap_IsADeathFromAFall()
    {
        Enter();
        Vector3 p = Player.transform.position;
        // These are the distances to each map edge, with x running from -221 to 159 and z from
        // -180 to 214. The nearest edge is walked for distance / 15 + 2 seconds, e.g. 30 units
        // take 4 s, two more than the walk needs.
        var ways = new[] { (159f - p.x, "1 0"), (p.x + 221f, "-1 0"), (214f - p.z, "0 1"), (p.z + 180f, "0 -1") };
        var way = ways.OrderBy(w => w.Item1).First();
        Do("move " + way.Item2 + " " + (way.Item1 / 15f + 2f));
        Assert.False(Player.Alive);
        Assert.True(Said("AlertText: \"Death from a fall\""));
    }

    [Fact]
    public void Fire_SendsPooledBullets_CountsDownAndReloads_AutomaticWeaponsFireUntilReleased()
    {
        GM.aiai = 0;
        Enter();
        // A 0.1 s press fires one bullet and takes the clip from 8 to 7.
        Do("fire 0.1");
        Assert.Equal("7", Text("AmmoText"));
        Assert.Equal(1, Obj("Bullets").transform.childCount);
        Do("wait 1");
        // After a second the bullet has left Bullets and sits in Bullet_Gabage.
        Assert.Equal(0, Obj("Bullets").transform.childCount);
        Assert.Equal(1, Obj("Bullet_Gabage").transform.childCount);
        // Holding Return for 4 s empties the clip, and 3 s later it is reloaded to 8.
        Do("key Return 4");
        Assert.True(Said("AmmoText: \"0\""));
        Do("wait 3");
        Assert.Equal("8", Text("AmmoText"));
        GM.setLevel(4);
        Do("click WeaponButton", "click Weapon2", "wait 3.3", "fire 1");
        Assert.Equal("15", Text("AmmoText"));
        // The count is still 15 a second after firing stopped, so the automatic weapon fires only
        // while held.
        Do("wait 1");
        Assert.Equal("15", Text("AmmoText"));
    }

    [Fact]
    public void Shotgun_FiresAFanOfSix_ReloadsFromTheStoredAmmo_AndFallsBackWhenItRunsOut()
    {
        GM.aiai = 0;
        PlayerPrefs.SetInt("TAT", 3);
        PlayerPrefs.SetInt("TAA", 1010 + 5);
        Enter();
        Do("click WeaponButton", "click Weapon3");
        // The shotgun shows clip/stored: 0 in the clip over the pack's 5.
        Assert.Equal("0/5", Text("AmmoText"));
        Do("wait 3", "fire 0.1");
        Transform bullets = Obj("Bullets").transform;
        Assert.Equal(6, bullets.childCount);
        // The six pellets point six ways, told apart by forward.x to two decimals.
        Assert.Equal(6, Enumerable.Range(0, 6).Select(i => bullets.GetChild(i).forward.x.ToString("0.00")).Distinct().Count());
        // The reload moved 3 of the 5 stored rounds and one shot used one, leaving 2/2. Two more
        // shots and a reload of the last 2 give 2/0, and emptying that clip switches back to
        // weapon 1.
        Assert.Equal("2/2", Text("AmmoText"));
        Do("fire 2.1", "wait 3");
        Assert.Equal("2/0", Text("AmmoText"));
        Do("fire 1.1");
        Assert.Equal(1, Player.Weapon);
    }

    [Fact]
    public void WeaponMenu_LocksByLevelAndAmmo_AChoiceChangesWeaponIconAndAmmo()
    {
        Enter();
        // A weapon counts as open when its menu button is enabled.
        bool Open(int w) { return Obj("Weapon" + w).GetComponent<Button>().enabled; }
        Do("click WeaponButton");
        Assert.DoesNotContain(Enumerable.Range(2, 10), Open);
        Do("click Weapon2", "click WeaponClose");
        Assert.Equal(1, Player.Weapon);
        GM.setLevel(8);
        Player.Weapon9ammo += 30;
        Do("click WeaponButton");
        // At level 8 with 30 stored rounds for weapon 9, weapons 2, 4 and 9 open, and weapon 9's
        // label shows the 30.
        Assert.Equal(new[] { 2, 4, 9 }, Enumerable.Range(2, 10).Where(Open));
        Assert.Equal("30", Obj("Weapon9").transform.GetChild(0).GetComponent<Text>().text);
        Do("click Weapon9");
        Assert.Equal(9, Player.Weapon);
        Assert.Equal("w9", Obj("WeaponButton").GetComponent<Image>().sprite.name);
        Assert.Equal("0/30", Text("AmmoText"));
        GM.setLevel(16);
        Do("click WeaponButton");
        Assert.Equal(new[] { 2, 4, 5, 8, 9 }, Enumerable.Range(2, 10).Where(Open));
    }

    [Fact]
    public void Sword_HurtsOncePerSwing_AndNeverItsOwner()
    {
        Enter();
        GM.setLevel(16);
        Do("click WeaponButton", "click Weapon8");
        Assert.Equal("Sword", Text("AmmoText"));
        Ai bot = Bot(0f, 4f);
        Do("fire 1.1");
        // One 1.1 s swing leaves the bot at 1 HP and the player still at 10.
        Assert.Equal(1, bot.HP);
        Assert.Equal(10, Player.HP);
    }

    [Fact]
    public void ScoreBoxes_GiveExperienceWithAPopup_AndLevelUps()
    {
        GM.aiai = 0;
        Enter();
        Transform box = Obj("Scorelist").transform.GetChild(0);
        box.GetComponent<ScoreBox>().setScore(60);
        box.position = Player.transform.position + new Vector3(0f, 1f, 0f);
        Do("wait 0.1");
        Assert.Equal("60", Text("Score_Text"));
        // 60 exp passes the 50 needed for level 2 with 10 carried over. The next level needs 100,
        // so the gauge is 10 / 100 = 0.1, max HP becomes 11 and the scale 1.06.
        Assert.Equal("LV.2", Text("Exp_Level"));
        Assert.Equal("HP 11 / 11", Text("HPText"));
        Assert.Equal(0.1f, GM.Exp_Gauge.value, 3);
        Assert.Equal(1.06f, Player.transform.localScale.x, 3);
        Assert.True(Said("Exp: \"+60\""));
        Do("wait 1");
        Assert.Equal(1, Obj("ExpG").transform.childCount);
    }

    [Fact]
    public void ALargeGain_ClimbsSeveralLevels_CarryingTheRest()
    {
        Enter();
        // 320 exp passes the 50, 100 and 150 needed for levels 2 to 4 with 20 left over, against
        // 200 for level 5, and max HP becomes 10 + 3 = 13.
        GM.addExp(50 + 100 + 150 + 20);
        Assert.Equal("LV.4", Text("Exp_Level"));
        Assert.Equal(20, GM.Exp);
        Assert.Equal(200, GM.NeedExp);
        Assert.Equal(13, Player.MaxHP);
        Assert.Equal(1.12f, Player.transform.localScale.x, 3);
    }

    [Theory]
    [InlineData("Level")]
    [InlineData("MaxHP")]
    [InlineData("HP")]
    public void ATamperedValue_KillsWithCheckedHacking(string value)
    {
        Enter();
        if (value == "Level") GM.Level = 5;
        if (value == "MaxHP") Player.MaxHP = 30;
        if (value == "HP") Player.HP = 30;
        // Each tampered value is written directly, then an HP hit or an experience gain triggers
        // the check that kills the player.
        if (value == "HP") GM.HPHitm(1); else GM.addExp(1);
        Assert.Equal("Checked Hacking \nYou Dead", Text("AlertText"));
        Assert.False(Player.Alive);
    }

    [Fact]
    public void Pickups_HealGiveGoldSpeedAmmoAndThrowables_AndExpire()
    {
        GM.aiai = 0;
        Enter();
        GameObject firstGold = GM.Gold.GetChild(0).gameObject;
        // The 5 HP hit leaves 5 of 10, and the medikit heals into 7 to 10.
        GM.HPHitm(5);
        Touch<medikit>(GM.Medi);
        Assert.InRange(Player.HP, 7, 10);
        Touch<gold>(GM.Gold);
        Assert.Equal(11, PlayerPrefs.GetInt("Gold", 0));
        Touch<speed>(GM.Item);
        Assert.True(Player.speedtime > 9f);
        Touch<ammo>(GM.Ammo);
        // The ammo box raises the summed stored rounds of weapons 3, 6, 7, 9, 10 and 11 above six
        // times GM.weaponammoen.
        Assert.True(new[] { Player.Weapon3ammo, Player.Weapon6ammo, Player.Weapon7ammo, Player.Weapon9ammo, Player.Weapon10ammo, Player.Weapon11ammo }.Sum() > 6 * GM.weaponammoen);
        Touch<grena>(GM.Grenade);
        Touch<Dyna>(GM.Grenade);
        Touch<trap>(GM.Grenade);
        Touch<trap>(GM.Grenade);
        // Two traps stack to a count of 2, shown on the Trap button's label, and the grenade and
        // dynamite buttons appear once owned.
        Assert.Equal(new[] { 1, 1, 2 }, new[] { Player.GrenadeCount, Player.DynamiteCount, Player.TrapCount });
        Assert.True(Obj("Grenade").activeInHierarchy && Obj("Dynamite").activeInHierarchy);
        Assert.Equal("2", Obj("Trap").transform.GetChild(0).GetComponent<Text>().text);
        Do("wait 30");
        // Thirty seconds later the first gold object has been destroyed.
        Assert.True(firstGold == null);
    }

    [Fact]
    public void Throws_ExplodeOnContactOrWhenAnEnemySteppsOnATrap_AndHurtWhatIsInReachForASecond()
    {
        Enter();
        Touch<grena>(GM.Grenade);
        Touch<Dyna>(GM.Grenade);
        Touch<trap>(GM.Grenade);
        Do("click Dynamite", "wait 1.5", "click Grenade", "wait 1.5");
        GameObject[] blasts = Host.Objects.Where(o => o.name == "Explosion(Clone)").ToArray();
        Assert.Equal(2, blasts.Length);
        Ai bot = Bot(0f, 0f);
        // The bot is moved into each blast in turn: the first found leaves it at 10 HP, the second
        // kills it.
        bot.transform.position = blasts[0].transform.position;
        Do("wait 0.1");
        Assert.Equal(10, bot.HP);
        bot.transform.position = blasts[1].transform.position;
        Do("wait 0.1");
        Assert.True(bot == null);
        bot = Bot(0f, 0f);
        // The trap is laid, the player steps away, and the bot put on it dies with the kill
        // credited to the player.
        Do("click Trap", "wait 1.5", "move 0 1 0.3", "wait 0.5");
        GameObject trapObj = Host.Objects.Single(o => o.name == "Trap(Clone)");
        bot.transform.position = trapObj.transform.position;
        Do("wait 0.1");
        Assert.True(bot == null);
        Assert.StartsWith("You Killed " + bot.Name, Text("AlertText"));
    }
}

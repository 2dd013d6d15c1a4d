/*
 * Exercises how a match ends and what a death or kill changes. The game is driven by commands
 * passed to Do, such as waits, clicks, firing and typed names, and the tests read back UI texts,
 * logged lines through Said, scores and scene objects. Kills come from a bot, from giving up, from
 * an explosion, or from the kill RPC that KilledByMe sends through a remote player's view. Tests
 * that must not be disturbed by bots set GM.aiai to 0 before calling Enter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DeathTests : GameTest
{
    [Fact]
    public void ABotThatKills_IsNamed_GainsTheReward_AndTheMenuReturnsAfterThreeSeconds()
    {
        Enter();
        Ai bot = Bot(0f, 8f);
        bot.Sight = 15f;
        int before = bot.score;
        // Steps game time in 0.1 s waits, at most 100 of them (10 s), and stops at the first step
        // where the player is dead, so the HP line checked next is the one logged at death.
        for (int i = 0; i < 100 && Player.Alive; i++) Do("wait 0.1");
        Assert.False(Player.Alive);
        Assert.True(Said("HPText: \"HP 0 / 10\""));
        Assert.Equal("Killed By " + bot.Name, Text("AlertText"));
        Assert.Equal(before + 50, bot.score);
        Do("wait 3");
        Assert.True(Obj("MainMenu").activeInHierarchy);
        Assert.True(Player == null);
    }

    [Fact]
    public void GivingUp_Dies_AndEverySecondDeathShowsAnInterstitial()
    {
        // The bot test below shows GM.aiai is the number of bots kept in the match, so zeroing it
        // before Enter leaves no bot to kill or be killed.
        GM.aiai = 0;
        Enter();
        Do("click GiveUp", "wait 3.1");
        // The first death shows no interstitial but sets ServerManager.SM.ad, and the second
        // give-up then shows it and clears the flag.
        Assert.False(Said("interstitial ad shown"));
        Assert.True(ServerManager.SM.ad);
        Do("name Tester", "click PlayButton", "wait 3", "click GiveUp");
        Assert.True(Said("[GoogleMobileAd] interstitial ad shown"));
        Assert.False(ServerManager.SM.ad);
    }

    [Fact]
    public void AHit_LowersHpAndTheGauge_WhichRegenerateTwelveSecondsLater()
    {
        GM.aiai = 0;
        Enter();
        var blast = (GameObject)Object.Instantiate(Resources.Load("Explosion"), Player.transform.position, Quaternion.identity);
        // The blast takes 3 of 10 HP, so the gauge reads 7 / 10 = 0.7, compared to three decimals.
        blast.GetComponent<Explosion>().setExplosion(99, 3);
        Do("wait 0.1");
        Assert.Equal("HP 7 / 10", Text("HPText"));
        Assert.Equal(0.7f, GM.HP_Gauge.value, 3);
        // HP is still 7 after 11.5 s and reaches 8 half a second later, about 12.1 s after the
        // hit.
        Do("wait 11.5");
        Assert.Equal("HP 7 / 10", Text("HPText"));
        Do("wait 0.5");
        Assert.Equal("HP 8 / 10", Text("HPText"));
    }

    /// <summary>The kill call that a remote client sends when the local player killed its player.</summary>
    static void KilledByMe(int id, string name)
    {
        // Each remote player stands id * 5 units along x, e.g. id 2 at +10, which is where the
        // test below finds the dropped gold.
        var remote = (GameObject)Object.Instantiate(Resources.Load("Player_01"), Player.transform.position + new Vector3(id * 5f, 0f, 0f), Quaternion.identity);
        PhotonView view = remote.GetComponent<PhotonView>();
        view.ownerId = id;
        view.instantiationData = new object[] { id, name, 36, 20, 1 };
        Do("wait 0.1");
        view.RPC("kill", PhotonTargets.All, id, Player.PID, name, Player.name, remote.transform.position, 50);
        Do("wait 0.1");
    }

    [Fact]
    public void KillingPlayers_CreditsTheKiller_WithMultiKillBonusesAndAGoldDrop()
    {
        GM.aiai = 0;
        Enter();
        KilledByMe(2, "Remote");
        Assert.Equal("You Killed Remote\n", Text("AlertText"));
        Assert.Equal(50, GM.Score);
        Assert.Contains(Enumerable.Range(0, GM.Gold.childCount), i => GM.Gold.GetChild(i).position.x == Player.transform.position.x + 10f);
        KilledByMe(3, "Two");
        Assert.Equal("You Killed Two\nDouble Kill!", Text("AlertText"));
        for (int id = 4; id <= 7; id++) KilledByMe(id, "P" + id);
        Assert.Equal("You Killed P7\nCrazy Kill!", Text("AlertText"));
        // Six kills earn 50 each, plus bonuses from the second kill on of 50, 100, 150, 200 and
        // again 200, so the bonus stops at 200: 300 + 700 = 1000.
        Assert.Equal(6 * 50 + 50 + 100 + 150 + 200 + 200, GM.Score);
        Do("wait 10");
        Assert.Equal(0, GM.killcount);
    }

    [Fact]
    public void Bots_FillTheBudgetWithListedNames_CollectBoxes_AndDieToBulletsCreditingTheShooter()
    {
        Do("wait 15");
        Ai[] bots = Enumerable.Range(0, GM.AM.childCount).Select(i => GM.AM.GetChild(i).GetComponent<Ai>()).ToArray();
        Assert.Equal(GM.aiai, bots.Length);
        string[] names = (string[])typeof(GameManager).GetField("ainame", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GM);
        Assert.All(bots, b => Assert.True(names.Contains(b.Name) || System.Text.RegularExpressions.Regex.IsMatch(b.Name, "^A[0-9]{4}$")));
        Assert.Contains(bots, b => b.score > 0);
        Do("name Tester", "click PlayButton", "wait 3");
        Ai bot = Bot(0f, 8f);
        // Read before firing because the bot is gone afterwards: half its score, rounded down by
        // integer division, plus 50, e.g. 31 points give 15 + 50 = 65.
        int reward = bot.score / 2 + 50;
        Do("fire 8");
        Assert.True(bot == null);
        Assert.StartsWith("You Killed " + bot.Name, Text("AlertText"));
        Assert.Equal(reward, GM.Score);
        Do("wait 1");
        Assert.Equal(GM.aiai - 1, GM.AM.childCount);
    }

    [Fact]
    public void RankList_ShowsPingAndTheTopNine_AndEveryTwentiethRefreshAnAnalyticsHit()
    {
        Do("wait 59");
        Assert.False(Said("screen hit"));
        Do("wait 1.1");
        Assert.Equal("Ping : 100", Text("PingText"));
        string[] rows = Text("RankList").Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(9, rows.Length);
        // Each row's score is the number inside its last parentheses, e.g. "(120)" gives 120, and
        // the rows must already be in descending order.
        int[] scores = rows.Select(r => int.Parse(r.Substring(r.LastIndexOf('(') + 1, r.LastIndexOf(')') - r.LastIndexOf('(') - 1))).ToArray();
        Assert.Equal(scores.OrderByDescending(s => s), scores);
        Assert.EndsWith(".#9", rows[8]);
        Assert.True(Said("[GoogleAnalytics] screen hit: Game-LinuxPlayer"));
    }
}

/*
 * Drives the start screen and connection handling through the PhotonServer switches and Do
 * commands. It covers joining or creating a room, picking a region, full and unreachable servers,
 * the gold shop, rewarded ads, the exit confirmation and pausing. Checks read alert and server
 * texts, logged lines, PlayerPrefs and the connection state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void Connect_FailsTwoRandomJoinsThenCreatesARoomAndShowsTheMenu()
    {
        Do("wait 4");
        Assert.True(Said("AlertText: \"Connect to Server...\""));
        // Two "Best" connect lines, one per failed random join, come before a room for 23 players
        // is created.
        Assert.Equal(2, Game.Output.FindAll(l => l.EndsWith("AlertText: \"BestConnect to Server...\"")).Count);
        Assert.Equal(23, PhotonNetwork.room.maxPlayers);
        Assert.Equal("Europe Server Ver1.0", Text("ServerText"));
        Assert.True(Obj("MainMenu").activeInHierarchy);
    }

    [Fact]
    public void ChoosingARegion_SavesItAndReconnectsThere_AnIndexPastFourIsAustralia()
    {
        Do("wait 4", "click ServerButton", "click Australia", "wait 4");
        // The region is saved as an index, with Australia at 5, and its texts read "Austrailia".
        Assert.Equal(5, PlayerPrefs.GetInt("ServerSelect", 0));
        Assert.True(Said("AustrailiaConnect to Server..."));
        Assert.Equal("Austrailia Server Ver1.0", Text("ServerText"));
    }

    [Fact]
    public void AFullServer_IsRetriedOnTheSameRegion_UntilReconnectTurnsToTheBest()
    {
        Do("wait 4");
        PhotonServer.Full = true;
        Do("click ServerButton", "click US", "wait 4");
        // While the server is full the game stays on US without a connection.
        Assert.True(Said("Server is full,\\nReconnect..."));
        Assert.True(Said("USConnect to Server..."));
        Assert.False(PhotonNetwork.connected);
        PhotonServer.Full = false;
        Game.Output.Clear();
        // Reconnect goes through the Best region yet ends on the US server text.
        Do("click Reconnect", "wait 4");
        Assert.True(Said("BestConnect to Server..."));
        Assert.Equal("US Server Ver1.0", Text("ServerText"));
    }

    [Fact]
    public void AnUnreachableServer_FallsBackToOfflineMode()
    {
        PhotonServer.Unreachable = true;
        Do("wait 2");
        Assert.True(PhotonNetwork.offlineMode);
        Assert.Equal("offlineMode", Text("ServerText"));
        Assert.True(Obj("MainMenu").activeInHierarchy);
    }

    [Fact]
    public void Shop_SellsSkinAndAccessoryRollsForTenGoldAndAmmoForFive()
    {
        Do("wait 4");
        GM.setGold(24);
        Do("tap 400 240", "tap 400 320");
        // 24 gold buys a skin roll (1 to 161) and an accessory roll (0 to 19) at 10 each, leaving
        // 4.
        Assert.Equal("4", Text("GoldText"));
        Assert.InRange(PlayerPrefs.GetInt("Base", 0), 1, 161);
        Assert.InRange(PlayerPrefs.GetInt("Item", 20), 0, 19);
        Do("click RandomAmmo");
        // 4 gold is short of the ammo price of 5. With exactly 5, a roll still fails while ammo
        // succeeds, leaving 0, changing TAT from 99 and hiding the button.
        Assert.Equal("Need more Gold", Text("AlertText"));
        GM.setGold(5);
        Do("tap 400 240");
        Assert.Equal("Need more Gold", Text("AlertText"));
        Do("click RandomAmmo");
        Assert.Equal(0, PlayerPrefs.GetInt("Gold", 0));
        Assert.NotEqual(99, PlayerPrefs.GetInt("TAT", 99));
        Assert.False(Obj("RandomAmmo").activeSelf);
    }

    [Fact]
    public void RewardedAds_OnADesktopSayNoAds_AnInitializedServiceGivesTheReward()
    {
        Do("wait 4");
        Assert.Null(GameObject.Find("PlayAdButton"));
        GM.GA.SetActive(true);
        Do("click GoldAdButton");
        // Without an initialized ad service the gold ad reports No Ads. After Initialize it pays
        // 10 gold, hides GM.GA and clears the ad flag.
        Assert.Equal("No Ads", Text("AlertText"));
        Advertisement.Initialize("test", true);
        Do("click GoldAdButton");
        Assert.Equal("10", Text("GoldText"));
        Assert.False(GM.GA.activeSelf);
        Assert.False(ServerManager.SM.ad);
        // A trap laid before giving up kills a bot once the menu is back, which levels up the
        // finished game; an ad start still begins at level 1.
        Do("name Tester", "click PlayButton", "wait 3");
        Touch<trap>(GM.Grenade);
        Do("click Trap", "wait 1.5", "click GiveUp", "wait 3.1");
        Ai bot = GM.AM.GetChild(0).GetComponent<Ai>();
        bot.transform.position = Host.Objects.Single(o => o.name == "Trap(Clone)").transform.position;
        Do("wait 0.1");
        Assert.Equal("LV.2", Text("Exp_Level"));
        int score = GM.Score;
        Obj("PlayButton").GetComponent<Playbutton>().OnClicked5();
        Do("wait 0.1");
        // OnClicked5 starts a game 2000 points above the score kept from the last game, back at
        // level 1.
        Assert.Equal((score + 2000).ToString(), Text("Score_Text"));
        Assert.Equal("LV.1", Text("Exp_Level"));
        Assert.Equal(1, GM.Level);
    }

    [Fact]
    public void Exit_ConfirmsForTwoSecondsAndQuitsOnASecondPressInTime()
    {
        Do("wait 4", "click ExitButton");
        Assert.True(Obj("ExitConfirm").activeSelf);
        Do("wait 2.5", "click ExitButton");
        // A press 2.5 s after the first does not quit, but the next one a second later does.
        Assert.False(Host.Quit);
        Do("wait 1", "click ExitButton");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void Pause_KeepsTheConnectionSixSeconds_OrSixtyWhileAnAdShows()
    {
        Do("wait 4", "pause 5");
        Assert.True(PhotonNetwork.connected);
        Do("pause 7");
        // A 5 s pause keeps the connection and a 7 s one drops it, and it is back within 4 s. With
        // the ad flag set, even a 50 s pause keeps it.
        Assert.False(PhotonNetwork.connected);
        Do("wait 4");
        Assert.True(PhotonNetwork.connected);
        Assert.True(Obj("MainMenu").activeInHierarchy);
        ServerManager.SM.ad = true;
        Do("pause 50");
        Assert.True(PhotonNetwork.connected);
    }
}

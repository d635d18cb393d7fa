/*
 * Opens the main menu through the Play helpers and checks its shop and rewards. It covers browsing
 * bodies and weapons with wrap-around at both ends, buying with coins, getting an item for an ad
 * or selecting one already owned, the coin ad, the daily gold offer and its wait, starting a game,
 * the test keys and named sounds.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : Play
{
    [Fact]
    public void OpensWithSavedCoinsBodyAndWeapon()
    {
        PlayerPrefs.SetInt("body1", 1);
        PlayerPrefs.SetInt("bodyUse", 1);
        MainMenu(50);
        Assert.Equal("50", Text("coinText"));
        // Body 1, owned and in use, is drawn and listed with its 150 HP.
        Assert.Equal("body1", Find("player").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("血量: 150", Text("HPbodyText"));
        Assert.Equal("使用中", Text("btnBuyText_body"));
        Assert.Equal("伤害: 5", Text("atkWqText"));
        // Opening marks body0 and wq0 as owned; the & of the two flags is 1.
        Assert.Equal(1, PlayerPrefs.GetInt("body0") & PlayerPrefs.GetInt("wq0"));
        Assert.Equal("InsterCallBack", PlatformControl.Instance.sdkCallBack.Method.Name);
        float y = Find("player").transform.position.y;
        Run("frames 20");
        // The player image moves on its own, so its y changes within 20 frames.
        Assert.NotEqual(y, Find("player").transform.position.y);
    }

    [Fact]
    public void BrowsesBodiesWrappingAtBothEnds()
    {
        MainMenu(40);
        // Previous from body 0 wraps to body 2; at 80 coins against the 40 held, the button offers
        // it free and bodyObj shows.
        Run("click btnBodyPrevious");
        Assert.Equal("body2", Find("player").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("body2", Find("bodyShop").transform.Find("icon").GetComponent<Image>().sprite.name);
        Assert.Equal("80", Text("pieceText_body"));
        Assert.Equal("血量: 200", Text("HPbodyText"));
        Assert.Equal("免费获得", Text("btnBuyText_body"));
        Assert.True(Shown("bodyObj"));
        // Two clicks on next go 2, 0, 1; body 1 is affordable, so the button reads buy and bodyObj
        // hides.
        Run("click btnBodyNext", "click btnBodyNext");
        Assert.Equal("购买", Text("btnBuyText_body"));
        Assert.False(Shown("bodyObj"));
    }

    // Enough coins buys, too few gets it for an ad, an owned one is put in use.
    [Fact]
    public void GetsOrUsesABodyThreeWays()
    {
        MainMenu(40);
        // Body 1 costs 30: 40 - 30 = 10.
        Run("click btnBodyNext", "click btnBuy_body");
        Assert.Equal("10", Text("coinText"));
        Assert.Equal(10, PlayerPrefs.GetInt("coin"));
        Assert.Equal("购买成功", Text("succesText"));
        Assert.Equal("使用中", Text("btnBuyText_body"));
        // Body 2 costs 80, more than the 10 left, so the click takes the free route: it is owned
        // and put in use without spending coins.
        Run("click btnBodyNext", "click btnBuy_body");
        Assert.Equal(1, PlayerPrefs.GetInt("body2"));
        Assert.Equal(2, PlayerPrefs.GetInt("bodyUse"));
        Run("click btnBodyPrevious");
        Assert.Equal("使用", Text("btnBuyText_body"));
        // Clicking an owned body only selects it; coins stay at 10.
        Run("click btnBuy_body");
        Assert.Equal(1, PlayerPrefs.GetInt("bodyUse"));
        Assert.Equal(10, PlayerPrefs.GetInt("coin"));
    }

    [Fact]
    public void BrowsesWeaponsHingedToTheHero()
    {
        MainMenu();
        // Browsing replaces the weapon object; the frame lets weapon0 go away, and weapon2 hangs
        // from the menu player's Rigidbody.
        Run("click btnWqPrevious", "frames 1");
        Assert.Equal(0, Count("weapon0"));
        Assert.Same(Find("player").GetComponent<Rigidbody>(), Find("weapon2").GetComponent<HingeJoint>().connectedBody);
        Assert.Equal("wqIcon2", Find("wqShop").transform.Find("icon").GetComponent<Image>().sprite.name);
        Assert.Equal("90", Text("pieceText_wq"));
        Assert.Equal("伤害: 20", Text("atkWqText"));
        Assert.Equal("免费获得", Text("btnBuyText_wq"));
        Assert.True(Shown("wqObj"));
        Run("click btnWqNext");
        Assert.Equal("使用中", Text("btnBuyText_wq"));
    }

    [Fact]
    public void GetsOrUsesAWeaponThreeWays()
    {
        MainMenu(50);
        // Weapon 1 costs 40 of the 50 coins; weapon 2 then comes by the free route, and wqObj
        // hides once it is owned.
        Run("click btnWqNext", "click btnBuy_wq");
        Assert.Equal(10, PlayerPrefs.GetInt("coin"));
        Assert.Equal("使用中", Text("btnBuyText_wq"));
        Run("click btnWqNext", "click btnBuy_wq");
        Assert.Equal(1, PlayerPrefs.GetInt("wq2"));
        Assert.Equal(2, PlayerPrefs.GetInt("wqUse"));
        Assert.False(Shown("wqObj"));
        Run("click btnWqPrevious", "click btnBuy_wq");
        Assert.Equal(1, PlayerPrefs.GetInt("wqUse"));
    }

    [Fact]
    public void AnAdGivesTenCoins()
    {
        MainMenu(5);
        // The rewarded ad prints its line and adds 10 coins: 5 + 10 = 15.
        Assert.Contains("ad: REWARDINDEX", Output("click btnGoldAd"));
        Assert.Equal("15", Text("coinText"));
        Assert.Equal(15, PlayerPrefs.GetInt("coin"));
    }

    static void Launch()
    {
        // Makes the next menu open count as the first of a run, which brings up the daily gold
        // offer; coins reload from the save, so each launch keeps them.
        PlatformControl.gameFirstMain = true;
        MainMenu(PlayerPrefs.GetInt("coin"));
    }

    [Fact]
    public void DailyGoldIsTakenForTwentyCoins()
    {
        Launch();
        Assert.True(Shown("mainGoldUI"));
        // The offer gives 20 coins on an empty save, and one more frame must not show it again.
        Run("click mainGoldBtn");
        Assert.False(Shown("mainGoldUI"));
        Assert.Equal(20, PlayerPrefs.GetInt("coin"));
        Run("frames 1");
        Assert.False(Shown("mainGoldUI"));
    }

    // Three launches show it, the third starts the 24-hour wait, saved to disk.
    [Fact]
    public void DailyGoldShowsThreeTimesThenWaits()
    {
        // Starts with no save file on disk, so the NEXT_TIME check sees only what these launches
        // write.
        File.Delete("PlayerPrefs.txt");
        for (int i = 0; i < 3; i++)
        {
            Launch();
            Assert.True(Shown("mainGoldUI"));
            Run("click mainGoldHide");
            Assert.False(Shown("mainGoldUI"));
        }
        Assert.Contains("NEXT_TIME=", File.ReadAllText("PlayerPrefs.txt"));
        Launch();
        Assert.False(Shown("mainGoldUI"));
        Assert.False(Script<gameManageMain>().CanRewardNow());
        // Moving the wait one second into the past brings the offer back on the next launch.
        PlayerPrefs.SetString("NEXT_TIME", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
        Launch();
        Assert.True(Shown("mainGoldUI"));
    }

    [Fact]
    public void PlayLoadsTheGame()
    {
        MainMenu();
        Run("click btnPlay", "frames 1");
        Assert.Equal("game", Scene);
    }

    [Fact]
    public void TestKeysAddCoinsAndWipeTheSave()
    {
        MainMenu(5);
        // Insert adds 100 coins; Delete wipes the whole save, including the body0 flag that
        // opening had set.
        Run("key Insert");
        Assert.Equal(105, PlayerPrefs.GetInt("coin"));
        Run("key Delete");
        Assert.Equal(0, PlayerPrefs.GetInt("coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("body0"));
    }

    [Fact]
    public void PlaysASoundByName()
    {
        MainMenu();
        // A known sound name plays its clip; an unknown name prints an error line instead.
        Run("click play click");
        AudioSource source = Find("soundResources").GetComponent<AudioSource>();
        Assert.Equal("click", source.clip.name);
        Assert.True(source.isPlaying);
        Assert.Contains("error: 1", Output("click play none"));
    }
}

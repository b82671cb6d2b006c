/*
 * Feature tests: each starts a fresh scene with chosen prefs, drives it with click, wait, drag,
 * touch, key, pause and quit commands, then checks scene objects, PlayerPrefs and the log. The SDK
 * stubs only log, so SDK effects are checked as log lines. Some tests call singletons directly to
 * fire callbacks that no click can reach. The expected numbers follow from the prices and timings
 * traced beside them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One test per job of DESIGN section 6.
public class Jobs : Game
{
    [Fact] // 1, 19
    public void StartInitialisesSdksAdsPricesAndOneTimer()
    {
        Start();
        Logged("TTT.TTInit YOUR_TT_APP_ID App Store IdleFort", "TGSDK.Initialize YOUR_TGSDK_APP_ID", "Debug mode ''",
            "Log init idlefort_android bytedance YOUR_LOG_ID");
        Assert.Contains(Logs, l => l.StartsWith("Ad init "));
        Assert.True(TTADManager.Instance.couldShow);
        Assert.Equal(1, Int("AutoMergeGuide"));
        Assert.Equal("100", Text("Canvas/ShootShop/buy/price"));
        Assert.Equal("fort1", Go("Canvas/ShootShop/buy/tank").GetComponent<Image>().sprite.name);
        Assert.Equal(Environment.OSVersion.Version.Major, YomobGame.GetOsVersion());
        // Reloading the scene must keep this same Timer, so the timer is not duplicated for each
        // scene.
        var timer = Timer.Instance;
        Scene.Load();
        Assert.Same(timer, Timer.Instance);
    }

    [Fact] // 1
    public void LeftoverBoostResumesLessOfflineTimeAndSpentAutoMergeEnds()
    {
        Start("moneyTimeInt", 1000, "AutoMergeTime", 50, "offlineTime", TimeStamps.DateTimeToStamp(DateTime.Now.AddSeconds(-100)));
        // A 1000 s boost with 100 s offline leaves 900 s on resume, and the range allows for the
        // seconds the start itself takes.
        Assert.InRange(Timer.Instance.moneyTimeInt, 898, 900);
        Run("click Canvas/Menu/speedUp");
        Assert.StartsWith("14:5", Text("Canvas/SpeedUpPop/timeBar/remaining"));
        // The 50 s of auto-merge were used up offline, so the cooldown is hidden and its pref is
        // cleared.
        Assert.False(On("Canvas/AutoMerge/cd"));
        Assert.Equal(0, Int("AutoMergeTime"));
    }

    [Fact] // 2
    public void QuickBuyPlacesFortSpendsGoldRaisesPriceAndGuides()
    {
        Start();
        Run("click Canvas/ShootShop/buy");
        Assert.Equal("Fort1", Slot(0));
        // Gold is 1000 minus the base price of 100, and the price then grows 7% to 107.
        Assert.Equal(900, Gold, 2);
        Assert.Equal(1, Int("buyTimes0"));
        Assert.Equal("107", Text("Canvas/ShootShop/buy/price"));
        Assert.False(On("Canvas/Guide"));
        // The wait lets the button take another click, because two clicks in one frame buy only
        // one fort (see Rules). Gold is 900 - 107 = 793, and the next price is 100 × 1.07² =
        // 114.49, shown as 114.
        Run("wait 0.2", "click Canvas/ShootShop/buy");
        Assert.Equal("Fort1", Slot(1));
        Assert.Equal(793, Gold, 2);
        Assert.Equal("114", Text("Canvas/ShootShop/buy/price"));
        Assert.True(On("Canvas/Guide/mergeFinger"));
    }

    [Fact] // 2
    public void LevelUpOfferAdGivesHigherFortBackGivesNormal()
    {
        Start("maxFortLv", 12, "FortLevelUp", 10, "Gold", "1000000");
        // With this much gold and these prefs, the quick buy opens the level-up offer instead of
        // placing a fort.
        Run("click Canvas/ShootShop/buy");
        Assert.Equal("SU-76G", Text("Canvas/FortLevelUp/pop/name")); // cheapest: level 5, offer level 7
        Assert.Null(Slot(0));
        Run("click Canvas/FortLevelUp/pop/ad", "wait 0.3");
        Assert.Equal("Fort7", Slot(0));
        Assert.False(On("Canvas/FortLevelUp/pop"));
        PlayerPrefs.SetInt("FortLevelUp", 10);
        Run("click Canvas/ShootShop/buy", "click Canvas/FortLevelUp/pop/back");
        Assert.Equal("Fort6", Slot(1)); // level 5 got dearer: level 6
        // buyTimesN counts buys of level N+1: the ad offer counted as a level-5 buy even though it
        // placed Fort7, and back bought level 6.
        Assert.Equal(1, Int("buyTimes4"));
        Assert.Equal(1, Int("buyTimes5"));
    }

    [Theory] // 3
    [InlineData(1, "b S S l l l l l l")]
    [InlineData(8, "b b b b S S l l l")]
    public void ShopEntriesTakeStatesByMaxLevel(int maxLv, string states)
    {
        Start("maxFortLv", maxLv, "FreeBuyRandomIndex", 5);
        Run("click Canvas/Menu/shop");
        Assert.Equal(50, Go("Canvas/Shop/Content").transform.childCount);
        // Entries writes each shop entry as the first letters of its active buttons, in the order
        // button, StarBtn, lockBtn, AdBtn. At level 1, one gold entry and two star entries come
        // before the locks; at level 8, four gold and two star entries do.
        Assert.Equal(states, Entries(9));
        Assert.Equal("??????", Text("Canvas/Shop/Content/Entry(Clone)#50/name"));
        Run("click Canvas/Shop/back");
        Assert.False(On("Canvas/Shop"));
        Assert.True(On("Canvas/Menu"));
    }

    [Fact] // 3
    public void ShopBuysFromEntriesAndClosesWithEscape()
    {
        Start("star", 10);
        Run("click Canvas/Menu/shop");
        Assert.Equal(0, Time.timeScale);
        Run("click Canvas/Shop/Content/Entry(Clone)#1/button", "click Canvas/Shop/Content/Entry(Clone)#3/StarBtn");
        Assert.Equal("Fort1", Slot(0));
        Assert.Equal("Fort3", Slot(1));
        // Entry 1 cost 100 gold, and entry 3 cost 2 stars, taking them from 10 down to 8.
        Assert.Equal(900, Gold, 2);
        Assert.Equal("8", Text("Canvas/Top/Star"));
        Assert.Equal("$107", Text("Canvas/Shop/Content/Entry(Clone)#1/button/price"));
        Run("key Escape");
        Assert.False(On("Canvas/Shop"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact] // 4
    public void FreeBuyOfferAfter30sShowsAdEntryAndTip()
    {
        Start("maxFortLv", 8, "FreeBuyRandomIndex", 5, "Gold", "10000");
        Run("click Canvas/Menu/shop");
        Assert.Equal("b b b b", Entries(4));
        // The offer turns up even though the open shop holds timeScale at 0, so its 30 s count
        // keeps running.
        Run("wait 31");
        Assert.Equal("b b A b", Entries(4));
        // This leaves 9900 gold: enough for level 3 but short of level 4.
        global::Gold.Instance.UseGold(100);
        Assert.False(Can("Canvas/Shop/Content/Entry(Clone)#4/button")); // level 4 costs 14.4K, not level 3's 4.65K
        Assert.True(On("Canvas/ShootShop/tip_ad"));
        Run("click Canvas/Shop/Content/Entry(Clone)#3/AdBtn", "wait 0.3");
        Assert.Equal("Fort3", Slot(0));
        Assert.Equal(0, Int("FreeBuyRandom"));
        Assert.Equal("b b b b", Entries(4));
    }

    [Fact] // 5
    public void SpeedUpByStarsShowsCountdownAndEndsItself()
    {
        Start("star", 10);
        Run("click Canvas/Menu/speedUp");
        Assert.Equal("3", Text("Canvas/SpeedUpPop/star/price"));
        Run("click Canvas/SpeedUpPop/star");
        // Three of the ten stars are spent, and the 300 s boost already reads 04:59.
        Assert.Equal("7", Text("Canvas/Top/Star"));
        Assert.Equal("04:59", Text("Canvas/SpeedUpPop/timeBar/remaining"));
        Logged("Log event consume_star&star_use_from|SpeedUp&star_use_amount|3");
        Run("wait 1");
        // The bar shows remaining time over the 3600 s cap: 298 s once one more second has passed.
        Assert.Equal(298 / 3600f, Go("Canvas/SpeedUpPop/timeBar/fill").transform.localScale.x, 3);
        Run("click Canvas/SpeedUpPop/back");
        Assert.True(On("Canvas/SpeedUpAnima"));
        Assert.Equal(1, Time.timeScale);
        // After the full 300 s the boost ends by itself: the countdown reads zero and the shop's
        // speed flag is off.
        Run("wait 300", "click Canvas/Menu/speedUp");
        Assert.Equal("00:00", Text("Canvas/SpeedUpPop/timeBar/remaining"));
        Assert.False(ShootShop.Instance.speedUp);
    }

    [Fact] // 6
    public void AutoMergeByStarsMergesPairAndRaisesTopLevel()
    {
        Start("star", 10, "fort0", 1, "fort1", 1);
        // Auto-merge costs 3 stars and starts a 10-minute cooldown.
        Run("click Canvas/Menu/autoMerge", "click Canvas/AutoMergePop/panel/star");
        Assert.Equal("7", Text("Canvas/Top/Star"));
        Assert.Equal("10:00", Text("Canvas/AutoMerge/cd/time"));
        // Within 1.5 s the two Fort1s in slots 0 and 1 merge into a Fort2 in slot 0. The new top
        // level raises maxFortLv, opens MergePop and logs the event.
        Run("wait 1.5");
        Assert.Equal("Fort2", Slot(0));
        Assert.Null(Slot(1));
        Assert.Equal(2, Int("maxFortLv"));
        Assert.NotNull(Go("CanvasTop/MergePop(Clone)"));
        Assert.False(On("Canvas/AutoMergePop"));
        Logged("Log event update_maxlevel_fort&maxlevel_fort|2");
    }

    [Fact] // 7
    public void TrashCancelPutsBackConfirmRefundsATenth()
    {
        Start("fort1", 2);
        Run("drag Plantform/Slot1/Fort2 Canvas/trashcan");
        // The pop shows level 2's full base price of 1500, not the refund.
        Assert.Equal("$1.50K", Text("Canvas/TrashPop(Clone)/panel/gold"));
        Run("click Canvas/TrashPop(Clone)/panel/cancel", "wait 0.5");
        Assert.Null(Go("Canvas/TrashPop(Clone)"));
        Assert.Equal(0, Vector3.Distance(Go("Plantform/Slot1").transform.position, Go("Plantform/Slot1/Fort2").transform.position));
        Run("drag Plantform/Slot1/Fort2 Canvas/trashcan", "click Canvas/TrashPop(Clone)/panel/confirm", "wait 0.1");
        Assert.Null(Slot(1));
        Assert.Null(Go("Plantform/Slot1/Fort2"));
        Assert.Equal(0, Int("fort1"));
        // A tenth of 1500 is refunded: 1000 + 150 = 1150, shown as 1.15K.
        Assert.Equal("1.15K", Text("Canvas/Top/Gold"));
    }

    [Fact] // 8
    public void StarShopAttemptStaysUnpaidStoreCompletionCreditsStars()
    {
        StartPlaced(() => Go("Canvas").transform.position = new Vector3(540, 1218, 0), "NoAds", 1); // a screen-space canvas
        Run("click Canvas/Top/StarShopBtn", "wait 0.5");
        Assert.Equal(0, Go("Canvas/StarShop").transform.localPosition.y);
        Assert.Equal(0, Go("Canvas/StarShop").transform.localPosition.x);
        Assert.False(On("Canvas/StarShop/remove_ad"));
        Assert.True(On("Canvas/StarShop/bundle_8.99"));
        Run("click Canvas/StarShop/star_4.99", "wait 0.5");
        // The store stub only logs the attempt, so no stars arrive.
        Assert.Equal(0, Int("star"));
        Screen.height = 1920; // a device below the canvas reference height
        // Invoking the completion event directly is what credits the stars: 180 for star_4.99.
        Go("Canvas/StarShop/star_4.99").GetComponent<IAPButton>().onPurchaseComplete.Invoke(new Product("star_4.99"));
        Run("wait 0.5");
        Screen.height = 2436;
        Assert.Equal("180", Text("Canvas/Top/Star"));
        Logged("Log event get_coins&get_from|Recharge&coin_amount|180");
        // The shop slid off to 2436, twice the canvas centre y of 1218, not to the 1920 screen
        // height in force during the slide.
        Assert.Equal(2436, Go("Canvas/StarShop").transform.localPosition.y);
        Run("click Canvas/Top/StarShopBtn", "wait 0.5", "click Canvas/StarShop/back", "wait 0.5");
        Assert.Equal(2436, Go("Canvas/StarShop").transform.localPosition.y);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact] // 9
    public void LeagueUpgradeAndDowngradeChangePrefsAndTexts()
    {
        const string p = "Canvas/SuggestPop/";
        Start("fort0", 10);
        Run("click Canvas/Menu/league");
        // Current power is 30 against a next-league requirement of 10, and there is no down button
        // at league 0.
        Assert.Equal("30", Text(p + "panel/curPower"));
        Assert.Equal("10", Text(p + "panel/nextPower"));
        Assert.False(On(p + "panel/down/downBtn"));
        Run("click " + p + "panel/up", "click " + p + "upgradePop/yes");
        Assert.Equal(1, Int("league"));
        // Upgrading to league 1 stores a 5% attack bonus.
        Assert.Equal(5, PlayerPrefs.GetFloat("rankAddition_ATK"));
        Run("click " + p + "panel/back", "wait 0.3", "click Canvas/Menu/league");
        Assert.Equal("+5%", Text(p + "panel/atk"));
        Assert.Equal("31", Text(p + "panel/curPower"));
        Assert.Equal("40", Text(p + "panel/nextPower"));
        Assert.False(On(p + "panel/up"));
        Run("click " + p + "panel/down/downBtn", "click " + p + "downgradePop/yes");
        // Downgrading back to league 0 sets downLevel 2 and a 5% discount, so the quick-buy price
        // becomes 100 × 0.95 = 95.
        Assert.Equal(0, Int("league"));
        Assert.Equal(2, Int("downLevel"));
        Assert.Equal(5, PlayerPrefs.GetFloat("rankAddition_DISCOUNT"));
        Assert.Equal("95", Text("Canvas/ShootShop/buy/price"));
        Logged("Log event update_level_rank&level_rank|1", "Log event downgrade_level_rank&level_rank|0");
    }

    [Fact] // 10, 11
    public void AlarmBlinksAndBrickThroughMainLineClearsAndShowsTip()
    {
        Start();
        var alarm = Go("Canvas/Alarm/alarm").GetComponent<Image>();
        // A brick in the alarm zone makes the alarm image pulse, and within 0.4 s its alpha is
        // above 0.3.
        Run("touch Field/AlarmZone Challenge/Level/Brick1", "wait 0.4");
        Assert.True(alarm.color.a > 0.3f);
        // A brick crossing the main line is removed, the alarm fades out and the downgrade tip is
        // shown.
        Run("touch Field/MainLine Challenge/Level/Brick1", "wait 1.5");
        Assert.Equal(0, alarm.color.a, 3);
        Assert.Null(Go("Challenge/Level/Brick1"));
        Assert.True(On("Canvas/DowngradeTip"));
    }

    [Fact] // 12
    public void ChallengeLineBringsFailPopAndYesOpensChallengeScreen()
    {
        Start();
        // A brick reaching the challenge line fails the level at once: the fail pop opens, later
        // bricks are cleared, and a fail event and a heavy haptic are logged.
        Run("touch Challenge/Line Challenge/Level/Brick2");
        Assert.True(On("Canvas/FailPop(Clone)"));
        Assert.Null(Go("Challenge/Level/Brick3"));
        Logged("Log event quest&is_success|fail&quest_type|1", "Haptic heavy");
        Run("click Canvas/FailPop(Clone)/yes");
        Assert.Null(Go("Canvas/FailPop(Clone)"));
        Assert.Null(Go("Challenge/Level/Fort"));
        Assert.True(On("Canvas/ChallengeUI"));
        Assert.Equal("Level 1", Text("Canvas/ChallengeUI/level"));
    }

    [Fact] // 13
    public void FloatingTipRisesThenRemovesItself()
    {
        Start();
        TipPop.GenerateTip("Hi", 1, new Vector3(0, 100, 0));
        Assert.Equal("Hi", Text("Canvas/tip(Clone)/text"));
        Run("wait 0.5");
        Assert.True(Go("Canvas/tip(Clone)/text").transform.localPosition.y > 50);
        Run("wait 0.6");
        Assert.Null(Go("Canvas/tip(Clone)"));
    }

    [Fact] // 14
    public void BossTipHidesItselfAfterFade()
    {
        Start();
        var boss = Go("Canvas/BossTip");
        boss.SetActive(true);
        Run("wait 5.5");
        Assert.True(boss.activeSelf);
        Run("wait 1");
        Assert.False(boss.activeSelf);
    }

    [Fact] // 15
    public void ButtonHapticFollowsVibrationSetting()
    {
        Start();
        Run("click Canvas/Menu/league");
        // Each button click gives one light haptic while the vibration pref is unset.
        Assert.Equal(1, Logs.Count(l => l == "Haptic light"));
        PlayerPrefs.SetInt("vibration", 0);
        Run("click Canvas/SuggestPop/panel/back");
        // With vibration set to 0, the next click adds no haptic.
        Assert.Equal(1, Logs.Count(l => l == "Haptic light"));
    }

    [Fact] // 16
    public void TimerFormatsAndSavesLeftoverOnPause()
    {
        Start("star", 10);
        // Times under an hour print as mm:ss; from 3600 s on, hours are added as h:mm:ss.
        Assert.Equal("59:59", Timer.Instance.FormatTime(3599));
        Assert.Equal("1:00:00", Timer.Instance.FormatTime(3600));
        Run("click Canvas/Menu/speedUp", "click Canvas/SpeedUpPop/star", "wait 2", "pause");
        // The boost read 04:59 at purchase; after the 2 s wait, pausing saves 297 s and an offline
        // stamp.
        Assert.Equal(297, Int("moneyTimeInt"));
        Assert.NotEqual("", PlayerPrefs.GetString("offlineTime"));
    }

    [Fact] // 17
    public void TimeStampsInvertEachOther()
    {
        var t = new DateTime(2024, 5, 6, 7, 8, 9, 123);
        // The round trip keeps the 123 ms, so stamps hold millisecond precision.
        Assert.Equal(t, TimeStamps.StampToDateTime(TimeStamps.DateTimeToStamp(t)));
    }

    [Fact] // 18
    public void AdRewardIsGrantedOnce()
    {
        Start();
        Run("click Canvas/Menu/speedUp", "click Canvas/SpeedUpPop/ad", "wait 0.3");
        // The ad reward, a 300 s boost, has arrived after 0.3 s.
        Assert.Equal("04:59", Text("Canvas/SpeedUpPop/timeBar/remaining"));
        // Firing the close callback a second time must not pay again: the boost stays near 300 s,
        // not 600.
        YomobGame.Instance.OnAdClose("video");
        Assert.InRange(Timer.Instance.moneyTimeInt, 290, 300);
        Logged("Log event ad_button_click&ad_position|DoubleSpeed", "Log event ad_show&ad_position|DoubleSpeed&is_success|yes",
            "Log event ad_view&ad_position|DoubleSpeed&is_completed|yes");
        Assert.True(TTADManager.Instance.couldShow);
    }

    [Fact] // 18
    public void EachAnalyticsCallSendsItsEvent()
    {
        Start();
        var m = TTADManager.Instance;
        m.Ad_Button_Click("P"); m.Ad_View("P"); m.Get_Coins(5, "F"); m.Update_Level(3); m.Update_Level_Rank(2);
        m.Downgrade_Level_Rank(1); m.Click_Award("A"); m.Daily_Reward(4, "1"); m.Consume_Star("S", 6);
        m.Get_Virtual_Items("I"); m.Quest("7", "ok"); m.FreeTurnTable(9);
        // The Yomob callbacks are passed an empty string, yet both expected ad_show lines name
        // position P.
        m.Ad_Show_Event("P"); YomobGame.Instance.OnAdShow(""); YomobGame.Instance.OnAdError("");
        Logged(new[] { "ad_button_click&ad_position|P", "ad_view&ad_position|P&is_completed|yes", "get_coins&get_from|F&coin_amount|5",
            "update_maxlevel_fort&maxlevel_fort|3", "update_level_rank&level_rank|2", "downgrade_level_rank&level_rank|1",
            "click_award&award_type|A", "daily_reward&count_days|4&is_double|1", "consume_star&star_use_from|S&star_use_amount|6",
            "get_virtual_items&item_name|I", "quest&is_success|ok&quest_type|7", "turnable_free&turn_buy_price|9",
            "ad_show&ad_position|P&is_success|yes", "ad_show&ad_position|P&is_success|no" }.Select(e => "Log event " + e).ToArray());
    }

    [Fact] // 16 (save on quit), restart
    public void RestartShowsSavedForts()
    {
        Start();
        Run("click Canvas/ShootShop/buy", "quit");
        // Restart keeps the prefs, so the bought fort, the 900 gold and the 107 price all come
        // back from the save.
        Restart();
        Assert.Equal("Fort1", Slot(0));
        Assert.NotNull(Go("Plantform/Slot0/Fort1"));
        Assert.Equal("900", Text("Canvas/Top/Gold"));
        Assert.Equal("107", Text("Canvas/ShootShop/buy/price"));
    }
}

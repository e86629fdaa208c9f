/*
 * Checks the game's data, lottery, video, level, part, ad-mask, crash and SDK-callback rules in
 * this process against the game's own classes, and checks start-up and ad timing by running the
 * example through Play. The data tests each build fresh state through Data, which writes the given
 * preferences to a new temporary file and points PlayerPrefs at it, so what the code saves can be
 * read back from that file. The ad-mask tests pick the video's outcome through
 * Ads.NextRewardedVideo before the request and then drive time with Host.Frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using NorbeRel;
using SWS;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on, run in this process against the game's own classes.</summary>
public class Rules {
    /// <summary>The game's data as GameRoot loads it, on saved preferences that hold what is given.</summary>
    static GameDataCenter Data(string prefs = "", AdPlatformType platform = AdPlatformType.Admob) {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, prefs);
        // PlayerPrefs.FilePath is static, so each call sends every later save to this new file,
        // and the asserts read PlayerPrefs.FilePath to see it.
        PlayerPrefs.FilePath = file;
        while (SceneManager.sceneCountInBuildSettings < 3) SceneManager.BuildList.Add(("Level", () => { }));
        // The platform is set before Init and LoadData; the red-dot test shows that None changes
        // which cars count as on sale.
        Config.AdPlatfrom = platform;
        var data = new GameDataCenter();
        data.Init();
        data.LoadData();
        return data;
    }

    [Fact]
    public void Money_goes_in_and_out_only_when_it_can_and_is_saved() {
        var data = Data("Money=1500\n");
        int told = -1;
        data.OnMoneyChange += m => told = m;
        // Neither this negative increase nor the two refused decreases (more than held, and
        // negative) may fire OnMoneyChange, so told must still be -1.
        data.IncreaseTotalMoney(-5);
        Assert.False(data.DecreaseTotalMoney(2000));
        Assert.False(data.DecreaseTotalMoney(-1));
        Assert.Equal(-1, told);
        // 1500 - 1000 = 500 goes to the listener and into the preferences file.
        Assert.True(data.DecreaseTotalMoney(1000));
        Assert.Equal(500, told);
        Assert.Contains("Money=500", File.ReadAllText(PlayerPrefs.FilePath));
    }

    [Fact]
    public void Lottery_answers_success_short_money_or_nothing_left() {
        // 999 is one short, while 1000 buys a draw and leaves 0, so a draw on page 0 costs 1000.
        Assert.Equal(ReturnCode.NotEnoughMoney, Data("Money=999\n").UnlockRandomCar(0).Code);
        Assert.Equal(ReturnCode.AllCarUnlocked, Data("UnlockCarIds=304,305,306,307,308,309\n").UnlockRandomCar(0).Code);
        var data = Data("Money=1000\n");
        var result = data.UnlockRandomCar(0);
        Assert.Equal(ReturnCode.Success, result.Code);
        // The drawn car is from page 0, sold by price and already unlocked, and the save puts its
        // id after 304.
        Assert.Equal((0, UnlockCondition.ByPrice, true), (result.Car.PageNum, result.Car.UnlockType, result.Car.IsUnlock));
        Assert.Equal(0, data.TotalMoney);
        Assert.Contains("UnlockCarIds=304," + result.Car.Id, File.ReadAllText(PlayerPrefs.FilePath));
    }

    [Fact]
    public void Video_counts_are_saved_and_read_back_and_the_last_view_unlocks() {
        var data = Data();
        // Two views leave 320 locked after the read-back, while one view on 301 already makes it
        // report unlocked.
        data.CarData[320].VideoPlayCount = 2;
        data.CarData[301].VideoPlayCount = 1;
        Assert.True(data.CarData[301].IsUnlock);
        data.SaveVideoTimes();
        data.SaveUnlockCar();
        // A second Data built from the file just written checks that the counts and unlocks
        // survive a reload.
        var again = Data(File.ReadAllText(PlayerPrefs.FilePath));
        Assert.Equal((2u, false), (again.CarData[320].VideoPlayCount, again.CarData[320].IsUnlock));
        Assert.True(again.CarData[301].IsUnlock);
    }

    [Fact]
    public void Levels_wrap_to_the_first_after_the_last() {
        // From level 2 the next level wraps to 1, and GoToLevel(3) also lands on 1 and is saved.
        var data = Data("CurLevel=2\n");
        Assert.Equal(1, data.NextLevel);
        data.GoToNextLevel();
        Assert.Equal(1, data.CurLevel);
        data.GoToLevel(3);
        Assert.Equal(1, data.CurLevel);
        Assert.Contains("CurLevel=1", File.ReadAllText(PlayerPrefs.FilePath));
    }

    [Fact]
    public void Parts_come_from_pairs_of_stations() {
        var data = Data();
        // After both calls there are three parts, and parts count from 0: part 1 has a next part
        // and part 2 does not.
        data.SetStationCount(6);
        data.SetStationCount(5);
        Assert.Equal(3, data.TotalPart);
        data.CurPart = 1;
        Assert.True(data.HasNextPart());
        data.CurPart = 2;
        Assert.False(data.HasNextPart());
    }

    [Fact]
    public void Red_dot_needs_money_for_the_cheapest_locked_car_on_sale() {
        Assert.False(Data("Money=999\n").CanBuyCar());
        Assert.True(Data("Money=1000\n").CanBuyCar());
        // With 304 to 318 unlocked, only page-three cars remain; under Admob none of them counts
        // as on sale, under None they do.
        const string pagesOneAndTwo = "UnlockCarIds=304,305,306,307,308,309,310,311,312,313,314,315,316,317,318\n";
        Assert.False(Data(pagesOneAndTwo).CanBuyCar());
        Assert.True(Data(pagesOneAndTwo, AdPlatformType.None).CanBuyCar());
    }

    /// <summary>
    /// The mask starts inactive and holds a child named close with a Button, which the cancel test
    /// clicks.
    /// </summary>
    static GameObject Mask() {
        var mask = new GameObject("LoadingAd");
        new GameObject("close").AddComponent<Button>().transform.SetParent(mask.transform);
        mask.SetActive(false);
        return mask;
    }

    [Theory]
    [InlineData(AdOutcome.Watched, CallbackValue.AdRewarded)]
    [InlineData(AdOutcome.Skipped, CallbackValue.AdClosed)]
    [InlineData(AdOutcome.Failed, CallbackValue.AdError)]
    public void Ad_mask_reports_how_the_rewarded_video_ended(AdOutcome outcome, CallbackValue expected) {
        var mask = Mask();
        var got = new List<CallbackValue>();
        Ads.NextRewardedVideo = outcome;
        Assert.NotNull(AdLoadMask.LoadRewardedVideoAd(mask, AdRequestFrom.click_revieve, (ret, from) => got.Add(ret)));
        // A second request while the first is still pending returns null and adds no callback.
        Assert.Null(AdLoadMask.LoadRewardedVideoAd(mask, AdRequestFrom.click_revieve));
        // Five 0.1 s frames let the ad end; afterwards the mask must be inactive again.
        for (int i = 0; i < 5; i++) Host.Frame(0.1f);
        Assert.Equal(new[] { expected }, got);
        Assert.False(mask.activeSelf);
    }

    [Fact]
    public void Ad_mask_closed_by_the_player_reports_a_cancel_only() {
        var mask = Mask();
        var first = new List<CallbackValue>();
        AdLoadMask.LoadRewardedVideoAd(mask, AdRequestFrom.click_revieve, (ret, from) => first.Add(ret));
        for (int i = 0; i < 5; i++) Host.Frame(0.1f);
        var got = new List<CallbackValue>();
        // The first request has finished, so this one starts; clicking close one frame later must
        // report only AdCancel.
        AdLoadMask.LoadRewardedVideoAd(mask, AdRequestFrom.garage_unlock, (ret, from) => got.Add(ret));
        Host.Frame(0.1f);
        Host.Click(mask.transform.Find("close").GetComponent<Button>());
        for (int i = 0; i < 5; i++) Host.Frame(0.1f);
        Assert.Equal(new[] { CallbackValue.AdRewarded }, first);
        Assert.Equal(new[] { CallbackValue.AdCancel }, got);
    }

    [Fact]
    public void A_hit_before_the_throttle_was_ever_pressed_still_crashes_the_car() {
        // The car gets its audio manager, spline mover, body, audio, particles and impact circle
        // before the first frame runs.
        new GameObject("Root").AddComponent<AudioPlayerManager>();
        var go = new GameObject("CarPlayer");
        go.AddComponent<splineMove>();
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<AudioSource>();
        var car = go.AddComponent<CarPlayer>();
        car.MoneyFly = go.AddComponent<ParticleSystem>();
        car.ImpactCircle = new GameObject("ImpactCircle").AddComponent<SpriteRenderer>().transform;
        Host.Frame(0.1f);
        bool crashed = false;
        car.OnCollision += () => crashed = true;
        var npc = new GameObject("CarNPC");
        npc.AddComponent<CarNPC>();
        // The hit arrives straight after start-up with no throttle command, from a CarNPC collider
        // with one contact point.
        go.SendMessage("OnCollisionEnter2D", new Collision2D { collider = npc.AddComponent<BoxCollider2D>(), contacts = new ContactPoint2D[1] });
        Assert.True(crashed);
        Object.Destroy(go);
        Object.Destroy(npc);
    }

    [Fact]
    public void Lorbetra_callback_reads_position_and_result() {
        var sdk = LorbetraSdkUtil.GetInstance();
        var got = new List<bool>();
        sdk.CreateAd("click_double_reward", got.Add);
        // Result 1 gives false and 0 gives true for the requested position; the other two answers
        // add only one more true.
        foreach (var answer in new[] { "click_double_reward|1", "click_double_reward|0", "click_double_reward", "banner|0" }) sdk.OnAdCallback(answer);
        Assert.Equal(new[] { false, true, true }, got);
    }

    [Fact]
    public void A_missing_setting_file_stops_the_start_and_an_unknown_platform_runs_as_Admob() {
        // With no setting file the start shows a toast and loads no level; platform 7 is reported
        // as an error, yet Admob banners still show.
        var missing = Play.Run("", platform: null);
        Assert.Contains("Toast:无法读取配置文件", missing.Output);
        Assert.DoesNotContain("Load Level", missing.Output);
        var unknown = Play.Run("", platform: "7");
        Assert.Contains("Toast:配置文件错误", unknown.Output);
        Assert.Contains("[Admob] banner shown", unknown.Output);
    }

    [Fact]
    public void Every_third_restart_shows_an_interstitial_under_Admob() {
        // Each restart comes a whole number of traffic intervals (3 s) after the last, so each run crashes alike.
        const string crashAndRestart = Play.Crash + "wait 6\nclick BtnRestart\nwait 0.9333\n";
        // Three crash-and-restart rounds, with a screen command after the second, must give one
        // interstitial after the screen and two in all.
        var p = Play.Run(crashAndRestart + crashAndRestart + "screen\n" + crashAndRestart);
        Assert.Single(Regex.Matches(p.After("screen"), "interstitial shown"));
        Assert.Equal(2, Regex.Matches(p.Output, "interstitial shown").Count);
    }

    [Fact]
    public void Without_an_ad_platform_the_ad_buttons_are_hidden_and_page_three_is_sold() {
        // Under platform 0 the fail window lists only money and BtnRestart, and page three of the
        // garage shows 3000 with BtnUnlock while its cars stay locked.
        var p = Play.Run(Play.Crash + "screen\nwait 6\nclick BtnRestart\nwait 1\nclick BtnGarage\nswipe 3\nscreen\n", "0");
        Assert.Matches(@"\[WinFail\] \$\d+ \| BtnRestart\n", p.Output);
        Assert.Contains("[WinGarage] 3000 | BtnUnlock | BtnCloseGarage", p.Output);
        Assert.Contains("Page3: Car319 locked, Car320 locked,", p.Output);
    }
}

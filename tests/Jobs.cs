/*
 * Each test drives the game with Play.Run. Play.Run takes a newline-separated script of player
 * commands: press, release, wait seconds, click, toggle, swipe, key, blur, focus and screen. It
 * can also take saved preferences as key=value lines. The test then checks the printed log, the
 * money and the saved preferences. Play.Crash, Play.Finish and Play.ToFirstDropOff are script
 * openings, and what the tests check after them is a crash, a finished level or the first
 * drop-off. Two tests hand one run's PrefsFile to a second run, so the settings saved in the first
 * run are read at the second run's start.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>One test a job of ../shared/GAME.md, through the example.</summary>
public class Jobs {
    /// <summary>
    /// Preferences given as key=value lines set the saved state before start: with CurLevel=2 the
    /// Level2 scene must load and the restart window show 第2关 and 上海, with car 305, 1500 money and
    /// no loading window.
    /// </summary>
    [Fact]
    public void Start_loads_the_saved_level_and_car_and_shows_the_start_screen() {
        var p = Play.Run("screen\n", prefs: "CurLevel=2\nCurrentCarId=305\nUnlockCarIds=304,305\nMoney=1500\n");
        Assert.Contains("[engine] scene Level2 loaded", p.Output);
        Assert.Contains("[WinRestart] 第2关 | 上海 |  第3关", p.Output);
        Assert.Contains("red dot: shown", p.Output);
        Assert.Contains("money 1500 | car 305", p.Output);
        Assert.DoesNotContain("[Loading]", p.Output);
    }

    /// <summary>
    /// Holding for 1.3 s must reach the top speed 25.0 with a full gauge and start the skid marks.
    /// One second after release the speed is down to 1.5, and the gauge 1.5 / 25 = 0.06 shows the
    /// speed as a share of the top.
    /// </summary>
    [Fact]
    public void Drive_accelerates_to_max_and_brakes_to_min() {
        var p = Play.Run("press\nwait 1.3\nscreen\nrelease\nwait 1\nscreen\n");
        Assert.Contains("progress: start green", p.Output);
        Assert.Contains("speed 25.0 gauge 1.00\n", p.Output);
        Assert.Contains("skid mark SkidMarkLeft on", p.Output);
        Assert.Contains("speed 1.5 gauge 0.06 braking", p.After("wait 1"));
    }

    /// <summary>
    /// 4.5 s of driving reaches the first station: the passenger gets in, the first part of the
    /// progress bar turns yellow, and the car is back above 20 with the passenger.
    /// </summary>
    [Fact]
    public void Pickup_walks_the_passenger_into_the_car_and_starts_the_part() {
        var p = Play.Run("press\nwait 4.5\nscreen\n");
        Assert.Contains("In Station Pick up", p.Output);
        Assert.Contains("In Car....", p.Output);
        Assert.Contains("parts yellow grey", p.Output);
        Assert.Matches(@"speed 2\d\.\d gauge [\d.]+ with passenger", p.Output);
    }

    /// <summary>
    /// With no saved prefs the money starts at 50000, so the fare must be 20 to 49 and already
    /// saved. The passenger's remark is one of three, and 2.5 s later the next passenger's request
    /// appears in the rent dialog.
    /// </summary>
    [Fact]
    public void Dropoff_adds_the_fare_and_the_next_passenger_rents_the_car() {
        var p = Play.Run(Play.ToFirstDropOff + "screen\nwait 2.5\nscreen\n");
        Assert.InRange(p.Money - 50000, 20, 49);
        Assert.Equal(p.Money.ToString(), p.Pref("Money"));
        Assert.Matches("passenger says: (开得真稳，谢谢师傅！|太快了，吓死我了。|准时到达，五星好评！)", p.Output);
        Assert.Matches(@"\[DialogRentCar\] (师傅，麻烦去火车站！|我赶时间，快一点！|去市中心多少钱？)", p.After("wait 2.5"));
    }

    /// <summary>
    /// The finish window must show exactly what the level earned, that is, the money above the
    /// starting 50000.
    /// </summary>
    [Fact]
    public void Finish_opens_the_window_with_the_levels_money() {
        var p = Play.Run(Play.Finish + "screen\n");
        var shown = Regex.Match(p.Output, @"\[WinFinish\] 第1关完成 \| \$(\d+) \| BtnDoubleAward \| BtnNext");
        Assert.True(shown.Success);
        Assert.Equal(p.Money - 50000, int.Parse(shown.Groups[1].Value));
    }

    /// <summary>
    /// The fail window first offers only resume, and six seconds later restart is added. The camera
    /// stops following meanwhile.
    /// </summary>
    [Fact]
    public void Crash_vibrates_and_opens_the_fail_window_with_a_countdown() {
        var p = Play.Run(Play.Crash + "screen\nwait 6\nscreen\n");
        Assert.Contains("[phone] vibrate", p.Output);
        Assert.Matches(@"\[WinFail\] \$\d+ \| BtnResume\n", p.Output);
        Assert.Contains("camera off", p.Output);
        Assert.Matches(@"\[WinFail\] \$\d+ \| BtnResume \| BtnRestart\n", p.After("wait 6"));
    }

    /// <summary>
    /// Resume plays the rewarded ad, resets the traffic and keeps the fail window away at first.
    /// When the window opens again within the next 6 s, it offers restart only, since revive is
    /// given once a level.
    /// </summary>
    [Fact]
    public void Revive_after_the_rewarded_ad_goes_on_once_a_level() {
        var p = Play.Run(Play.Crash + "click BtnResume\nwait 1\nscreen\nwait 6\nscreen\n");
        Assert.Contains("click_revieve....AdRewarded", p.Output);
        Assert.Contains("Reset NPCRespawn", p.After("click BtnResume"));
        Assert.DoesNotContain("[WinFail]", p.After("click BtnResume", "wait 6"));
        Assert.Matches(@"\[WinFail\] \$\d+ \| BtnRestart\n", p.After("wait 6"));
    }

    /// <summary>
    /// Restart must bring back level 1 with an all-grey progress bar, car 304 stopped at the
    /// origin, and a station reset line.
    /// </summary>
    [Fact]
    public void Restart_resets_the_car_stations_and_progress() {
        var p = Play.Run(Play.Crash + "wait 6\nclick BtnRestart\nwait 1\nscreen\n");
        string after = p.After("click BtnRestart");
        Assert.Contains("[WinRestart] 第1关", after);
        Assert.Contains("progress: start grey, parts grey grey, end grey", after);
        Assert.Contains("car 304 at (0.00, 0.00, 0.00) speed 0.0", after);
        Assert.Matches(@"Reset:P1\d\d_1 to P1\d\d_1", after);
    }

    [Fact]
    public void Next_level_is_loaded_and_saved() {
        var p = Play.Run(Play.Finish + "click BtnNext\nwait 2\nscreen\n");
        Assert.Contains("[WinRestart] 第2关 | 上海", p.After("click BtnNext"));
        Assert.Equal("2", p.Pref("CurLevel"));
    }

    /// <summary>
    /// With level money m, doubling shows 2m and turns the button off, and the saved money becomes
    /// 50000 + 2m. A second click then finds no active button, so nothing more is added.
    /// </summary>
    [Fact]
    public void Double_reward_adds_the_levels_money_again_once() {
        var p = Play.Run(Play.Finish + "screen\nclick BtnDoubleAward\nwait 1\nscreen\nclick BtnDoubleAward\n");
        int levelMoney = int.Parse(Regex.Match(p.Output, @"第1关完成 \| \$(\d+)").Groups[1].Value);
        Assert.Contains($"$" + levelMoney * 2 + " | BtnDoubleAward(off)", p.After("wait 1"));
        Assert.Equal((50000 + 2 * levelMoney).ToString(), p.Pref("Money"));
        Assert.Contains("(no active button BtnDoubleAward)", p.Output);
    }

    [Fact]
    public void Level_select_saves_and_loads_the_chosen_level() {
        var p = Play.Run("click BtnLevelSelect\nscreen\nclick Level2\nwait 2\nscreen\n");
        Assert.Contains("[WinLevelSelect] Level1 | Level2", p.Output);
        Assert.Contains("[WinRestart] 第2关 | 上海", p.After("click Level2"));
        Assert.Equal("2", p.Pref("CurLevel"));
    }

    /// <summary>
    /// With 304 and 305 unlocked, clicking 305 selects it and saves CurrentCarId. The three pages
    /// start at cars 301, 310 and 319, and each locked car shows how it unlocks, such as video X1.
    /// </summary>
    [Fact]
    public void Garage_shows_three_pages_and_equips_an_unlocked_car() {
        var p = Play.Run("click BtnGarage\nclick Car305\nscreen\n", prefs: "UnlockCarIds=304,305\n");
        Assert.Contains("Page1: Car301 locked video X1, Car302 locked video X1, Car303 locked video X1, Car304, Car305 selected, Car306 locked,", p.Output);
        Assert.Contains("Page2: Car310 locked,", p.Output);
        Assert.Contains("Page3: Car319 locked video X4,", p.Output);
        Assert.Contains("car 305", p.Output);
        Assert.Equal("305", p.Pref("CurrentCarId"));
    }

    /// <summary>
    /// The lottery on page 2 costs 2000 of the starting 50000, leaving 48000, and selects a page-2
    /// car that is then also in UnlockCarIds. A separate run with only 500 money gets the
    /// not-enough-money toast.
    /// </summary>
    [Fact]
    public void Garage_lottery_buys_a_random_locked_car_of_the_page() {
        var p = Play.Run("click BtnGarage\nswipe 2\nclick BtnUnlock\nwait 6\nscreen\n");
        var bought = Regex.Match(p.Output, @"Page2: .*(Car3(1\d)) selected,");
        Assert.True(bought.Success);
        Assert.Equal(48000, p.Money);
        Assert.Equal("3" + bought.Groups[2].Value, p.Pref("CurrentCarId"));
        Assert.Contains(p.Pref("CurrentCarId"), p.Pref("UnlockCarIds"));
        Assert.Contains("Toast:您的金钱数不够", Play.Run("click BtnGarage\nclick BtnUnlock\n", prefs: "Money=500\n").Output);
    }

    /// <summary>
    /// UnlockVideoCount holds id_views. Car 321 starts at 3 views, so one more unlocks it: it
    /// leaves that record and joins 304 in UnlockCarIds. Car 320 goes to 1 view and shows X3 still
    /// to watch.
    /// </summary>
    [Fact]
    public void Garage_video_views_are_counted_and_the_last_unlocks_the_car() {
        var p = Play.Run("click BtnGarage\nswipe 3\nclick Car320\nwait 1\nclick Car321\nwait 1\nscreen\n", prefs: "UnlockVideoCount=321_3\n");
        Assert.Contains("Car320 locked video X3,", p.Output);
        Assert.Contains("Car321 selected,", p.Output);
        Assert.Equal("320_1", p.Pref("UnlockVideoCount"));
        Assert.Equal("304,321", p.Pref("UnlockCarIds"));
    }

    /// <summary>
    /// One rewarded ad adds 100 to the starting 50000, and the result is saved at once.
    /// </summary>
    [Fact]
    public void Video_money_adds_100_after_the_rewarded_ad() {
        var p = Play.Run("click BtnGarage\nclick BtnGetVideoMoney\nwait 1\nscreen\n");
        Assert.Equal(50100, p.Money);
        Assert.Equal("50100", p.Pref("Money"));
    }

    /// <summary>
    /// The second run reuses the first run's prefs file, so the muted sound and stopped vibration
    /// must come back at start. The mixer is set to -80 dB, and the crash sound is still logged
    /// because muting goes through the mixer level, but no vibration is logged.
    /// </summary>
    [Fact]
    public void Settings_mute_and_stop_vibration_and_are_restored_at_start() {
        var p = Play.Run("click BtnSetting\nwait 1\nscreen\ntoggle ToggleSound\nwait 1\nscreen\nclick BtnSetting\nwait 1\ntoggle ToggleVibration\n");
        Assert.Contains("[Setting] BtnSetting | ToggleVibration off | ToggleSound off", p.Output);
        Assert.Contains("mixer MainVolume = -80 dB", p.Output);
        Assert.Contains("[Setting] BtnSetting\n", p.After("toggle ToggleSound"));
        var again = Play.Run("click BtnSetting\nwait 1\nscreen\nclick BtnSetting\n" + Play.Crash, prefsFile: p.PrefsFile);
        Assert.Contains("mixer MainVolume = -80 dB", again.Output);
        Assert.Contains("ToggleVibration on | ToggleSound on", again.Output);
        Assert.Contains("[sound] crash", again.Output);
        Assert.DoesNotContain("vibrate", again.Output);
    }

    /// <summary>
    /// Quitting must end the script: only the first screen command is echoed as "&gt; screen".
    /// </summary>
    [Fact]
    public void Escape_opens_the_quit_box_and_quit_ends_the_program() {
        var p = Play.Run("key Escape\nscreen\nclick BtnQuit\nscreen\n");
        Assert.Contains("[WinQuit] 确定退出游戏吗？ | BtnQuit | BtnCancel", p.Output);
        Assert.Contains("Application.Quit", p.Output);
        Assert.Single(Regex.Matches(p.Output, "> screen"));
    }

    /// <summary>
    /// Level 1 must have two cars on the road after 2 s. After switching to level 2, a train must
    /// be on the road and its horn logged. A run that crashes on level 1 must log a car beep.
    /// </summary>
    [Fact]
    public void Traffic_drives_its_route_trains_twice_as_fast_and_sounds_near_the_player() {
        Assert.Contains("traffic: 2 Car on the road", Play.Run("wait 2\nscreen\n").Output);
        var trains = Play.Run("click BtnLevelSelect\nclick Level2\nwait 4\nscreen\n" + Play.Crash);
        Assert.Contains("traffic: 1 Train on the road", trains.Output);
        Assert.Contains("[sound] train horn", trains.Output);
        Assert.Contains("[sound] beep", Play.Run(Play.Crash).Output);
    }

    /// <summary>
    /// A run with no script must log a banner and an interstitial. A run given "2" as its second
    /// argument must log each listed ad position as shown, but main_page only on a later run that
    /// reuses its prefs file.
    /// </summary>
    [Fact]
    public void Ads_are_asked_for_at_their_moments() {
        var admob = Play.Run("");
        Assert.Contains("[Admob] banner shown", admob.Output);
        Assert.Contains("[Admob] interstitial shown", admob.Output);
        var p = Play.Run("click BtnSetting\nclick BtnGarage\nclick BtnCloseGarage\nblur\nfocus\n" + Play.Finish + "click BtnNext\nwait 1\n", "2");
        foreach (var position in new[] { "splash", "banner", "click_setting", "open_garage", "offline_reward", "get_on_bus", "get_off_bus", "click_continue" })
            Assert.Contains("[Lorbetra] ad " + position + " shown", p.Output);
        Assert.DoesNotContain("main_page", p.Output);
        Assert.Contains("[Lorbetra] ad main_page shown", Play.Run("", "2", prefsFile: p.PrefsFile).Output);
    }

    /// <summary>
    /// One run must log the video ad request with where it came from, the level 1 load under both
    /// LoadGameLevel logs, and the pickup and the drop-off events.
    /// </summary>
    [Fact]
    public void Analytics_report_ad_requests_level_loads_pickups_and_dropoffs() {
        var p = Play.Run("click BtnGarage\nclick BtnGetVideoMoney\nwait 1\nclick BtnCloseGarage\n" + Play.ToFirstDropOff);
        Assert.Contains("[Umeng] start", p.Output);
        Assert.Contains("[Umeng] event ad_info ad_type=video,from=click_garage_money", p.Output);
        Assert.Contains("[Lorbetra] event LoadGameLevel 1", p.Output);
        Assert.Contains("[Unity Analytics] LoadGameLevel Level=1", p.Output);
        Assert.Contains("[Lorbetra] event PickUp", p.Output);
        Assert.Contains("[Unity Analytics] DropOff", p.Output);
    }
}

// The host's part, which Unity does on the phone: it builds the scenes as the editor holds them, runs
// the frames in game time and turns typed commands into taps, keys and pointer presses.
// Usage: Example [prefs file] [random seed] [data folder with StreamingAssets and Resources] < commands
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using SWS;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
    /// <summary>
    /// Every frame the host runs advances game time by this fixed step, so a two-second Wait is 60
    /// frames and a run with the same input repeats exactly.
    /// </summary>
    const float FrameTime = 1 / 30f;
    /// <summary>
    /// Set by BuildMain each time SceneMain is built; the command handlers read it and expect the
    /// main scene to be loaded.
    /// </summary>
    static GameRoot root;
    /// <summary>
    /// The garage's ScrollRect, kept from BuildMain for the swipe command.
    /// </summary>
    static ScrollRect garageScroll;

    public static int Main(string[] args) {
        // Defaults are prefs in player.prefs, seed 1 and the data path left as it is; a seed that
        // is not an integer makes int.Parse throw before anything is built.
        PlayerPrefs.FilePath = args.Length > 0 ? args[0] : "player.prefs";
        UnityEngine.Random.InitState(args.Length > 1 ? int.Parse(args[1]) : 1);
        if (args.Length > 2) Application.dataPath = args[2];
        // One NPC car prefab serves both levels: the lambdas below capture it, so every load of
        // Level1 or Level2 builds from the same object.
        CarNPC carPrefab = NpcCarPrefab();
        // The order of BuildList gives the scene indices: SceneMain 0, Level1 1 with cars
        // crossing, Level2 2 with trains.
        SceneManager.BuildList.Add(("SceneMain", BuildMain));
        SceneManager.BuildList.Add(("Level1", () => BuildLevel(carPrefab, SendCarType.Car)));
        SceneManager.BuildList.Add(("Level2", () => BuildLevel(carPrefab, SendCarType.Train)));
        SceneManager.LoadScene(0);
        // Two seconds of game time (60 frames) run before the first command is read.
        Wait(2);
        string line;
        // Reading stops at the end of input, or as soon as the game has quit even with commands
        // left.
        while (!Host.HasQuit && (line = Console.ReadLine()) != null) {
            // Blank lines and lines starting with # are skipped without an echo or a frame.
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // The split is at the first space only, so "click BtnNext" gives the name BtnNext and
            // an argument may itself hold spaces.
            Command(line.Trim().Split(' ', 2));
        }
        return 0;
    }

    static void Wait(float seconds) {
        // Seconds are rounded to whole frames: 0.5 gives 15 frames, while 0.01 gives
        // Math.Round(0.3) = 0 frames, so very short waits do nothing.
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Host.HasQuit; i++) Host.Frame(FrameTime);
    }

    static void Command(string[] c) {
        // A command without an argument gets the empty string.
        string arg = c.Length > 1 ? c[1] : "";
        switch (c[0]) {
            // Wait returns at once and so skips the extra frame at the end; the invariant culture
            // makes "0.5" parse the same on every machine.
            case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return;
            case "press":
                root.WinRestart.gameObject.SetActive(false); // the start screen closes on the first tap
                root.CPlayer.OnPointDown();
                break;
            case "release": root.CPlayer.OnPointUp(); break;
            case "click":
                // Contains compares whole strings, so a button matches only when its name, a child
                // label or a child sprite name equals the argument; the first match in
                // FindObjectsOfType's order wins.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => Names(b.gameObject).Contains(arg));
                // A false result from Host.Click is printed and the script goes on.
                if (!Host.Click(button)) Console.WriteLine("(no active button " + arg + ")");
                break;
            case "toggle":
                // Toggles match by name alone and must also have slid into view, as Shown checks.
                var toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().FirstOrDefault(t => t.name == arg && Shown(t));
                // As in Unity, setting isOn raises onValueChanged, which is where BuildMain
                // attached the setting handlers.
                if (toggle == null) Console.WriteLine("(no active toggle " + arg + ")"); else toggle.isOn = !toggle.isOn;
                break;
            case "swipe":
                // PAGE counts from 1 and maps to a normalized position: 1 gives 0, 2 gives 0.5 and
                // 3 gives 1, matching the three garage pages; while the garage is hidden the swipe
                // is ignored.
                if (garageScroll.gameObject.activeInHierarchy) Host.EndDrag(garageScroll, (int.Parse(arg) - 1) / 2f);
                break;
            // Takes a KeyCode name such as Escape; an unknown name makes Enum.Parse throw.
            case "key": Host.KeyDown(Enum.Parse<KeyCode>(arg)); break;
            case "blur": Host.Focus(false); break;
            case "focus": Host.Focus(true); break;
            // "ad fail" makes the next rewarded video fail and any other argument makes it
            // skipped; Ads.Take resets it to watched after that one video.
            case "ad": StandIn.Ads.NextRewardedVideo = arg == "fail" ? StandIn.AdOutcome.Failed : StandIn.AdOutcome.Skipped; break;
            case "screen": Screen(); break;
            // Unknown commands print the list and return without running a frame.
            default: Console.WriteLine("(commands: wait S, press, release, click NAME, toggle NAME, swipe PAGE, key Escape, blur, focus, ad skip, ad fail, screen)"); return;
        }
        // Every other command, screen included, is followed by one frame so its effect is in place
        // for the next line.
        Host.Frame(FrameTime);
    }

    /// <summary>A button answers to its name, its label and the sprite it shows.</summary>
    static IEnumerable<string> Names(GameObject go) =>
        new[] { go.name }.Concat(go.GetComponentsInChildren<Text>().Select(t => t.text)).Concat(go.GetComponentsInChildren<Image>().Select(i => i.sprite?.name));

    /// <summary>Prints each open window with its texts, then the money and the car.</summary>
    static void Screen() {
        // Windows are the direct children of the object named Canvas, in the order BuildMain
        // created them.
        foreach (Transform w in GameObject.Find("Canvas").transform) {
            // Hidden windows and childless ones are left out, e.g. the SpeedGauge image and
            // BtnTest, while AreaMoney prints through its TxtMoney child.
            if (!w.gameObject.activeSelf || w.childCount == 0) continue;
            // Garage car cells are buttons too; they are printed per page further down instead.
            var buttons = w.GetComponentsInChildren<Button>().Where(b => b.GetComponent<PlayerCarCell>() == null).ToList();
            // Texts directly under a button are dropped because the button's label prints them,
            // and texts named Text are dropped as well; TMP texts all pass, then empty strings go.
            var texts = w.GetComponentsInChildren<Text>().Where(t => !buttons.Any(b => t.transform.parent == b.transform) && t.name != "Text").Select(t => t.text)
                .Concat(w.GetComponentsInChildren<TMP_Text>().Select(t => t.text)).Where(t => t != "");
            // A button shows its first child Text, or else its own name, with (off) added when it
            // is not interactable.
            var labels = buttons.Select(b => (b.GetComponentInChildren<Text>()?.text ?? b.name) + (b.interactable ? "" : "(off)"));
            var toggles = w.GetComponentsInChildren<Toggle>().Where(Shown).Select(t => t.name + (t.isOn ? " on" : " off"));
            string shown = string.Join(" | ", texts.Concat(labels).Concat(toggles));
            if (shown != "") Console.WriteLine("  [" + w.name + "] " + shown);
        }
        // Only passengers whose speech bubble is open are printed.
        foreach (var p in UnityEngine.Object.FindObjectsOfType<Passenger>().Where(p => p.Dialog.gameObject.activeSelf))
            Console.WriteLine("  passenger says: " + p.Dialog.GetComponentInChildren<TMP_Text>().text);
        if (root.WinRestart.gameObject.activeSelf) Console.WriteLine("  red dot: " + (root.WinRestart.RedDot.activeSelf ? "shown" : "hidden"));
        var progress = root.WinProgress;
        Console.WriteLine("  progress: start " + Colour(progress.ImgStarBox.color) + ", parts " +
            string.Join(" ", progress.PartCointainer.GetComponentsInChildren<Image>().Select(i => Colour(i.color))) + ", end " + Colour(progress.ImgEndBox.color));
        // A page prints only while it is active in the hierarchy, which needs the garage window
        // open.
        foreach (var page in new[] { root.WinPlayerCarSelect.Page1, root.WinPlayerCarSelect.Page2, root.WinPlayerCarSelect.Page3 }) {
            if (!page.gameObject.activeInHierarchy) continue;
            // A cell reads locked when its car image has red 0, shows the video count from
            // IconVideo's Text while that icon is shown, and marks the selected car.
            Console.WriteLine("  " + page.name + ": " + string.Join(" ", page.GetComponentsInChildren<PlayerCarCell>().Select(cell =>
                cell.ImgCar.sprite.name + (cell.ImgCar.color.r == 0 ? " locked" : "") + (cell.IconVideo.gameObject.activeSelf ? " video " + cell.IconVideo.GetComponentInChildren<Text>().text : "")
                + (cell.ImgSelected.gameObject.activeSelf ? " selected" : "") + ",")));
        }
        // The spawn point's child objects are counted as the traffic on its road.
        foreach (var spawn in UnityEngine.Object.FindObjectsOfType<NPCRespawnPoint>())
            Console.WriteLine("  traffic: " + spawn.transform.childCount + " " + spawn.PointCarType + " on the road");
        var car = root.CPlayer;
        // Speed comes from the splineMove and the gauge from the image fill; braking means the
        // brake light renderer is enabled.
        Console.WriteLine("  money " + root.AreaMoney.TxtMoney.text + " | car " + GameDataCenter.Instance.CurrentCarId + " at " + car.transform.position +
            " speed " + car.GetComponent<splineMove>().speed.ToString("F1") + " gauge " + car.ImgSpeed.fillAmount.ToString("F2") +
            (car.CarBreak.enabled ? " braking" : "") + (car.PassengerInCar != null ? " with passenger" : "") + (root.MyCamera.activeSelf ? "" : " | camera off"));
    }

    /// <summary>The setting toggles are seen once they have slid out from behind the setting button.</summary>
    static bool Shown(Toggle t) => ((RectTransform)t.transform).anchoredPosition.y > 100;

    /// <summary>
    /// The tests run in order, so blue above 0.9 wins first: (1, 1, 1) is white, (1, 0.9, 0.2)
    /// yellow, (0.3, 0.8, 0.3) green and anything else grey.
    /// </summary>
    static string Colour(Color c) => c.b > 0.9f ? "white" : c.r > 0.8f ? "yellow" : c.g > 0.7f ? "green" : "grey";

    // ---- Scene building, as the editor holds the scenes ----

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) {
        var go = new GameObject(name);
        // The parent is set without keeping the world position, so x and y are local to the
        // parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        // Activation comes last, after parenting and placing.
        go.SetActive(active);
        return go;
    }
    static T Part<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component => Obj(name, parent, x, y).AddComponent<T>();
    static Text Txt(string name, Transform parent, string text = "") { var t = Part<Text>(name, parent); t.text = text; return t; }
    /// <summary>
    /// Listeners are added in argument order, so BtnGarage opens the garage before
    /// root.OnOpenGarageClick runs.
    /// </summary>
    static Button Btn(string name, Transform parent, params Action[] onClick) {
        var b = Part<Button>(name, parent);
        foreach (var a in onClick) b.onClick.AddListener(a);
        return b;
    }
    /// <summary>
    /// A clip here is only a named object; no sound data is loaded.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };
    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger) {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }
    /// <summary>
    /// Car sprites point along +y; a turn of -90 degrees about z points them along +x, the road's
    /// direction.
    /// </summary>
    static Quaternion Turned => Quaternion.Euler(0, 0, -90); // car sprites point up; the road runs along x

    static void BuildMain() {
        GameObject rootGo = Obj("Root");
        // Each build of SceneMain replaces root with the new GameRoot.
        root = rootGo.AddComponent<GameRoot>();
        var audio = rootGo.AddComponent<AudioPlayerManager>();
        audio.AudioMusic = Part<AudioSource>("Music", rootGo.transform);
        audio.AudioSoundEffect = Part<AudioSource>("SoundEffect", rootGo.transform);
        audio.SoundMoney = Clip("money");
        root.MyCamera = Obj("Main Camera");

        GameObject carGo = Obj("CarPlayer");
        var car = root.CPlayer = carGo.AddComponent<CarPlayer>();
        carGo.AddComponent<splineMove>();
        carGo.AddComponent<Rigidbody2D>().drag = 2;
        carGo.AddComponent<AudioSource>().clip = Clip("engine");
        car.Car = Part<SpriteRenderer>("Car", carGo.transform);
        // The body's 1 by 2 box is solid, while the shadow below gets a box of the same size as a
        // trigger.
        Box(car.Car.gameObject, 1, 2, false);
        var shadow = Part<SpriteRenderer>("Car_Shadow", carGo.transform);
        Box(shadow.gameObject, 1, 2, true);
        car.CarShadow = shadow.transform;
        car.CarBreak = Part<SpriteRenderer>("Car_Break", carGo.transform);
        // The brake light starts hidden; Screen reports braking only while this renderer is
        // enabled.
        car.CarBreak.enabled = false;
        foreach (var part in new[] { car.Car.transform, shadow.transform, car.CarBreak.transform }) part.localRotation = Turned;
        // A 10 by 10 trigger area that moves with the car.
        Box(Obj("CarBeepRange", carGo.transform), 10, 10, true);
        car.ImpactCircle = Part<SpriteRenderer>("ImpactCircle", carGo.transform).transform;
        car.ImpactCircle.gameObject.SetActive(false);
        car.TxtMoney = Part<TextMeshPro>("TxtMoney", carGo.transform);
        car.TxtMoney.gameObject.SetActive(false);
        car.MoneyFly = Part<ParticleSystem>("MoneyFly", carGo.transform);
        car.Exhaust = Part<ParticleSystem>("Exhaust", carGo.transform);
        Part<TrailRenderer>("SkidMarkLeft", carGo.transform);
        Part<TrailRenderer>("SkidMarkRight", carGo.transform);
        car.SoundCrash = Clip("crash"); car.SoundCashRegist = Clip("cash register"); car.SoundPickUp = Clip("pick up");
        car.SoundOpenDoor = Clip("open door"); car.SoundDropOff = Clip("drop off"); car.SoundCloseDoor = Clip("close door");

        Transform canvas = Obj("Canvas").transform;
        // The gauge has no children, so Screen never lists it as a window.
        car.ImgSpeed = Part<Image>("SpeedGauge", canvas);
        root.AreaMoney = Part<AreaMoneyUI>("AreaMoney", canvas);
        root.AreaMoney.TxtMoney = Txt("TxtMoney", root.AreaMoney.transform);

        var progress = root.WinProgress = Part<ProgressUI>("WinProgress", canvas);
        progress.PartCointainer = Obj("Parts", progress.transform).transform;
        // The part template is an Image, so the parts under PartCointainer are Images whose
        // colours Screen prints.
        progress.PartTemplate = Host.Prefab(Obj("Part")).AddComponent<Image>();
        progress.ImgStarBox = Part<Image>("StartBox", progress.transform);
        progress.ImgEndBox = Part<Image>("EndBox", progress.transform);
        progress.TxtCurLevel = Txt("TxtCurLevel", progress.transform);
        progress.TxtNextLevel = Txt("TxtNextLevel", progress.transform);

        var restart = root.WinRestart = Part<RestartUI>("WinRestart", canvas);
        restart.TxtLevel = Txt("TxtLevel", restart.transform);
        restart.TxtCityName = Txt("TxtCityName", restart.transform);
        restart.TxtNextLevel = Txt("TxtNextLevel", restart.transform);
        // The start screen is built hidden.
        restart.gameObject.SetActive(false);

        var fail = root.WinFail = Part<FailUI>("WinFail", canvas);
        // Registers OnAnimationEnd as an event of the ClockDownAnim clip at 5.
        fail.gameObject.AddComponent<Animator>().AddEvent("ClockDownAnim", 5, "OnAnimationEnd");
        fail.ButtonResume = Btn("BtnResume", fail.transform, root.ResumeLevelClick);
        fail.ButtonRestart = Btn("BtnRestart", fail.transform, root.RestartLevelClick);
        fail.TxtMoney = Txt("TxtMoney", fail.transform);
        fail.ClockSound = Clip("clock");
        fail.gameObject.SetActive(false);

        var finish = root.WinFinish = Part<FinishUI>("WinFinish", canvas);
        finish.TxtLevel = Txt("TxtLevel", finish.transform);
        finish.TxtMoney = Txt("TxtMoney", finish.transform);
        finish.BtnDoubleAward = Btn("BtnDoubleAward", finish.transform, finish.OnDoubleAwardClick);
        // BtnNext is not kept in a field; scripts reach it with "click BtnNext".
        Btn("BtnNext", finish.transform, root.LoadNextLevel);
        finish.SoundFinish = Clip("finish");
        finish.gameObject.SetActive(false);

        root.WinLoadingAd = Obj("LoadingAd", canvas, active: false);
        // The ad window's close button gets no listener here.
        Btn("close", root.WinLoadingAd.transform);

        var toast = root.WinToast = Part<ToastUI>("Toast", canvas);
        toast.gameObject.AddComponent<Animator>();
        toast.TxtContent = Txt("TxtContent", toast.transform);

        var rent = root.WinRentCar = Part<DialogRentCar>("DialogRentCar", canvas);
        rent.TxtContent = Part<TextMeshProUGUI>("TxtContent", rent.transform);
        rent.ImgHead = Part<Image>("ImgHead", rent.transform);
        rent.SoundPop = Clip("pop");
        rent.gameObject.SetActive(false);

        var garage = root.WinPlayerCarSelect = Part<PlayerCarSelectUI>("WinGarage", canvas);
        garage.MyCar = car;
        garage.CurrrentCar = Part<Image>("CurrentCar", garage.transform);
        garageScroll = Part<ScrollRect>("ScrollView", garage.transform);
        // ScrollPage looks up the ScrollRect on its own object, so both must sit on this object.
        garageScroll.gameObject.AddComponent<ScrollPage>();
        garageScroll.content = (RectTransform)Obj("Content", garageScroll.transform).transform;
        // The three pages are the content's only children, so ScrollPage counts 3 pages and snaps
        // to 0, 0.5 or 1.
        garage.Page1 = Obj("Page1", garageScroll.content).transform;
        garage.Page2 = Obj("Page2", garageScroll.content).transform;
        garage.Page3 = Obj("Page3", garageScroll.content).transform;
        garage.CellPrefab = CarCellPrefab();
        // The price label sits under PricePanel rather than a button, so Screen lists it among the
        // garage's texts.
        garage.TxtPrice = Txt("TxtPrice", Obj("PricePanel", garage.transform).transform, "1000");
        garage.BtnUnlock = Btn("BtnUnlock", garage.transform, garage.OnUnlockClick);
        garage.BtnGetVideoMoney = Btn("BtnGetVideoMoney", garage.transform, garage.OnGetVideoMoneyClick);
        // Closing only hides the garage; no root handler runs.
        Btn("BtnCloseGarage", garage.transform, () => garage.gameObject.SetActive(false));
        garage.SoundSpin = Clip("spin");
        garage.WinLoadingAd = root.WinLoadingAd;
        garage.gameObject.SetActive(false);
        // BtnGarage sits on the start screen and has to exist before RedDot is looked up under it
        // by name.
        Btn("BtnGarage", restart.transform, () => garage.gameObject.SetActive(true), root.OnOpenGarageClick);
        restart.RedDot = Obj("RedDot", restart.transform.Find("BtnGarage"));

        var levels = root.WinLevelSelect = Part<LevelSelectUI>("WinLevelSelect", canvas);
        levels.Root = root;
        levels.ListContainer = Obj("List", levels.transform).transform;
        // The template item is a button whose label child is named Text, so Screen prints the
        // item's text once, as the button's label.
        levels.ListItemTemplete = Btn("LevelItem", levels.ListContainer).transform;
        Txt("Text", levels.ListItemTemplete);
        levels.gameObject.SetActive(false);
        Btn("BtnLevelSelect", restart.transform, () => levels.gameObject.SetActive(true));

        var setting = root.WinSettting = Part<SetttingUI>("Setting", canvas);
        setting.BtnDisableVibration = Part<Toggle>("ToggleVibration", setting.transform);
        setting.BtnDisableVibration.onValueChanged.AddListener(setting.OnVibrationChange);
        setting.BtnDisableSound = Part<Toggle>("ToggleSound", setting.transform);
        setting.BtnDisableSound.onValueChanged.AddListener(setting.OnSoundChange);
        setting.SoundMix = new AudioMixer { name = "MainMixer" };
        // The setting button runs OnShowClick before root.OnSettingClick.
        Btn("BtnSetting", setting.transform, setting.OnShowClick, root.OnSettingClick);

        root.LoadingUI = Obj("Loading", canvas);
        Txt("TxtLoading", root.LoadingUI.transform, "加载中");
        root.WinMessageBox = Obj("WinQuit", canvas, active: false);
        Txt("TxtQuit", root.WinMessageBox.transform, "确定退出游戏吗？");
        Btn("BtnQuit", root.WinMessageBox.transform, root.OnQuitClick);
        Btn("BtnCancel", root.WinMessageBox.transform, () => root.WinMessageBox.SetActive(false));
        // BtnTest hangs on the canvas itself with no children, so Screen skips it; only "click
        // BtnTest" reaches it.
        Btn("BtnTest", canvas, root.OnTestClick);
    }

    static PlayerCarCell CarCellPrefab() {
        GameObject go = Host.Prefab(Obj("CarCell"));
        // The Button on the cell root is why Screen has to filter out PlayerCarCell buttons.
        go.AddComponent<Button>();
        var cell = go.AddComponent<PlayerCarCell>();
        cell.ImgBg = Part<Image>("ImgBg", go.transform);
        cell.ImgCarShadow = Part<Image>("ImgCarShadow", go.transform);
        cell.ImgCar = Part<Image>("ImgCar", go.transform);
        cell.IconVideo = Part<Image>("IconVideo", go.transform);
        // The video icon's child is named Text, which Screen's window texts skip and the page
        // listing reads as the video count.
        Txt("Text", cell.IconVideo.transform);
        cell.ImgSelected = Part<Image>("ImgSelected", go.transform);
        return cell;
    }

    static CarNPC NpcCarPrefab() {
        GameObject go = Host.Prefab(Obj("CarNPC"));
        var npc = go.AddComponent<CarNPC>();
        go.AddComponent<splineMove>();
        go.AddComponent<Rigidbody2D>().drag = 2;
        // The NPC body is a solid 1 by 1 box on the root, where the player's sits on its Car
        // sprite.
        Box(go, 1, 1, false);
        Part<SpriteRenderer>("Car", go.transform).transform.localRotation = Turned;
        npc.CarShadow = Part<SpriteRenderer>("CarShadow", go.transform).transform;
        npc.CarShadow.localRotation = Turned;
        npc.SoundBeep = Clip("beep");
        npc.SoundTrain = Clip("train horn");
        return npc;
    }

    /// <summary>A road along x with two parts (a pickup and a drop-off station each), traffic crossing at
    /// x 100, a start and an end line, two landmarks and a route mark.</summary>
    static void BuildLevel(CarNPC carPrefab, SendCarType traffic) {
        var route = Part<PathManager>("RoutePlayer", null);
        // Six waypoints at x 0, 40, 80, 120, 160 and 200, indices 0 to 5.
        route.waypoints = new[] { 0, 40, 80, 120, 160, 200 }.Select((x, i) => Obj("Waypoint" + i, route.transform, x, 0).transform).ToArray();
        Transform stations = Obj("Station").transform;
        for (int i = 1; i <= 4; i++) {
            // i from 1 to 4 gives PickUp1 at x 40, DropOff1 at 80, PickUp2 at 120 and DropOff2 at
            // 160; (i + 1) / 2 numbers each pair 1 or 2.
            var station = Part<Station>((i % 2 == 1 ? "PickUp" : "DropOff") + (i + 1) / 2, stations, 40 * i);
            station.gameObject.AddComponent<SpriteRenderer>();
            Box(station.gameObject, 3, 3, true);
            // Each station uses waypoint i, the one at its own x.
            station.WayPoint = route.waypoints[i];
            if (i % 2 == 0) {
                // Drop-offs are End; pickups keep the enum's first value, Begin.
                station.StationType = StopStationType.End;
                station.DestPoint = Obj("DestPoint", station.transform, 0, 4).transform;
                // Drop-offs get no passenger.
                continue;
            }
            // The passenger stands 3 above the pickup with a small trigger box.
            var passenger = station.InPassenger = Part<Passenger>("Passenger", station.transform, 0, 3);
            passenger.gameObject.AddComponent<Animator>();
            Box(passenger.gameObject, 0.6f, 0.6f, true);
            for (int s = 1; s <= 3; s++) Part<SpriteRenderer>("Sprite" + s, passenger.transform).sprite = Resources.Load<Sprite>("Passengers/P101_" + s);
            // The bubble sits 2 above the passenger; Screen prints its TMP text while it is
            // active.
            passenger.Dialog = Obj("Dialog", passenger.transform, 0, 2).transform;
            Part<TextMeshPro>("Text", passenger.Dialog);
        }
        foreach (var (x, type) in new[] { (10, LineType.Start), (185, LineType.End) }) {
            // Names come from the enum: StartLine at x 10 and EndLine at x 185, before the last
            // waypoint at 200.
            var line = Part<StartEndLine>(type + "Line", null, x);
            line.LType = type;
            Box(line.gameObject, 1, 8, true);
            line.RoadText = Part<TextMeshPro>("RoadText", line.transform);
            line.RoadText.text = type == LineType.Start ? "出发" : "终点";
        }
        // The spawn point sits at (100, 30) and its route runs straight down to (100, -30),
        // crossing the road at x 100 between DropOff1 and PickUp2.
        var spawn = Part<NPCRespawnPoint>("NPCRespawnPoint", null, 100, 30);
        spawn.Route = Part<PathManager>("RouteNPC", null);
        spawn.Route.waypoints = new[] { Obj("From", spawn.Route.transform, 100, 30).transform, Obj("To", spawn.Route.transform, 100, -30).transform };
        spawn.SendInterval = 3;
        spawn.PointCarType = traffic;
        spawn.CarNPCPrefab = carPrefab;
        // One landmark above the road at x 60 aligned Left, one below it at x 140 aligned Right.
        foreach (var (x, y, align) in new[] { (60, 6, LocationAlign.Left), (140, -6, LocationAlign.Right) }) {
            var location = Part<Location>("Location", null, x, y);
            location.TxtAlign = align;
            location.Icon = Part<SpriteRenderer>("Icon", location.transform);
            location.TxtLocation = Part<TextMeshPro>("Text", location.transform);
            location.TxtLocation.rectTransform.sizeDelta = new Vector2(6, 1);
        }
        // The route mark stands at x 40, at the first pickup.
        Part<RoutePointMark>("RoutePointMark", null, 40);
    }
}

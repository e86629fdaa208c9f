/*
 * Boots the game and coordinates play across the main scene and additively loaded level scenes.
 * Start shows the loading screen and runs a coroutine that reads GameSetting.xml from streaming
 * assets. Only after the ad platform and debug flag are parsed does startGame subscribe to
 * CarPlayer, UI and GameDataCenter events and load the saved level. When a level scene loads,
 * onLevelLoaded points the player at the scene's RoutePlayer path and calls RestartLevel, which
 * resets the scene's objects and rebuilds the passenger queue. Player events then drive money,
 * progress, fail and finish screens, and Config.AdPlatfrom decides which ad calls each action
 * makes.
 */
using DG.Tweening;
using SWS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

// 负责管理游戏全局
public class GameRoot : MonoBehaviour {
    
    /// <summary>
    /// Turned off on a crash or at the end line, and turned back on by ResumeLevel and
    /// RestartLevel.
    /// </summary>
    public GameObject MyCamera;
    public CarPlayer CPlayer;
    public FailUI WinFail;
    public RestartUI WinRestart;
    public FinishUI WinFinish;
    public ProgressUI WinProgress;
    public AreaMoneyUI AreaMoney;
    public ToastUI WinToast;
    public PlayerCarSelectUI WinPlayerCarSelect;
    public LevelSelectUI WinLevelSelect;
    public DialogRentCar WinRentCar;
    public GameObject LoadingUI;
    public GameObject WinMessageBox;
    public GameObject WinLoadingAd;
    public SetttingUI WinSettting;


    /// <summary>
    /// Counts LoadNextLevel calls under AdPlatformType.Admob; on the 3rd, 6th, 9th and later
    /// multiples of three, an interstitial is loaded.
    /// </summary>
    private uint continueTimes;
    /// <summary>
    /// Counts restart clicks under AdPlatformType.Admob; every third click loads an interstitial
    /// before the restart.
    /// </summary>
    private int restartCount = 0;

    #region TEST
    /// <summary>
    /// Next waypoint index for OnTestClick; it grows by one per click and nothing resets it.
    /// </summary>
    private int windex = 0;
    #endregion
    

    /// <summary>
    /// The loading screen shown here is hidden by onLevelLoaded once the first level scene is
    /// ready. The toast is set up before the coroutine, which reports read errors through it.
    /// </summary>
    private void Start() {
        LoadingUI.SetActive(true);
        WinToast.Init();
        WinSettting.Init();
        DataReporter.Init();

        string xmlfile = Application.streamingAssetsPath + "/GameSetting.xml";
        StartCoroutine(loadingConfig(xmlfile));
    }
    

    

    /// <summary>
    /// On a failed request or unfinished download a toast is shown and startGame is not called, so
    /// the loading screen stays up.
    /// </summary>
    IEnumerator loadingConfig(string configFile) {

        Debug.Log("Loading Config:" + configFile);

        using (UnityWebRequest www = UnityWebRequest.Get(configFile)) {

            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError || www.error != null) {
                WinToast.ShowToastText("无法读取配置文件:" + www.error);
                www.Dispose();
                yield break;
            }
            if (www.isDone) {
                Debug.Log(www.downloadHandler.text);

                XmlDocument xml = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities.
                xml.XmlResolver = null;
                xml.LoadXml(www.downloadHandler.text);


                // Text "0", "1" and "2" select None, Admob and Lorbetra; any other text falls back
                // to Admob and shows an error toast.
                XmlNode node = xml.SelectSingleNode("/Config/AdPlatform");
                Debug.Log("game config count:" + node.InnerText);
                switch (node.InnerText) {
                    case "0":
                    Config.AdPlatfrom = AdPlatformType.None;
                    break;
                    case "1":
                    Config.AdPlatfrom = AdPlatformType.Admob;
                    break;
                    case "2":
                    Config.AdPlatfrom = AdPlatformType.Lorbetra;
                    break;
                    default:
                    Config.AdPlatfrom = AdPlatformType.Admob;
                    WinToast.ShowToastText("配置文件错误");
                    break;
                }

                XmlNode debugBuildNode = xml.SelectSingleNode("/Config/IsDebugBuild");
                Debug.Log("IsDebugBuild:" + debugBuildNode.InnerText);

                // Only the exact text "true" turns debug logging on; "True" or "1" leave it off.
                if (debugBuildNode.InnerText == "true") {
                    LogUtil.IsDebugBuild = true;
                }else {
                    LogUtil.IsDebugBuild = false;
                }


                // Runs only after both settings are read, so the ad calls in startGame see the
                // configured platform.
                startGame();

            }else {
                WinToast.ShowToastText("无法读取配置文件:" + www.error);
                www.Dispose();
            }
        }
    }

    /// <summary>
    /// Ads are set up first, then saved data is loaded before TotalMoney, CurrentCarInfo or
    /// CurLevel are read below.
    /// </summary>
    private void startGame(){
        if(Config.AdPlatfrom == AdPlatformType.Admob) {
            AdmobMediation.Instance.LoadBanner();
            AdmobMediation.Instance.ShowBanner();
            AdmobMediation.Instance.LoadInterstitialAd(AdPlaceId.GetInterstitialAdId(), true);
        }
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.splash.ToString(), null);
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.banner.ToString(), null);
        }
        // The main_page ad is requested only when PlayerPrefs already holds a CurLevel key.
        if (PlayerPrefs.HasKey("CurLevel") && Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.main_page.ToString(), null);
        }
        
        GameDataCenter.Instance.LoadData();

        // Subscriptions are made once here, after data is loaded, so every handler sees loaded
        // values.
        WinPlayerCarSelect.OnShowToast += WinToast.ShowToastText;
        WinFinish.OnShowToast += WinToast.ShowToastText;
        WinFail.OnShowToast += WinToast.ShowToastText;

        GameDataCenter.Instance.OnMoneyChange += AreaMoney.OnMoneyChange;
        // sceneLoaded fires for each scene load, so onLevelLoaded runs after every level that
        // LoadGameLevel brings in.
        SceneManager.sceneLoaded += onLevelLoaded;// 关卡加载完成通知
        CPlayer.OnCollision += OnCarCollision;
        CPlayer.OnEnterStation += OnEnterStation;
        CPlayer.OnLeaveStation += OnLeaveStation;
        CPlayer.OnStartLine += OnStartLine;
        CPlayer.OnEndLine += OnEndLine;

        AreaMoney.TxtMoney.text = GameDataCenter.Instance.TotalMoney.ToString();
        CPlayer.UpdateCar(GameDataCenter.Instance.CurrentCarInfo);

        LoadGameLevel( GameDataCenter.Instance.CurLevel );

    }

    /// <summary>
    /// Ad bookkeeping comes first; GoToNextLevel then advances CurLevel, and that new value is the
    /// build index loaded.
    /// </summary>
    public void LoadNextLevel() {
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.click_continue.ToString(), null);
        }
        if(Config.AdPlatfrom == AdPlatformType.Admob) {
            continueTimes++;
            if(continueTimes % 3 == 0) {
                AdmobMediation.Instance.LoadInterstitialAd(AdPlaceId.GetInterstitialAdId(), true);
            }
        }
        
        GameDataCenter.Instance.GoToNextLevel();
        // 直接进入下一关
        LoadGameLevel( GameDataCenter.Instance.CurLevel );
    }

    


    #region CarPlayer Event

    /// <summary>
    /// The camera goes off at once and the fail window follows one second later by name;
    /// RestartLevel cancels this pending call so a quick restart is not followed by the fail
    /// window.
    /// </summary>
    void OnCarCollision() {
        MyCamera.SetActive(false);
        Invoke("showFail", 1f);

        if (!Config.IsDisableVibration) {
            Handheld.Vibrate();
        }
        
    }

    void OnStartLine() {
        WinProgress.PassStartLine();
    }
    /// <summary>
    /// The finish window is shown half a second after the camera goes off.
    /// </summary>
    void OnEndLine() {
        MyCamera.SetActive(false);
        Invoke("showFinish", 0.5f);
        WinProgress.PassEndLine();

    }
    /// <summary>
    /// Money goes into both the stored total and this level's LevelMoney, but the label shows the
    /// total. A Begin station is a pick-up, any other type a drop-off, for both the ad request and
    /// the analytics event.
    /// </summary>
    void OnEnterStation(StopStationType sType,int money) {

        GameDataCenter.Instance.IncreaseTotalMoney(money);
        GameDataCenter.Instance.LevelMoney += money;
        AreaMoney.TxtMoney.text = GameDataCenter.Instance.TotalMoney.ToString();
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            if (sType==StopStationType.Begin) {
                LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.get_on_bus.ToString(), null);
            }else {
                LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.get_off_bus.ToString(), null);
            }
        }

        
        //分析KPI
        //第一个参数：事件，第二个参数：事件包含数据
        if (sType == StopStationType.Begin) {
            // These analytics events are sent whatever ad platform is set.
            LorbetraSdkUtil.GetInstance().LogEvent("PickUp", "");
            UnityEngine.Analytics.Analytics.CustomEvent("PickUp");
        } else {
            LorbetraSdkUtil.GetInstance().LogEvent("DropOff", "");
            UnityEngine.Analytics.Analytics.CustomEvent("DropOff");
        }

    }

    /// <summary>
    /// Leaving a Begin station starts a part: CurPart grows by one and the progress bar enters it.
    /// Leaving any other station finishes the part, and if another part remains the next passenger
    /// is announced.
    /// </summary>
    void OnLeaveStation(StopStationType sType) {
        if (sType == StopStationType.Begin) {
            //进度条显示
            GameDataCenter.Instance.CurPart++;
            WinProgress.InPart();
        } else {
            WinProgress.FinishPart();
            //判断是否还有下一段
            if (GameDataCenter.Instance.HasNextPart()) {
                //显示新的Passenger 订单信息
                uint nextPassengerID = GameDataCenter.Instance.LevelPassenger.Dequeue();
                WinRentCar.ImgHead.sprite = Resources.Load<Sprite>("Passengers/P" + nextPassengerID+"_Head");
                WinRentCar.DelayShow(UnityEngine.Random.Range(2f,3f));
            }
        }


    }
    #endregion




    void showFinish() {
        WinFinish.ShowUI();
    }

    void showFail() {
        WinFail.ShowUI();
    }

    /// <summary>
    /// 关卡加载完成
    /// </summary>
    /// <param name="s"></param>
    /// <param name="arg1"></param>
    void onLevelLoaded(Scene s,LoadSceneMode arg1) {
        // Without a RoutePlayer object the method returns early, so the level is not reset and the
        // loading screen stays visible.
        Debug.Log(s.name+" Scene Loaded");
        GameObject RoutePlayer = GameObject.Find("RoutePlayer");
        if(RoutePlayer == null) {
            Debug.LogError("Not Find Player Route");
            return;
        }
        // The player's spline mover follows the path of the level that just loaded.
        CPlayer.GetComponent<splineMove>().pathContainer = RoutePlayer.GetComponent<PathManager>();
        CPlayer.ClearPassenger();

        // A first load and a restart share the same reset through RestartLevel.
        RestartLevel();
        //关卡加载完成Loading UI 消失
        if (LoadingUI.activeSelf) {
            // The tween serves as a one-second timer whose completion hides the loading screen; it
            // is created after RestartLevel, whose DOTween.Clear would otherwise kill it.
            LoadingUI.transform.DOScale(1, 1).OnComplete(() => {
                Debug.Log("Hide....");
                LoadingUI.SetActive(false);
            });
        }
        
    }
    #region Resume Level

    /// <summary>
    /// Under Admob a rewarded video is shown through AdLoadMask with WinLoadingAd, and the revive
    /// happens only when the callback reports AdRewarded for click_revieve. Under Lorbetra it
    /// happens when the callback's flag is true, and with no ad platform it happens at once.
    /// </summary>
    public void ResumeLevelClick() {
        if(Config.AdPlatfrom == AdPlatformType.Admob) {
            Debug.Log("call admob click_revieve ad");
            NorbeRel.AdLoadMask.LoadRewardedVideoAd(WinLoadingAd, NorbeRel.AdRequestFrom.click_revieve, (NorbeRel.CallbackValue ret, NorbeRel.AdRequestFrom req) => {
                if ((ret == NorbeRel.CallbackValue.AdRewarded) && (req == NorbeRel.AdRequestFrom.click_revieve)) {
                    Debug.Log("click_revieve...." + ret);
                    ResumeLevel();
                }
            });
        }
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            Debug.Log("call lorbetra click_revieve ad");
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.click_revieve.ToString(), (ret) => {
                Debug.Log("click_revieve...." + ret.ToString());
                if (ret) {
                    ResumeLevel();
                }
            });
        }
        if(Config.AdPlatfrom == AdPlatformType.None) {
            ResumeLevel();
        }
    }

    /// <summary>
    /// 复活
    /// </summary>
    public void ResumeLevel() {
        // Unlike RestartLevel, this keeps level money, progress, stations and passengers: it
        // counts a revive, brings back the camera, resumes the car and destroys the NPC cars
        // spawned so far.
        WinFinish.gameObject.SetActive(false);
        WinFail.gameObject.SetActive(false);

        GameDataCenter.Instance.ReviveTimes++;
        MyCamera.SetActive(true);
        CPlayer.ResumeGame();

        NPCRespawnPoint[] allSpawnPiont = FindObjectsOfType<NPCRespawnPoint>();
        foreach (NPCRespawnPoint sp in allSpawnPiont) {
            Debug.Log("Reset NPCRespawn:" + sp.name);
            sp.GetComponent<NPCRespawnPoint>().Clear();
        }


    }
    #endregion

    #region Restart Level
    /// <summary>
    /// Each platform branch ends in RestartLevel; only the Admob branch counts clicks for
    /// interstitials.
    /// </summary>
    public void RestartLevelClick() {
        if (Config.AdPlatfrom == AdPlatformType.Admob) {

            restartCount++;
            if(restartCount % 3 == 0) {
                Debug.Log("Show admob LoadInterstitialAd click_restart");
                AdmobMediation.Instance.LoadInterstitialAd(AdPlaceId.GetInterstitialAdId(), true);
            }

            RestartLevel();
        }

        if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            Debug.Log("Show lorbetra CreateAd click_restart");
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.click_restart.ToString(), null);
            RestartLevel();
        }
        if (Config.AdPlatfrom == AdPlatformType.None) {
            RestartLevel();
        }
    }
    

    /// <summary>
    /// 重新开始当前
    /// </summary>
    public void RestartLevel() {
        // Called by onLevelLoaded for each level load and by RestartLevelClick. Windows are hidden
        // and level data reset first, and DOTween.Clear kills every running tween, including
        // dialog and line tweens, before the scene objects are reset below.
        WinFinish.gameObject.SetActive(false);
        WinFail.gameObject.SetActive(false);

        GameDataCenter.Instance.RestartLevel();
        GameDataCenter.Instance.LevelMoney = 0;
        GameDataCenter.Instance.ReviveTimes = 0;
        DOTween.Clear();
        //显示关卡加载
        WinRestart.ShowUI();
        WinRentCar.ClearUI();
        MyCamera.SetActive(true);
        // Cancels the fail window still pending from OnCarCollision.
        if (IsInvoking("showFail")) {
            CancelInvoke("showFail");
        }
        
        //1.CarPlayer 复位
        CPlayer.Clear();
        //2.关卡标记
        RoutePointMark[] allMarkPoint = FindObjectsOfType<RoutePointMark>();
        // Route marks are hidden on restart.
        foreach(RoutePointMark rpm in allMarkPoint) {
            rpm.gameObject.SetActive(false);
        }

        //2.关卡内部 StartEndLine重设
        StartEndLine[] allLines = FindObjectsOfType<StartEndLine>();
        foreach (StartEndLine line in allLines) {
            Debug.Log("Reset Line:" + line.name);
            line.Clear();
        }

        //3.SpawnNPC
        NPCRespawnPoint[] allSpawnPiont = FindObjectsOfType<NPCRespawnPoint>();
        foreach (NPCRespawnPoint sp in allSpawnPiont) {
            Debug.Log("Reset NPCRespawn:" + sp.name);
            sp.GetComponent<NPCRespawnPoint>().Clear();
        }

        //4.Station 重设
        Station[] allStation = FindObjectsOfType<Station>();
        Debug.Log("Total Station:" + allStation.Length);
        
        foreach (Station sStation in allStation) {
            Debug.Log("Reset Station:" + sStation.name);
            sStation.GetComponent<Station>().Clear();

            
        }

        //5.Passenger 乘客重设  可随机变换
        Passenger[] allPassenger = FindObjectsOfType<Passenger>();
        

        foreach (Passenger ap in allPassenger) {

            ap.SetVisible(true);

            // The integer Random.Range excludes its upper bound, so IDs run from 101 to 116; ID
            // 107 puts sprites P107_1, P107_2 and P107_3 on the first three children.
            int ranID = UnityEngine.Random.Range(1, 17)+100;
            for (int i = 0; i < 3; i++) {
                Sprite ps = Resources.Load<Sprite>("Passengers/P" + ranID +"_"+ (i+1));
                Debug.Log("Reset:" + ap.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name + " to " + ps.name);
                ap.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = ps;
            }
        }

        //6.Location 地址随机变化
        GameObject allStationGo = GameObject.Find("Station");
        
        // The object named "Station" must have a nonzero, even number of children; otherwise a
        // toast is shown and the passenger queue is left unchanged.
        if(allStationGo == null) {
            Debug.LogError("Can Find Station");
            WinToast.ShowToastText("加载关卡出现错误");
        } else if ( (allStationGo.transform.childCount % 2 != 0) || (allStationGo.transform.childCount==0)) {
            WinToast.ShowToastText("加载关卡出现错误");
        } else {
            GameDataCenter.Instance.LevelPassenger.Clear();
            for (int i=0;i< allStationGo.transform.childCount; i++) {
                Passenger ap = allStationGo.transform.GetChild(i).GetComponent<Station>().InPassenger;
                if(ap!= null) {
                    //包含索引ID
                    var passengerID = uint.Parse( ap.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name.Substring(1, 3));
                    GameDataCenter.Instance.LevelPassenger.Enqueue(passengerID);
                }
            }

            // Drops the first station's passenger, so the dequeues in OnLeaveStation start with
            // the second.
            GameDataCenter.Instance.LevelPassenger.Dequeue();//去除第一个
        }

        Location[] locations = FindObjectsOfType<Location>();
        
        // Each Location gets a random name and its icon from "Location/" plus IconFileName; a
        // missing icon is logged and the sprite is set to null.
        foreach (Location location in locations) {
            LocationInfo li = GameDataCenter.Instance.GetRandomLocation();
            location.TxtLocation.text = li.Name;
            Sprite icon = Resources.Load<Sprite>("Location/"+li.IconFileName);
            if (icon==null) {
                Debug.Log("Can't Find " + li.IconFileName);
            }
            location.Icon.sprite = icon;
        }
        //保存关卡站台数量信息
        GameDataCenter.Instance.SetStationCount(allStation.Length);
        WinProgress.Clear();

       
        //复位Fail UI
        WinFail.gameObject.SetActive(false);

        

    }

    #endregion
    /// <summary>
    /// 加载指定等级关卡
    /// </summary>
    public void LoadGameLevel(int level) {

        Debug.Log("Load Level=" + level);
        // With only SceneMain open, the level's build index loads additively at once. Otherwise
        // each scene not named SceneMain is unloaded, and a completion callback loads the level
        // once the scene count is back to one; going from level 3 to 4 unloads 3 and then loads 4.
        if (SceneManager.sceneCount == 1) {
            Debug.Log("Only One Scene");
            SceneManager.LoadScene(level, LoadSceneMode.Additive);

        } else {
            for (int i = SceneManager.sceneCount-1; i >=0; i--) {

                if (SceneManager.GetSceneAt(i).name != "SceneMain") {
                    Debug.Log("Unload Level " + SceneManager.GetSceneAt(i).name);
                    SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(i).buildIndex).completed +=
                        
                        (op) => {
                            if (op.isDone && (SceneManager.sceneCount == 1)) {
                                Debug.Log("Scene Unload " + op.isDone);
                                SceneManager.LoadScene(level, LoadSceneMode.Additive);
                            }else {
                                Debug.LogError("SceneUnload Error" + SceneManager.sceneCount);
                            }
                        };
                }
            }
        }
        
        //第一个参数：事件，第二个参数：事件包含数据
        LorbetraSdkUtil.GetInstance().LogEvent("LoadGameLevel", level.ToString());
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Level", level);
        UnityEngine.Analytics.Analytics.CustomEvent("LoadGameLevel", eventData);
    }

    private void Update() {
        // On Android the back button arrives as KeyCode.Escape, so back and menu both open the
        // message box.
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)) {
            WinMessageBox.SetActive(true);
        }
        
    }

    #region 

    /// <summary>
    /// This handler and OnSettingClick only request an ad under Lorbetra and do nothing else.
    /// </summary>
    public void OnOpenGarageClick() {
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.open_garage.ToString(), null);
        }
    }

    public void OnSettingClick() {
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
            LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.click_setting.ToString(), null);
        }
    }

    public void OnQuitClick() {
        Application.Quit();
    }

    #endregion
    // 测试 单段移动  TEST
    public void OnTestClick() {
        // Moves the player to waypoint windex, then advances the index for the next click.
        CPlayer.GetComponent<splineMove>().GoToWaypoint(windex);
        windex++;
    }

    /// <summary>
    /// Under Lorbetra an offline_reward ad is requested each time the app gains focus.
    /// </summary>
    private void OnApplicationFocus(bool focus) {
        if (focus) {
            if (Config.AdPlatfrom == AdPlatformType.Lorbetra) {
                LorbetraSdkUtil.GetInstance().CreateAd(NorbeRel.AdRequestFrom.offline_reward.ToString(), null);
            }
        }
    }

}

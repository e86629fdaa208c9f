/*
 * Keeps one shared store of the player's progress (current level, money, selected car, unlocked
 * cars, video unlock counts) and the game's static tables (talk lines, locations, cities,
 * passengers, cars). The first read of Instance creates the store and runs Init, which loads or
 * seeds the saved values in PlayerPrefs. LoadData must run after that: it parses CSV text assets
 * and scans resource folders, and it marks cars unlocked from the saved id list Init read. Money,
 * level and car changes are written to PlayerPrefs and saved at once, and money changes are also
 * reported through OnMoneyChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// if car is unlock , but game data had been change, car not unlock...
/// count video play times..
/// record...
/// </summary>
public class GameDataCenter {
	static GameDataCenter gInstance;
	private const int defaultCarId = 304;
	/// <summary>
	/// Keyed by the three-digit id parsed from each car resource name; filled by loadCarData.
	/// </summary>
	private Dictionary<uint, CarInfo> dictCarData = new Dictionary<uint, CarInfo> ();

	private int maxLevelCount = 50;
	private int curLevel;

	//talk-data------
	List<TalkInfo> dialogRentCar = new List<TalkInfo>();
	List<TalkInfo> dialogAppraise = new List<TalkInfo>();
	//talk-data===

	//location-------
	List<LocationInfo> locationData = new List<LocationInfo>();
	//location-------

	//level-data------
	List<CityInfo> cityData = new List<CityInfo>();
	//level-data===

	private int totalMoney;
	private int levelMoney;
	/// <summary>
	/// -1 means no part has started; HasNextPart and RestartLevel rely on this starting value.
	/// </summary>
	private int curPart = -1;
	private int reviveTimes;
	private int totalPart;

	Dictionary<uint,PassengerInfo> dictPassenger = new Dictionary<uint, PassengerInfo>();
	/// <summary>
	/// Passenger ids for the running level; RestartLevel empties it.
	/// </summary>
	public Queue<uint> LevelPassenger = new Queue<uint>();   // <Pid>
	const string KEY_UNLOCK_CAR_IDS = "UnlockCarIds";
	const string KEY_UNLOCK_VIDEO_COUNT = "UnlockVideoCount";
	const string KEY_CURRENT_CAR_ID="CurrentCarId";
	const string KEY_CURRENT_LEVEL="CurLevel";
	const string KEY_MONEY="Money";

	/// <summary>
	/// In-memory copy of the saved comma-separated unlocked ids; isUnlock reads it, so it must be
	/// loaded before the car data.
	/// </summary>
	string strUnlockIds = "";
	private UInt32 currentCarId;

	public event Action<int > OnMoneyChange;

	public static GameDataCenter Instance{
		get {
			if(gInstance==null){
				gInstance = new GameDataCenter ();
				gInstance.Init ();
			}
			return gInstance;
		}
	}

	public void Init(){
		//Levels---------
		if (PlayerPrefs.HasKey (KEY_CURRENT_LEVEL)) {
			curLevel = PlayerPrefs.GetInt (KEY_CURRENT_LEVEL);
			Debug.Log ("Has Current Level="+curLevel);
		} else {
			Debug.Log ("No Current Level");
			curLevel = 1;
			PlayerPrefs.SetInt (KEY_CURRENT_LEVEL, 1);
			PlayerPrefs.Save ();
		}
		Debug.Log ("Current Level="+curLevel);
		//Levels---------

		//Money--------
		if (PlayerPrefs.HasKey (KEY_MONEY)) {
			totalMoney = PlayerPrefs.GetInt (KEY_MONEY);
		} else {
			// Outside debug builds totalMoney keeps its default of 0, so a new save starts with no
			// money.
			if(LogUtil.IsDebugBuild){
				totalMoney = 50000;
			}
			PlayerPrefs.SetInt (KEY_MONEY, totalMoney);
			PlayerPrefs.Save ();
		}
		//Money---------

		//Car-----
		if(PlayerPrefs.HasKey(KEY_CURRENT_CAR_ID)){
			CurrentCarId = (uint)PlayerPrefs.GetInt (KEY_CURRENT_CAR_ID);
		}else{
			CurrentCarId = defaultCarId;
			PlayerPrefs.SetInt (KEY_CURRENT_CAR_ID, defaultCarId);
			PlayerPrefs.Save ();
			Debug.Log ("Save Default CarId:" + defaultCarId);
		}

		if (PlayerPrefs.HasKey(KEY_UNLOCK_CAR_IDS)){
			strUnlockIds = PlayerPrefs.GetString (KEY_UNLOCK_CAR_IDS);
		}else{
			// A fresh save starts with only the current car unlocked, which here is the default
			// car written just above.
			PlayerPrefs.SetString (KEY_UNLOCK_CAR_IDS, CurrentCarId.ToString ());
			PlayerPrefs.Save ();
			strUnlockIds = CurrentCarId.ToString ();
			Debug.Log ("Save Default Unlock CarId:" + CurrentCarId);
		}
		//Car----


		maxLevelCount = SceneManager.sceneCountInBuildSettings - 1;
	}
	public Dictionary<uint, CarInfo> CarData{ get { return dictCarData; } }

	public string getRandomTalk(){
		return "";
	}


	/// <summary>
	/// 当前关卡，1为开始，
	/// </summary>
	/// <value>The current level.</value>
	public int CurLevel { get { return curLevel; } }

	public int NextLevel{
		get{ 
			// Wraps after the last level, e.g. with maxLevelCount 10 and curLevel 10 this returns
			// 1.
			if (curLevel + 1 > maxLevelCount) {
				return 1;
			}
			return curLevel + 1; 
		}
	}

	public UInt32 CurrentCarId{
		get { return currentCarId; }
		set{ currentCarId = value;
			PlayerPrefs.SetInt (KEY_CURRENT_CAR_ID, (int)value);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Linear scan over the loaded cars; returns null if LoadData has not added the selected id.
	/// </summary>
	public CarInfo CurrentCarInfo{
		get{
			foreach(CarInfo info in dictCarData.Values){
				if (currentCarId == info.Id) {
					return info;
				}
			}
			return null;
		}
	}

	public int TotalMoney{ get { return totalMoney; } }

	public int LevelMoney{
		get { return levelMoney; }
		set { levelMoney = value; }
	}

	public int TotalPart{ get { return totalPart; } }

	public int CurPart{ 
		get{ return curPart; } 
		set{ curPart = value; }
	}

	public int ReviveTimes{
		get{ return reviveTimes; }
		set{ reviveTimes = value; }
	}

	//------------方法-------------------
	public void SetStationCount(int count){
		// Stations come in pairs, so an odd count is rejected and totalPart keeps its old value; 6
		// stations give 3 parts.
		if (count % 2 != 0) {
			Debug.LogError ("Station Count Error");
			return;
		}
		totalPart = count / 2;
	}

	public bool HasNextPart(){
		// With totalPart 3, this is true for curPart -1, 0 and 1 and false from 2 on.
		return curPart < totalPart - 1;
	}

	public void RestartLevel(){
		levelMoney = 0;
		LevelPassenger.Clear ();
		totalPart = 0;
		curPart = -1;
	}

	public void IncreaseTotalMoney(int money){
		// Negative amounts are ignored, so this can never lower the total.
		if (money < 0) {
			return;
		}
		totalMoney += money;
		PlayerPrefs.SetInt (KEY_MONEY, totalMoney);
		PlayerPrefs.Save ();
		if (OnMoneyChange != null) {
			OnMoneyChange (totalMoney);
		}
	}

	/// <summary>
	/// Returns false and changes nothing if the amount is negative or more than the current total;
	/// on success it saves the new total and raises OnMoneyChange with it.
	/// </summary>
	public bool DecreaseTotalMoney(int money){
		if (money < 0) {
			return false;
		}
		if (totalMoney < money) {
			return false;
		}
		totalMoney -= money;
		PlayerPrefs.SetInt (KEY_MONEY, totalMoney);
		PlayerPrefs.Save ();
		if (OnMoneyChange != null) {
			OnMoneyChange (totalMoney);
		}
		return true;
	}

	public void GoToNextLevel(){
		curLevel++;
		if (curLevel > maxLevelCount) {
			curLevel = 1;
		}
		PlayerPrefs.SetInt (KEY_CURRENT_LEVEL, curLevel);
		PlayerPrefs.Save ();
	}

	public void GoToLevel(int level){
		curLevel = level;
		// Only values above the maximum wrap to 1; zero or negative levels are stored as given.
		if (curLevel > maxLevelCount) {
			curLevel = 1;
		}
		PlayerPrefs.SetInt (KEY_CURRENT_LEVEL, curLevel);
		PlayerPrefs.Save ();
	}

	public LocationInfo GetRandomLocation(){
		List<LocationInfo> checkList = new List<LocationInfo> ();
		foreach (LocationInfo li in locationData) {
			if (li.Level == CurLevel) {
				checkList.Add (li);
			}
		}
		return checkList [UnityEngine.Random.Range (0, checkList.Count)];
	}

	public string GetRandomRentCar(){
		return dialogRentCar [UnityEngine.Random.Range (0, dialogRentCar.Count)].Content;
	}
	public string GetRandomAppraise(){
		return dialogAppraise [UnityEngine.Random.Range (0, dialogAppraise.Count)].Content;
	}

	public bool CanBuyCar(){
		// UInt32.MaxValue serves as "no candidate": page-3 cars are priced at that value and can
		// never be strictly lower, so when only they remain the result is false.
		uint minValue = UInt32.MaxValue;
		foreach(CarInfo car in dictCarData.Values){
			if (!car.IsUnlock && car.UnlockType==UnlockCondition.ByPrice && car.Price < minValue) {
				minValue = car.Price;
			}
		}
		Debug.Log ("Cheapest Car:" + minValue + " money:" + totalMoney);
		return minValue != UInt32.MaxValue && totalMoney >= minValue;
	}

	/// <summary>
	/// Picks one locked, price-unlocked car on the given page at random and buys it; the Code on
	/// the result tells the caller which case happened.
	/// </summary>
	public UnlockCarResult UnlockRandomCar(int page){
		UnlockCarResult unlockResult = new UnlockCarResult ();

		//level by page-------
		List<uint> selectPool = new List<uint>();
		foreach (CarInfo info in dictCarData.Values) {
			if (!info.IsUnlock && info.PageNum == page && info.UnlockType==UnlockCondition.ByPrice) {			
				selectPool.Add (info.Id);
			}
		}

		if (selectPool.Count == 0) {
			unlockResult.Code = ReturnCode.AllCarUnlocked;
			return unlockResult;
		}


		int randomIndex = UnityEngine.Random.Range(0,selectPool.Count);
		UInt32 carId = selectPool [randomIndex];
		// The price of the randomly picked car is checked, not the cheapest one, so a cheaper car
		// on the same page can still be affordable when this fails.
		if (dictCarData [carId].Price > totalMoney) {
			unlockResult.Code = ReturnCode.NotEnoughMoney;
			return unlockResult;
		}
		
		if(DecreaseTotalMoney ((int)dictCarData [carId].Price)){
			Debug.Log ("Unlock car:" + dictCarData [carId].Name);
			// The flag is set before SaveUnlockCar so the new id is part of the saved list.
			dictCarData [carId].IsUnlock = true;
			SaveUnlockCar ();
			unlockResult.Code = ReturnCode.Success;
			unlockResult.Car = dictCarData [carId];
			return unlockResult;
		}else{
			unlockResult.Code = ReturnCode.NotEnoughMoney;
			return unlockResult;
		}
	}

	//------------------------------------------
	public void LoadData(){
		//load Talk
		string[] talkLinesStr = Resources.Load<TextAsset> ("Text/UTF8Format/talk").text.Split (new char[]{'\n'});
		// Row 0 of each table is a header and is skipped; rows with too few cells are dropped
		// without error.
		for(int i=1;i<talkLinesStr.Length;i++){
			string[] cells = talkLinesStr[i].Trim().Split (new char[]{','});
			if (cells.Length >= 3) {
				TalkInfo info = new TalkInfo ();
				info.Content = cells [2];
				// Column 1 selects the list: "1" adds the line to the rent-car list, "2" to the
				// appraise list, and any other value adds it to neither.
				if (cells [1] == "1") {
						dialogRentCar.Add (info);
				}
				if (cells [1] == "2") {
					dialogAppraise.Add (info);
				}				

			}
		}		

		//load location
		string[] locationLinesStr = Resources.Load<TextAsset>("Text/UTF8Format/levelname").text.Split(new char[]{'\n'});
		for(int i=1;i<locationLinesStr.Length;i++){
			string[] cells = locationLinesStr[i].Trim().Split (new char[]{','});
			if (cells.Length >= 4) {
				CityInfo info = new CityInfo ();
				info.Id = int.Parse (cells [0]);
				info.Name=cells[1];
				info.StartLevel = int.Parse (cells [2]);
				info.EndLevel = int.Parse (cells [3]);
				cityData.Add (info);
			}
		}

		//load landscape
		string[] landscapeLinesStr = Resources.Load<TextAsset> ("Text/UTF8Format/landscape").text.Split (new char[]{'\n'});
		for(int i=1;i<landscapeLinesStr.Length;i++){
			string[] cells = landscapeLinesStr[i].Trim().Split (new char[]{','});
			if (cells.Length >= 4) {
				LocationInfo info = new LocationInfo ();
				info.Name = cells [2];
				info.IconFileName = cells [3];
				info.Level = int.Parse (cells [1]);
				locationData.Add (info);
			}
		}

		//load passenger------------
		foreach (UnityEngine.Object res in Resources.LoadAll("Passengers")) {
			// The id is the three characters after the prefix, e.g. a resource named "P105" gives
			// 105; a repeated id is kept only once.
			if (res.name.StartsWith ("P1")) {
				UInt32 pid = UInt32.Parse (res.name.Substring (1, 3));
				if (!dictPassenger.ContainsKey (pid)) {					
					PassengerInfo pInfo = new PassengerInfo ();
					pInfo.Id = pid;
					pInfo.Name = "P" + pid;
					pInfo.Path = "Passengers/";
					dictPassenger.Add (pid, pInfo);
				}
			}
		}
		//==============================



		//load Car------------
		dictCarData.Clear ();
		loadCarData ("PlayerCar");
		loadCarData ("NPCCar");
		// Must follow the car loading because saved video counts are only applied to cars already
		// in dictCarData.
		loadCarVideoCount ();
		//===============


		string str = "";
		foreach (TalkInfo info in dialogRentCar) {
			str += info.Content;
		}
		foreach (TalkInfo info in dialogAppraise) {
			str += info.Content;
		}
		Debug.Log (str);

		str = "";
		foreach (LocationInfo li in locationData) {
			str += li.Name;
		}
		foreach (CityInfo ci in cityData) {
			str += ci.Name;
		}
		Debug.Log (str);
	}

	public CityInfo GetCityInfo(int level){
		foreach (CityInfo city in cityData) {
			// Returns the first city whose inclusive StartLevel..EndLevel range holds the level,
			// or null if none does.
			if (level>=city.StartLevel && level <= city.EndLevel) {
				return city;
			}
		}
		return null;
	}

	public void SaveVideoTimes(){
		// Stores only cars that unlock by video, are still locked and have 1 to 3 plays, e.g.
		// "305_2,307_1"; cars with 0 plays are left out.
		string str = "";  //carId_count,carId_count,carId_cound,carId_cound
		string seperator = "";
		foreach (CarInfo car in dictCarData.Values) {
			if (car.UnlockType == UnlockCondition.ByVideo && !car.IsUnlock) {
				if (car.VideoPlayCount >= 4) {
					Debug.LogError ("Error Unlock Car..");
				}			
				
				if (car.VideoPlayCount < 4 && car.VideoPlayCount > 0) {					
					str = str+seperator+ car.Id + "_" + car.VideoPlayCount;
					seperator = ",";
				}
			}
		}
		Debug.Log (str);
		Debug.Log ("Unlock Video Count:" + str);
		PlayerPrefs.SetString (KEY_UNLOCK_VIDEO_COUNT, str);
		PlayerPrefs.Save ();
	}

	public void SaveUnlockCar(){
		string str = "";
		string seperator = "";
		foreach (CarInfo car in dictCarData.Values) {
			if (car.IsUnlock) {
				str += seperator + car.Id;
				seperator = ",";
			}
		}
		// Refuses to replace a non-empty saved list with an empty one, so an empty car table
		// cannot wipe the saved unlocks.
		if (str == "" && strUnlockIds != "") {
			Debug.Log ("Error unlock info");
			return;
		}
		Debug.Log ("Save UnlockId:" + str);
		PlayerPrefs.SetString (KEY_UNLOCK_CAR_IDS, str);
		PlayerPrefs.Save ();
		strUnlockIds = str;
	}

	/// <summary>
	/// Parses the "id_count" list written by SaveVideoTimes; for a repeated id the first count is
	/// kept and the error is logged.
	/// </summary>
	private void loadCarVideoCount(){
		Dictionary<UInt32, UInt32> dc = new Dictionary<UInt32, UInt32> ();
		if(PlayerPrefs.HasKey(KEY_UNLOCK_VIDEO_COUNT)){
			string config = PlayerPrefs.GetString (KEY_UNLOCK_VIDEO_COUNT);
			if(config!=""){
				string[] strCars = config.Split(new char[]{','});
				foreach(string str in strCars){
					string[] ss = str.Split (new char[]{'_'});
					UInt32 carId = UInt32.Parse (ss [0]);
					UInt32 videoCount = UInt32.Parse (ss [1]);
					if(dc.ContainsKey(carId)){
						Debug.LogError ("Error String KEY_UNLOCK_VIDEO_COUNT");
					}else{
						dc.Add (carId, videoCount);
					}
				}
			}
		}else{
			PlayerPrefs.SetString (KEY_UNLOCK_VIDEO_COUNT, "");
			PlayerPrefs.Save ();
		}

		foreach(CarInfo car in dictCarData.Values){
			Debug.Log (car.Name+" "+car.PageNum+" "+car.IsUnlock);
			if(dc.ContainsKey(car.Id)){
				car.VideoPlayCount = dc [car.Id];
				Debug.Log ("VideoCount=" + car.VideoPlayCount);
			}
		}

	}

	private void loadCarData(string path){
		foreach (UnityEngine.Object res in Resources.LoadAll(path)) {
			if (res.name.StartsWith ("Car")) {
				UInt32 carId = UInt32.Parse (res.name.Substring (3, 3));
				if (!dictCarData.ContainsKey (carId)) {

					// Nine cars per page by load order: sizes 0–8 give page 0 and size 9 gives
					// page 1, e.g. ceil(10/9)=2, minus 1.
					int carPage = Mathf.CeilToInt ((dictCarData.Count+1) / 9.0f)-1;
					CarInfo car = new CarInfo ();
					car.Id = carId;
					car.IsUnlock = isUnlock (carId);
					car.Name = "Car" + carId;
					car.Path = path + "/" + car.Name;
					car.PageNum = carPage;

					if (carPage == 0) {
						car.Price = 1000;
						car.UnlockType = UnlockCondition.ByPrice;
					}
					if (carPage == 1) {
						car.Price = 2000;
						car.UnlockType = UnlockCondition.ByPrice;
					}
					if (carPage == 2) {
						if (Config.AdPlatfrom == AdPlatformType.CHM) {
							car.Price = 3000;
							car.UnlockType = UnlockCondition.ByPrice;
						} else {
							car.Price = 0;
							car.UnlockType = UnlockCondition.ByVideo;							
						}
					}
					if (carPage == 3) {
						// Page-3 cars are priced at UInt32.MaxValue, so no money total can reach
						// them.
						car.Price = UInt32.MaxValue;
						car.UnlockType = UnlockCondition.ByPrice;
					}

					// This runs after the page rules, so for these three ids it overrides the
					// unlock type set above but keeps their Price.
					if (Config.AdPlatfrom != AdPlatformType.CHM) {
						if (carId == 301 || carId == 302 || carId == 303) {
							car.UnlockType = UnlockCondition.ByVideo;
							car.VideoUnlockCount = 1;
						}
					}

					dictCarData.Add (carId, car);
				}
			} else {
				Debug.Log ("Error File Name");
			}
		}
	}

	private bool isUnlock(uint id){
		// Compares whole ids as strings after splitting, so "30" does not match inside "304".
		if (strUnlockIds != "") {
			string[] ids = strUnlockIds.Split (new char[]{ ',' });
			foreach (string cid in ids) {
				if (cid == id.ToString ()) {
					return true;
				}
			}
			return false;
		} else {
			return false;
		}
	}
}

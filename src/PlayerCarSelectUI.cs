/*
 * Runs the garage screen. At start it builds a cell for every car in GameDataCenter.CarData whose
 * PageNum is 0 to 2, spread over three pages, and marks each cell's lock state, remaining video
 * count and whether it is selected. Unlocking on the current page asks GameDataCenter for a random
 * car and plays a spin that ends by selecting it. Clicking a locked video car requests a rewarded
 * ad and counts one view toward unlocking it. curPage is set by the ScrollPage event and decides
 * the price shown and which page is spun.
 */
using NorbeRel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerCarSelectUI : UIBase
{
    public Image CurrrentCar;
    public CarPlayer MyCar;

    public PlayerCarCell CellPrefab;


    public Button BtnUnlock;
    public Button BtnGetVideoMoney;

    /// <summary>
    /// Page1 to Page3 hold the cells for PageNum 0, 1 and 2. The trailing numbers match the prices
    /// OnPageChange shows for each page.
    /// </summary>
    public Transform Page1; // 1000
    public Transform Page2; // 2000
    public Transform Page3; // 3000

    public Text TxtPrice;

    public AudioClip SoundSpin;

    public GameObject WinLoadingAd;


    /// <summary>
    /// Every created cell across all pages; makeCellSelect and getCellById search it by id.
    /// </summary>
    List<PlayerCarCell> carCells = new List<PlayerCarCell>();

    /// <summary>
    /// Zero-based page index. It is 0 until the first page event, is changed only by OnPageChange,
    /// and is passed to UnlockRandomCar.
    /// </summary>
    int curPage = 0;


    // Start is called before the first frame update
    void Start()
    {
        // The preview starts as the sprite on MyCar's Car child, sized to that texture's pixel
        // dimensions.
        CurrrentCar.sprite = MyCar.transform.Find("Car").GetComponent<SpriteRenderer>().sprite;
        CurrrentCar.rectTransform.sizeDelta = new Vector2(CurrrentCar.sprite.texture.width, CurrrentCar.sprite.texture.height);

      
        // Subscribing here lets page swipes update curPage and the price label.
        GetComponentInChildren<ScrollPage>().OnPageChanged += OnPageChange;

        // Clears any children the pages already hold before the cells are rebuilt.
        foreach (Transform child in Page1)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in Page2)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform child in Page3)
        {
            Destroy(child.gameObject);
        }

        foreach (CarInfo oneCarInfo in GameDataCenter.Instance.CarData.Values)
        {
            // Cars with a PageNum above 2 get no cell; the branch below picks Page1, Page2 or
            // Page3 for 0, 1 or 2.
            if (oneCarInfo.PageNum <= 2)
            {
                PlayerCarCell CarCell = null;

                if (oneCarInfo.PageNum == 0)
                {
                    CarCell = Instantiate( CellPrefab,Page1);
                }
                else
                if (oneCarInfo.PageNum == 1)
                {
                    CarCell = Instantiate(CellPrefab, Page2);
                }
                else
                if (oneCarInfo.PageNum == 2)
                {
                    CarCell = Instantiate(CellPrefab, Page3);
                }

                CarCell.Id = oneCarInfo.Id;
                // Sprites load from Resources by the car's Path, and the shadow loads from Path
                // plus "_Shadow". Both images are sized to the pixel size of their textures.
                CarCell.ImgCar.sprite = Resources.Load(oneCarInfo.Path, typeof(Sprite)) as Sprite;
                CarCell.ImgCar.rectTransform.sizeDelta = new Vector2(CarCell.ImgCar.sprite.texture.width, CarCell.ImgCar.sprite.texture.height);

                CarCell.ImgCarShadow.sprite = Resources.Load(oneCarInfo.Path + "_Shadow", typeof(Sprite)) as Sprite;
                CarCell.ImgCarShadow.rectTransform.sizeDelta = new Vector2(CarCell.ImgCarShadow.sprite.texture.width, CarCell.ImgCarShadow.sprite.texture.height);

                Debug.Log("Create Cell " + oneCarInfo.Id+"  " + oneCarInfo.VideoPlayCount);
                if (oneCarInfo.UnlockType == UnlockCondition.ByVideo)
                {

                    CarCell.IconVideo.gameObject.SetActive(true);
                    // Shows the views still needed. For example, VideoUnlockCount 3 with 1 view
                    // played reads "X2".
                    CarCell.IconVideo.transform.Find("Text").GetComponent<Text>().text = "X" + (oneCarInfo.VideoUnlockCount - oneCarInfo.VideoPlayCount);
                }
                else
                {
                    CarCell.IconVideo.gameObject.SetActive(false);
                }


                if (oneCarInfo.IsUnlock)
                {
                    CarCell.SetUnlock();
                }
                else
                {
                    CarCell.SetLock();
                }


                if (GameDataCenter.Instance.CurrentCarId == oneCarInfo.Id)
                {
                    CarCell.ImgSelected.gameObject.SetActive(true);
                }
                else
                {

                    CarCell.ImgSelected.gameObject.SetActive(false);

                }


                // The lambda captures oneCarInfo, so each cell reports its own car id.
                CarCell.GetComponent<Button>().onClick.AddListener(() =>
                {

                    onCellClick(oneCarInfo.Id);
                });

                carCells.Add(CarCell);

            }
        }


        Debug.Log("Total Cell:" + carCells.Count);

        // With no ad platform the video-money button is hidden; otherwise it keeps its scene
        // state.
        if (Config.AdPlatfrom == AdPlatformType.None)
        {
            BtnGetVideoMoney.gameObject.SetActive(false);
        }
      
    }

    private void OnPageChange(int totalPage,int curPage)
    {
        Debug.Log("CurPage "+curPage);
        this.curPage = curPage;
        if (curPage == 0)
        {
            TxtPrice.text = "1000";

            TxtPrice.transform.parent.gameObject.SetActive(true);
        }
        if (curPage == 1)
        {
            TxtPrice.text = "2000";
            TxtPrice.transform.parent.gameObject.SetActive(true);
        }

        // The price panel is hidden on page 2 only when an ad platform exists. Going back to page
        // 0 or 1 shows it again.
        if (curPage == 2)
        {
            TxtPrice.text = "3000";

            if (Config.AdPlatfrom != AdPlatformType.None)
            {
                TxtPrice.transform.parent.gameObject.SetActive(false);
            }
        }


    }


    // 点击了确定解锁
    public void OnUnlockClick()
    {
        // Disabled until the result is known. The failure cases enable it again at once, and after
        // a success the spin's OnComplete does so.
        BtnUnlock.interactable = false;
        UnlockCarResult result = GameDataCenter.Instance.UnlockRandomCar(curPage);
        switch (result.Code)
        {
            case ReturnCode.Success:
                {
                    playSelectCarAnim(result.Car);
                }
                break;
            case ReturnCode.AllCarUnlocked:
                {
                    ShowToast("已经没有可以解锁的汽车");
                    BtnUnlock.interactable = true;
                }
                break;

            case ReturnCode.NotEnoughMoney:
                {
                    ShowToast("您的金钱数不够");
                    BtnUnlock.interactable = true;
                }
                break;
        }
    }

    private void onCellClick(uint carId)
    {
        // CarData is indexed directly, so carId must be one of its keys.
        CarInfo car = GameDataCenter.Instance.CarData[carId];
        if (car.IsUnlock)
        {
            makeCellSelect(car);
        }
        else
        {

            // A click on a locked car that is not unlocked by video does nothing.
            if (car.UnlockType == UnlockCondition.ByVideo)
            {
                if (Config.AdPlatfrom == AdPlatformType.Admob)
                {
                    AdLoadMask.LoadRewardedVideoAd(WinLoadingAd, AdRequestFrom.garage_unlock, (CallbackValue ret, AdRequestFrom req) =>
                    {
                        Debug.Log("LoadRewardedVideoAd Ret=" + ret);
                        if (ret == CallbackValue.AdRewarded)
                        {
                            // Only a rewarded result counts as a view; any other callback value
                            // leaves progress unchanged.
                            onVideoPlayFinish(car.Id);
                        }
                    });
                }
                else
                if (Config.AdPlatfrom == AdPlatformType.Lorbetra)
                {
                    LorbetraSdkUtil.GetInstance().CreateAd(AdRequestFrom.click_garage_money.ToString(), (ret) =>
                    {
                        Debug.Log("CreateAd Ret=" + ret);
                        if (ret)
                        {
                            onVideoPlayFinish(car.Id);
                        }
                    });

                }
                else
                if(Config.AdPlatfrom == AdPlatformType.None)
                {
                    ShowToast("此功能尚未开放");
                }
            }

        }
    }


    private void onVideoPlayFinish(uint carId)
    {
        CarInfo car = GameDataCenter.Instance.CarData[carId];
      
        PlayerCarCell cell = getCellById(carId);

        // The count rises before IsUnlock is checked. If the car then reports unlocked, it is
        // selected, its video icon is hidden, and both unlock and video data are saved. Otherwise
        // the icon shows the views still needed and only the video times are saved.
        car.VideoPlayCount++;

        if (car.IsUnlock)
        {
            makeCellSelect(car);
            cell.IconVideo.gameObject.SetActive(false);
            GameDataCenter.Instance.SaveUnlockCar();
            GameDataCenter.Instance.SaveVideoTimes();
        }
        else
        {
            cell.IconVideo.transform.Find("Text").GetComponent<Text>().text = "X" + (car.VideoUnlockCount - car.VideoPlayCount);
            GameDataCenter.Instance.SaveVideoTimes();
        }

        AudioPlayerManager.Instance.PlayGetMoneySound();
    }

    private void makeCellSelect(CarInfo car)
    {
        // MyCar switches first. Then every cell is visited so that only the chosen one shows
        // ImgSelected, has its background hidden and its car tinted white, and gives its sprite to
        // the preview.
        MyCar.UpdateCar(car);
        foreach (PlayerCarCell cell in carCells)
        {
            if (cell.Id == car.Id)
            {
                cell.ImgBg.gameObject.SetActive(false);
                cell.ImgSelected.gameObject.SetActive(true);
                cell.ImgCar.color = Color.white;


                CurrrentCar.sprite = cell.ImgCar.sprite;
                CurrrentCar.rectTransform.sizeDelta = new Vector2(CurrrentCar.sprite.texture.width, CurrrentCar.sprite.texture.height);

            }
            else
            {
                cell.ImgSelected.gameObject.SetActive(false);

            }
        }
    }

    private PlayerCarCell getCellById(uint carId)
    {
        foreach (PlayerCarCell cell in carCells)
        {
            if (cell.Id == carId)
            {
                return cell;
            }
        }
        // Returns null when no cell has the id.
        return null;
    }

    private void playSelectCarAnim(CarInfo willUnlockCarInfo)
    {
        // Picks the page Transform that matches curPage; the spin draws only from that page.
        Transform targetPage = null;
        if (curPage == 0)
        {
            targetPage = Page1;
        }
        if (curPage == 1)
        {
            targetPage = Page2;
        }
        if (curPage == 2)
        {
            targetPage = Page3;
        }


        List<PlayerCarCell> randomCells = new List<PlayerCarCell>();

        PlayerCarCell lastCell = null;

        // The pool holds the car being unlocked plus every other locked ByPrice car on the page.
        // lastCell keeps the car being unlocked.
        foreach (Transform child in targetPage)
        {
            PlayerCarCell onePageCell = child.GetComponent<PlayerCarCell>();

            CarInfo oneCarInfo = GameDataCenter.Instance.CarData[onePageCell.Id];
            if (oneCarInfo.Id == willUnlockCarInfo.Id)
            {
                randomCells.Add(onePageCell);
                lastCell = onePageCell;
            }
            else
            if (oneCarInfo.IsUnlock == false && oneCarInfo.UnlockType == UnlockCondition.ByPrice)
            {
                randomCells.Add(onePageCell);
            }

        }


        int loop = 16; // how many times should looks like spin?


        // Each step blinks a random cell from the pool and then waits. The wait shrinks by a
        // factor of 0.8 each step, from 0.8 s down to about 0.028 s, so the spin speeds up and the
        // 16 waits add up to about 3.9 s.
        float waitTime = 0.8f;
        Sequence sequence = DOTween.Sequence();
        for (int i = 0; i < loop; i++)
        {
            // The cell is picked while the sequence is built, so each callback captures its own
            // cell and the blink order is fixed before playback.
            PlayerCarCell randomCell = randomCells[Random.Range(0, randomCells.Count)];

            sequence.AppendCallback(() =>
            {
                randomCell.BgBlink();
                AudioPlayerManager.Instance.PlaySoundEffectClip(SoundSpin, false);

            });
            sequence.AppendInterval(waitTime);

            if (i == loop - 1)
            {
                // After the last random step, lastCell blinks three more times at 0.3 s each,
                // adding 0.9 s. lastCell is set only if the car being unlocked has a cell on this
                // page.
                for(int n=0;n<3;n++)
                {
                    sequence.AppendCallback(() =>
                    {
                        lastCell.BgBlink();
                        AudioPlayerManager.Instance.PlaySoundEffectClip(SoundSpin, false);

                    });
                    sequence.AppendInterval(0.3f);

                }
                
            }

            waitTime = waitTime * 0.8f;

        }

        // onCellClick runs just as a user click would, and selects the car if it now reports
        // unlocked. Then the money sound plays and the unlock button can be pressed again.
        sequence.OnComplete(() =>
        {

            onCellClick(willUnlockCarInfo.Id);
            AudioPlayerManager.Instance.PlayGetMoneySound();

            BtnUnlock.interactable = true;
        });

    }


    /// <summary>
    /// Adds 100 to the total money after a rewarded ad; with no ad platform, a toast is shown
    /// instead.
    /// </summary>
    public void OnGetVideoMoneyClick()
    {

        if (Config.AdPlatfrom == AdPlatformType.Admob)
        {
            AdLoadMask.LoadRewardedVideoAd(WinLoadingAd, AdRequestFrom.click_garage_money, (CallbackValue ret, AdRequestFrom req) =>
            {
                Debug.Log("LoadRewardedVideoAd Ret=" + ret);
                if (ret == CallbackValue.AdRewarded)
                {
                    GameDataCenter.Instance.IncreaseTotalMoney(100);
                    AudioPlayerManager.Instance.PlayGetMoneySound();
                }
            });
        }
        else
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra)
        {
            LorbetraSdkUtil.GetInstance().CreateAd(AdRequestFrom.click_garage_money.ToString(), (ret) =>
            {
                Debug.Log("CreateAd Ret=" + ret);
                if (ret)
                {
                    GameDataCenter.Instance.IncreaseTotalMoney(100);
                    AudioPlayerManager.Instance.PlayGetMoneySound();
                }
            });

        }
        else
        if (Config.AdPlatfrom == AdPlatformType.None)
        {
            ShowToast("此功能尚未开放");
        }
    }


}

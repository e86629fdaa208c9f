/*
 * Shows the level-complete screen with the level number and level money, and plays a finish sound.
 * A double-reward button appears only when an ad platform is configured. Clicking it asks that
 * platform for a rewarded video, and a successful result runs doubleReward to credit the bonus.
 * With no platform, a toast is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using TMPro;

using NorbeRel;



public class FinishUI : UIBase
{
    public Text TxtMoney;
    public Text TxtLevel;

    public Button BtnDoubleAward;

    public AudioClip SoundFinish;

    private void Start()
    {
    }

    public override void ShowUI()
    {
        // The button state is reset on every show, so a button that an earlier doubleReward
        // disabled becomes clickable again.
        if (Config.AdPlatfrom == AdPlatformType.None)
        {
            BtnDoubleAward.gameObject.SetActive(false);
        }
        else
        {
            BtnDoubleAward.gameObject.SetActive(true);
            BtnDoubleAward.interactable = true;
        }


        base.ShowUI();
        TxtLevel.text = "第" + GameDataCenter.Instance.CurLevel + "关完成";
        TxtMoney.text = "$" + GameDataCenter.Instance.LevelMoney;

        // 播放成功音效
        AudioPlayerManager.Instance.PlaySoundEffectClip(SoundFinish,false);

    }


    public void OnDoubleAwardClick()
    {
        if (Config.AdPlatfrom == AdPlatformType.Admob)
        {
            // The loading mask comes from a sibling named LoadingAd under the same parent, so that
            // object must exist there.
            AdLoadMask.LoadRewardedVideoAd(transform.parent.Find("LoadingAd").gameObject, AdRequestFrom.click_double_reward, (CallbackValue ret, AdRequestFrom req) =>
            {
                Debug.Log("LoadRewardedVideoAd Ret=" + ret);
                if (ret == CallbackValue.AdRewarded)
                {
                    doubleReward();
                }
            });
        }
        else
        if (Config.AdPlatfrom == AdPlatformType.Lorbetra)
        {
            LorbetraSdkUtil.GetInstance().CreateAd(AdRequestFrom.click_double_reward.ToString(), (ret) =>
            {
                Debug.Log("CreateAd Ret=" + ret);
                if (ret)
                {
                    doubleReward();
                }
            });

        }
        else
        if (Config.AdPlatfrom == AdPlatformType.None)
        {
            ShowToast("此功能尚未开放");
        }
    }

    private void doubleReward()
    {

        // Disabled first, so the bonus can be claimed only once per showing.
        BtnDoubleAward.interactable = false;

        // The current LevelMoney is added to the total before it is doubled, so the total gains
        // the bonus and the label shows the doubled amount. With 150, the total rises by 150 and
        // the text reads $300.
        GameDataCenter.Instance.IncreaseTotalMoney(GameDataCenter.Instance.LevelMoney);
        GameDataCenter.Instance.LevelMoney = GameDataCenter.Instance.LevelMoney * 2;
        
        TxtMoney.text = "$" + GameDataCenter.Instance.LevelMoney;

        AudioPlayerManager.Instance.PlayGetMoneySound();
    }

    // Update is called once per frame
    void Update()
    {
    }
}

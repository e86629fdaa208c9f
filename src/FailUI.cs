/*
 * Shows the fail screen with the level money and chooses between the restart and resume buttons.
 * With no ad platform, or once ReviveTimes is at least 1, only restart is shown. Otherwise resume
 * is shown and a countdown animation and clock sound play. When OnAnimationEnd is called, it pops
 * restart in next to resume.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FailUI : UIBase
{
    public Button ButtonRestart;
    public Button ButtonResume;
    public Text TxtMoney;

    public AudioClip ClockSound;

    Animator anim;

    private void Start()
    {
    }

    public override void ShowUI()
    {
        base.ShowUI();
        TxtMoney.text = "$" + GameDataCenter.Instance.LevelMoney;

        if (Config.AdPlatfrom == AdPlatformType.None)
        {
            ButtonResume.gameObject.SetActive(false);
            ButtonRestart.gameObject.SetActive(true);
        }
        else
        {
            if (GameDataCenter.Instance.ReviveTimes >= 1)
            {
                ButtonResume.gameObject.SetActive(false);
                ButtonRestart.gameObject.SetActive(true);
            }
            else
            {
                ButtonResume.gameObject.SetActive(true);
                ButtonRestart.gameObject.SetActive(false);

                if (anim == null)
                {
                    // The Animator is looked up on first use and then kept in anim.
                    anim = GetComponent<Animator>();
                }
                anim.Play("ClockDownAnim", 0, 0);
                AudioPlayerManager.Instance.PlaySoundEffectClip(ClockSound, false);
            }  
        }
    }


    public void OnAnimationEnd()
    {
        ButtonRestart.gameObject.SetActive(true);
        // Restart grows from a tenth of its size to full size over 0.3 seconds.
        ButtonRestart.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        ButtonRestart.transform.DOScale(1, 0.3f);
    }
}

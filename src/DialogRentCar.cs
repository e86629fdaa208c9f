/*
 * Pops up a rent-car message with two scale tweens started together: after the given delay the
 * window activates, plays a pop sound and takes its text from GameDataCenter, then bounces shut
 * 2.5 seconds after that delay and deactivates. With DelayShow(1), it grows from 1.0 to 1.5 s,
 * stays open, and shrinks from 3.5 to 4.0 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using TMPro;
using UnityEngine.Assertions;

public class DialogRentCar : PopWinUIBase
{

    public TextMeshProUGUI TxtContent;
    public Image ImgHead;

    public AudioClip SoundPop;


    public override void DelayShow(float second)
    {
        base.DelayShow(second);

        Debug.Log("Show Rent Info");
        // Starts at a tiny scale so the first tween grows it from almost nothing.
        transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);

        transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce).SetDelay(second).OnStart(() => {
          
            gameObject.SetActive(true);
            AudioPlayerManager.Instance.PlaySoundEffectClip(SoundPop,false);
            TxtContent.text = GameDataCenter.Instance.GetRandomRentCar();


        });

        transform.DOScale(0.001f, 0.5f).SetEase(Ease.InBounce).SetDelay(second+2.5f).OnComplete(()=>{
            gameObject.SetActive(false);
        });
    }
    public override void DelayHide(float second)
    {
        base.DelayHide(second);
    }

    public override void ClearUI()
    {
        gameObject.SetActive(false);
    }
}

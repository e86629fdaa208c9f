/*
 * Shows one car slot: a locked cell draws the car black over a visible background, an unlocked one
 * restores white and hides the background and video icon, and BgBlink flashes the background.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCarCell : MonoBehaviour
{
    // Start is called before the first frame update
    public Image ImgCar;
    public Image ImgCarShadow;
    public Image ImgBg;
    public Image IconVideo;
    public Image ImgSelected;
    private Color originBgColor = new Color(0x44/255.0f, 0x44/255.0f, 0x44/255.0f);
    
    public uint Id;

    void Start()
    {
        // Replaces the hard-coded grey with the background colour set in the scene, so BgBlink
        // resets to that.
        originBgColor = ImgBg.color;
    }

    public void BgBlink()
    {
        DOTween.Kill(ImgBg);
        ImgBg.color = originBgColor;
        // Two 0.1 s yoyo loops go to yellow and back; killing first keeps repeated blinks from
        // stacking.
        ImgBg.DOColor(Color.yellow, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    public void SetSelected()
    {
    }

    public void SetUnlock()
    {
        ImgCar.color = Color.white;
        IconVideo.gameObject.SetActive(false);
        ImgBg.gameObject.SetActive(false);
    }
    public void SetLock()
    {
        ImgCar.color = Color.black;
        ImgBg.gameObject.SetActive(true);
    }

    public void UpdateCell(CarInfo cinfo)
    {
    }


    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Settings panel that keeps two opt-out flags, sound and vibration, in PlayerPrefs and slides
 * their toggles out and back. Init loads stored flags into the toggles, or writes 0 for missing
 * keys. The toggle callbacks save the new value, apply it to the audio mixer or Config, then start
 * the hide slide. isShowSetting tracks whether the toggles are out, and OnShowClick switches
 * between showing and hiding.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SetttingUI : MonoBehaviour
{
    const string KEY_DISABLE_VIBRATION = "DisableVibration";
    const string KEY_DISABLE_SOUND = "DisableSound";
    // Start is called before the first frame update
    public Toggle BtnDisableVibration;
    public Toggle BtnDisableSound;
    public AudioMixer SoundMix;
    private bool isShowSetting = false;
    void Start()
    {

    }

    public void Init()
    {
        if (PlayerPrefs.HasKey(KEY_DISABLE_VIBRATION))
        {
            BtnDisableVibration.isOn = PlayerPrefs.GetInt(KEY_DISABLE_VIBRATION) == 0 ? false : true;
        }
        else
        {
            PlayerPrefs.SetInt(KEY_DISABLE_VIBRATION, 0);
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.HasKey(KEY_DISABLE_SOUND))
        {
            BtnDisableSound.isOn = PlayerPrefs.GetInt(KEY_DISABLE_SOUND) == 0 ? false : true;
        }
        else
        {
            PlayerPrefs.SetInt(KEY_DISABLE_SOUND, 0);
            PlayerPrefs.Save();
        }

    }

    public void OnSoundChange(bool isOn)
    {
        PlayerPrefs.SetInt(KEY_DISABLE_SOUND, isOn ? 1 : 0);
        PlayerPrefs.Save();
        // A toggle that is on means sound is disabled, so MainVolume drops to -80 dB, the mixer
        // floor; off restores 0 dB.
        if (isOn)
            SoundMix.SetFloat("MainVolume", -80);
        else
            SoundMix.SetFloat("MainVolume", 0);
        Debug.Log("Sound..." + (!isOn).ToString());
        hideSetting();
    }

    public void OnVibrationChange(bool isOn)
    {
        PlayerPrefs.SetInt(KEY_DISABLE_VIBRATION, isOn ? 1 : 0);
        PlayerPrefs.Save();
        Debug.Log("Vibration..." + (!isOn).ToString());
        Config.IsDisableVibration = isOn;
        hideSetting();

    }
    /// <summary>
    /// Slides both toggles back to (0,0) after delayTm seconds; isShowSetting clears only when the
    /// sound toggle's tween completes, so a click during the slide still hides.
    /// </summary>
    void hideSetting(float delayTm = 0.3f)
    {
        DOTween.Kill(BtnDisableSound.GetComponent<RectTransform>());
        DOTween.Kill(BtnDisableVibration.GetComponent<RectTransform>());
        BtnDisableSound.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 0), 0.3f)
        .SetDelay(delayTm).OnComplete(() =>
        {
            isShowSetting = false;
        });
        BtnDisableVibration.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 0), 0.3f).SetDelay(delayTm);
    }

    public void OnShowClick()
    {
        if(!isShowSetting)
        {
            DOTween.Kill(BtnDisableSound.GetComponent<RectTransform>());
            DOTween.Kill(BtnDisableVibration.GetComponent<RectTransform>());
            // Snapping to zero first makes the slide-out start from the hidden spot even if a hide
            // tween was cut off above.
            BtnDisableSound.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            BtnDisableVibration.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            BtnDisableSound.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 465), 0.3f);
            BtnDisableVibration.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 239), 0.3f);
            isShowSetting = true;
        }else
		{
            hideSetting(0);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Plays one-shot sound effects and background music through two AudioSource fields set in the
 * inspector. The component is reached through a lazily found instance on the scene object named
 * "Root".
 */
using UnityEngine;

public class AudioPlayerManager : MonoBehaviour
{
    private static AudioPlayerManager _instance;
    public static AudioPlayerManager Instance {
        get {
            // The component is looked up once and cached. The lookup needs an object named Root
            // carrying this component in the loaded scene.
            if (_instance == null) {
                _instance = GameObject.Find("Root").GetComponent<AudioPlayerManager>();
            }
            return _instance;
        }
    }

    public AudioSource AudioMusic;

    public AudioSource AudioSoundEffect;

    public AudioClip SoundMoney;

    void Start()
    {
    }

    public void PlayGetMoneySound() {
        PlaySoundEffectClip(SoundMoney);
    }

	/// <summary>
	/// 播放音效
	/// <param name="effectClip">音源</param>
	/// <param name="loop">循环</param>
	public void PlaySoundEffectClip(AudioClip effectClip, bool loop = false)
	{
		if (AudioSoundEffect == null) {
			Debug.LogError ("no audio source");
			return;
		}
		// PlayOneShot does not loop, so the loop flag set here only affects later Play calls on
		// this source.
		AudioSoundEffect.loop = loop;
		AudioSoundEffect.playOnAwake = false;
		AudioSoundEffect.PlayOneShot (effectClip);
	}

    /// <summary>
    /// 播放背景音乐
    /// <param name="musicClip">音源</param>
    /// <param name="loop">循环</param>
	public void PlayMusicClip(AudioClip musicClip, bool loop = false)
    {
        if (AudioMusic == null)
        {
            Debug.LogError("no audio source");
            return;
        }
        AudioMusic.loop = loop;
        AudioMusic.playOnAwake = false;
        // Assigning the clip and calling Play replaces whatever music was playing before.
        AudioMusic.clip = musicClip;
        AudioMusic.Play();
    }

}

/*
 * Background music and one-shot sounds on two AudioSources under the audio container. Clips are
 * loaded from Resources by path. The sound switch is kept in PlayerPrefs (on by default); while
 * it is off nothing plays. IsPause(false) pauses the sound (before an ad), IsPause(true) resumes it.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    private const string AUDIO_SWITCH_KEY = "shengyinKaiguan";

    private AudioSource bgmSource;
    private AudioSource oneSource;

    private void InitSources()
    {
        if (bgmSource == null)
        {
            bgmSource = GameInstance.Instance.AudioContainer.AddComponent<AudioSource>();
            bgmSource.loop = true;
            oneSource = GameInstance.Instance.AudioContainer.AddComponent<AudioSource>();
        }
    }

    public void PlayBgm(string path)
    {
        InitSources();
        bgmSource.clip = Resources.Load<AudioClip>(path);
        if (GetAudioSwitch())
        {
            bgmSource.Play();
        }
    }

    public void PlayOneAudio(string path)
    {
        InitSources();
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip != null && GetAudioSwitch())
        {
            oneSource.PlayOneShot(clip);
        }
    }

    public bool GetAudioSwitch()
    {
        return PlayerPrefs.GetInt(AUDIO_SWITCH_KEY, 1) == 1;
    }

    public void SetAudioSwitch(bool isOn)
    {
        InitSources();
        PlayerPrefs.SetInt(AUDIO_SWITCH_KEY, isOn ? 1 : 0);
        PlayerPrefs.Save();
        if (isOn)
        {
            bgmSource.Play();
        }
        else
        {
            bgmSource.Stop();
            oneSource.Stop();
        }
    }

    public void IsPause(bool isPlay)
    {
        InitSources();
        if (isPlay)
        {
            if (GetAudioSwitch())
            {
                bgmSource.UnPause();
            }
        }
        else
        {
            bgmSource.Pause();
        }
    }
}

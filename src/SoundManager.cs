/*
 * Plays sound effects through a pool of AudioSource components added to this object. An idle
 * source is reused, and a new one is added only when all are busy, so overlapping effects don't
 * cut each other off. Fever background music uses its own looping source, created on first use and
 * kept outside the pool. Each public effect method plays one configured clip, or a random one for
 * mosquito deaths.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 音效管理服
/// 
/// Fever背景音乐是单独一个音源
/// 其他的音源统一在m_AudioSourceList中管理，为了避免避免音效重叠的问题
/// 因为Domo中的音效可能有重叠                            
/// </summary>
public class SoundManager : HESingleton<SoundManager> 
{

    //拍手
    [SerializeField]
    AudioClip m_clapHands;
    //击打空中
    [SerializeField]
    AudioClip m_HitMiss;
    //点击按钮
    [SerializeField]
    AudioClip m_BtnClick;
    //选择主题
    [SerializeField]
    AudioClip m_ChooseTheme;
    //道具升级
    [SerializeField]
    AudioClip m_PropUpgrade;
    //击打完美
    [SerializeField]
    AudioClip m_HitPerfect;
    //消灭Halo
    [SerializeField]
    AudioClip m_DestroyHalo;
    //Game Over
    [SerializeField]
    AudioClip m_GameOver;
    //Fever
    [SerializeField]
    AudioClip m_EnterFever;
    //Fever 背景音乐
    [SerializeField]
    AudioClip m_FeverBackgroundMusic;
    //开启免费礼物
    [SerializeField]
    AudioClip m_OpenFreeGift;
    //免费礼物撒金币
    [SerializeField]
    AudioClip m_FreeGiftGoldSpray;
    //解锁新主题
    [SerializeField]
    AudioClip m_ThemeUnlock;

    [SerializeField]
    List<AudioClip> m_MosquitoDead;

    AudioSource m_FeverAudioSource;

    /// <summary>
    /// The pool only grows. Its size equals the largest number of effects that have played at once.
    /// </summary>
    List<AudioSource> m_AudioSourceList = new List<AudioSource>();

    public void PlayFeverBackgroundMusic()
    {
        if(m_FeverAudioSource == null)
        {
            // The music source is created once and reused; later calls restart the same looping
            // clip.
            m_FeverAudioSource = this.gameObject.AddComponent<AudioSource>();
            m_FeverAudioSource.loop = true;
            m_FeverAudioSource.clip = m_FeverBackgroundMusic;
        }
        m_FeverAudioSource.Play();
    }

    public void StopPlayFeverBackgroundMusic()
    {
        m_FeverAudioSource.Stop();
    }

    public void MosquitoDead()
    {
        int count = m_MosquitoDead.Count;
        // Random.Range with int arguments excludes the upper bound, so any configured clip can be
        // chosen.
        AudioClip clip = m_MosquitoDead[Random.Range(0, count)];
        PlaySoundEffect(clip);
    }

    public void EnterFever()
    { 
        PlaySoundEffect(m_EnterFever);
    }

    public void DestroyHalo()
    {
        PlaySoundEffect(m_DestroyHalo);
    }

    public void ClickButton()
    { 
        PlaySoundEffect(m_BtnClick);
    }

    public void ClapHands()
    {
        PlaySoundEffect(m_clapHands);
    }

    public void HitMiss()
    {
        PlaySoundEffect(m_HitMiss);
    }

    public void HitPerfect()
    {
        PlaySoundEffect(m_HitPerfect);
    }

    public void ChooseTheme()
    {
        PlaySoundEffect(m_ChooseTheme);
    }

    public void PropUpgrade()
    {
        PlaySoundEffect(m_PropUpgrade);
    }

    public void GameOver()
    { 
        PlaySoundEffect(m_GameOver);
    }

    public void OpenFreeGift()
    {
        PlaySoundEffect(m_OpenFreeGift);
    }

    public void FreeGiftGoldSpray()
    {
        PlaySoundEffect(m_FreeGiftGoldSpray);
    }

    public void ThemeUnlock()
    {
        PlaySoundEffect(m_ThemeUnlock);
    }
    

    public void PlaySoundEffect(AudioClip clip)
    {
        AudioSource audioSource = null;
        // Takes the first idle source in list order. For example, after three overlapping effects
        // the pool holds three sources, and a later lone effect reuses the first.
        foreach(AudioSource element in m_AudioSourceList)
        {
            if(element.isPlaying == false)
            {
                audioSource = element;
                break;
            }
        }

        if(audioSource == null)
        {
            audioSource = this.gameObject.AddComponent<AudioSource>();
            m_AudioSourceList.Add(audioSource);
        }

        // The fever music source is not in this pool, so effects never replace or stop the music.
        audioSource.clip = clip;
        audioSource.Play();
    }

}

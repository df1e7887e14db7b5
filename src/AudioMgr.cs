/*
 * Plays all game audio through one shared AudioSource and picks clips from AudioClips by position:
 * 0 is the background loop, 1 the right-answer sound, 2 the wrong-answer sound, 3 the coin sound
 * and 4 the reward sound, so the list needs at least five entries. Setting a new clip on that
 * source ends whatever was playing, so the answer sounds cut off the background music. The coin
 * and reward sounds use PlayOneShot and play over it instead. Construct starts the music.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioMgr : MonoSingleton<AudioMgr>
{
    public AudioSource AudioSource;

    public List<AudioClip> AudioClips;

    protected override void Construct()
    {
        PlayBGM();
    }

    protected override void Release()
    {
        
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBGM()
    {
        if (AudioSource.isPlaying)
        {
            return;
        }

        AudioSource.clip = AudioClips[0];
        AudioSource.loop = true;
        AudioSource.Play();
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopBGM()
    {
        AudioSource.Stop();
    }

    /// <summary>
    /// 播放答对音效
    /// </summary>
    public void PlayRightAudio()
    {
        AudioSource.clip = AudioClips[1];
        AudioSource.loop = false;
        AudioSource.Play();
    }

    /// <summary>
    /// 播放答错音效
    /// </summary>
    public void PlayWrongAudio()
    {
        AudioSource.clip = AudioClips[2];
        AudioSource.loop = false;
        AudioSource.Play();
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        AudioSource.Pause();
    }
    /// <summary>
    /// 播放金币音效
    /// </summary>
    public void PlayCoinSound()
    {
        AudioSource.PlayOneShot(AudioClips[3],0.35f);
    }

    /// <summary>
    /// 播放宝箱音效
    /// </summary>
    public void PlayRewardSound()
    {
        AudioSource.PlayOneShot(AudioClips[4], 1);
    }
}

/*
 * Downloads per-level music clips into a cache and hands them to Audios. LoadMusic uses a cached
 * clip at once, or starts a download plus a coroutine that waits for it and then tells GameMgr the
 * load is complete. Each successful download calls CheckLoadMusic, which prefetches the next
 * missing level while fewer than ten clips are cached, so downloads chain. loadingLevel guards
 * against duplicate downloads and LoadFailDic counts retries per level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;
using UnityEngine.Networking;

public class RequestMusic : MonoSingleton<RequestMusic>
{
    public AudioSource Audios;

    private readonly Dictionary<int, AudioClip> audioClipDic = new Dictionary<int, AudioClip>();
    private readonly List<int> loadingLevel = new List<int>();
    
    public bool IsLoadDone;

    public void LoadMusic(int level)
    {
        IsLoadDone = false;
        if (audioClipDic.ContainsKey(level))
        {
            AddLevelMusic(level);
            IsLoadDone = true;
            CheckLoadMusic();
            return;
        }
        StartCoroutine(DownMusic(level));
        StartCoroutine(WaitMusicLoading(level));
    }
    
    
    IEnumerator WaitMusicLoading(int level)
    {
        // Polls each frame until DownMusic, or a retry of it, stores the clip.
        while (!audioClipDic.ContainsKey(level))
        {
            yield return new WaitForEndOfFrame();
        }
        AddLevelMusic(level);
        MonoSingleton<GameMgr>.Inst.OnceLoadMusicCmp();
        IsLoadDone = true;
    }

    private void AddLevelMusic(int level)
    {
        nowAudioClip = audioClipDic[level];
        Audios.clip = nowAudioClip;
        // Clips leave the cache once handed to Audios, so a level needs a fresh download to be
        // loaded again.
        audioClipDic.Remove(level);
    }
    
    private AudioClip nowAudioClip;

    private void CheckLoadMusic()
    {
        if (audioClipDic.Count < 10)
        {
            var keyCollect = audioClipDic.Keys.ToList();
            if (keyCollect.Count == 0)
            {
                return;
            }
            // Prefetches the first missing level after the lowest cached key, one per call: keys
            // 4, 5, 7 start level 6.
            var firstKey = keyCollect.Min();
            for (var j = 0; j < 10; j++)
            {
                firstKey += 1;
                if (!keyCollect.Contains(firstKey))
                {
                    StartCoroutine(DownMusic(firstKey));
                    return;
                }
            }
        }
    }

    IEnumerator DownMusic(int level)
    {
        // loadingLevel keeps a level from being downloaded twice at once.
        if (loadingLevel.Contains(level)) yield break;
        
        loadingLevel.Add(level);
        var data = MonoSingleton<GameMgr>.Inst.GetLevelDic(level);
        // The level's answer value names which numbered entry holds the music file name.
        var index = Convert.ToInt32(data["answer"]);
        var musicName = data[index.ToString()];
        var url = $"{HttpHandler.OssServerUrl}/music/{data["id"]}{musicName}.mp3";
        var request = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG);
        request.timeout = 6;
        yield return request.SendWebRequest();
        if (request.isDone && request.error == null && request.downloadHandler.data != null && request.downloadHandler.data.Length!=0)
        {
            var tempAudio = DownloadHandlerAudioClip.GetContent(request);
            request.Dispose();
            audioClipDic.Add(level,tempAudio);
            Debugger.Log($"第{level}关 音乐加载完成 音乐名 {musicName}");
        }
        else
        {
            Debugger.Log($"第{level}关 音乐加载失败 {url}"+request.error);
            request.Dispose();
            if (!LoadFailDic.Keys.Contains(level))
            {
                LoadFailDic.Add(level,0);
            }

            // Counts start at 0 and are checked before incrementing, so the fifth failed attempt
            // shows the quit dialog.
            if (LoadFailDic[level] > 3)
            {
                loadingLevel.Remove(level);
                LoadFailDic.Remove(level);
                FloatPage.SetContent("音乐加载失败，请检查网络",
                    () =>
                    {
                        Application.Quit();
                    }).Show();
                yield break;
            }

            LoadFailDic[level] += 1;
            loadingLevel.Remove(level);
            // Retries at once with no delay; this failed attempt ends here.
            StartCoroutine(DownMusic(level));
            yield break;
        }
        loadingLevel.Remove(level);
        CheckLoadMusic();
    }

    public void PlayeMusic()
    {
        Audios.Play();
        Audios.volume = 0.8f;
    }

    public void PauseMusic()
    {
        Audios.Pause();
    }

    protected override void Construct()
    {
        DontDestroyOnLoad(gameObject);
    }

    protected override void Release()
    {
    }

    private Dictionary<int, int> LoadFailDic = new Dictionary<int, int>();
}

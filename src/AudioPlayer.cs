/*
 * Plays audio clips through a pool of AudioSource components that all live on one GameObject,
 * created the first time GetInstance is called. PlayAudio takes a source from the pool, or adds a
 * new one when the pool is empty. It stores that source in a Source record together with the
 * requesting component and the playback coroutine, then starts the coroutine. The coroutine waits
 * out the delay, plays the clip, and waits for it to end or for the loop time to pass; then it
 * drops the record and recycles the source. The stop methods look up records in playingSources,
 * stop the coroutine and the source, and recycle the source in the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioPlayer : MonoBehaviour
{
    // 唯一音效实例
    private static AudioPlayer _instance = null;

    // 音效池相关变量
    private int poolSize = 4;
    private List<AudioSource> audioSourcePool = new List<AudioSource>();

    // 带播放音源协程相关变量
    private class Source
    {
        /// <summary>
        /// Requester of the sound; StopAudio(Component) compares against it by reference.
        /// </summary>
        public Component component;
        public AudioSource audioSource;
        /// <summary>
        /// The exact IEnumerator handed to StartCoroutine, kept so that StopCoroutine can cancel
        /// this one playback.
        /// </summary>
        public IEnumerator coroutinePlay;

        public Source()
        {
            this.component = null;
            this.audioSource = null;
            this.coroutinePlay = null;
        }

        public Source(Component _component, AudioSource _audioSource, IEnumerator _coroutinePlay)
        {
            this.component = _component;
            this.audioSource = _audioSource;
            this.coroutinePlay = _coroutinePlay;
        }
    }
    /// <summary>
    /// Records still playing or waiting on a delay; a record leaves this list when its coroutine
    /// finishes or a stop method removes it.
    /// </summary>
    private List<Source> playingSources = new List<Source>();



    // 构造函数
    public AudioPlayer() { }

    // 获取实例
    public static AudioPlayer GetInstance()
    {
        // Unity's overloaded null check is also true after the object has been destroyed, so a
        // destroyed player is simply created again.
        if (_instance == null)
        {
            GameObject obj = new GameObject("AudioPlayer");
            // Every AudioSource this player adds is attached to this same GameObject.
            _instance = obj.AddComponent<AudioPlayer>();
        }
        return _instance;
    }

    // 添加 audioSource
    public AudioSource PlayAudio(Component user, AudioClip audio, float time = -1.0f, float timeDelay = 0.0f, float volume = 1.0f)
    {
        AudioSource audioSource = null;
        if (audioSourcePool.Count > 0)
        {
            // Reuses the first idle source and removes it from the pool so that no two playbacks
            // share it.
            audioSource = audioSourcePool[0];              // 从池子获取 audiosource
            audioSourcePool.Remove(audioSource);
        }
        else
        {
            // Created only when no idle source is left; it joins the pool or is destroyed when
            // playback ends.
            audioSource = gameObject.AddComponent<AudioSource>();  // 直接获取 audiosource
        }
        Source aSource = new Source();
        aSource.audioSource = audioSource;
        aSource.component = user;
        // The coroutine object is created before it starts so the record can hold the same handle
        // that StopCoroutine will later need.
        aSource.coroutinePlay = _PlayAudio(aSource, audio, time, timeDelay, volume);

        // The record is added before StartCoroutine because the coroutine runs synchronously up to
        // its first yield, and it may already reach its own Remove there.
        playingSources.Add(aSource);
        StartCoroutine(aSource.coroutinePlay);
        // The caller may pass this to StopAudio(AudioSource); once the source has been recycled,
        // the reference may point to a pooled or destroyed component.
        return audioSource;
    }

    // 播放 audioSource
    IEnumerator _PlayAudio(Source source, AudioClip audio, float time, float timeDelay, float volume)
    {
        float timer = 0.0f;
        // The delay counts scaled frame time; for example, a delay of 2.2 at 60 fps waits about
        // 132 frames.
        if (timeDelay > 0.0f)   // 延时播放
        {
            while (timer < timeDelay)
            {
                timer += Time.deltaTime;
                yield return null;
            }
        }

        // Every setting is assigned again because a pooled source still holds the clip, loop and
        // volume of its previous use.
        source.audioSource.playOnAwake = false;
        source.audioSource.loop = false;            // 默认不循环
        source.audioSource.volume = volume;         // 默认正常音量
        source.audioSource.clip = audio;            // 音效
        source.audioSource.Play();                  // 播放

        // When time is positive, the clip loops for that many seconds and is then stopped; for
        // example, time 3 with a 1 s clip plays it about three times. The default of -1 plays the
        // clip once.
        if (time > 0.0f) // 大于0则循环
        {
            source.audioSource.loop = true;
            timer = 0.0f;
            while (timer < time)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            source.audioSource.Stop();
        }
        else // 否则不循环
        {
            // Polls each frame until the clip has finished on its own.
            while (source.audioSource.isPlaying)
            {
                yield return null;
            }
        }
        // Normal end of playback: the record is dropped and the source goes back to the pool or is
        // destroyed.
        playingSources.Remove(source);
        Recycle(source.audioSource);
    }

    /// <summary>
    /// 停止所有播放的音频
    /// </summary>
    public void StopAllAudios()
    {
        // Stops every coroutine on this component, delayed ones included, so none can touch a
        // source after it has been recycled below.
        StopAllCoroutines();

        // 关闭全部AudioSource
        foreach (Source s in playingSources)
        {
            s.audioSource.Stop();
            Recycle(s.audioSource);
        }
        // The list is cleared after the loop because it can't be changed while foreach is running
        // over it.
        playingSources.Clear();
    }

    /// <summary>
    /// 停止某个播放的音频
    /// </summary>
    /// <param name="audioSource"></param>
    public void StopAudio(AudioSource audioSource)
    {
        // Matches by reference and handles only the first match; the break is needed because
        // Remove shifts the indices while the loop is running.
        for (int i = 0; i < playingSources.Count; ++i)
        {
            Source s = playingSources[i];
            if (s.audioSource == audioSource)
            {
                StopCoroutine(s.coroutinePlay);
                s.audioSource.Stop();
                playingSources.Remove(s);
                Recycle(s.audioSource);
                break;
            }
        }
    }

    /// <summary>
    /// 停止某个对象的播放的音频
    /// </summary>
    /// <param name="user"></param>
    public void StopAudio(Component user)
    {
        // Matches are collected first, because removing from playingSources inside the foreach
        // would throw.
        List<Source> removes = new List<Source>();
        // 关闭音效
        foreach (Source s in playingSources)
        {
            if (s.component == user)
            {
                StopCoroutine(s.coroutinePlay);
                s.audioSource.Stop();
                removes.Add(s);
            }
        }

        // 表中删除关闭的音效
        foreach (Source s in removes)
        {
            playingSources.Remove(s);
            Recycle(s.audioSource);
        }
    }

    /// <summary>
    /// 回收 audioSource
    /// </summary>
    /// <param name="audioSource"></param>
    private void Recycle(AudioSource audioSource)
    {
        // For example, with poolSize 4 and four sources already idle, a fifth returned source is
        // destroyed.
        if (audioSourcePool.Count < poolSize)
        {
            audioSourcePool.Add(audioSource); // 添加到池中
        }
        else
        {
            Destroy(audioSource);     // 直接删除
        }
    }
}

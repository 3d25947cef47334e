/*
 * A singleton that survives scene loads and owns saved progress, scene loading, four audio
 * channels and helpers for moving, shuffling, fading and spawning effects. getInstance builds the
 * object on first use, loads the save file into PermanentData and marks it to survive scene loads,
 * so the audio sources added to it keep playing across scenes. Scene loads first stop the voice
 * and other channels, while the background and sound channels continue. The coroutines here are
 * plain IEnumerators that a MonoBehaviour has to start with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class elrivexGameManager : MonoBehaviour
{
    /// <summary>
    /// Set only by getInstance; a component added any other way is not registered here.
    /// </summary>
    private static elrivexGameManager _instance = null;

    /// <summary>
    /// Loaded from disk in getInstance and written back only when SavePermanentData is called.
    /// </summary>
    public elrivexCCPermanentData PermanentData;

    /// <summary>
    /// LevelLock keys of the lesson 1 scenes, as elrivexCCPermanentData sets them.
    /// </summary>
    public static class CurLevelParts
    {
        public const ushort elrivex_Scene131 = 131;
        public const ushort elrivex_Scene132 = 132;
        public const ushort elrivex_Scene140 = 140;
    }

    /// <summary>
    /// Unity creates the component through AddComponent, so this private constructor does not
    /// affect getInstance; it only blocks new elrivexGameManager() in other classes.
    /// </summary>
    private elrivexGameManager()
    {

    }

    public static elrivexGameManager getInstance()
    {
        if (_instance == null)
        {
            GameObject obj = new GameObject("elrivexGameManager");
            _instance = obj.AddComponent<elrivexGameManager>();
            // The data is loaded before any caller receives the instance.
            _instance.LoadPermanentData();
            DontDestroyOnLoad(_instance.gameObject);
        }
        return _instance;
    }

    public void LoadPermanentData()
    {
        // The save path under persistentDataPath is the same one SavePermanentData writes. A null
        // result is replaced with fresh data below, so later reads of PermanentData need no null
        // check.
        PermanentData = (elrivexCCPermanentData)IFile.Load(Application.persistentDataPath + "/ln_elrivex/data");
        if (PermanentData == null)
        {
            PermanentData = new elrivexCCPermanentData();
        }
    }     

    public void SavePermanentData()
    {
        IFile.Save(Application.persistentDataPath + "/ln_elrivex/data", PermanentData);
    }

    /// <summary>
    /// 异步读取场景
    /// </summary>
    /// <param name="scene_name"></param>
    /// <param name="waittime"></param>
    /// <returns></returns>
    public IEnumerator LoadSceneAsync(string scene_name,float waittime =0)
    {
        // With allowSceneActivation false, Unity holds progress at 0.9 until activation is
        // allowed, which is why the loop waits for 0.9 rather than 1.
        AsyncOperation curoperation = SceneManager.LoadSceneAsync(scene_name);
        curoperation.allowSceneActivation = false;
        while (curoperation.progress < 0.9f)
        {
            yield return 0;
        }

        // The extra wait and the channel stops happen while the old scene is still shown; waittime
        // 2 keeps it on screen about two seconds after loading is done.
        yield return new WaitForSeconds(waittime);
        StopMusic(AudioType.voice);
        StopMusic(AudioType.other);
        // The loaded scene now replaces the current one; the background and sound channels are
        // left playing.
        curoperation.allowSceneActivation = true;
    }

    /// <summary>
    /// Waits waittime seconds, then loads synchronously; the overload below loads without waiting.
    /// </summary>
    public IEnumerator LoadScene(string scene_name, float waittime = 0)
    {
        yield return new WaitForSeconds(waittime);
        StopMusic(AudioType.voice);
        StopMusic(AudioType.other);
        SceneManager.LoadScene(scene_name);
    }

    public void LoadScene(string scene_name)
    {
        StopMusic(AudioType.voice);
        StopMusic(AudioType.other);
        SceneManager.LoadScene(scene_name);
    }
    #region music


    /// <summary>
    /// Each channel is an AudioSource added to the manager's own object on first use, so all four
    /// survive scene changes with it.
    /// </summary>
    private AudioSource backMusic;//背景音乐（不会被顶替）
    private AudioSource soundMusic;//特效音效
    private AudioSource voiceMusic;//角色音效
    private AudioSource otherMusic;//其他

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="_type">要播放的类型</param>
    /// <param name="_clip">音乐AudioClip</param>
    /// <param name="_volume">音量大小默认1</param>
    /// <param name="_loop">是否循环</param>
    public void PlayMusic(AudioType _type, AudioClip _clip, float _volume = 1, bool _loop = false)
    {
        if (_type == AudioType.back)
        {
            if (backMusic == null)
            {
                backMusic = gameObject.AddComponent<AudioSource>();
            }
            backMusic.volume = _volume;
            // The background channel always loops, whatever _loop says.
            backMusic.loop = true;
            if (backMusic.clip == null)
            {
                backMusic.clip = _clip;
            }
            else if (backMusic.clip == _clip)
            {
                return;
            }
            else if(backMusic.clip != _clip)
            {
                backMusic.clip = _clip;
            }
            backMusic.Play();
        }
        else if (_type == AudioType.sound)
        {
            if (soundMusic == null)
            {
                soundMusic = gameObject.AddComponent<AudioSource>();
            }
            // The sound, voice and other channels each hold one clip; a new call replaces and
            // restarts whatever that channel was playing.
            soundMusic.volume = _volume;
            soundMusic.loop = _loop;
            soundMusic.clip = _clip;
            soundMusic.Play();
        }
        else if (_type == AudioType.voice)
        {
            if (voiceMusic == null)
            {
                voiceMusic = gameObject.AddComponent<AudioSource>();
            }
            voiceMusic.volume = _volume;
            voiceMusic.loop = _loop;
            voiceMusic.clip = _clip;
            voiceMusic.Play();
        }
        else if (_type == AudioType.other)
        {
            if (otherMusic == null)
            {
                otherMusic = gameObject.AddComponent<AudioSource>();
            }
            otherMusic.volume = _volume;
            otherMusic.loop = _loop;
            otherMusic.clip = _clip;
            otherMusic.Play();
        }
    }
    /// <summary>
    /// 停止该种类的音乐
    /// </summary>
    /// <param name="_type"></param>
    public void StopMusic(AudioType _type)
    {
        // Stops only channels that already exist; a type whose source was never added is ignored.
        if (_type == AudioType.back && backMusic != null)
        {
            backMusic.Stop();
        }
        else if (_type == AudioType.sound && soundMusic != null)
        {
            soundMusic.Stop();
        }
        else if (_type == AudioType.voice && voiceMusic != null)
        {
            voiceMusic.Stop();
        }
        else if (_type == AudioType.other && otherMusic != null)
        {
            otherMusic.Stop();
        }
    }

    /// <summary>
    /// 停止除背景音乐之外的所有音乐
    /// </summary>
    public void StopAllMusic()
    {
        // Background is left playing; only the other three channels stop.
        if (soundMusic != null)
        {
            soundMusic.Stop();
        }
        if (voiceMusic != null)
        {
            voiceMusic.Stop();
        }
        if (otherMusic != null)
        {
            otherMusic.Stop();
        }
    }
    #endregion



    /// <summary>
    /// Same stepping as the MoveTo extension but on a GameObject: each frame moves at most
    /// moveSpeed * Time.deltaTime toward target, in local or world space as b_local says.
    /// </summary>
    public IEnumerator MoveToPositionOnLine(GameObject obj, Vector3 target, float moveSpeed,bool b_local = true)
    {
        if (b_local)
        {
            while (obj.transform.localPosition != target)
            {
                obj.transform.localPosition = Vector3.MoveTowards(obj.transform.localPosition, target, moveSpeed * Time.deltaTime);
                yield return 0;
            }
        }
        else
        {
            while (obj.transform.position != target)
            {
                obj.transform.position = Vector3.MoveTowards(obj.transform.position, target, moveSpeed * Time.deltaTime);
                yield return 0;
            }
        }
    }

    /// <summary>
    /// 播放粒子特效
    /// </summary>
    /// <param name="cur_particle"></param>
    /// <param name="pos"></param>
    public void PlayParticle(ParticleSystem cur_particle, Transform pos)
    {
        // Both overloads that take a position move the effect after calling Play; this one also
        // returns when the anchor is null.
        if (cur_particle == null || pos == null)
        {
            return;
        }
        cur_particle.Play();
        cur_particle.transform.position = pos.position;
    }

    public void PlayParticle(ParticleSystem cur_particle, Vector3 pos)
    {
        if (cur_particle == null)
        {
            return;
        }
        cur_particle.Play();
        cur_particle.transform.position = pos;
    }

    public void PlayParticle(ParticleSystem cur_particle)
    {
        if (cur_particle == null)
        {
            return;
        }
        cur_particle.Play();
        // Uses the mouse's world x and y; z becomes 0 through the Vector2 conversion.
        cur_particle.transform.position = Getmouspos();
    }

    /// <summary>
    /// 将连续数组乱序 b为是否交换位置
    /// </summary>
    /// <param name="objsArray"></param>
    /// <param name="b"></param>
    public void OutoforderTransform(GameObject[] objsArray,bool b = false)
    {
        // Arrays of zero or one element are left unchanged, since the loop runs len - 1 times.
        int len = objsArray.Length;
        for (int i = 0; i < len - 1; i++)
        {
            // Each round picks two different indices in [0, len) and swaps them; with b true the
            // two objects also trade world positions, so the on-screen layout is shuffled as well
            // as the array.
            int[] random2 = GetRandoms(2, 0, len);
            if (b)
            {
                Vector3 v3 = objsArray[random2[0]].transform.position;
                objsArray[random2[0]].transform.position = objsArray[random2[1]].transform.position;
                objsArray[random2[1]].transform.position = v3;
            }
            GameObject obj = objsArray[random2[0]];
            objsArray[random2[0]] = objsArray[random2[1]];
            objsArray[random2[1]] = obj;
        }
    }

    /// <summary>
    /// 持续改变SpriteRenderer颜色
    /// </summary>
    /// <param name="sp">spriteRenderer</param>
    /// <param name="_alpha">要改变到的透明值 中间值0.5f</param>
    /// <param name="offset">改变量 微调即可</param>
    /// <returns></returns>
    public IEnumerator SetColorAlphaTo(SpriteRenderer sp, float _alpha, float offset = 0.5f)
    {
        // Same fade as the SpriteRenderer extension, but the fraction grows by deltaTime * offset
        // up to 1 before snapping; offset 0.5 at 60 fps reaches 1 after about two seconds.
        float timer = 0;
        if (_alpha > 1)
        {
            _alpha = 1;
        }
        else if (_alpha < 0)
        {
            _alpha = 0;
        }
        if (sp.color.a > _alpha)
        {
            while (sp.color.a > _alpha)
            {
                timer += Time.deltaTime * offset;
                if (timer >= 1)
                {
                    timer = 1;
                }
                sp.SetColorAlpha(Mathf.Lerp(sp.color.a, _alpha, timer));
                yield return 0;
            }
        }
        else if (sp.color.a < _alpha)
        {
            while (sp.color.a < _alpha)
            {
                timer += Time.deltaTime * offset;
                if (timer >= 1)
                {
                    timer = 1;
                }
                sp.SetColorAlpha(Mathf.Lerp(sp.color.a, _alpha, timer));
                yield return 0;
            }
        }
    }
   
    /// <summary>
    /// 获取鼠标点击世界坐标
    /// </summary>
    /// <returns></returns>
    public Vector2 Getmouspos()
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new Vector2(pos.x, pos.y);
    }

    /// <summary>
    /// 获取几个不同的随机值
    /// </summary>
    /// <param name="sum">想要获取的随机数个数</param>
    /// <param name="min">随机数取值范围最小值</param>
    /// <param name="max">随机数取值范围最大值 注意是开区间</param>
    /// <returns></returns>
    public int[] GetRandoms(int sum,int min,int max,bool sort = false)
    {
        // Draws distinct values by rejection: a value already drawn is discarded and i-- repeats
        // the same slot. sum must not exceed max - min, since Random.Range excludes max and only
        // that many distinct values exist.
        int[] rands = new int[sum];
        for (int i = 0; i < sum; i++)
        {
            int rand = UnityEngine.Random.Range(min, max);
            bool repeat = false;
            for (int j = 0; j < i; j++)
            {
                if (rand == rands[j])
                {
                    repeat = true;
                }
            }
            if (!repeat)
            {
                rands[i] = rand;
            }
            else
            {
                i--;
            }
        }
        // Optional ascending bubble sort, e.g. {4, 0, 2} from GetRandoms(3, 0, 5, true) becomes
        // {0, 2, 4}.
        if (sort)
        {
            for (int i = 0; i < rands.Length - 1; i++)
            {
                for (int j = 0; j < rands.Length - 1 - i; j++)
                {
                    if (rands[j] > rands[j + 1])
                    {
                        int temp = rands[j];
                        rands[j] = rands[j + 1];
                        rands[j + 1] = temp;
                    }
                }
            }
        }
        return rands;
    }
    /// <summary>
    /// 两物体距离比较
    /// </summary>
    /// <param name="thisTrans">变换1</param>
    /// <param name="thatTrans">变换2</param>
    /// <param name="len">距离判定值</param>
    /// <returns></returns>
    public bool GetSqrMagnitude(Transform thisTrans, Transform thatTrans, float len = 0.5f)
    {
        // len is compared with the squared distance, so the default 0.5 accepts distances up to
        // about 0.707 units.
        if ((thisTrans.position - thatTrans.position).sqrMagnitude <= len)
        {          
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 两位置距离比较
    /// </summary>
    /// <param name="v1">坐标1</param>
    /// <param name="v2">坐标2</param>
    /// <returns>距离的平方</returns>
    public float GetSqrMagnitude(Vector3 v1,Vector3 v2)
    {
        // Returns the squared distance without the square root; compare it with a squared
        // threshold, e.g. 4 for 2 units.
        return (v1 - v2).sqrMagnitude;
    }

}

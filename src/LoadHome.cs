/*
 * Runs the loading screen. It starts loading the home scene with activation held back, fills a
 * progress bar, and plays the dog and title DragonBones intros together with timed sounds. Load
 * waits for the dog intro, then the title, then LoadingBar's isSceneReady flag. On Android it also
 * waits for a Java-side flag to become non-zero, and only then lets the scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class LoadHome : MonoBehaviour
{
    public UnityArmatureComponent dbDog;   // 飞天狗
    public UnityArmatureComponent dbTittle;// 疯狂幸运狗
    public Image bar;                      // 出入进度条

    /// <summary>
    /// Name of the scene loaded in the background.
    /// </summary>
    public string home;                         // 维护的首页

    public float joinTime = 0.8f;               // 飞天狗入场时间点
    public float barGrowSpeed = 0.01f;          // 加载条速度 快/慢

    private bool isSceneReady = false;          // 场景是否成功加载到80%

    IEnumerator Load()
    {
        // 必须要场景加载完毕  加载条到80%(加载条若慢也要等待)  资源全部渲染好 进度条到100%  场景加载完毕
        // allowSceneActivation
        AsyncOperation asyncOperation = SceneLoader.LoadSceneAsync(home, false);

        // Runs in parallel and sets isSceneReady, which Load waits on further down.
        StartCoroutine(LoadingBar(asyncOperation));

        // 飞天狗入场
        dbDog.gameObject.SetActive(true);

        // 播放声音
        AudioPlayer.GetInstance().PlayAudio(this, Resources.Load<AudioClip>("JYLY/Audios/Load/TakeOut"), -1, 2.2f);
        AudioPlayer.GetInstance().PlayAudio(this, Resources.Load<AudioClip>("JYLY/Audios/Dog/Dog_Sound_heihei"), -1, 3.5f);
        AudioPlayer.GetInstance().PlayAudio(this, Resources.Load<AudioClip>("JYLY/Audios/Load/ThrowOut"), -1, 4.5f);
        AudioPlayer.GetInstance().PlayAudio(this, Resources.Load<AudioClip>("JYLY/Audios/Load/CrystalBreak"), -1, 5f);
        AudioPlayer.GetInstance().PlayAudio(this, Resources.Load<AudioClip>("JYLY/Audios/Load/TittleAppear"), -1, 5.2f);
        AudioPlayer.GetInstance().PlayAudio(this, Resources.Load<AudioClip>("JYLY/Audios/Load/Tittle"), -1, 5.2f);
        // The play count of 1 plays the dog intro once, so isPlaying turns false when it ends.
        dbDog.animation.Play("dog", 1);
        yield return null; // 等待一帧

        // 等待进入动画进行一段时间后
        while ((dbDog.animation.lastAnimationState.currentTime / dbDog.animation.lastAnimationState.totalTime) < joinTime)
        {
            yield return null;
        }

        // 疯狂幸运狗
        dbTittle.gameObject.SetActive(true);
        dbTittle.animation.Play("text", 1);

        // 等待进入动画播放完毕
        while (dbDog.animation.isPlaying)
        {
            yield return null;
        }

        // 隐藏飞天狗
        dbDog.gameObject.SetActive(false);

        // 等到 文字动画播放完毕
        while (dbTittle.animation.isPlaying)
        {
            yield return null;
        }
        // 等待场景加载文件
        while (!isSceneReady)
        {
            yield return null;
        }

        // 若是禁用the_platform_of_ad  情况下等待Readme文件处理更新,
        if (Application.platform == RuntimePlatform.Android)
        {
            // Tag values taken from the comment below: 0 keeps waiting one frame at a time, and
            // any non-zero result, success or failure, lets loading continue.
            AndroidJavaClass agent = new AndroidJavaClass(Const.Instance.JAVA_CLASS);
            int iReadmeTag;
            do
            {
                // 获取Readme线程工作标志值(0:为准备完成  1:处理成功  2:处理失败)
                iReadmeTag = agent.CallStatic<int>("jni_GetReadmeTag");
                if (iReadmeTag == 0)
                {
                    yield return null;
                }
            } while (iReadmeTag == 0);
        }

        // 场景加载完毕激活
        asyncOperation.allowSceneActivation = true;

    }

    // 开始加载场景
    IEnumerator LoadingBar(AsyncOperation asyncOperation)
    {
        // With activation held, progress stops at 0.9. Meanwhile the bar gains barGrowSpeed per
        // second only while it is behind progress.
        while (asyncOperation.progress < 0.9f)
        {
            bar.fillAmount = asyncOperation.progress > bar.fillAmount ? bar.fillAmount + barGrowSpeed * Time.deltaTime : bar.fillAmount;
            yield return null;
        }
        // 0.9 及以上 由于进度条不一定完成 允许继续加载动画 较为平滑

        while (bar.fillAmount < 1)
        {
            bar.fillAmount += barGrowSpeed * Time.deltaTime;
            yield return null;
        }
        isSceneReady = true;
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Load());
    }

    /// <summary>
    /// 监听触摸屏幕 读取Readme资源
    /// </summary>
    public void onClickReadMe()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Sets cfg1_info.m_ispAD to zero before asking Java to open the privacy policy.
            AdManager.Instance.cfg1_info.m_ispAD = 0x00;
            AndroidJavaClass agent = new AndroidJavaClass(Const.Instance.JAVA_CLASS);
            agent.CallStatic("jniOpenPrivaPolicy");
        }
    }

}

/*
 * Animates the dog character with DragonBones, plays its voice lines, and opens the extension
 * panel when it is tapped. Start schedules RandomIdle every three seconds, which switches between
 * the run and stand animations, but only while the dog is interactable and not talking. Talk plays
 * a clip alongside the talk animation and returns to stand once the clip's length has passed. A
 * tap does nothing until Extend sets setInteractable to true.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;

public class Extend_FlyDog : MonoBehaviour {

    // 动画名字
    private const string standAnimation = "stand";
    private const string runAnimation = "run";
    private const string talkAnimation = "stand_talk";

    public UnityArmatureComponent dragonbone;  // 飞天狗
    public AudioClip[] audioTalks;             // 真人声音语句
    public Extend extend;                      // 拓展界面文件

     
    /// <summary>
    /// True for the whole run of _Talk; it blocks new random lines and idle animation changes.
    /// </summary>
    private bool isTalking = false;            // 是否正在说话
    private bool isInteractable = false;       // 是否可交互 

    private string[] animations;               // 动画列表


    /// <summary>
    /// 设置可交互
    /// </summary>
    public bool setInteractable
    {
        get
        {
            return isInteractable;
        }
        set
        {
            isInteractable = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Only run and stand take part in the random idle changes; the talk animation is played
        // only by _Talk.
        animations = new string[] { runAnimation, standAnimation };
        // Starts after 3 s and repeats every 3 s; the method is called by its name, so renaming
        // RandomIdle breaks this call.
        InvokeRepeating("RandomIdle", 3.0f, 3.0f); // 随机播放奔跑动画
    }

    // 站立
    public void Stand()
    {
        dragonbone.animation.Play(standAnimation);
    }

    // 奔跑
    public void Run()
    {
        dragonbone.animation.Play(runAnimation);
    }

    // 说话
    public void Talk(AudioClip audioTalk)
    {
        StartCoroutine(_Talk(audioTalk));
    }

    IEnumerator _Talk(AudioClip audioTalk)
    {
        isTalking = true;
        AudioPlayer.GetInstance().PlayAudio(this, audioTalk);
        dragonbone.animation.Play(talkAnimation);
        // Waits for the clip's length in scaled time and then returns to standing; a null clip
        // would throw here.
        yield return new WaitForSeconds(audioTalk.length);
        dragonbone.animation.Play(standAnimation);
        isTalking = false;
    }


    /// <summary>
    /// Unity calls this only when the GameObject has a collider that receives the click or tap.
    /// </summary>
    private void OnMouseDown()
    {
        //若不可交互直接return;
        if (!isInteractable)
        {
            return;
        }

        // 若没有说话则随机播放一句语音
        if(!isTalking)
        {
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length - 1; audioTalks must not be empty.
            this.Talk(this.audioTalks[Random.Range(0, audioTalks.Length)]);
        }

        // 显示拓展
        extend.ShowExtend();
    }
    // 每段时间随机播放奔跑动画
    void RandomIdle()
    {
        if(!isTalking && isInteractable)
        {
            dragonbone.animation.Play(animations[Random.Range(0, animations.Length)]);
        }
    }
}

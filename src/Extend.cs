/*
 * Drives an extension panel through an Animator and forwards commands to the flying-dog character.
 * Start polls AdManager each frame until its config is ready, then sets the Enable flag only if
 * ads are opened and cfg1_info.sh is above zero. ShowExtend and HideExtend play the same click
 * sound and flip the Show flag; the Dog methods pass straight through to Extend_FlyDog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UnityEngine.UI;

public class Extend : MonoBehaviour {

    public Animator animator;
    public Extend_FlyDog dog;
    public AudioClip audioBtnClose;

    /// <summary>
    /// The parameter names are hashed once here, so the SetBool calls don't hash the strings again
    /// on every call.
    /// </summary>
    private int showHash = Animator.StringToHash("Show");      // 显示动画     
    private int enableHash = Animator.StringToHash("Enable");  // 拓展可用 

    // Use this for initialization
    IEnumerator Start()
    {
        // Running Start as a coroutine lets it wait frame by frame; if the config never becomes
        // ready, Enable stays unset.
        AdManager adManager = AdManager.Instance;
        while (adManager.isConfigReady == false)
        {
            yield return null;
        }

        if (adManager.isAdOpened == true)
        {
            if (adManager.cfg1_info.sh > 0)
            {
                animator.SetBool(enableHash, true);
            }
        }
    }

    // 隐藏拓展界面
    public void HideExtend()
    {
        // Passing this as the user lets StopAudio(Component) cancel sounds started by this panel.
        AudioPlayer.GetInstance().PlayAudio(this, audioBtnClose);
        animator.SetBool(showHash, false);
    }

    // 显示拓展界面
    public void ShowExtend()
    {
        AudioPlayer.GetInstance().PlayAudio(this, audioBtnClose);
        animator.SetBool(showHash, true);
    }

    //飞天狗设置Touch
    public void SetDogInteractable()
    {
        // Lets taps reach the dog from this point on; Extend_FlyDog ignores OnMouseDown until this
        // is set.
        dog.setInteractable = true;
    }

    // 飞天狗说话
    public void DogTalk(AudioClip audioTalk)
    {
        dog.Talk(audioTalk);
    }

    // 飞天狗站立
    public void DogStand()
    {
        dog.Stand();
    }

    // 飞天狗奔跑
    public void DogRun()
    {
        dog.Run();
    }
}

/*
 * Runs the intro dialogue as the coroutine Init. It plays a dog line, a robot line and another dog
 * line, each with matching animations, and waits for each clip's length. At the end it shows the
 * hint and the robot's screen light. A mouse press shrinks the first object hit to 0.9 with a
 * particle and click sound. Release restores its scale and, if that object is named Robot, stops
 * the dialogue and loads the next scene after half a second. Both exits clear b_input and the
 * button listeners so no further input is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Intro dialogue. Tapping the robot or pressing skip moves on to elrivex_Scene412.
/// </summary>
public class elrivex_Scene411 : MonoBehaviour
{
    //游戏说明界面出现二姐和机器人对话
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Dog dog;
    public Robot robot;
    public GameObject hintPoint;
    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip robotVoice1;
    public AudioClip dogVoice1;
    public AudioClip dogVoice2;
    private GameObject Cur_obj = null;
    private bool b_input = true;

    private void Start()
    {
        // Started by name so that the robot tap can stop it with StopCoroutine("Init").
        StartCoroutine("Init");
    }
    private void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        // Blocks tap handling while the next scene loads.
        b_input = false;
        hintPoint.SetActive(false);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene412");
    }
    private void Update()
    {
        if (b_input && Input.GetMouseButtonDown(0))
        {
            // Cur_obj keeps the pressed object until release, so the same one is restored and
            // checked.
            Cur_obj = elrivex_RayCast._instance.Getfirst();
            if (Cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                Cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
            }
        }
        else if (b_input && Input.GetMouseButtonUp(0))
        {
            if (Cur_obj != null)
            {
                Cur_obj.transform.SetLocalScaleXY(1f, 1f);
                // Only an object named exactly Robot moves on; any other object just returns to
                // full size. This works even during the dialogue, since b_input is true from the
                // start.
                if (Cur_obj.name.Equals("Robot"))
                {
                    StopCoroutine("Init");
                    elrivexGameManager.getInstance().StopMusic(AudioType.voice);
                    b_input = false;
                    hintPoint.SetActive(false);
                    ButtonBack.RemoveListenerFun();
                    ButtonSkip.RemoveAllListenerFun();
                    // The robot path uses the delayed coroutine overload of LoadScene, while skip
                    // loads without delay.
                    StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene412", 0.5f));
                }
            }
            Cur_obj = null;
        }
    }
    private IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoice1);
        yield return new WaitForSeconds(dogVoice1.length);
        // The skip button becomes active only after the first dog line finishes.
        ButtonSkip.AddListenerFun(ButtonSkipFuc);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3));
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoice1);
        yield return new WaitForSeconds(robotVoice1.length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoice2);
        yield return new WaitForSeconds(dogVoice2.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3));
        // The hint and the robot's screen light appear only once all three lines are done.
        hintPoint.SetActive(true);
        robot.PlayAnimation(Robot.r_st.ScreenLight, Direct.right);
    }
}

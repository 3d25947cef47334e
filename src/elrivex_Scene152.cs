/*
 * Plays a short dialogue scene whose branch depends on the static b_missile flag. When the flag is
 * false, the intro dialogue runs with skip enabled, and clicking the missile stops the dialogue
 * and loads scene 153. When it is true, the missile is hidden, a celebration plays, the flag is
 * reset and the select scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_Scene152 : MonoBehaviour
{

    /// <summary>
    /// Set only in the b_missile false branch, so the missile is clickable only then, from the
    /// start of the dialogue.
    /// </summary>
    bool b_input;

    #region Skip三剑客
    public elrivexButtonBack buttonBack;

    public ElrivexButtonSkip buttonSkip;
    #endregion

    public Robot robot;
    public Dog dog;
    public GameObject hintpoint;
    public GameObject missile;

    GameObject Cur_obj;

    public AudioClip RobotVoice30;
    public AudioClip DogVoice22;
    public AudioClip DogVoice29;
    public AudioClip clickaudio;

    public ParticleSystem clickparticle;
    public AudioClip BGM2;

    void Start()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM2, 0.8f, true);
        // Started by name so that Update can stop it with StopCoroutine("Dialogue").
        StartCoroutine("Dialogue");

    }

    void ButtonSkipFuc()
    {
        buttonBack.RemoveListenerFun();
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene153");
    }

    void Update()
    {

        if (b_input) {
            if (Input.GetMouseButtonDown(0)) {
                Cur_obj = elrivex_RayCast._instance.Getfirst();
                // A press enlarges the missile to 0.6; a release restores 0.5 and leaves the
                // scene.
                if (Cur_obj != null && Cur_obj.name.Equals("missile")) {
                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    Cur_obj.transform.SetLocalScaleXY(0.6f, 0.6f);
                }
            } else if (Input.GetMouseButtonUp(0)) {
                if (Cur_obj != null && Cur_obj.name.Equals("missile")) {
                    Cur_obj.transform.SetLocalScaleXY(0.5f, 0.5f);
                    buttonBack.RemoveListenerFun();
                    StopCoroutine("Dialogue");
                    hintpoint.SetActive(false);
                    elrivexGameManager.getInstance().LoadScene("elrivex_Scene153");
                }
                // Cleared on every release, whatever was hit.
                Cur_obj = null;
            }
        }
    }


    /// <summary>
    /// Static, so its value survives loading other scenes; this class only reads it and resets it
    /// to false.
    /// </summary>
    public static bool b_missile = false;
    IEnumerator Dialogue()
    {
        if (b_missile == false) {
            buttonSkip.AddListenerFun(ButtonSkipFuc);
            b_input = true;
            robot.PlayAnimation(Robot.r_st.Talk_bhead, Direct.right);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice30, 1f, false);
            yield return new WaitForSeconds(RobotVoice30.length);
            robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
            dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk01_b, Direct.left));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice22, 1f, false);
            yield return new WaitForSeconds(DogVoice22.length);
            dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
            // Skip is withdrawn and the hint shown once the dialogue ends.
            buttonSkip.RemoveAllListenerFun();
            hintpoint.SetActive(true);
        }
        else {
            missile.SetActive(false);
            robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.right));
            yield return new WaitForSeconds(0.5f);
            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice29, 1f, false);
            yield return new WaitForSeconds(DogVoice29.length);
            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyHand_z, Direct.right));
            // Reset before leaving so the next visit plays the intro branch.
            b_missile = false;
            yield return new WaitForSeconds(1);
            elrivexGameManager.getInstance().LoadScene("elrivex_Select");

        }

    }

}

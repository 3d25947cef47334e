/*
 * Runs a three-stage lesson scene driven by coroutines. After the robot's intro voice, a tap on
 * the object named Robot hides view1 and starts View2Update. View2Update cycles letters through a
 * voice, a tone and a microphone recording, then hands over to View3Update, which waits on each
 * tracing letter in turn. Update only reacts to taps while b_input is true, which Init sets once
 * the intro finishes. When the last letter is traced the Next/Replay panel appears: Next unlocks
 * level 311, plays the walk-out and loads the next scene, while Replay unlocks it and reloads this
 * one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;

public class elrivex_Scene311 : MonoBehaviour{
    [HideInInspector]
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Dog dog;
    public Robot robot;
    /// <summary>
    /// Stays false until Init finishes, so taps during the intro voice are ignored.
    /// </summary>
    private bool b_input;
    public GameObject NextandReplay;
    public Button NextButton;
    public Button ReplayButton;
    public elrivexMicroPhone microphone;
    public GameObject hintpoint;
    /// <summary>
    /// Object hit at press time, kept until release so the release restores that same object's
    /// scale and resolves the tap on it.
    /// </summary>
    private GameObject cur_obj;
    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public GameObject view1;
    private Animator viewAnimator1;
    private bool b_view2=true;
    public GameObject view2;
    public ElrivexLetter311 CurLetter;
    private bool b_view3 = true;
    public GameObject view3;
    private Animator viewAnimator3;
    /// <summary>
    /// View3Update sets this and then waits a frame at a time until it reads false; nothing in this
    /// class clears it, so it has to be cleared through the public field.
    /// </summary>
    public bool b_Drow;
    public elrivexDrowLetter311[] DrowLetters;
    /// <summary>
    /// Position in DrowLetters; it only moves forward and stops at the last element.
    /// </summary>
    private int DrowLettersIndex;
    //audio
    public AudioClip RobotVoice1;
    public AudioClip DogVoice8;
    public AudioClip DogVoice1;
    public AudioClip DogVoice2;
    //Dog四个音调
    public AudioClip[] DTones;
    // Use this for initialization
    void Start () {
        viewAnimator1 = view1.GetComponent<Animator>();
        viewAnimator3 = view3.GetComponent<Animator>();
        NextButton.onClick.AddListener(NextButtonFun);
        ReplayButton.onClick.AddListener(ReplayButtonFun);
        StartCoroutine(Init());
    }
    /// <summary>
    /// Skip handler, registered by Init only when level 311 is already unlocked; it drops both
    /// button listeners and stops audio before leaving for the next scene.
    /// </summary>
    private void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene321");
    }
    // Update is called once per frame
    void Update () {
        // A press shrinks the hit object to 0.9 with a click sound and particle; the release
        // restores full scale and acts on the object hit at press time, even if the pointer has
        // moved elsewhere.
        if (b_input)
        {
            if (Input.GetMouseButtonDown(0))
            {
                cur_obj = elrivex_RayCast._instance.Getfirst();
                if (cur_obj != null)
                {
                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (cur_obj != null)
                {
                    cur_obj.transform.SetLocalScaleXY(1f, 1f);
                    // Only the Robot advances the scene; any other hit just gets the press
                    // feedback.
                    if (cur_obj.name.Equals("Robot"))
                    {
                        if (hintpoint.activeSelf)
                        {
                            hintpoint.SetActive(false);
                        }
                        // Disabling its BoxCollider2D keeps the Robot from being tapped again to
                        // start a second View2Update.
                        cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                        StartCoroutine(View2Update());
                    }
                }
                cur_obj = null;
            }
        }
    }
    IEnumerator Init()
    {
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice1);
        yield return new WaitForSeconds(RobotVoice1.length);
        // The skip button only works for a level already completed; NextButtonFun and
        // ReplayButtonFun set this flag.
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[311])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        robot.PlayAnimation(Robot.r_st.ScreenLight, Direct.right);
        hintpoint.SetActive(true); 
        b_input = true;
    }
    /// <summary>
    /// 第二个界面
    /// </summary>
    /// <returns></returns>
    IEnumerator View2Update()
    {
        viewAnimator1.SetTrigger("ToZero");
        // Waits one frame so the "ToZero" state is current before its length is read.
        yield return null;
        yield return new WaitForSeconds(viewAnimator1.GetCurrentAnimatorStateInfo(0).length);
        // One pass per letter: show it, play the prompt and the tone for its index, record, then
        // exit it. curLetterIndex is read after ExitLetter, and the pass that sees 3 ends the loop
        // and starts View3Update.
        while (b_view2)
        {
            yield return CurLetter.ShowLetter();
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
            yield return new WaitForSeconds(DogVoice8.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DTones[CurLetter.curLetterIndex]);
            yield return new WaitForSeconds(DTones[CurLetter.curLetterIndex].length);
            // Yielding the returned routine makes the letter wait for the recording to finish
            // before it leaves.
            yield return microphone.StarRecoding();
            yield return CurLetter.ExitLetter();
            if (CurLetter.curLetterIndex == 3)
            {
                b_view2 = false;
                StartCoroutine(View3Update());
            }
        }
    }
    /// <summary>
    /// 第三个界面
    /// </summary>
    /// <returns></returns>
    IEnumerator View3Update()
    {
        viewAnimator3.SetTrigger("ToOne");
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice1);
        yield return new WaitForSeconds(DogVoice1.length);
        // Example with three DrowLetters: indices 0 and 1 are shown, traced and advanced; after
        // index 2 is traced the loop ends, skip is removed and the Next/Replay panel appears.
        while (b_view3)
        {
            yield return DrowLetters[DrowLettersIndex].Show();
            // Both the letter's own flag and this scene's flag are raised; the wait below polls
            // the scene's flag each frame.
            DrowLetters[DrowLettersIndex].b_Drow = true;
            b_Drow = true;
            while(b_Drow)
            {
                yield return null;
            }
            if(DrowLettersIndex<DrowLetters.Length-1)
            {
                DrowLettersIndex++;
            }
            else if(DrowLettersIndex==DrowLetters.Length-1)
            {
                b_view3 = false;
                ButtonSkip.RemoveAllListenerFun();
                NextandReplay.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Plays the exit after Next: view3 closes while view1 returns, the dog speaks, then both
    /// characters walk to fixed positions. The two moves and the scene load with a 0.5 argument are
    /// started side by side, not awaited.
    /// </summary>
    IEnumerator View3Toview1()
    {
        viewAnimator3.SetTrigger("ToZero");
        viewAnimator1.SetTrigger("ToOne");
        yield return new WaitForSeconds(viewAnimator3.GetCurrentAnimatorStateInfo(0).length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice2);
        yield return new WaitForSeconds(DogVoice2.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Walk_4fen3, Direct.right));
        robot.PlayAnimation(Robot.r_st.Walk_c, Direct.right);
        StartCoroutine(robot.transform.MoveTo(new Vector3(0.72f, -2.46f, 0), 5));
        StartCoroutine(dog.transform.MoveTo(new Vector3(3.13f, -2.7f, 0), 5));
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene321",0.5f));
    }
    /// <summary>
    /// Hiding the panel first means neither button can be pressed twice. The unlock is written and
    /// saved only on the first completion.
    /// </summary>
    private void NextButtonFun()
    {
        NextandReplay.SetActive(false);
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        view2.SetActive(false);
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[311])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[311] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        StartCoroutine(View3Toview1());
    }
    /// <summary>
    /// Replay also counts as completing the level, then reloads this same scene.
    /// </summary>
    private void ReplayButtonFun()
    {
        NextandReplay.SetActive(false);
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        viewAnimator3.SetTrigger("ToZero");
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[311])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[311] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene311", 0.5f));
    }
}

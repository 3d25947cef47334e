/*
 * Runs two phases through coroutines and shared flags. Init plays the intro and opens input;
 * clicking the Robot starts RunView2, which steps i_bout through three listen-and-speak rounds, a
 * transition and one tracing step per DrowLetters entry, then shows Next and Replay. Replay
 * rewinds i_bout to 0 so the still-running RunView2 starts the lesson over; Next stops RunView2
 * and starts RunView1, where the robot names a target box and Update judges picks through IsRight
 * or IsError. b_picking is the lock shared by Update, RunView1 and those two coroutines, and the
 * third correct box unlocks the level and loads elrivex_Scene342.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-part scene: first the player hears, says and traces three letters; then they pick the boxes
/// in the order g, k, h, and finishing loads elrivex_Scene342.
/// </summary>
public class elrivex_Scene331 : MonoBehaviour
{
    /// <summary>
    /// Opened by Init after the intro; gates every click, the Robot click and box picks alike.
    /// </summary>
    private bool b_input;
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip ButtonSkip;

    public Dog dog;
    public Robot robot;

    public elrivexMicroPhone microphone;
    public Button NextButton;
    public Button ReplayButton;
    public GameObject hintpoint;
    private GameObject Cur_obj;

    public Animator viewAnimator1;

    /// <summary>
    /// Conveyor boxes; Boxs[0] is also moved to its target in Init and snapped there when the Robot
    /// is clicked.
    /// </summary>
    public ElrivexBox331[] Boxs = new ElrivexBox331[15];
    private bool b_win;
    private bool b_view1;
    /// <summary>
    /// Set by RunView1 while it times the pause after each prompt.
    /// </summary>
    private bool b_wait;
    private bool b_Click;


    //view1
    private char[] rightName = new char[3] { 'g', 'k', 'h' };
    /// <summary>
    /// Spoken prompt for each target, indexed in step with rightName.
    /// </summary>
    public AudioClip[] RightBoxAudio = new AudioClip[3];
    /// <summary>
    /// Current target, 0 to 2, into both rightName and RightBoxAudio.
    /// </summary>
    private int RightBoxAudioIndex = 0;
    /// <summary>
    /// Allows one pick at a time: Update sets it on any judged pick, and it is cleared by IsError
    /// or by IsRight for targets 0 and 1.
    /// </summary>
    private bool b_picking = false;

    //view2
    public SpriteRenderer CurLetter;
    public Sprite[] CurLetterSprite;
    public SpriteRenderer CurPic;
    public Sprite[] CurPicSprite;
    public SpriteRenderer CurText;
    public Sprite[] CurTextSprite;

    public AudioClip[] CurLetterAudioClips;
    public AudioClip[] CurDogAudioClips;

    /// <summary>
    /// Stage counter for RunView2: 0 to 2 are letter rounds, 3 is the transition, 4 up to
    /// DrowLetters.Length + 3 are tracing steps; higher values match no branch, so RunView2 just
    /// idles.
    /// </summary>
    private int i_bout;
    public GameObject view2;
    public Animator pinyinBg;
    private bool b_view2 = true;


    public elrivexDrowLetter331[] DrowLetters;
    /// <summary>
    /// RunView2 sets this and waits until it is false again; nothing in this class clears it, so
    /// outside code setting this public field is what ends each tracing step.
    /// </summary>
    public bool b_Drow;

    private float f_time;
    /// <summary>
    /// Seconds RunView1 waits for a pick after a prompt before speaking it again.
    /// </summary>
    private const float timeMax = 7;



    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip DogVoice19;
    public AudioClip RobotVoice11;
    public AudioClip RobotVoice12;
    public AudioClip DogVoice23;
    // Use this for initialization
    void Start()
    {
        NextButton.onClick.AddListener(NextButtonClickFuc);
        ReplayButton.onClick.AddListener(ReplayButtonClickFuc);
        StartCoroutine(Init());
    }

    private void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene342");
    }
    // Update is called once per frame
    void Update()
    {
        if (b_input && Input.GetMouseButtonDown(0))
        {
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
                Cur_obj.transform.SetLocalScaleXY(1, 1);
                // The Robot click starts the lesson: its collider is removed so this runs once,
                // and Boxs[0] jumps to its target in case Init's MoveTo has not arrived.
                if (Cur_obj.name.Equals("Robot"))
                {
                    hintpoint.SetActive(false);
                    Destroy(Cur_obj.GetComponent<BoxCollider2D>());
                    Boxs[0].transform.localPosition = Boxs[0].target;
                    // Started by name so that StopCoroutine("RunView2") in NextButtonClickFuc can
                    // stop it; Unity stops a coroutine by string only if it was started by string.
                    StartCoroutine("RunView2");
                }
                // b_Click is set only in RunView1, so boxes do not react during the letter part;
                // while a pick is being handled (b_picking) other boxes do not react either.
                if (b_Click && !b_picking)
                {
                    // The value MyExtension.GetLastIndexofStr returns for the box name must equal
                    // the current target char.
                    if (MyExtension.GetLastIndexofStr(Cur_obj.name).Equals(rightName[RightBoxAudioIndex]))
                    {
                        b_picking = true;
                        StartCoroutine(IsRight(Cur_obj.GetComponent<ElrivexBox331>()));
                    }
                    else
                    {
                        // b_picking is set on a wrong pick as well; RunView1 uses it as "a pick is
                        // being handled" and waits until IsError clears it.
                        b_picking = true;
                        // The wrong box's own clip plays at once, before IsError runs.
                        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Cur_obj.GetComponent<ElrivexBox331>().CurClip);
                        StartCoroutine(IsError(Cur_obj.GetComponent<ElrivexBox331>()));
                    }
                }
            }
            Cur_obj = null;
        }
    }
    private IEnumerator RunView2()
    {
        viewAnimator1.enabled = true;
        // Waits the view animator's current state length plus one second before the first round.
        yield return new WaitForSeconds(viewAnimator1.GetCurrentAnimatorStateInfo(0).length + 1);
        while (b_view2)
        {
            if (i_bout <= 2)
            {
                CurLetter.sprite = CurLetterSprite[i_bout];
                CurPic.sprite = CurPicSprite[i_bout];
                CurText.sprite = CurTextSprite[i_bout];


                // Each round shows that round's three sprites, plays the letter clip and then the
                // dog's clip, and waits for the microphone's recording coroutine before advancing.
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, CurLetterAudioClips[i_bout], 1, false);
                yield return new WaitForSeconds(CurLetterAudioClips[i_bout].length);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, CurDogAudioClips[i_bout]);
                yield return new WaitForSeconds(CurDogAudioClips[i_bout].length);

                //开始答题
                yield return microphone.StarRecoding();
                i_bout++;
            }
            else if (i_bout == 3)
            {
                // Not waited on; the first tracing step begins on the next frame while this clip
                // plays.
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice23);
                CurLetter.sprite = null;
                CurPic.sprite = null;
                CurText.sprite = null;
                i_bout++;

            }
            else if (i_bout >= 4 && i_bout < DrowLetters.Length + 4)
            {
                // Example with three DrowLetters: i_bout 4, 5 and 6 trace letters 0, 1 and 2.
                yield return DrowLetters[i_bout - 4].Show();
                DrowLetters[i_bout - 4].b_Drow = true;
                b_Drow = true;
                while (b_Drow)
                {
                    yield return null;
                }
                // Steps before the last just advance. The last one (6 with three letters) moves
                // i_bout past the range, replays every letter's animator in order, then offers
                // Next and Replay.
                if (i_bout < DrowLetters.Length + 3)
                {
                    i_bout++;
                }
                else if (i_bout == DrowLetters.Length + 3)
                {
                    i_bout++;
                    yield return new WaitForSeconds(0.5f);
                    for (int i = 0; i < DrowLetters.Length; i++)
                    {
                        yield return DrowLetters[i].PlayCurAnimator();
                    }
                    NextButton.gameObject.SetActive(true);
                    ReplayButton.gameObject.SetActive(true);
                }
            }
            yield return null;
        }
    }

    private IEnumerator RunView1()
    {
        // Prompt loop: speak the target, wait up to timeMax seconds or until a pick starts, wait
        // for that pick to be handled, repeat. Example: a 2-second prompt with no click is heard
        // again about 9 seconds after it began.
        i_bout = 0;
        viewAnimator1.SetTrigger("ToOne");
        // Waits the length of the animator's current state on the frame the trigger is set.
        yield return new WaitForSeconds(viewAnimator1.GetCurrentAnimatorStateInfo(0).length);
        // Box picks are judged from here on, while the prompt is still playing too.
        b_Click = true;
        StartCoroutine(ShowBoxes());
        view2.SetActive(false);
        while (!b_view1)
        {
            yield return RobotPlayMusic();
            b_wait = true;
            if (b_wait)
            {
                f_time = timeMax;
                // Counts down in frame time; a pick that starts ends the wait early.
                while (f_time > 0)
                {
                    if (b_picking)
                    {
                        break;
                    }
                    yield return null;
                    f_time -= Time.deltaTime;
                }
                b_wait = false;
            }
            // Holds the next prompt until IsRight or IsError finishes and clears b_picking.
            while (b_picking)
            {
                yield return null;
            }

            yield return null;
        }

    }
    private IEnumerator RobotPlayMusic()
    {
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RightBoxAudio[RightBoxAudioIndex], 1, false);
        yield return new WaitForSeconds(RightBoxAudio[RightBoxAudioIndex].length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
    }
    private IEnumerator IsRight(ElrivexBox331 curbox)
    {
        // Lifts the box's sorting layer, disables it, marks it Open so ShowBoxes stops feeding it,
        // and stops its current coroutine before flying it to (0, -2), opening it and sending it
        // off.
        curbox.AddOrderLayer();
        curbox.SetBoxEnable(false);
        curbox.curSt = ElrivexBox331.boxSt.Open;
        curbox.StopCurCoroutine();
        yield return curbox.transform._ParabolicTo(new Vector2(0, -2), 1, -20);
        yield return curbox.OpenBox(true);
        yield return new WaitForSeconds(0.5f);
        yield return curbox.Exit();
        // Targets 0 and 1 advance and release the lock so RunView1 prompts the next box; target 2
        // ends the scene.
        if (RightBoxAudioIndex < 2)
        {
            RightBoxAudioIndex++;
            b_picking = false;
        }
        else if (RightBoxAudioIndex == 2)
        {
            ButtonSkip.RemoveAllListenerFun();
            // The unlock is saved only on the first completion.
            if (!elrivexGameManager.getInstance().PermanentData.LevelLock[331])
            {
                elrivexGameManager.getInstance().PermanentData.LevelLock[331] = true;
                elrivexGameManager.getInstance().SavePermanentData();
            }
            // b_view1 ends RunView1's loop and b_Click stops Update from judging further boxes
            // during the one-second wait before loading.
            b_view1 = true;
            b_Click = false;
            buttonBack.RemoveListenerFun();
            yield return new WaitForSeconds(1);
            elrivexGameManager.getInstance().LoadScene("elrivex_Scene342");
        }
    }
    private IEnumerator IsError(ElrivexBox331 curbox)
    {
        // The wrong box is disabled while the dog talks over its voice, then sent off.
        curbox.SetBoxEnable(false);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk2_b, Direct.right));
        yield return curbox.PlayCurVoice();
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.right));
        yield return curbox.Exit();
        // The wrong box is reset with Init so ShowBoxes can feed it again.
        curbox.Init();
        b_picking = false;
    }

    /// <summary>
    /// Feeds boxes one at a time: each box in Show state is placed at (-2.7, 0.5) and told to
    /// MoveToEnd, and the next waits until GetSqrMagnitude from that point reaches 12; boxes in
    /// other states are skipped.
    /// </summary>
    private IEnumerator ShowBoxes()
    {
        while (!b_win)
        {
            for (int i = 0; i < Boxs.Length; i++)
            {
                if (Boxs[i].curSt == ElrivexBox331.boxSt.Show)
                {
                    Boxs[i].transform.SetLocalPositionXY(-2.7f, 0.5f);
                    Boxs[i].MoveToEnd();
                    while (true)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(Boxs[i].transform.localPosition, new Vector3(-2.7f, 0.5f, 0)) >= 12)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
            }
            yield return null;
        }
    }
    private void NextButtonClickFuc()
    {
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
        NextButton.gameObject.SetActive(false);
        ReplayButton.gameObject.SetActive(false);
        // Stops RunView2, which otherwise keeps idling, and starts the box phase.
        StopCoroutine("RunView2");
        StartCoroutine(RunView1());
    }
    private void ReplayButtonClickFuc()
    {
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
        NextButton.gameObject.SetActive(false);
        ReplayButton.gameObject.SetActive(false);
        microphone.gameObject.SetActive(false);
        StartCoroutine(ReplayLearn());

    }
    private IEnumerator ReplayLearn()
    {
        // Clears the sprites, resets the background animator, and runs the three letters' Exit
        // together, waiting only on the third, so DrowLetters needs at least three entries.
        CurLetter.sprite = null;
        CurPic.sprite = null;
        CurText.sprite = null;
        pinyinBg.SetTrigger("ToZero");
        StartCoroutine(DrowLetters[0].Exit());
        StartCoroutine(DrowLetters[1].Exit());
        yield return DrowLetters[2].Exit();
        DrowLetters[0].transform.SetLocalPositionX(0);
        // With i_bout at 0, the still-running RunView2 begins the three letter rounds again on its
        // next pass; Next shows at once, so the player can leave the replay at any point.
        i_bout = 0;
        NextButton.gameObject.SetActive(true);
    }

    private IEnumerator Init()
    {
        // Boxs[0] starts moving toward its target; 1.5 seconds later the intro dialogue begins.
        StartCoroutine(Boxs[0].transform.MoveTo(Boxs[0].target, Boxs[0].speed, true));
        yield return new WaitForSeconds(1.5f);
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[331])
        {
            // Skip is offered only once level 331 is unlocked.
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk4_b, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice19, 1, false);
        yield return new WaitForSeconds(DogVoice19.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.right));

        robot.PlayAnimation(Robot.r_st.Talk_bhead, Direct.left);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice11, 1, false);
        yield return new WaitForSeconds(RobotVoice11.length);

        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice12, 1, false);
        yield return new WaitForSeconds(RobotVoice12.length);
        robot.PlayAnimation(Robot.r_st.ScreenLight, Direct.right);

        // The hint point and input open only after the last robot line.
        hintpoint.SetActive(true);
        b_input = true;
    }

}

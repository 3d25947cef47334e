/*
 * Runs a scene in three phases, driven by mouse input and coroutines: an intro dialog, a tracing
 * exercise, and a claw phase steered by a joystick. In the tracing exercise the player drags pens
 * through ordered waypoint transforms for three letters. Start registers the three waypoint arrays
 * under keys 0 to 2 and starts the intro, which sets b_input only when it ends. Update acts on
 * clicks according to the hit object's name, and on empty space it starts or finishes a stroke,
 * while LateUpdate moves the pen and advances curpath_index. DrowLine steps through the letters
 * and then sets b_ZhuaClip, and a Robot click saves the unlock and loads the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class elrivex_Scene222 : MonoBehaviour
{
    public ZhuaPinyinStoneHandle m_ZhuaPinyinStoneHandle;
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Dog dog;
    public Robot robot;
    /// <summary>
    /// Gates all click handling in Update; it stays false during the intro and View2Init's
    /// animation and dialog, so clicks are ignored until they finish.
    /// </summary>
    bool b_input;
    public GameObject hintpoint;
    public GameObject DragRote;//拖拽提示
    public Animator viewAnimator1;
    public GameObject view2;
    public GameObject view3;
    /// <summary>
    /// World position of the pointer at the previous LateUpdate while dragging; Vector3.zero means
    /// no previous sample, so the first dragged frame only records a position and moves nothing.
    /// </summary>
    Vector3 lastMousepos = Vector3.zero;
    GameObject cur_obj;
    /// <summary>
    /// True from a press on empty space during drawing until the next release; LateUpdate drags the
    /// pen only while it is set.
    /// </summary>
    bool ismove;
    /// <summary>
    /// Drawing-phase flag: set once a letter has been shown, and cleared while DrowLine swaps
    /// letters and after the last letter.
    /// </summary>
    bool b_DrowLine;

    public elrivexScene222Letter[] letters;
    /// <summary>
    /// Letter being traced, 0 to 2, and the key into PathS; reaching 3 in DrowLine ends tracing.
    /// </summary>
    int letters_index=0;

    public elrivex_Pen[] Pens;
    public Transform[] path_i;
    public Transform[] path_u;
    public Transform[] path_yu;
    elrivex_Pen curPen;
    /// <summary>
    /// Maps letters_index to its waypoint array, filled in Start as 0 to path_i, 1 to path_u and 2
    /// to path_yu.
    /// </summary>
    Dictionary<int, Transform[]> PathS = new Dictionary<int, Transform[]>();

    /// <summary>
    /// Index of the next waypoint to reach in the current letter's array. It starts at 1 because
    /// waypoint 0 is the seed point added on the first press. The values 10, 18 and 21 mark letters
    /// 0, 1 and 2 as complete on release.
    /// </summary>
    int curpath_index = 1;

    public elrivex_Joystack Joystack;
    public elrivexZhuaClip ZhuaClip;
    /// <summary>
    /// Claw-phase flag, set at the end of DrowLine and cleared by End; it enables ViewButton clicks
    /// and joystick movement.
    /// </summary>
    bool b_ZhuaClip;
    public AudioClip clickaudio;
    public ParticleSystem clickparticle;
    public AudioClip DogVoice9;
    public AudioClip DogVoice10;
    public AudioClip DogVoice14;
    public AudioClip RobotVoice14;
    public AudioClip RobotVoice15;
    public AudioClip RobotVoice16;
    public AudioClip RobotVoice17;
    public AudioClip jumpdownAudio;
    void Start()
    {
        PathS.Add(0, path_i);
        PathS.Add(1, path_u);
        PathS.Add(2, path_yu);
        curPen = Pens[0];
        StartCoroutine(DogRobotJump());
    }
    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        b_input = false;
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene231");
    }
    void Update()
    {
        // A press stores the hit object so that the release acts on the same object; cur_obj stays
        // null when the press hits nothing.
        if(b_input&& Input.GetMouseButtonDown(0))
        {
            cur_obj = elrivex_RayCast._instance.Getfirst();
            if (cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);

                // The button grows to 1.4 on press and drops to 1.3 on release, which gives
                // visible press feedback.
                if (b_ZhuaClip && cur_obj.name.Equals("ViewButton"))
                {
                    cur_obj.transform.SetLocalScaleXY(1.4f, 1.4f);
                    hintpoint.SetActive(false);
                }
            }
            else
            {
                if (b_DrowLine)
                {
                    curPen.transform.position = elrivexGameManager.getInstance().Getmouspos();
                    curPen.SetMoveStarState(true);
                    curPen.SetpenTextureState(true);
                    // Only a press with an empty line at index 1 seeds waypoint 0. Later presses
                    // resume the existing line, so the pen can be lifted mid-letter without losing
                    // the reached waypoints.
                    if (curpath_index == 1 && curPen.GetPositionCount() == 0)
                        curPen.AddLinePosition(PathS[letters_index][0].position);
                    ismove = true;
                }
            }
          
        }
        else if (b_input && Input.GetMouseButtonUp(0))
        {
            if (cur_obj != null)
            {
                // Each clickable view object disables its collider once used, so a second click
                // cannot restart the same coroutine.
                if (cur_obj.name.Equals("View1"))
                {
                    hintpoint.SetActive(false);
                    cur_obj.GetComponent<BoxCollider2D>().enabled=false;
                    StartCoroutine(View2Init());
                }
                else if (cur_obj.name.Equals("Screenletter"))
                {
                    hintpoint.SetActive(false);
                    cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                    StartCoroutine(View3Update());
                }
                else if (b_ZhuaClip && cur_obj.name.Equals("ViewButton"))
                {
                    cur_obj.transform.SetLocalScaleXY(1.3f, 1.3f);
                    m_ZhuaPinyinStoneHandle.Invoke();
                }
                else
                if (cur_obj.name.Equals("Robot"))
                {
                    b_input = false;
                    ButtonBack.RemoveListenerFun();
                    if (elrivexGameManager.getInstance().PermanentData.LevelLock[222] == false)
                    {
                        elrivexGameManager.getInstance().PermanentData.LevelLock[222] = true;
                        elrivexGameManager.getInstance().SavePermanentData();
                    }
                    hintpoint.SetActive(false);
                    elrivexGameManager.getInstance().LoadScene("elrivex_Scene231");
                }
            }
            else
            {
                if (b_DrowLine)
                {
                    // Completion is checked only on release, so the player must reach the letter's
                    // last waypoint and then lift. Each target is the last waypoint index plus
                    // one: letter 0 ends after waypoint 9, which leaves curpath_index at 10. Pen
                    // and index are reset before DrowLine so the next letter starts at its
                    // beginning.
                    if (letters_index == 0 && curpath_index == 10)
                    {
                        b_DrowLine = false;
                        curPen = Pens[0];
                        curpath_index = 1;
                        StartCoroutine(DrowLine());
                    }
                    else if (letters_index == 1 && curpath_index == 18)
                    {
                        b_DrowLine = false;
                        curPen = Pens[0];
                        curpath_index = 1;
                        StartCoroutine(DrowLine());
                    }
                    else if (letters_index == 2 && curpath_index == 21)
                    {
                        b_DrowLine = false;
                        curPen = Pens[0];
                        curpath_index = 1;
                        StartCoroutine(DrowLine());
                    }
                }
             
            }
            // Every release ends the drag and clears the previous sample, so the next press does
            // not jump the pen by however far the pointer moved while released.
            ismove = false;
            lastMousepos = Vector3.zero;
            // A release before waypoint 1 is reached leaves only the seed point, and clearing it
            // lets the next press reseed cleanly. After a completed letter DrowLine has already
            // emptied the pens, so this does not fire.
            if(curpath_index==1 &&curPen.GetPositionCount()==1)
            {
                 curPen.ClearPositionCount();
            }
            cur_obj = null;
        }
    }

    void LateUpdate()
    {
        if(ismove)
        {
            // The pen moves by the pointer's world delta since the last frame rather than snapping
            // to the pointer.
            if (lastMousepos != Vector3.zero)
            {
                Vector3 addpos = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastMousepos;
                curPen.transform.position += addpos;
                curPen.UpdtatePentexture();
                // Every branch uses the same rule. The pen must be within squared distance 1 of
                // the last reached waypoint and within 0.2 of the next one. Only then is the next
                // waypoint appended to the line and curpath_index advanced. Because squared
                // distances are compared, the catch radius is about 0.45 world units and the leash
                // radius is 1.
                if (letters_index == 0)
                {
                    if (curpath_index <= 7)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                                // Index 8 ends the first stroke of letter 0. Pens[1] starts at the
                                // pointer, is seeded with waypoint 8, and the index skips to 9, so
                                // waypoint 8 is never matched by distance. Example: reaching
                                // waypoint 7 gives 8 and then 9 here; reaching waypoint 9 gives
                                // 10, which the release treats as complete.
                                if (curpath_index == 8)
                                {
                                    curPen = Pens[1];
                                    curPen.transform.position = elrivexGameManager.getInstance().Getmouspos();
                                    curPen.SetMoveStarState(true);
                                    curPen.SetpenTextureState(true);
                                    curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                    curpath_index++;
                                }
                            }
                        }
                    }
                    else if (curpath_index <= 9)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                            }
                        }
                    }
                }
                else if (letters_index == 1)
                {
                    // Letter 1 traces waypoints 0 to 10 with Pens[0], then seeds Pens[1] with 11
                    // and traces 12 to 17; finishing leaves 18.
                    if (curpath_index <= 10)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                                if (curpath_index == 11)
                                {
                                    curPen = Pens[1];
                                    curPen.transform.position = elrivexGameManager.getInstance().Getmouspos();
                                    curPen.SetMoveStarState(true);
                                    curPen.SetpenTextureState(true);
                                    curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                    curpath_index++;
                                }
                            }
                        }
                    }
                    else if (curpath_index <= 17)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                            }
                        }
                    }
                }
                else if (letters_index == 2)
                {
                    // Letter 2 uses four pens: 0 to 9 on Pens[0], 10 to 16 on Pens[1], 17 to 18 on
                    // Pens[2] and 19 to 20 on Pens[3], finishing at 21. Each switch seeds the new
                    // pen with the first waypoint of its stroke. Pens therefore needs four
                    // entries, and path_yu needs at least 21 points.
                    if (curpath_index <= 9)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                                if (curpath_index == 10)
                                {
                                    curPen = Pens[1];
                                    curPen.transform.position = elrivexGameManager.getInstance().Getmouspos();
                                    curPen.SetMoveStarState(true);
                                    curPen.SetpenTextureState(true);
                                    curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                    curpath_index++;
                                }
                            }
                        }
                    }
                    else if (curpath_index <= 16)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                                if (curpath_index == 17)
                                {
                                    curPen = Pens[2];
                                    curPen.transform.position = elrivexGameManager.getInstance().Getmouspos();
                                    curPen.SetMoveStarState(true);
                                    curPen.SetpenTextureState(true);
                                    curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                    curpath_index++;
                                }
                            }
                        }
                    }
                    else if (curpath_index <= 18)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                                if(curpath_index==19)
                                {
                                    curPen = Pens[3];
                                    curPen.transform.position = elrivexGameManager.getInstance().Getmouspos();
                                    curPen.SetMoveStarState(true);
                                    curPen.SetpenTextureState(true);
                                    curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                    curpath_index++;
                                }
                            }
                        }
                    }
                    else if (curpath_index <= 20)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index - 1].position) < 1)
                        {
                            if (elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[letters_index][curpath_index].position) < 0.2f)
                            {
                                curPen.AddLinePosition(PathS[letters_index][curpath_index].position);
                                curpath_index++;
                            }
                        }
                    }
                }
            }
            // Sampled after the move so that next frame's delta is measured from here.
            lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        
        // On the first joystick input of the claw phase, the drag hint is swapped for the hint
        // point at a fixed position. The claw then moves horizontally at Joystack.speed units per
        // second and is clamped to the range min_fx to max_fx.
        if (b_ZhuaClip && Joystack.direct == elrivex_Joystack.Direct.left)
        {
            if(DragRote.activeSelf==true)
            {
                hintpoint.transform.SetPositionXY(2.66f, -0.71f);
                hintpoint.SetActive(true);
                DragRote.SetActive(false);
            }
            ZhuaClip.transform.Translate(Vector3.left * Joystack.speed * Time.deltaTime);
            if (ZhuaClip.transform.position.x <= ZhuaClip.min_fx)
                ZhuaClip.transform.SetPositionX(ZhuaClip.min_fx);
        }
        else if (b_ZhuaClip && Joystack.direct == elrivex_Joystack.Direct.right)
        {
            if(DragRote.activeSelf == true)
            {
                hintpoint.transform.SetPositionXY(2.66f, -0.71f);
                hintpoint.SetActive(true);
                DragRote.SetActive(false);
            }
            ZhuaClip.transform.Translate(Vector3.right * Joystack.speed * Time.deltaTime);
            if (ZhuaClip.transform.position.x >= ZhuaClip.max_fx)
                ZhuaClip.transform.SetPositionX(ZhuaClip.max_fx);
        }
    }
    /// <summary>
    /// Intro sequence, where each wait uses a clip's length so the next line starts when the
    /// previous voice ends. Enabling the parabolic components starts both jumps, and the landing
    /// sound plays one second later.
    /// </summary>
    IEnumerator DogRobotJump()
    {
        yield return new WaitForSeconds(0.5f);
        dog.GetComponent<elrivex_IParabolicTo>().enabled = true;
        robot.GetComponent<elrivex_IParabolicTo>().enabled = true;
        yield return new WaitForSeconds(1f);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, jumpdownAudio, 1f, false);
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        robot.PlayAnimation(Robot.r_st.Talk_b, Direct.right);
        yield return new WaitForSeconds(1f);
        robot.PlayAnimation(Robot.r_st.Talk_bhead, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice14, 1f, false);
        yield return new WaitForSeconds(RobotVoice14.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice9, 1f, false);
        yield return new WaitForSeconds(DogVoice9.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        // The hint and input, plus the skip button if level 222 was already unlocked, become
        // available only after the dialog.
        hintpoint.SetActive(true);
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[222])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        b_input = true;
    }
    /// <summary>
    /// Runs after View1 is clicked; input is closed during the animation and dialog and reopened at
    /// the end, with the hint moved.
    /// </summary>
    IEnumerator View2Init()
    {
        b_input = false;
        viewAnimator1.enabled = true;
        // Skips one frame so the just-enabled animator has entered its state before its length is
        // read.
        yield return null;
        yield return new WaitForSeconds(viewAnimator1.GetCurrentAnimatorStateInfo(0).length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice10, 1f, false);
        yield return new WaitForSeconds(DogVoice10.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        robot.PlayAnimation(Robot.r_st.Seek_c, Direct.right);
        yield return new WaitForSeconds(2f);
        robot.PlayAnimation(Robot.r_st.Talk_tx, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice15, 1f, false);
        yield return new WaitForSeconds(RobotVoice15.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        hintpoint.transform.position = new Vector3(0, -0.8f, 0);
        hintpoint.SetActive(true);
        b_input = true;
    }
    /// <summary>
    /// Swaps the scene view for the tracing view and enables drawing once the first letter has been
    /// shown; b_input stays true, so presses on empty space start strokes.
    /// </summary>
    IEnumerator View3Update()
    {
        view2.SetActive(false);
        dog.SetActive(false);
        robot.SetActive(false);
        view3.SetActive(true);
        yield return letters[letters_index].ShowCurLeeter();
        b_DrowLine = true;
    }

    /// <summary>
    /// Ends a letter: hides every pen's texture, clears all pens, then shows the next letter or,
    /// after the third, returns to the claw view.
    /// </summary>
    IEnumerator DrowLine()
    {
        for (int i = 0; i < Pens.Length; i++)
        {
            Pens[i].SetpenTextureState(false);
            if (Pens[i].GetPositionCount() != 0)
                Pens[i].ClearPositionCount();
        }
        // The finished letter exits before letters_index advances, so letters 0 to 2 are shown and
        // exited in turn.
        yield return letters[letters_index].ExitCurLetter();
        letters_index++;
        if (letters_index < 3)
        {
            yield return letters[letters_index].ShowCurLeeter();
            b_DrowLine = true;
        }
        else if (letters_index == 3)
        {
            b_DrowLine = false;
            view2.SetActive(true);
            dog.SetActive(true);
            robot.SetActive(true);
            view3.SetActive(false);
            yield return null;
            Joystack.SetBoxState(true);
            robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice16, 1f, false);
            yield return new WaitForSeconds(RobotVoice16.length);
            robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
            DragRote.SetActive(true);
            b_ZhuaClip = true;
        }
    }

    /// <summary>
    /// Ends the claw phase. b_ZhuaClip is cleared first so the joystick and ViewButton stop
    /// responding. The animator trigger is then fired, and after one frame the current state's
    /// length is waited out. Afterwards the skip listener is removed and the hint shown, leaving
    /// the Robot click as the way forward.
    /// </summary>
    public IEnumerator End()
    {
        b_ZhuaClip = false;
        viewAnimator1.SetTrigger("ToOne");
        yield return null;
        yield return new WaitForSeconds(viewAnimator1.GetCurrentAnimatorStateInfo(0).length);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_Talk_z, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice14, 1f, false);
        yield return new WaitForSeconds(DogVoice14.length);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.left));
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice17, 1f, false);
        yield return new WaitForSeconds(RobotVoice17.length);
        robot.PlayAnimation(Robot.r_st.ScreenLight, Direct.right);
        hintpoint.transform.position = new Vector3(-1.57f, -2.34f, 0f);
        ButtonSkip.RemoveAllListenerFun();
        hintpoint.SetActive(true);
    }
}

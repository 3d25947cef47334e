/*
 * Runs a staged letter lesson as a MonoBehaviour, using the integer i_bout as its step counter.
 * Update starts the Voice coroutine whenever b_voice is set. Voice clears that flag, plays the
 * prompts for the current step, and then either advances by itself (steps 0–2, where ShowLetter
 * traces a letter with a LineRenderer pen) or hands control to player input. In steps 3–6 the
 * player drags one ball per step along a straight line, which LateUpdate keeps by projecting mouse
 * motion; a release past the target starts ShowLetterAll, which advances i_bout and sets b_voice
 * again. Steps 7 and 8 replay the four letter slots with the next sprite sets, and the last step
 * shows the replay and next buttons, which save progress and load a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Scene120
/// </summary>
public class elrivex_Scene120 : MonoBehaviour
{
    private bool b_input;
    /// <summary>
    /// Step counter: 0–2 trace a letter in view1, 3–6 each wait for one ball drag in view2, and 7
    /// and 8 play the remaining letter sets. Voice and ShowLetterAll are the only code that changes
    /// it.
    /// </summary>
    private int i_bout;//控制流程
    private bool ismove;
    private GameObject Cur_obj;
    public SpriteRenderer CurLetterView1;
    public SpriteRenderer AlienMouth;
    public Sprite[] letterSprite;
    public Sprite[] letterLineSprite;
    public Sprite[] alienMouthSpite;
    public Sprite[] fullletterSprite;
    public GameObject view1;
    public GameObject view2;
    public GameObject[] curLetterS;
    /// <summary>
    /// Picks which fullletterSprite set the four slots show and offsets the slot index i_bout - 3 -
    /// letterSpriteIndex * 4. It stays 0 through step 6, then ShowLetterAll raises it to 1 and then
    /// 2 before steps 7 and 8.
    /// </summary>
    int letterSpriteIndex;
    public GameObject replayButton;
    public GameObject NextButton;
    /// <summary>
    /// Drag targets, one per slot. A drag is finished once the object's world x reaches its
    /// target's x. The target's localPosition, measured from local zero (where balls are reset),
    /// also gives the drag direction.
    /// </summary>
    public Transform[] balldestpos = new Transform[4];
    /// <summary>
    /// Bend point for ball3: its drag first heads here and then turns toward its slot's target.
    /// </summary>
    public Transform balldestpos3;
    public GameObject[] balls;
    public GameObject[] ShenDiao;
    private bool b_roate;
    public GameObject[] LineRendererObjs;
    private LineRenderer linerenderer;
    public Transform[] path_a;
    public Transform[] path_o;
    public Transform[] path_e;
    /// <summary>
    /// Maps keys 0, 1 and 2 to path_a, path_o and path_e. ShowLetter looks up this map with i_bout,
    /// so drawing only works in steps 0–2.
    /// </summary>
    Dictionary<int, Transform[]> PathS = new Dictionary<int, Transform[]>();
    public OperationTip operationtip;
    public elrivexMicroPhone m_microphone;
    public ParticleSystem clickparticle;
    public GameObject MyPen;
    public GameObject[] orderNum;
    public AudioClip clickaudio;
    public AudioClip selectaudio;
    public AudioClip[] RobotVoice;
    public AudioClip RobotVoice9;
    public AudioClip RobotVoice35;
    public AudioClip RobotVoice36;
    public AudioClip DogVoice8;
    public AudioClip DogVoice9;
    public AudioClip[] Rtone_a;
    public AudioClip[] Rtone_o;
    public AudioClip[] Rtone_e;
    public AudioClip[] Dtone_a;
    public AudioClip[] Dtone_o;
    public AudioClip[] Dtone_e;
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip buttonSkip;
    /// <summary>
    /// Makes RobotVoice9 play only the first time step 3 is entered in this scene instance.
    /// </summary>
    bool b_first = true;
    /// <summary>
    /// Setting this to true makes Update start one Voice run. Voice clears it at once, so only one
    /// run happens per step.
    /// </summary>
    bool b_voice = true;
    /// <summary>
    /// Vector3.zero means "no previous frame". LateUpdate skips the move on that frame and mouse-up
    /// resets it, so a new drag never jumps by the distance from the last drag's end.
    /// </summary>
    private Vector3 lastMousepos = Vector3.zero;
    /// <summary>
    /// Final x positions of the four letter slots when ShowLetterAll lines them up, one entry per
    /// slot index.
    /// </summary>
    private float[] curLetterSMoveToPosX = new float[] { -4.43f, -1.44f, 1.62f, 4.61f };
    /// <summary>
    /// True while ball3 is on its first leg toward balldestpos3. LateUpdate clears it when the ball
    /// passes that point, and every mouse-up sets it back to true.
    /// </summary>
    private bool b_ball3FirstSegment = true;
    /// <summary>
    /// Registers the paths and button listeners. PathS must be filled before the first Voice run
    /// reaches ShowLetter.
    /// </summary>
    void Start()
    {
        PathS.Add(0, path_a);
        PathS.Add(1, path_o);
        PathS.Add(2, path_e);
        replayButton.GetComponent<Button>().onClick.AddListener(ReplayButtonOnClick);
        NextButton.GetComponent<Button>().onClick.AddListener(NextButtonOnClick);
    }
    /// <summary>
    /// Skip handler, registered in step 0 only when LevelLock[120] is already set. It drops the
    /// skip and back listeners, hides the end buttons, stops music and loads elrivex_Scene131 at
    /// once, without saving anything.
    /// </summary>
    void ButtonSkipFuc()
    {
        buttonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        replayButton.SetActive(false);
        NextButton.SetActive(false);
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene131");
    }
    void Update()
    {
        // Voice clears b_voice on its first synchronous line, so this starts it only once even
        // though Update runs every frame.
        if (b_voice)
        {
            StartCoroutine(Voice());
        }
        if (b_input)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Takes the first hit from the shared raycast helper. Any object it returns can be
                // dragged, but only names containing "ball" also spin.
                Cur_obj = elrivex_RayCast._instance.Getfirst();
                if (Cur_obj != null)
                {
                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    ismove = true;
                    operationtip.SetTipActiveFlase();
                    if (Cur_obj.name.Contains("ball"))
                    {
                        b_roate = true;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (Cur_obj != null)
                {
                    // Every object except ball3 needs one straight drag; a release short of the
                    // target snaps it back to its local origin.
                    if (Cur_obj.name != "ball3")
                    {
                        // Example: at step 5 with letterSpriteIndex 0, the index is 5 - 3 - 0 = 2,
                        // so the object is checked against balldestpos[2].
                        if (Cur_obj.transform.position.x >= balldestpos[i_bout - 3 - letterSpriteIndex * 4].position.x)
                        {
                            StartCoroutine(ShowLetterAll());
                        }
                        else
                        {
                            Cur_obj.transform.localPosition = Vector3.zero;
                        }
                    }
                    else if (Cur_obj.name == "ball3")//判断两段式
                    {
                        // If ball3 is released on its first leg before the bend point, it returns
                        // to the start. If it passed the bend, LateUpdate has already cleared the
                        // flag, so that case goes to the next branch.
                        if (b_ball3FirstSegment && Cur_obj.transform.position.x < balldestpos3.position.x)
                        {
                            Cur_obj.transform.localPosition = Vector3.zero;
                            b_ball3FirstSegment = true;
                        }
                        else if (!b_ball3FirstSegment)
                        {
                            // On the second leg, ball3 must reach its slot target. In both
                            // outcomes the flag resets, so the next grab starts on the first leg.
                            if (Cur_obj.transform.position.x >= balldestpos[i_bout - 3 - letterSpriteIndex * 4].position.x)
                            {
                                StartCoroutine(ShowLetterAll());
                                b_ball3FirstSegment = true;
                            }
                            else
                            {
                                b_ball3FirstSegment = true;
                                Cur_obj.transform.localPosition = Vector3.zero;
                            }
                        }
                    }
                }
                // Drag state is cleared on every release, even when nothing was grabbed, so
                // LateUpdate stops moving and rotating.
                b_roate = false;
                ismove = false;
                lastMousepos = Vector3.zero;
                Cur_obj = null;
            }
        }
    }
    /// <summary>
    /// Moves the grabbed object by the mouse's world-space change since the last frame. This runs
    /// after Update has handled this frame's press and release.
    /// </summary>
    void LateUpdate()
    {
        if (ismove)
        {
            if (lastMousepos != Vector3.zero)//不是第一帧
            {
                // Example: a change of (1, 1, 0) projected onto a target direction of (1, 0, 0)
                // moves the ball by (1, 0, 0), keeping it on the line from its start toward the
                // target.
                Vector3 usingmove = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastMousepos;
                Vector3 usingdir = balldestpos[i_bout - 3 - letterSpriteIndex * 4].localPosition - Vector3.zero;
                usingdir.Normalize();
                if (Cur_obj.name == "ball1")
                {
                    usingmove = Vector3.Project(usingmove, usingdir);
                }
                else if (Cur_obj.name == "ball2")
                {
                    usingmove = Vector3.Project(usingmove, usingdir);
                }
                else if (Cur_obj.name == "ball3")//判断两段式
                {
                    if (b_ball3FirstSegment)
                    {
                        // The first leg runs from local zero to the bend point; the second leg
                        // runs from the bend point to the slot target.
                        usingdir = balldestpos3.localPosition - Vector3.zero;
                    }
                    if (!b_ball3FirstSegment)
                    {
                        usingdir = balldestpos[i_bout - 3 - letterSpriteIndex * 4].localPosition - balldestpos3.localPosition;
                    }
                    usingdir.Normalize();
                    usingmove = Vector3.Project(usingmove, usingdir);
                }
                else if (Cur_obj.name == "ball4")
                {
                    usingmove = Vector3.Project(usingmove, usingdir);
                }
                // Objects not named ball1 to ball4 keep the raw change and follow the mouse
                // freely. Once the object's x reaches the target, it stops moving, so it cannot be
                // dragged past and the release check will pass.
                if (Cur_obj.transform.position.x >= balldestpos[i_bout - 3 - letterSpriteIndex * 4].position.x)
                {
                }
                else
                {
                    Cur_obj.transform.position += usingmove;//位移
                }
                if (Cur_obj.name == "ball3")
                {
                    if (b_ball3FirstSegment)
                    {
                        // Crossing the bend point's x switches ball3 to its second leg, which sets
                        // the direction used on the next frame.
                        if (Cur_obj.transform.position.x >= balldestpos3.position.x)
                        {
                            b_ball3FirstSegment = false;
                        }
                    }
                }
            }
            // Stored after the move so the next frame measures only new mouse motion.
            lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition); ;
        }
        if (b_roate)
        {
            if (Cur_obj != null)
            {
                // Spins 10 degrees about the z axis each frame while a ball is held, so the spin
                // rate depends on frame rate.
                Cur_obj.transform.Rotate(Vector3.back * 10);
            }
        }
    }
    /// <summary>
    /// Runs after a finished drag (steps 3–6) or from Voice (steps 7 and 8). Each branch ends by
    /// advancing i_bout and setting b_voice, except step 8, which ends the lesson with the end
    /// buttons.
    /// </summary>
    IEnumerator ShowLetterAll()//每次完成形式后出字母
    {
        // A finished drag ends input until the next stage's prompts enable it again.
        b_input = false;
        // Steps 3–5 swap the ball for its ShenDiao object, replay that step's clip, reset the
        // slot's animator, and move on to the next drag step.
        if (i_bout < 6)
        {
            balls[i_bout - 3 - letterSpriteIndex * 4].SetActive(false);
            ShenDiao[i_bout - 3 - letterSpriteIndex * 4].SetActive(true);
            // These three checks pick Rtone_a[i_bout - 3]; only one of them matches in each run.
            if (i_bout == 3)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[0]);
                yield return new WaitForSeconds(Rtone_a[0].length);
            }
            if (i_bout == 4)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[1]);
                yield return new WaitForSeconds(Rtone_a[1].length);
            }
            if (i_bout == 5)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[2]);
                yield return new WaitForSeconds(Rtone_a[2].length);
            }
            curLetterS[i_bout - 3 - letterSpriteIndex * 4].GetComponent<Animator>().SetTrigger("ToZero");
            yield return new WaitForSeconds(0.3f);
            i_bout++;
            b_voice = true;
        }
        else if (i_bout == 6)
        {
            // Step 6 finishes the fourth slot, then hides every ball, turns on each slot's second
            // child, and reads out and lines up all four slots.
            balls[i_bout - 3 - letterSpriteIndex * 4].SetActive(false);
            ShenDiao[i_bout - 3 - letterSpriteIndex * 4].SetActive(true);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[3]);
            yield return new WaitForSeconds(Rtone_a[3].length);
            curLetterS[i_bout - 3 - letterSpriteIndex * 4].GetComponent<Animator>().SetTrigger("ToZero");
            yield return new WaitForSeconds(0.3f);
            //移动并读音
            for (int i = 0; i < balls.Length; i++)
            {
                balls[i].SetActive(false);
                curLetterS[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice9);
            yield return new WaitForSeconds(DogVoice9.length);
            // Each slot plays its Dtone_a clip, fires ToOne and waits for MoveToPositionOnLine to
            // reach curLetterSMoveToPosX, so the slots move one after another.
            for (int i = 0; i < 4; i++)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_a[i]);
                yield return new WaitForSeconds(Dtone_a[i].length);
                curLetterS[i].GetComponent<Animator>().SetTrigger("ToOne");
                yield return elrivexGameManager.getInstance().MoveToPositionOnLine(curLetterS[i], new Vector3(curLetterSMoveToPosX[i], 0, 0), 10, true);
            }
            // Setting i_bout to 7 and raising letterSpriteIndex to 1 keeps the slot index at 7 - 3
            // - 4 = 0 for the next set.
            i_bout = 7;
            letterSpriteIndex++;
            for (int i = 0; i < 4; i++)
            {
                curLetterS[i].GetComponent<Animator>().SetTrigger("ToZero");
            }
            yield return new WaitForSeconds(1);
            b_voice = true;
        }
        else if (i_bout == 7)
        {
            // Steps 7 and 8 have no drag. Voice resets the slot positions and sprites and calls
            // straight into this code.
            for (int i = 0; i < 4; i++)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_o[i]);
                yield return new WaitForSeconds(Dtone_o[i].length);
                curLetterS[i].GetComponent<Animator>().SetTrigger("ToOne");
                yield return elrivexGameManager.getInstance().MoveToPositionOnLine(curLetterS[i], new Vector3(curLetterSMoveToPosX[i], 0, 0), 10, true);
            }
            // letterSpriteIndex becomes 2, so step 8 shows fullletterSprite[2].
            i_bout = 8;
            letterSpriteIndex++;
            for (int i = 0; i < 4; i++)
            {
                curLetterS[i].GetComponent<Animator>().SetTrigger("ToZero");
            }
            yield return new WaitForSeconds(1);
            b_voice = true;
        }
        else if (i_bout == 8)
        {
            for (int i = 0; i < 4; i++)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_e[i]);
                yield return new WaitForSeconds(Dtone_e[i].length);
                curLetterS[i].GetComponent<Animator>().SetTrigger("ToOne");
                yield return elrivexGameManager.getInstance().MoveToPositionOnLine(curLetterS[i], new Vector3(curLetterSMoveToPosX[i], 0, 0), 10, true);
            }
            // After the last set, two closing voice lines play, skip is removed and the end
            // buttons appear. i_bout stays 8 and b_voice stays false, so Voice does not run again.
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice35);
            yield return new WaitForSeconds(RobotVoice35.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice36);
            yield return new WaitForSeconds(RobotVoice36.length);
            buttonSkip.RemoveAllListenerFun();
            replayButton.SetActive(true);
            NextButton.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the prompts for the current i_bout. Steps 0–2 advance themselves at the end, steps 3–6
    /// end by enabling input, and steps 7–8 pass control to ShowLetterAll.
    /// </summary>
    IEnumerator Voice()
    {
        b_voice = false;
        if (i_bout == 0)
        {
            UpdateView1();
            view1.SetActive(true);
            view2.SetActive(false);
            orderNum[0].SetActive(true);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[0]);
            // ShowLetter is started but not awaited, so the pen tracing runs while the following
            // voice clips play.
            yield return new WaitForSeconds(Rtone_a[0].length); StartCoroutine(ShowLetter());
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice[i_bout]);
            yield return new WaitForSeconds(RobotVoice[i_bout].length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[0]);
            yield return new WaitForSeconds(Rtone_a[0].length);
            // Skip is offered only once LevelLock[120] has been set, which both end buttons do.
            if (elrivexGameManager.getInstance().PermanentData.LevelLock[120])
            {
                buttonSkip.AddListenerFun(ButtonSkipFuc);
            }
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
            yield return new WaitForSeconds(DogVoice8.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_a[0]);
            yield return new WaitForSeconds(Dtone_a[0].length);
            // Waits for whatever the microphone's StarRecoding yields before the step counter
            // moves on.
            yield return m_microphone.StarRecoding();
        }
        else if (i_bout == 1)
        {
            UpdateView1();
            orderNum[1].SetActive(true);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_o[0]);
            yield return new WaitForSeconds(Rtone_o[0].length); StartCoroutine(ShowLetter());
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice[i_bout]);
            yield return new WaitForSeconds(RobotVoice[i_bout].length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_o[0]);
            yield return new WaitForSeconds(Rtone_o[0].length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
            yield return new WaitForSeconds(DogVoice8.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_o[0]);
            yield return new WaitForSeconds(Dtone_o[0].length);
            yield return m_microphone.StarRecoding();
        }
        else if (i_bout == 2)
        {
            UpdateView1();
            orderNum[2].SetActive(true);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_e[0]);
            yield return new WaitForSeconds(Rtone_e[0].length); StartCoroutine(ShowLetter());
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice[i_bout]);
            yield return new WaitForSeconds(RobotVoice[i_bout].length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_e[0]);
            yield return new WaitForSeconds(Rtone_e[0].length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
            yield return new WaitForSeconds(DogVoice8.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_e[0]);
            yield return new WaitForSeconds(Dtone_e[0].length);
            yield return m_microphone.StarRecoding();
        }
        else if (i_bout == 3)
        {
            // Step 3 resets all four slots and balls to their local origins, shows
            // fullletterSprite[letterSpriteIndex], and hides every ShenDiao object.
            for (int i = 0; i < curLetterS.Length; i++)
            {
                curLetterS[i].transform.SetLocalPositionXY(0, 0);
                curLetterS[i].GetComponent<SpriteRenderer>().sprite = fullletterSprite[letterSpriteIndex];
                balls[i].transform.SetLocalPositionXY(0, 0);
                balls[i].SetActive(true);
                ShenDiao[i].SetActive(false);
            }
            UpdateView2();
            view1.SetActive(false);
            view2.SetActive(true);
            if (b_first)//首次两段式播放小狗没看准字读准声音
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice9);
                yield return new WaitForSeconds(RobotVoice9.length);
                b_first = false;
            }
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[0]);
            yield return new WaitForSeconds(Rtone_a[0].length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice[3]);
            yield return new WaitForSeconds(RobotVoice[3].length);
            operationtip.ShowOperationTip(balls[0].transform.position, OperationTip.TipState.tone1);
            // Drag input is enabled only after the prompts end; ShowLetterAll turns it off when a
            // drag is done and UpdateView2 at the start of each drag stage.
            b_input = true;
        }
        else if (i_bout == 4)
        {
            UpdateView2();
            if (i_bout == 4)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[1]);
                yield return new WaitForSeconds(Rtone_a[1].length);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice[4]);
                yield return new WaitForSeconds(RobotVoice[4].length);
                operationtip.ShowOperationTip(balls[1].transform.position, OperationTip.TipState.tone2);
            }
            b_input = true;
        }
        else if (i_bout == 5)
        {
            UpdateView2();
            if (i_bout == 5)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[2]);
                yield return new WaitForSeconds(Rtone_a[2].length);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice[5]);
                yield return new WaitForSeconds(RobotVoice[5].length);
                operationtip.ShowOperationTip(balls[2].transform.position, OperationTip.TipState.tone3);
            }
            b_input = true;
        }
        else if (i_bout == 6)
        {
            UpdateView2();
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone_a[3]);
            yield return new WaitForSeconds(Rtone_a[3].length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice[6]);
            yield return new WaitForSeconds(RobotVoice[6].length);
            operationtip.ShowOperationTip(balls[3].transform.position, OperationTip.TipState.tone4);
            b_input = true;
        }
        else if (i_bout == 7)
        {
            for (int i = 0; i < curLetterS.Length; i++)
            {
                curLetterS[i].transform.SetLocalPositionXY(0, 0);
                curLetterS[i].GetComponent<SpriteRenderer>().sprite = fullletterSprite[letterSpriteIndex];
            }
            StartCoroutine(ShowLetterAll());
        }
        else if (i_bout == 8)
        {
            for (int i = 0; i < curLetterS.Length; i++)
            {
                curLetterS[i].transform.SetLocalPositionXY(0, 0);
                curLetterS[i].GetComponent<SpriteRenderer>().sprite = fullletterSprite[letterSpriteIndex];
            }
            StartCoroutine(ShowLetterAll());
        }
        // Only steps 0–2 chain straight into the next step here; later steps advance from
        // ShowLetterAll.
        if (i_bout < 3)
        {
            i_bout++;
            b_voice = true;
        }
    }
    /// <summary>
    /// Draws the path PathS[i_bout] point by point, one point every 0.04 s, moving MyPen along with
    /// it; for example, 50 points take about 2 s.
    /// </summary>
    IEnumerator ShowLetter()//显示字母
    {
        PenInit(0);
        // Path key 0 is drawn as two strokes: points 0–35 go on the first LineRenderer, then
        // points from 36 to the end go on the second, whose own index restarts at 0 after
        // PenInit(1).
        if (i_bout == 0)
        {
            for (int j = 0; j <= 35; j++)
            {
                // Growing positionCount by one first makes SetPosition(j) write the newly added
                // last vertex.
                linerenderer.positionCount++;
                linerenderer.SetPosition(j, PathS[i_bout][j].position);
                MyPen.transform.position = PathS[i_bout][j].position;
                yield return new WaitForSeconds(0.04f);
            }
            PenInit(1);
            for (int j = 0; j < PathS[i_bout].Length - 36; j++)
            {
                linerenderer.positionCount++;
                linerenderer.SetPosition(j, PathS[i_bout][j + 36].position);
                MyPen.transform.position = PathS[i_bout][j + 36].position;
                yield return new WaitForSeconds(0.04f);
            }
        }
        else
        {
            for (int j = 0; j < PathS[i_bout].Length; j++)
            {
                linerenderer.positionCount++;
                linerenderer.SetPosition(j, PathS[i_bout][j].position);
                MyPen.transform.position = PathS[i_bout][j].position;
                yield return new WaitForSeconds(0.04f);
            }
        }
        // After drawing, this clears every stroke, hides the step's order number, shows the full
        // letter sprite with no overlay, and moves the pen off to x = -10.
        PenClear();
        orderNum[i_bout].SetActive(false);
        CurLetterView1.sprite = fullletterSprite[i_bout];
        CurLetterView1.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = null;
        MyPen.transform.SetPositionXY(-10, 0);
        yield return new WaitForSeconds(1);
    }
    /// <summary>
    /// Makes LineRenderer number index the active pen and resets it to zero points with a 0.4-wide
    /// world-space line. A new Material is created on each call.
    /// </summary>
    private void PenInit(int index)
    {
        linerenderer = LineRendererObjs[index].GetComponent<LineRenderer>();
        linerenderer.material = new Material(Shader.Find("Sprites/Default"));
        linerenderer.startWidth = 0.4f;
        linerenderer.endWidth = 0.4f;
        linerenderer.useWorldSpace = true;
        linerenderer.sortingOrder = 3;
        linerenderer.positionCount = 0;
    }
    /// <summary>
    /// Empties every stroke renderer so the full letter sprite shows without traced lines.
    /// </summary>
    private void PenClear()
    {
        for (int i = 0; i < LineRendererObjs.Length; i++)
        {
            LineRendererObjs[i].GetComponent<LineRenderer>().positionCount = 0;
        }
    }
    /// <summary>
    /// Shows the outline letter, line overlay and mouth sprite for step i_bout, so the view1 arrays
    /// are indexed 0–2.
    /// </summary>
    void UpdateView1()
    {
        CurLetterView1.sprite = letterSprite[i_bout];
        CurLetterView1.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = letterLineSprite[i_bout];
        AlienMouth.sprite = alienMouthSpite[i_bout];
    }
    /// <summary>
    /// Disables input, then for the current slot either enables its Animator the first time or
    /// fires ToOne on later visits. If the slot index falls outside 0–3, nothing changes.
    /// </summary>
    void UpdateView2()
    {
        b_input = false;
        for (int i = 0; i < curLetterS.Length; i++)
        {
            if (i == i_bout - 3 - letterSpriteIndex * 4)
            {
                if (!curLetterS[i_bout - 3 - letterSpriteIndex * 4].GetComponent<Animator>().enabled)
                {
                    curLetterS[i_bout - 3 - letterSpriteIndex * 4].GetComponent<Animator>().enabled = true;
                }
                else
                {
                    curLetterS[i_bout - 3 - letterSpriteIndex * 4].GetComponent<Animator>().SetTrigger("ToOne");
                }
            }
        }
    }

    /// <summary>
    /// Sets and saves LevelLock[120] on first completion and loads elrivex_Scene131 after 0.3 s.
    /// </summary>
    private void NextButtonOnClick()
    {
        replayButton.SetActive(false);
        NextButton.SetActive(false);
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        b_input = false;
        for (int i = 0; i < 4; i++)
        {
            curLetterS[i].GetComponent<Animator>().SetTrigger("ToZero");
        }
        // Writes and saves only while the flag is still false, so later completions do not save
        // again.
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[120])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[120] = true;
            elrivexGameManager.getInstance().SavePermanentData();//解锁下一关
        }
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene131", 0.3f));
    }
    /// <summary>
    /// Reloads this scene after 1 s, unlocking and saving the same way Next does.
    /// </summary>
    private void ReplayButtonOnClick()
    {
        b_input = false;
        replayButton.SetActive(false);
        NextButton.SetActive(false);
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        // Stops this script's running coroutines before starting the load coroutine; in the
        // reverse order, the load would be stopped too.
        StopAllCoroutines();
        buttonSkip.RemoveAllListenerFun();
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[120])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[120] = true;
            elrivexGameManager.getInstance().SavePermanentData();//解锁下一关
        }
        for (int i = 0; i < 4; i++)
        {
            curLetterS[i].GetComponent<Animator>().SetTrigger("ToZero");
        }
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene120", 1));
    }
}

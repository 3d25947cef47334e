/*
 * Runs a battery-sorting game in an elevator over three rounds, one per display. Each round,
 * UpdateRobotVoice spawns three random battery prefabs at the creation points, plays the voice of
 * one chosen at random and stores that battery's name in rightName. The player drags a battery
 * with the mouse, and LateUpdate moves it by the pointer's world delta. Releasing the right
 * battery runs IsRight, which clears all spawned batteries and marks the current display right. It
 * then either enables the next display and requests a new round through b_UpdateRobotVoice, or,
 * after the third, unlocks the level, closes the door, lifts the elevator and loads the next
 * scene. A wrong battery plays a dog voice and is sent toward Vector3.zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class elrivex_Scene322 : MonoBehaviour
{
    [HideInInspector]
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Dog dog;
    public Robot robot;
    /// <summary>
    /// True while a letter battery is held; LateUpdate drags only then.
    /// </summary>
    private bool ismove;
    private GameObject Cur_obj;
    public Transform electricTrans;
    public static List<AudioClip> CurLetterAudioClips = new List<AudioClip>();
    public Animator[] displays;
    /// <summary>
    /// Current stage, 0 to 2, indexing displays; IsRight advances it.
    /// </summary>
    private int displaysIndex;
    public GameObject HintPoint;
    /// <summary>
    /// Request flag read by Update, which clears it and starts one UpdateRobotVoice; Init and
    /// IsRight set it to begin a round.
    /// </summary>
    private bool b_UpdateRobotVoice;
    public Transform elevator;
    public GameObject door;
    public Transform[] batteryCreatPoss;
    public GameObject[] batteryPrefabs;
    /// <summary>
    /// Prefab indices chosen for the current round, one per creation point in order.
    /// </summary>
    private int[] batteryCreatIndexs;
    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip rightaudio;
    public AudioClip elevatorClose;
    public AudioClip RobotVoice8;
    public AudioClip DogVoice8;
    public AudioClip DogVoice9;
    public AudioClip DogVoice10;
    public AudioClip DogVoice11;
    private bool b_input = true;
    /// <summary>
    /// Vector3.zero means no previous sample, so the first dragged frame only records the pointer.
    /// </summary>
    private Vector3 lastMousepos = Vector3.zero;
    /// <summary>
    /// Name of the battery that counts as right, compared with the released object's name in
    /// Update.
    /// </summary>
    private string rightName = string.Empty;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Init());
    }
    private void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene323");
    }
    // Update is called once per frame
    void Update()
    {
        // Clearing the flag in the same step that starts the coroutine means each request starts
        // exactly one round.
        if (b_UpdateRobotVoice)
        {
            b_UpdateRobotVoice = false;
            StartCoroutine(UpdateRobotVoice());
        }
        if (b_input)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Cur_obj = elrivex_RayCast._instance.Getfirst();
                if (Cur_obj != null)
                {
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                    // Only objects named ai, ei or ui can be picked up; other hits just get the
                    // click feedback.
                    if (Cur_obj.name.Equals("ai") || Cur_obj.name.Equals("ei") || Cur_obj.name.Equals("ui"))
                    {
                        Cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
                        ismove = true;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (Cur_obj != null && ismove)
                {
                    Cur_obj.transform.SetLocalScaleXY(1f, 1f);
                    // A drop counts as near the slot when GetSqrMagnitude of the two positions is
                    // under 1. Either way, the right battery is accepted and any other is
                    // rejected; the only difference is whether IsRight first moves it into the
                    // slot.
                    if (elrivexGameManager.getInstance().GetSqrMagnitude(electricTrans.position, Cur_obj.transform.position) < 1)
                    {
                        if (Cur_obj.name.Equals(rightName))
                        {
                            // Disabling the collider stops the accepted battery from being grabbed
                            // again while IsRight runs.
                            Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, rightaudio);
                            StartCoroutine(IsRight(Cur_obj));
                        }
                        else
                        {
                            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice11);
                            StartCoroutine(Cur_obj.transform.MoveTo(Vector3.zero, 20));
                        }
                    }
                    else
                    {
                        // The right battery dropped away from the slot still counts and is moved
                        // there by IsRight with moveToSlot set.
                        if (Cur_obj.name.Equals(rightName))
                        {
                            Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, rightaudio);
                            StartCoroutine(IsRight(Cur_obj, true));
                        }
                        else
                        {
                            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice11);
                            StartCoroutine(Cur_obj.transform.MoveTo(Vector3.zero, 20));
                        }
                    }
                }
                // Reset on every release so the next drag starts without a stale delta.
                ismove = false;
                lastMousepos = Vector3.zero;
                Cur_obj = null;
            }
        }
    }
    void LateUpdate()
    {
        // Moves the held battery by how far the pointer moved in world space since the last frame
        // instead of snapping it to the pointer, so the grab offset is kept. Example: the
        // pointer's world x going from 1.0 to 1.3 shifts the battery 0.3 right.
        if (ismove)
        {
            if (lastMousepos != Vector3.zero)
            {
                Vector3 curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector3 disPos = curPos - lastMousepos;
                Cur_obj.transform.position += disPos;
            }
            lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
    /// <summary>
    /// moveToSlot is true when the right battery was dropped away from the slot; it is moved to
    /// electricTrans before the round closes.
    /// </summary>
    IEnumerator IsRight(GameObject battery, bool moveToSlot = false)
    {
        if (moveToSlot)
        {
            yield return battery.transform.MoveTo(electricTrans.position, 8, false);
        }
        Transform tf = null;
        // Each creation point's first child is hidden, made unclickable and unparented, so the
        // next round's GetChild(0) finds the freshly spawned battery rather than an old one.
        for (int a = 0; a < batteryCreatPoss.Length; a++)
        {
            tf = batteryCreatPoss[a].transform.GetChild(0);
            tf.GetComponent<BoxCollider2D>().enabled = false;
            tf.gameObject.SetActive(false);
            tf.parent =null;
        }
        // After flagging the display right, waits for the length of its current state.
        displays[displaysIndex].SetBool("isright",true);
        yield return new WaitForSeconds(displays[displaysIndex].GetCurrentAnimatorStateInfo(0).length);
        // With three displays, stages 0 and 1 enable the next display and request a new round, and
        // stage 2 runs the ending.
        if(displaysIndex<2)
        {
            displaysIndex++;
            displays[displaysIndex].enabled = true;
            b_UpdateRobotVoice = true;
        }
        else if(displaysIndex==2)
        {
            HintPoint.SetActive(false);
            ButtonSkip.RemoveAllListenerFun();
            buttonBack.RemoveListenerFun();
            // The unlock is written and saved only on the first completion.
            if (!elrivexGameManager.getInstance().PermanentData.LevelLock[322])
            {
                elrivexGameManager.getInstance().PermanentData.LevelLock[322] = true;
                elrivexGameManager.getInstance().SavePermanentData();
            }
            elrivexGameManager.getInstance().PlayMusic(AudioType.sound, elevatorClose);
            door.GetComponent<Animator>().SetTrigger("Close");
            yield return new WaitForSeconds(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
            // The elevator move is awaited, so the scene loads only after it finishes.
            yield return elevator.MoveTo(new Vector3(0.5f, 2.5f, 0), 2,true);
            elrivexGameManager.getInstance().LoadScene("elrivex_Scene323");
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    IEnumerator Init()
    {
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice8);
        yield return new WaitForSeconds(RobotVoice8.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        yield return null;
        // Skip is offered only for an already unlocked level.
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[322])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.left));
        dog.GetComponent<Animator>().enabled = true;
        robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);
        robot.GetComponent<Animator>().enabled = true;
        // The walk-in wait uses the length of the robot Animator's current state after it is
        // enabled.
        yield return new WaitForSeconds(robot.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        // Sets the dog to order 4 and the robot to 3 once the walk-in ends.
        dog.SetOrderInLayer(4);
        robot.SetOrderInLayer(3);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        yield return null;
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, elevatorClose);
        door.GetComponent<Animator>().SetTrigger("Close");
        yield return new WaitForSeconds(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        // The first display is switched on while the door is closed, before the door reopens for
        // the dialogue.
        displays[displaysIndex].enabled = true;
        yield return new WaitForSeconds(1f);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, elevatorClose);
        door.GetComponent<Animator>().SetTrigger("Open");
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_unhappy_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
        yield return new WaitForSeconds(DogVoice8.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice9);
        yield return new WaitForSeconds(DogVoice9.length);
        HintPoint.SetActive(true);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice10);
        yield return new WaitForSeconds(DogVoice10.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        // Requests the first round, which Update then starts.
        b_UpdateRobotVoice = true;
    }
    IEnumerator UpdateRobotVoice()
    {
        // No battery counts as right until this round's answer is chosen below.
        rightName = string.Empty;
        // Asks GetRandoms for 3 indices between 0 and batteryPrefabs.Length. Each index uses the
        // creation point at the same position, so batteryCreatPoss needs one point for every index
        // returned.
        batteryCreatIndexs = elrivexGameManager.getInstance().GetRandoms(3, 0, batteryPrefabs.Length, false);
        for (int a = 0; a < batteryCreatIndexs.Length; a++)
        {
            GameObject go = Instantiate(batteryPrefabs[batteryCreatIndexs[a]]);
            // The copy is given the prefab's name, which is what the ai/ei/ui and rightName checks
            // in Update compare against.
            go.ReName(batteryPrefabs[batteryCreatIndexs[a]].name);
            go.transform.SetParent(batteryCreatPoss[a].transform);
            go.transform.SetLocalPositionXY(0, 0);
            // Staggers the batteries 0.2 seconds apart.
            yield return new WaitForSeconds(0.2f);
        }
        // Random.Range with ints excludes the upper bound, so any creation point can be picked.
        // That battery's PlayCurLetterVoice result becomes rightName, which opens the round to
        // right answers.
        rightName = batteryCreatPoss[Random.Range(0, batteryCreatPoss.Length)].transform.GetChild(0).GetComponent<elrivexSceneLetter322>().PlayCurLetterVoice();
    }
}

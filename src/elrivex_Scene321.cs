/*
 * Plays a listening game over six rounds: the robot speaks a letter sound and the player taps the
 * matching letter object, in the fixed order of LetterVoiceName. UpdateRobotVoice plays the clip
 * for LetterVoiceIndex, raises b_wait and spins until a tap routine clears it. Update accepts a
 * tap only while b_wait is true, and b_Click keeps a second routine from starting. IsRight turns
 * the tapped letter toward its next target and advances the round; IsError flashes the lamp and
 * leaves the round unchanged so it replays. After the sixth right answer the level is unlocked,
 * the door slides, and the dog walks out before the next scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class elrivex_Scene321 : MonoBehaviour
{
    [HideInInspector]
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Dog dog;
    public Robot robot;
    public Animator lampAnima;
    public Transform door;
    private GameObject Cur_obj;
    /// <summary>
    /// Round number, 0 to 5, indexing both LetterVoices and LetterVoiceName.
    /// </summary>
    private int LetterVoiceIndex;
    /// <summary>
    /// Right answers so far for each letter, used as the index into that letter's RoatVector array;
    /// each name appears twice in LetterVoiceName, so each index is read as 0 and then 1.
    /// </summary>
    private int i_ai;
    private int i_ei;
    private int i_ui;
    /// <summary>
    /// True while a round awaits a tap; the tap routines clear it to release UpdateRobotVoice.
    /// </summary>
    private bool b_wait;
    private Coroutine CurCoroutine;
    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip rightaudio;
    public AudioClip opendooraudio;
    public AudioClip DogVoice4;
    public AudioClip RobotVoice5;
    public AudioClip RobotVoice6;
    public AudioClip Dtone_ai;
    public AudioClip Dtone_ei;
    public AudioClip Dtone_ui;
    public AudioClip roatAudio;
    public AudioClip erroraudio;
    public AudioClip[] LetterVoices = new AudioClip[6];
    /// <summary>
    /// Expected tap name for each round; it must line up by index with LetterVoices.
    /// </summary>
    private string[] LetterVoiceName = new string[] { "ai", "ui", "ei", "ui", "ai", "ei" };
    public Transform[] RoatVector_ai = new Transform[3];
    public Transform[] RoatVector_ei = new Transform[3];
    public Transform[] RoatVector_ui = new Transform[3];
    /// <summary>
    /// Cleared while IsRight or IsError runs, so further taps start nothing until it is set again.
    /// </summary>
    private bool b_Click = true;
    private Dictionary<string, AudioClip> DtoneAudios = new Dictionary<string, AudioClip>();
    // Use this for initialization
    void Start()
    {
        DtoneAudios.Add("ai", Dtone_ai);
        DtoneAudios.Add("ei", Dtone_ei);
        DtoneAudios.Add("ui", Dtone_ui);
        StartCoroutine(Init());
    }
    private void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene322");
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Cur_obj = elrivex_RayCast._instance.Getfirst();
            if (Cur_obj != null && b_wait)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                Cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (Cur_obj != null && b_wait)
            {
                Cur_obj.transform.SetLocalScaleXY(1f, 1f);
                // The bounds check keeps LetterVoiceName in range; a name matching the current
                // round counts as right, and any other tapped object counts as wrong.
                if (LetterVoiceIndex <= LetterVoices.Length - 1 && Cur_obj.name.Equals(LetterVoiceName[LetterVoiceIndex]))
                {
                    if (b_Click)
                    {
                        b_Click = false;
                        StartCoroutine(IsRight(Cur_obj));
                    }
                }
                else if (b_Click)
                {
                    b_Click = false;
                    StartCoroutine(IsError(Cur_obj.name));
                }
            }
            Cur_obj = null;
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <returns></returns>
    IEnumerator Init()
    {
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice5);
        yield return new WaitForSeconds(RobotVoice5.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        // Skip is offered only when this level was already unlocked.
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[321])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk02_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice4);
        yield return new WaitForSeconds(DogVoice4.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        robot.PlayAnimation(Robot.r_st.Seek_c, Direct.right);
        yield return new WaitForSeconds(1);
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice6);
        yield return new WaitForSeconds(RobotVoice6.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        StartCoroutine(UpdateRobotVoice());
    }
    bool b_win = true;
    /// <summary>
    /// Each pass replays the current round's clip; after a wrong answer LetterVoiceIndex is
    /// unchanged, so the same clip plays again. Once IsRight clears b_win the closing steps run in
    /// order, each one awaited: the door slides, the dog walks, the scene loads.
    /// </summary>
    IEnumerator UpdateRobotVoice()
    {
        while (b_win)
        {
            robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, LetterVoices[LetterVoiceIndex]);
            yield return new WaitForSeconds(LetterVoices[LetterVoiceIndex].length);
            robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
            b_wait = true;
            while (b_wait)
            {
                yield return null;
            }
        }
        // Both buttons lose their listeners so the exit sequence can't be left part way.
        buttonBack.RemoveListenerFun();
        ButtonSkip.RemoveAllListenerFun();
        yield return new WaitForSeconds(0.5f);
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[321])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[321] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, opendooraudio);
        yield return door.MoveTo(new Vector3(-2.21f, -0.53f, 0), 3, true);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.left));
        yield return dog.transform.MoveTo(new Vector3(3.51f, -3.15f, 0), 4, true);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene322");
    }
    IEnumerator IsError(string _name)
    {
        // The first error enables the lamp's Animator so its default state plays; later errors
        // retrigger it with "playing".
        if (!lampAnima.enabled)
        {
            lampAnima.enabled = true;
        }
        else
        {
            lampAnima.SetTrigger("playing");
        }
        // Waits for the lamp's current state and then the error sound before reopening input.
        yield return new WaitForSeconds(lampAnima.GetCurrentAnimatorStateInfo(0).length);
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, erroraudio);
        yield return new WaitForSeconds(erroraudio.length);
        // Clearing b_wait without moving LetterVoiceIndex makes UpdateRobotVoice replay the same
        // letter.
        b_wait = false;
        b_Click = true;
    }
    IEnumerator IsRight(GameObject letter)
    {
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk3_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, rightaudio);
        yield return new WaitForSeconds(rightaudio.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, roatAudio, 1, true);
        if (letter.name.Equals("ai"))
        {
            // The index goes up after each rotation so a letter's second correct answer aims at
            // the next target.
            CurCoroutine = StartCoroutine(LetterRoateTo(letter.transform, RoatVector_ai[i_ai].position, 3f));
            i_ai++;
        }
        if (letter.name.Equals("ei"))
        {
            CurCoroutine = StartCoroutine(LetterRoateTo(letter.transform, RoatVector_ei[i_ei].position, 3f));
            i_ei++;
        }
        if (letter.name.Equals("ui"))
        {
            CurCoroutine = StartCoroutine(LetterRoateTo(letter.transform, RoatVector_ui[i_ui].position, 3f));
            i_ui++;
        }
        // The rotation sound plays until the letter has turned.
        yield return CurCoroutine;
        elrivexGameManager.getInstance().StopMusic(AudioType.other);
        // Example: a right answer at index 4 moves the round to 5; a right answer at 5 clears
        // b_win instead, which ends the game loop.
        if (LetterVoiceIndex < LetterVoices.Length - 1)
        {
            LetterVoiceIndex++;
        }
        else if (LetterVoiceIndex == LetterVoices.Length - 1)
        {
            b_win = false;
        }
        // Input reopens only after the index change, so the next pass of UpdateRobotVoice plays
        // the new round's clip.
        b_wait = false;
        b_Click = true;
    }
    /// <summary>
    /// LookRotation with forward as the first axis and the offset as the up hint turns the object
    /// within the 2D plane so its local up faces transTo. Each frame Slerp covers speed * deltaTime
    /// of the remaining turn, so it slows near the end; Unity's quaternion equality is approximate,
    /// which lets the loop finish once it is close enough.
    /// </summary>
    IEnumerator LetterRoateTo(Transform trans, Vector3 transTo, float speed)
    {
        Vector3 curv = transTo - trans.position;
        Quaternion q = Quaternion.LookRotation(Vector3.forward, curv);
        while (trans.rotation != q)
        {
            trans.rotation = Quaternion.Slerp(trans.rotation, q, speed * Time.deltaTime);
            yield return null;
        }
    }
}

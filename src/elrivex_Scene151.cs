/*
 * Runs a two-stage drag-and-click minigame framed by narrated cutscenes. Start fixes a per-round
 * clip order and launches Init. Init walks the robot and dog in, plays dialogue, then hands over
 * to view1Update for the first of five bubble rounds. Each correct bubble spawns a gun and
 * reshuffles the bubble contents for the next round. After round five the guns are dragged onto
 * matching slots, and once all are placed view2Update loops stone questions until five correct
 * answers play the ending and show the next-scene button. The b_input flag gates Update throughout
 * and is cleared while a coroutine animates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class elrivex_Scene151 : MonoBehaviour
{
    #region  //声名

    /// <summary>
    /// Gates all mouse handling in Update; each coroutine clears it before animating and sets it
    /// again once the player may act.
    /// </summary>
    bool b_input;

    public Robot robot;
    public Dog dog;

    /// <summary>
    /// One-based round counter for the bubble stage; round n plays roboClipIndexs[n - 1] and spawns
    /// gunPrefabs[n - 1].
    /// </summary>
    int i_bout = 1;
    Vector2 robotpos1;
    Vector2 dogpos1;

    public event UpdateM_nameEventHandler UpdateM_nameEvent;

    /// <summary>
    /// Per-round clip order, replaced in Start; its length is also the count passed to GetRandoms.
    /// </summary>
    int[] roboClipIndexs = new int[5];
    /// <summary>
    /// Index of the clip currently asked, shared by robotClips and robotClipName; -1 until the
    /// first round starts.
    /// </summary>
    int robotClipIndex = -1;
    /// <summary>
    /// Expected bubble m_name for each clip index; its length, 5, is also the number of correct
    /// stone answers the second stage needs.
    /// </summary>
    string[] robotClipName = new string[] {
  "b",
  "f",
  "m",
  "f",
  "p"
 };

    public GameObject[] bubbles;
    public Animator[] bubbleAnimation;
    public Animator view2Anima;

    /// <summary>
    /// World position a gun had when picked up, used to send it back when it is dropped away from
    /// its slot.
    /// </summary>
    Vector3 firstVec = Vector3.zero;

    public GameObject[] gunPrefabs;
    /// <summary>
    /// Guns still to be placed; reaching 0 ends the gun stage.
    /// </summary>
    int i_gunRightNum = 5;
    public GameObject gunShandow;

    public Transform[] gundestPos;
    int gundestposLenth;

    /// <summary>
    /// Index returned by GunLetter.ShowQuestion for the current stone question, used into both
    /// dogClips and dogClipName.
    /// </summary>
    int dogClipIndex = -1;
    string[] dogClipName = new string[] {
  "bo",
  "po",
  "mo",
  "fo",
  "fa"
 };
    public Animator StoneAOE;
    public Transform[] stonePoss;
    public elrivex_Energybar energyBar;
    public elrivexShowLetter GunLetter;

    /// <summary>
    /// Makes RobotVoice24 play only before the first stone question.
    /// </summary>
    bool b_first = true;
    /// <summary>
    /// Count of correct stone answers; divided by 5 it gives the fill ratio passed to ShowAnswer.
    /// </summary>
    int bar_vaule;

    public UnityEngine.UI.Button NextSceneButton;


    #endregion

    #region

    /// <summary>
    /// True while a gun or stone is held, which drives the drag in LateUpdate.
    /// </summary>
    bool ismove;

    GameObject Cur_obj;

    /// <summary>
    /// Last mouse world position during a drag; Vector3.zero marks that no position has been
    /// recorded yet.
    /// </summary>
    Vector3 lastMousepos = Vector3.zero;

    public elrivexButtonBack buttonBack;

    public ElrivexButtonSkip buttonSkip;

    public AudioClip RobotVoice18;
    public AudioClip RobotVoice18_1;
    public AudioClip RobotVoice23;
    public AudioClip RobotVoice24;
    public AudioClip RobotVoice29;

    public AudioClip DogVoice20;
    public AudioClip DogVoice21;

    public AudioClip[] robotClips;
    public AudioClip[] dogClips;
    public AudioClip clickaudio;

    public AudioClip rightaudio;
    public AudioClip erroraudio;

    public ParticleSystem clickparticle;


    #endregion

    void Start()
    {
        robotpos1 = new Vector2(-3.97f, -2.91f);
        dogpos1 = new Vector2(-2.73f, -3.63f);
        gundestposLenth = gundestPos.Length;
        // Replaces the array with the per-round clip order that view1Update reads through i_bout.
        roboClipIndexs = elrivexGameManager.getInstance().GetRandoms(roboClipIndexs.Length, 0, roboClipIndexs.Length, false);
        NextSceneButton.onClick.AddListener(NextSceneButtonClick);
        StartCoroutine(Init());
    }

    #region Skip三剑客

    /// <summary>
    /// Registered only when level 151 is already completed; detaches both buttons and stops the
    /// voice before jumping to scene 152.
    /// </summary>
    void ButtonSkipFuc()
    {
        buttonBack.RemoveListenerFun();
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().StopMusic(AudioType.voice);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene152");
    }
    #endregion

    #region 射击小游戏

    /// <summary>
    /// On press, takes the first hit object and shrinks it; guns and stones also get a higher
    /// sorting order and start a drag. On release the scale is restored and the object is handled
    /// by name: a bubble answers the round, a gun snaps to its slot or returns, a stone is checked
    /// against the current question.
    /// </summary>
    void Update()
    {
        if (b_input) {
            if (Input.GetMouseButtonDown(0)) {
                Cur_obj = elrivex_RayCast._instance.Getfirst();
                if (Cur_obj != null) {

                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);

                    Cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);

                    // Guns record their start position because a missed drop returns them there;
                    // stones instead snap back to their slot's local origin.
                    if (Cur_obj.name.Contains("gun")) {
                        elrivexGameManager.getInstance().PlayParticle(clickparticle);
                        SpriteRenderer cur_sr = Cur_obj.GetComponent<SpriteRenderer>();
                        cur_sr.sortingOrder += 1;
                        firstVec = Cur_obj.transform.position;
                        ismove = true;
                    } else if (Cur_obj.name.Contains("stone_")) {
                        elrivexGameManager.getInstance().PlayParticle(clickparticle);
                        SpriteRenderer cur_sr = Cur_obj.GetComponent<SpriteRenderer>();
                        cur_sr.sortingOrder += 1;
                        ismove = true;
                    }
                }
            } else if (Input.GetMouseButtonUp(0)) {
                if (Cur_obj != null) {

                    Cur_obj.transform.SetLocalScaleXY(1f, 1f);

                    if (Cur_obj.name.Contains("bubble")) {
                        // Compares the released bubble's m_name with the name expected for this
                        // round's clip.
                        if (Cur_obj.GetComponent<elrivex_bubble>().m_name.Equals(robotClipName[robotClipIndex])) {
                            if (b_input) {
                                StartCoroutine(view1IsRight());
                            }
                        } else {
                            if (b_input) {
                                StartCoroutine(view1IsError());
                            }
                        }
                    } else if (Cur_obj.name.Contains("gun")) {
                        elrivexGameManager.getInstance().StopMusic(AudioType.voice);
                        SpriteRenderer cur_sr = Cur_obj.GetComponent<SpriteRenderer>();
                        cur_sr.sortingOrder -= 1;
                        // Only the slot whose name equals the gun's name is tested, and a squared
                        // distance under 1 means within one world unit. Example: a gun 0.8 units
                        // away gives 0.64 and snaps in; 1.2 units gives 1.44 and returns to
                        // firstVec.
                        for (int i = 0; i < gundestposLenth; i++) {
                            if (Cur_obj.name.Equals(gundestPos[i].name)) {
                                if (elrivexGameManager.getInstance().GetSqrMagnitude(Cur_obj.transform.position, gundestPos[i].position) < 1f) {
                                    i_gunRightNum--;
                                    // Removing the collider keeps a placed gun from being picked
                                    // up again.
                                    DestroyImmediate(Cur_obj.GetComponent<BoxCollider2D>(), true);
                                    Cur_obj.transform.SetParent(gundestPos[i]);
                                    Cur_obj.transform.SetLocalPositionXY(0f, 0f);
                                    // The right sound plays only for the first placed gun (count
                                    // 4) and the last (count 0).
                                    if (i_gunRightNum == 0 || i_gunRightNum == 4) {
                                        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, rightaudio, 1, false);
                                    }
                                } else {
                                    Cur_obj.transform.position = firstVec;
                                }
                                break;
                            }
                        }
                        // All five placed: the shadow sprite is removed, the energy bar shown and
                        // control handed to the stone stage.
                        if (i_gunRightNum == 0) {
                            DestroyImmediate(gunShandow.GetComponent<SpriteRenderer>(), true);
                            energyBar.SetActive(true);
                            b_input = false;
                            StartCoroutine(view2Update());
                        }
                    } else if (Cur_obj.name.Contains("stone_")) {
                        SpriteRenderer cur_sr = Cur_obj.GetComponent<SpriteRenderer>();
                        cur_sr.sortingOrder -= 1;
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(Cur_obj.transform.position, GunLetter.transform.position) < 1f) {
                            // Matches by comparing GetLastIndexofStr of the stone's name with
                            // GetLastIndexofStr of the current dog clip name.
                            if (Cur_obj.name.GetLastIndexofStr().Equals(dogClipName[dogClipIndex].GetLastIndexofStr())) {
                                StartCoroutine(view2IsRight(Cur_obj));
                                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, rightaudio, 1, false);
                            } else {
                                StartCoroutine(view2IsError(Cur_obj));
                                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, erroraudio, 1, false);
                            }
                        } else {
                            // Dropped away from the letter, the stone returns to its slot's local
                            // origin.
                            Cur_obj.transform.SetLocalPositionXY(0f, 0f);
                        }
                    }
                }
                // Runs on every release, even when nothing was picked.
                ismove = false;
                lastMousepos = Vector3.zero;
                Cur_obj = null;
                firstVec = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Moves the held object by the mouse's world-space change since the previous frame; the first
    /// frame of a drag only records the position, because lastMousepos is still zero. Example:
    /// world points (1, 2) then (1.5, 2) move the object 0.5 along x.
    /// </summary>
    void LateUpdate()
    {
        if (ismove) {
            if (lastMousepos != Vector3.zero) {
                Vector3 offestVec = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastMousepos;
                if (Cur_obj != null) {
                    Cur_obj.transform.position += offestVec;
                }
            }
            lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }


    }

    /// <summary>
    /// Marks level 151 completed and saves only on first completion, which later lets Init enable
    /// the skip button, then runs the manager's scene-load coroutine for scene 152.
    /// </summary>
    void NextSceneButtonClick()
    {
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[151]) {
            elrivexGameManager.getInstance().PermanentData.LevelLock[151] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene152", 0.5f));
    }

    /// <summary>
    /// Presents one stone question: swaps two stones' slots, plays the stone animation, speaks
    /// RobotVoice24 once, then takes a question index from GunLetter and plays its dog clip before
    /// enabling input.
    /// </summary>
    IEnumerator view2Update()
    {
        OutStonesort();
        // The first showing enables the animator so it starts in its default state; later showings
        // fire the Show trigger instead.
        if (StoneAOE.enabled == false) {
            StoneAOE.enabled = true;
        } else {
            StoneAOE.SetTrigger("Show");
        }
        // Waiting a frame lets the animator enter its new state before that state's length is
        // read.
        yield return null;
        yield return new WaitForSeconds(StoneAOE.GetCurrentAnimatorStateInfo(0).length);
        if (b_first) {
            b_first = false;
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice24, 1f, false);
            yield return new WaitForSeconds(RobotVoice24.length);
        }
        dogClipIndex = GunLetter.ShowQuestion();
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogClips[dogClipIndex], 1f, false);
        yield return new WaitForSeconds(dogClips[dogClipIndex].length);
        b_input = true;
    }

    #region view2

    /// <summary>
    /// Lifts the stone, counts the answer and passes the fill ratio; the third correct answer, for
    /// example, gives 3 / 5 = 0.6. Below five answers the stone returns and a new question starts,
    /// and at exactly five the ending sequence plays.
    /// </summary>
    IEnumerator view2IsRight(GameObject cur_go)
    {
        b_input = false;
        cur_go.transform.SetLocalPositionY(4f);
        bar_vaule++;
        yield return GunLetter.ShowAnswer(bar_vaule / (float)robotClipName.Length);
        StoneAOE.SetTrigger("Exit");
        yield return new WaitForSeconds(StoneAOE.GetCurrentAnimatorStateInfo(0).length);
        if (bar_vaule < robotClipName.Length) {

            cur_go.transform.SetLocalPositionXY(0f, 0f);
            StartCoroutine(view2Update());
        } else if (bar_vaule == robotClipName.Length) {

            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyHand_z, Direct.right));
            robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
            energyBar.SetActive(false);
            GunLetter.SetActive(false);
            view2Anima.enabled = true;
            // Same one-frame wait so view2Anima's state length is read after it starts.
            yield return null;
            yield return new WaitForSeconds(view2Anima.GetCurrentAnimatorStateInfo(0).length);
            gunShandow.GetComponent<Animator>().enabled = true;
            yield return elrivexGameManager.getInstance().MoveToPositionOnLine(gunShandow, new Vector3(-3.88f, -1.99f, 0), 4f, true);
            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice21, 1, false);
            yield return new WaitForSeconds(DogVoice21.length);
            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyHand_z, Direct.right));
            robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice29, 1, false);

            yield return new WaitForSeconds(RobotVoice29.length);
            robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
            // Skip is removed so only the next-scene button leaves the scene.
            buttonSkip.RemoveAllListenerFun();
            NextSceneButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Wrong stone: nothing is counted, the stone goes back to its slot and view2Update asks again.
    /// </summary>
    IEnumerator view2IsError(GameObject cur_go)
    {
        b_input = false;
        cur_go.transform.SetLocalPositionY(4f);
        StoneAOE.SetTrigger("Exit");
        yield return new WaitForSeconds(StoneAOE.GetCurrentAnimatorStateInfo(0).length);
        cur_go.transform.SetLocalPositionXY(0f, 0f);
        StartCoroutine(view2Update());

    }
    #endregion

    #endregion

    #region

    /// <summary>
    /// Walks both characters in together by starting the robot's move without waiting and yielding
    /// on the dog's, then plays the intro dialogue and starts the first bubble round.
    /// </summary>
    IEnumerator Init()
    {

        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Walk_c, Direct.right));
        robot.PlayAnimation(Robot.r_st.Walk_c, Direct.right);
        StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(robot.gameObject, robotpos1, 3f, true));
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(dog.gameObject, dogpos1, 3f, true);
        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Stand_c, Direct.right));
        robot.PlayAnimation(Robot.r_st.Seek_c, Direct.right);
        yield return new WaitForSeconds(1f);
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice18, 1f, false);
        yield return new WaitForSeconds(RobotVoice18.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);


        // Skip becomes available only once NextSceneButtonClick has recorded level 151 as
        // completed.
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[151]) {
            buttonSkip.AddListenerFun(ButtonSkipFuc);
        }
        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Talk_c, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice20, 1f, false);
        yield return new WaitForSeconds(DogVoice20.length);
        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Stand_c, Direct.right));
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice18_1, 1f, false);
        yield return new WaitForSeconds(RobotVoice18_1.length);

        StartCoroutine(view1Update());
    }

    /// <summary>
    /// After a 2-second pause, reads the current round's clip, plays it and reveals the bubbles 0.2
    /// seconds apart before accepting input.
    /// </summary>
    IEnumerator view1Update()
    {

        robot.PlayAnimation(Robot.r_st.Seek_c, Direct.right);
        yield return new WaitForSeconds(2f);
        robot.PlayAnimation(Robot.r_st.Talk_tx, Direct.right);
        // i_bout is read here, after the first yield, so the increment view1IsRight makes right
        // after StartCoroutine is already applied.
        robotClipIndex = roboClipIndexs[i_bout - 1];
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotClips[robotClipIndex], 1f, false);
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < bubbles.Length; i++) {
            bubbles[i].SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        b_input = true;

    }

    /// <summary>
    /// Spawns this round's gun from the correct bubble's position toward the dog and hides all
    /// bubbles. Rounds 1 to 4 reshuffle and start the next round, while round 5 reveals view2Anima
    /// and plays RobotVoice23 to begin the gun stage.
    /// </summary>
    IEnumerator view1IsRight()
    {
        b_input = false;
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, rightaudio, 1, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        for (int i = 0; i < bubbles.Length; i++) {
            if (bubbles[i].GetComponent<elrivex_bubble>().m_name.Equals(robotClipName[robotClipIndex])) {
                Instantiate(gunPrefabs[i_bout - 1]).GetComponent<GunPrefab>().Moveto(dog, bubbles[i].GetComponent<elrivex_bubble>().m_CreatPos);
            }
            bubbles[i].SetActive(false);
        }
        yield return null;
        if (i_bout < 5) {
            ChangeChild();
            StartCoroutine(view1Update());
            i_bout++;
        } else if (i_bout == 5) {
            yield return new WaitForSeconds(0.5f);
            view2Anima.gameObject.SetActive(true);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice23, 1f, false);
            b_input = true;
        }
    }

    /// <summary>
    /// Hides every bubble except the correct one, plays its animation for 2 seconds and resets its
    /// color, then reshuffles and repeats the same clip, since i_bout is not advanced.
    /// </summary>
    IEnumerator view1IsError()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, erroraudio, 1, false);
        b_input = false;
        // Stays 0 when no bubble matches.
        int _index = 0;
        for (int i = 0; i < bubbles.Length; i++) {
            if (bubbles[i].GetComponent<elrivex_bubble>().m_name.Equals(robotClipName[robotClipIndex])) {
                _index = i;
            } else {
                bubbles[i].SetActive(false);
            }
        }
        bubbleAnimation[_index].enabled = true;
        yield return new WaitForSeconds(2);
        bubbleAnimation[_index].enabled = false;
        bubbles[_index].GetComponent<SpriteRenderer>().SetColor(1, 1, 1, 1);
        bubbles[_index].SetActive(false);
        ChangeChild();
        StartCoroutine(view1Update());
    }
    #endregion

    /// <summary>
    /// Performs bubbles.Length - 1 swaps of the first child between two randomly chosen bubbles, so
    /// four bubbles get three swaps, then raises UpdateM_nameEvent so subscribers can refresh. The
    /// event is invoked directly, so at least one handler must be subscribed.
    /// </summary>
    void ChangeChild()
    {
        int Length = bubbles.Length;
        for (int i = 0; i < Length - 1; i++) {
            int[] pair = elrivexGameManager.getInstance().GetRandoms(2, 0, Length, false);
            Transform preBubble = bubbles[pair[0]].transform;
            Transform newBubble = bubbles[pair[1]].transform;
            Transform preChild = bubbles[pair[0]].transform.GetChild(0);
            Transform newChild = bubbles[pair[1]].transform.GetChild(0);

            preChild.parent = null;
            newChild.parent = null;
            preChild.parent = newBubble;
            newChild.parent = preBubble;
            preChild.SetLocalPositionXY(0f, 0f);
            newChild.SetLocalPositionXY(0f, 0f);
        }
        UpdateM_nameEvent();
    }

    /// <summary>
    /// 小石子出场顺序
    /// </summary>
    void OutStonesort()
    {
        // Swaps the first children of two randomly chosen stone slots and centres each one in its
        // new slot.
        int[] pair = elrivexGameManager.getInstance().GetRandoms(2, 0, stonePoss.Length, false);
        Transform preChild = stonePoss[pair[0]].GetChild(0);
        Transform newChild = stonePoss[pair[1]].GetChild(0);

        preChild.parent = null;
        newChild.parent = null;
        preChild.parent = stonePoss[pair[1]];
        newChild.parent = stonePoss[pair[0]];
        preChild.SetLocalPositionXY(0f, 0f);
        newChild.SetLocalPositionXY(0f, 0f);
    }
}

/*
 * Runs a tracing game for three letter stones. After an intro walk and dialogue, a tap on a stone
 * switches to the tracing view. There the child drags a pen along that letter's path of Transform
 * points: LateUpdate moves the pen and adds each point once it is reached, and Update checks on
 * release whether every point was reached. Completing a letter returns to the first view and moves
 * the stone to its destination. The hint then either points at the next unpicked stone or, after
 * all three, sits above the robot; tapping it unlocks the level and loads elrivex_Scene140.
 * Letters, orderNum and pyStonedestpos share one index, and cur_name is the key into PathS.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Tracing scene: the child picks a letter stone, traces it along set points, and after all three
/// are done clicks the hint above the robot to reach elrivex_Scene140.
/// </summary>
public class elrivex_Scene132 : MonoBehaviour {
    /// <summary>
    /// True from the start, so a stone can be picked while the intro is still playing; View2Init
    /// handles that case.
    /// </summary>
    private bool b_input = true;
    public Robot robot;
    public Dog dog;
    /// <summary>
    /// Intro walk targets, set in Start.
    /// </summary>
    private Vector2 robotpos1;  
    private Vector2 dogpos1;  
    public GameObject hintpoint;
    private bool b_first = true;
    public GameObject[] Letters;
    private int LettersLenth;
    /// <summary>
    /// Index in Letters of the stone being traced, found by matching names; it stays -1 until the
    /// first pick.
    /// </summary>
    private int curLeeterindex = -1;

    public Animator view2Anima;

    public Transform[] pyStonedestpos;

    /// <summary>
    /// Maps a stone's object name to the ordered points of its tracing path. The keys must match
    /// the Letters object names exactly for the lookups in Update and LateUpdate.
    /// </summary>
    private Dictionary<string, Transform[]> PathS = new Dictionary<string, Transform[]>();
    public SpriteRenderer ShowLetter;
    public SpriteRenderer LineLetter;
    public GameObject[] orderNum;

    private string cur_name = string.Empty;
    /// <summary>
    /// True while the tracing view is active; presses then drive the pen instead of picking
    /// objects.
    /// </summary>
    private bool b_DrowLine;

    public elrivex_Pen[] Pens;
    public Transform[] path_a;
    public Transform[] path_o;
    public Transform[] path_e;
    private elrivex_Pen curPen;

    /// <summary>
    /// Drag flag, set on a press in tracing mode and cleared on release; LateUpdate moves the pen
    /// only while it is set.
    /// </summary>
    private bool ismove;
    /// <summary>
    /// Vector3.zero means there is no previous sample yet, so the first frame of a drag only
    /// records the position.
    /// </summary>
    private Vector3 lastMousepos = Vector3.zero;
    /// <summary>
    /// Kept so that View2Init can stop the robot's intro walk.
    /// </summary>
    private Coroutine robotMove;

    private GameObject Cur_obj;

    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip buttonSkip;
    
    public AudioClip clickaudio;
    public AudioClip Effect_logo;

    public ParticleSystem clickparticle;

    public AudioClip DogVoice10;
    public AudioClip DogVoice11;
    public AudioClip DogVoice12;
    public AudioClip DogVoice13;
    public AudioClip DogVoice14;

    public AudioClip RobotVoice10_1;
    public AudioClip RobotVoice11_1;
    public AudioClip RobotVoice12_1;
    public AudioClip RobotVoice13_1;


    // Use this for initialization
    void Start(){
        robotpos1 = new Vector2(-4.93f,-2.2f);
        dogpos1 = new Vector2(-2.26f,-2.27f);
        LettersLenth = Letters.Length;
        PathS.Add("Letter_a", path_a);
        PathS.Add("Letter_o", path_o);
        PathS.Add("Letter_e", path_e);
        curPen = Pens[0];
        // Started by name so that View2Init can stop it with StopCoroutine("Init").
        StartCoroutine("Init");
    }

    /// <summary>
    /// Skip to the next scene. Init registers it only when this level is already unlocked, and
    /// View1Init removes it once all letters are traced.
    /// </summary>
    private void ButtonSkipFuc() {
        buttonBack.RemoveListenerFun();
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        hintpoint.SetActive(false);
        b_input = false;
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene140");
    }

    // Update is called once per frame
    void Update(){
        if (b_input && Input.GetMouseButtonDown(0)) {
            Cur_obj = elrivex_RayCast._instance.Getfirst();
            if (b_DrowLine) {
                hintpoint.SetActive(false);
                // The pen jumps to the pointer; LateUpdate then moves it by the pointer's
                // frame-to-frame shift.
                curPen.transform.position = elrivexGameManager.getInstance().Getmouspos();
                curPen.SetMoveStarState(true);
                curPen.SetpenTextureState(true);
                // An empty pen gets the path's first point as its anchor, so tracing always starts
                // from the letter's start point.
                if (curPen.GetPositionCount() == 0) {
                    curPen.AddLinePosition(PathS[cur_name][0].position);
                }
                ismove = true;
            } else {
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
            }
            elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
        } else if (b_input && Input.GetMouseButtonUp(0)) {
            // Every branch below needs the press to have hit a collider; a release after a press
            // on empty space skips them all, including the completion check.
            if (Cur_obj != null) {
                curPen.SetMoveStarState(false);
                if (Cur_obj.name.Contains("Letter_") ) {
                    // Removing the collider stops the stone from being picked again. It also marks
                    // the stone as done for ShowHintPoint, which looks for the first stone that
                    // still has a collider.
                    DestroyImmediate(Cur_obj.GetComponent<BoxCollider2D>(), true);
                    hintpoint.SetActive(false);
                    ShowLetter.sprite = Cur_obj.GetComponent<elrivex_LetterAOE>().letterSprite;
                    LineLetter.sprite = Cur_obj.GetComponent<elrivex_LetterAOE>().lineLetterSprite;
                    cur_name = Cur_obj.name;
                    for (int i = 0; i < LettersLenth; i++) {
                        if (Cur_obj.name.Equals(Letters[i].name)) {
                            curLeeterindex = i;
                            break;
                        }
                    }
                    StartCoroutine(View2Init());
                }else if (b_DrowLine && curPen.GetPositionCount() == PathS[cur_name].Length) {
                    b_DrowLine = false;
                    curPen.SetpenTextureState(false);
                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, Effect_logo, 1f, false);
                    ShowLetter.sprite = Letters[curLeeterindex].GetComponent<elrivex_LetterAOE>().fullletterSprite;
                    LineLetter.sprite = null;
                    orderNum[curLeeterindex].SetActive(false);
                    curPen.ClearPositionCount();
                    StartCoroutine(View1Init());
                } else if (Cur_obj.name.Equals("hintPoint")) {
                    buttonBack.RemoveListenerFun();
                    if (!elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene132]) {
                        elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene132] = true;
                        elrivexGameManager.getInstance().SavePermanentData();
                    }
                    hintpoint.SetActive(false);
                    b_input = false;
                    elrivexGameManager.getInstance().LoadScene("elrivex_Scene140");
                }
            }
            ismove = false;
            lastMousepos = Vector3.zero;
            // A pen holding only the anchor has traced nothing, so it is emptied and the next
            // press anchors it again.
            if (curPen.GetPositionCount() == 1) {
                curPen.ClearPositionCount();
            }
            Cur_obj = null;
        }
    }

    void LateUpdate() {
        if (ismove) {
            if (lastMousepos != Vector3.zero) {
                // Moving by the world-space shift, rather than to the pointer, keeps any offset
                // the pen has from the pointer.
                Vector3 shift = Camera.main.ScreenToWorldPoint(Input.mousePosition)-lastMousepos;
                curPen.transform.position += shift;
                curPen.UpdtatePentexture();
                // At full count there is no next point, and indexing further would run past the
                // end of the path.
                if (curPen.GetPositionCount() != PathS[cur_name].Length) {
                    // Index count-1 is the last point added and index count is the next one. A
                    // point is added only while the pen is under 1 from the previous point and
                    // under 0.2 from the next, both as measured by GetSqrMagnitude, so points are
                    // taken one at a time in path order.
                    if(elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[cur_name][curPen.GetPositionCount()-1].position) < 1f &&
                        elrivexGameManager.getInstance().GetSqrMagnitude(curPen.transform.position, PathS[cur_name][curPen.GetPositionCount()].position) < 0.2f) {
                        curPen.AddLinePosition(PathS[cur_name][curPen.GetPositionCount()].position);
                    }
                }
            }
            lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    /// <summary>
    /// The robot's walk runs as a separate coroutine while this one yields on the dog's walk, so
    /// both move together and the dialogue waits for the dog to arrive.
    /// </summary>
    IEnumerator Init() {
        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Walk_c, Direct.right));
        robot.PlayAnimation(Robot.r_st.Walk_c, Direct.right);
        robotMove = StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(robot.gameObject, robotpos1, 3f, true));
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(dog.gameObject, dogpos1, 3f, true);
        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Stand_c, Direct.right));
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Talk_c, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice10, 1f, false);
        yield return new WaitForSeconds(DogVoice10.length);
        dog.PlayAnimation(new DogState(D_Type.type_c, d_st.Stand_c, Direct.right));
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice10_1, 1f, false);
        yield return new WaitForSeconds(RobotVoice10_1.length);
        robot.PlayAnimation(Robot.r_st.Seek_c, Direct.right);
        yield return new WaitForSeconds(2f);
        robot.PlayAnimation(Robot.r_st.Talk_tx, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice11_1, 1f, false);
        yield return new WaitForSeconds(RobotVoice11_1.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        ShowHintPoint();
        // Skip is offered only after the intro, and only if the level was unlocked before.
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene132]) {
            buttonSkip.AddListenerFun(ButtonSkipFuc);
        }
        b_input = true;
        yield break;
    }

    /// <summary>
    /// Moves the hint onto the first stone that still has a collider, which is the first one not
    /// yet picked; if none is left, the hint is left where it was.
    /// </summary>
    private void ShowHintPoint() {
        bool found = false;
        int i = 0;
        for (; i < LettersLenth; i++) {
            if (Letters[i].GetComponent<BoxCollider2D>() != null) {
                found = true;
                break;
            }
        }
        if (found) {
            hintpoint.transform.position = Letters[i].transform.position;
            hintpoint.SetActive(true);
        }
    }

    /// <summary>
    /// Fixed positions and poses for the scene after the first pick, used in place of wherever the
    /// intro walk had reached.
    /// </summary>
    private void SetDogPos() {
        robot.transform.position = new Vector3(-3.62f,-3.3f,0f);
        dog.transform.position = new Vector3(-0.88f,-3.62f,0f);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.right));
    }

    /// <summary>
    /// Switches to the tracing view and shows the chosen stone's order number. b_DrowLine is set
    /// only after the animation length has passed, so presses during the switch do not move the
    /// pen.
    /// </summary>
    IEnumerator View2Init() {
        view2Anima.SetTrigger("ToOne");
        yield return new WaitForSeconds(view2Anima.GetCurrentAnimatorStateInfo(0).length);
        orderNum[curLeeterindex].SetActive(true);
        // The first pick stops the intro voice, coroutine and the robot's walk and snaps the
        // characters into place, since the intro may still be running.
        if (b_first) {
            elrivexGameManager.getInstance().StopMusic(AudioType.voice);
            StopCoroutine("Init");
            StopCoroutine(robotMove);
            b_first = false;
            SetDogPos();
        }
        b_DrowLine = true;
        yield break;
    }

    IEnumerator View1Init() {
        // Input stays off for the whole celebration, so no stone or hint tap can interrupt the
        // stone's move or the dialogue.
        b_input = false;
        yield return new WaitForSeconds(1f);
        view2Anima.SetTrigger("ToZero");
        yield return new WaitForSeconds(view2Anima.GetCurrentAnimatorStateInfo(0).length);
        // IsRight marks the stone as done; the check below reads b_isRight on the first three
        // stones.
        Letters[curLeeterindex].GetComponent<elrivex_LetterAOE>().IsRight();
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Happy_z, Direct.right));
        yield return new WaitForSeconds(1f);
        // Waits for the stone's move coroutine to finish before the dog speaks.
        yield return Letters[curLeeterindex].GetComponent<elrivex_LetterAOE>().pyStoneMoveTo(pyStonedestpos[curLeeterindex]);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
        // The line is chosen by the stone's object name; a name other than these three plays no
        // line.
        if (cur_name.Equals("Letter_a")) {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice11, 1f, false);
            yield return new WaitForSeconds(DogVoice11.length);
        }else if (cur_name.Equals("Letter_o")) {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice12, 1f, false);
            yield return new WaitForSeconds(DogVoice12.length);
        }else if (cur_name.Equals("Letter_e")) {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice13, 1f, false);
            yield return new WaitForSeconds(DogVoice13.length);
        }
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyHand_z, Direct.right));
        // All three stones must be done; until then, the hint moves to the next unpicked stone.
        if (Letters[0].GetComponent<elrivex_LetterAOE>().b_isRight && 
            Letters[1].GetComponent<elrivex_LetterAOE>().b_isRight && 
            Letters[2].GetComponent<elrivex_LetterAOE>().b_isRight ) {
            robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice12_1, 1f, false);
            yield return new WaitForSeconds(RobotVoice12_1.length);
            robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice14, 1f, false);
            yield return new WaitForSeconds(DogVoice14.length);
            dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyHand_z, Direct.right));
            robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice13_1, 1f, false);
            yield return new WaitForSeconds(RobotVoice13_1.length);
            robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
            // Skip is dropped here, so the hint is the way forward from this point.
            buttonSkip.RemoveAllListenerFun();
            // The collider is enabled so the raycast in Update can hit the hint, which is placed 1
            // unit above the robot.
            hintpoint.GetComponent<BoxCollider2D>().enabled = true;
            hintpoint.transform.position = new Vector3(robot.transform.position.x, robot.transform.position.y + 1f, 0f);
            hintpoint.SetActive(true);
        }else {
            ShowHintPoint();
        }
        b_input = true;
        yield break;
    }
}

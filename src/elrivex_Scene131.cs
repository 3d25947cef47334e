/*
 * Runs a listening game with nine keys. After the dog and robot speak in an intro, a tap on the
 * hand point plays a view transition. A looping coroutine then plays the current target sound, and
 * the child answers by pressing keys. Update handles every touch through the shared raycast: it
 * moves a key from up to down on press, then on release judges it against playerVoiceLetters at
 * cur_index, which is also the index into playerVoiceClip. Update and the playerVoice loop share
 * b_input, b_chioce, b_win and f_time to pace replays and stop the loop. The ninth correct answer
 * plays the door sequence, unlocks the level in saved data and loads elrivex_Scene132.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Vowel-key scene: the child hears a sound and presses the matching key; nine correct answers in
/// order open the door to elrivex_Scene132.
/// </summary>
public class elrivex_Scene131 : MonoBehaviour {
    public elrivex_SceneKey[] KeyS = new elrivex_SceneKey[9];
    private bool b_input;

    public Dog dog;
    public Robot robot;

    public Animator view1Anima;
    public Animator doorAnima;
    public GameObject HandPoint;
    /// <summary>
    /// Position in the nine-letter sequence; it indexes both playerVoiceLetters and
    /// playerVoiceClip, so those two arrays must line up entry for entry.
    /// </summary>
    private int cur_index;
    private bool b_chioce;
    private bool b_win;
    /// <summary>
    /// Countdown read by playerVoice; Update writes 0.5 into it so that the next prompt starts
    /// about half a second later.
    /// </summary>
    private float f_time;
    private const float timeMax = 5f;
    /// <summary>
    /// Wrong answers since the last reset. A right answer resets it and plays Rightaudio only when
    /// it is at least 2, so a single error is kept and carries over to the next letter.
    /// </summary>
    private int ErrorNum;

    private GameObject Cur_obj;

    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip buttonSkip;

    public AudioClip clickaudio;
    public AudioClip Erroraudio;
    public AudioClip Rightaudio;

    public AudioClip DogVoices9_1;
    public AudioClip RobotVoice15;
    public AudioClip[] playerVoiceClip = new AudioClip[9];
    //"a",  "e", "o", "e", "o", "a", "e", "a", "o" 
    private string[] playerVoiceLetters = new string[]{"a","e","o","e","o","a","e","a","o"};

    public ParticleSystem clickparticle;
    public SpriteRenderer playerEffect;

    // Use this for initialization
    void Start(){
        // Started by name so that ButtonSkipFuc1 can stop it with StopCoroutine("Init").
        StartCoroutine("Init");
    }

    /// <summary>
    /// Skip during the intro: Init registers it after one second and removes it at its end; it cuts
    /// the dialogue short and goes straight to the key view.
    /// </summary>
    private void ButtonSkipFuc1() {
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        StopCoroutine("Init");
        HandPoint.transform.parent.gameObject.SetActive(false);
        StartCoroutine(JoinView2());
    }

    /// <summary>
    /// Skip once the keys are shown; JoinView2 registers it only when this level is already
    /// unlocked in saved data.
    /// </summary>
    private void ButtonSkipFuc2() {
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene132");
    }

    void Update() {
        if (b_input) {
            // The hit is kept in Cur_obj so the release branch judges the object that was pressed,
            // not the one under the pointer on release.
            if (Input.GetMouseButtonDown(0)) {
                Cur_obj = elrivex_RayCast._instance.Getfirst();
                if(Cur_obj!=null && Cur_obj.name.Contains("key") && 
                    Cur_obj.GetComponent<elrivex_SceneKey>().cur_st== elrivex_SceneKey.KeyState.up){
                    Cur_obj.GetComponent<elrivex_SceneKey>().cur_st = elrivex_SceneKey.KeyState.down;
                }
                // Click feedback plays on every press, whatever was hit.
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
            }else if (Input.GetMouseButtonUp(0)) {
                if (Cur_obj != null) {
                    if (Cur_obj.name == "HandPoint") {
                        b_input = false;
                        Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                        HandPoint.SetActive(false);
                        StartCoroutine(JoinView2());
                    } else if (Cur_obj.name == "player") {
                        // Tapping the player cuts short the current wait in playerVoice, so the
                        // target sound replays about half a second later.
                        f_time = 0.5f;
                        b_chioce = false;
                    } else if (Cur_obj.name.Contains("key") && !b_chioce &&
                        Cur_obj.GetComponent<elrivex_SceneKey>().cur_st == elrivex_SceneKey.KeyState.down) {
                        // Set while this answer is handled. Each branch below that does not end
                        // the game clears it again in this same frame, so playerVoice never sees
                        // it set.
                        b_chioce = true;
                        if (Cur_obj.GetComponent<elrivex_SceneKey>().GetCurLetter() == playerVoiceLetters[cur_index]) {
                            if (ErrorNum >= 2) {
                                ErrorNum = 0;
                                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rightaudio, 1f, false);
                            }
                            Cur_obj.GetComponent<elrivex_SceneKey>().cur_st = elrivex_SceneKey.KeyState.right;
                            // Example with nine clips: right answers at indices 0 to 7 advance
                            // cur_index and cue the next sound in about half a second, and the
                            // right answer at index 8 wins.
                            if (cur_index < playerVoiceClip.Length-1) {
                                cur_index++;
                                f_time = 0.5f;
                                b_chioce = false;
                            } else if(cur_index == playerVoiceClip.Length-1) {
                                //答对了，获奖
                                f_time = 0f;
                                // b_win ends the playerVoice loop, and b_input blocks further taps
                                // while OpenDoor runs.
                                b_win = true;
                                b_input = false;
                                StartCoroutine(OpenDoor());
                            }
                        } else {
                            //答错了，提示
                            ErrorNum++;
                            // Here only keys in the up state can be pressed down, so this key
                            // reacts again only if its state returns to up.
                            Cur_obj.GetComponent<elrivex_SceneKey>().cur_st = elrivex_SceneKey.KeyState.error;
                            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Erroraudio, 1f, false);
                            b_chioce = false;
                        }
                    }
                }
                // Cleared on every release, so a release that had no matching press is ignored.
                Cur_obj = null;
            }
        }
    }

    /// <summary>
    /// Intro dialogue: the dog speaks, then the robot, and each wait uses the clip's length so the
    /// lines do not overlap. The hand point and input are enabled only at the end.
    /// </summary>
    IEnumerator Init() {
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        yield return new WaitForSeconds(1f);
        buttonSkip.AddListenerFun(ButtonSkipFuc1);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk02_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoices9_1, 1f, false);
        yield return new WaitForSeconds(DogVoices9_1.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        robot.PlayAnimation(Robot.r_st.Talk_b, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice15, 1f, false);
        yield return new WaitForSeconds(RobotVoice15.length);
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        HandPoint.SetActive(true);
        b_input = true;
        // Closes the intro skip window opened above.
        buttonSkip.RemoveAllListenerFun();
        yield break;
    }

    IEnumerator JoinView2() {
        // On the first entry the animator is enabled and plays its default state; on later entries
        // the ToZero trigger is used instead.
        if (!view1Anima.enabled) {
            view1Anima.enabled = true;
        } else {
            view1Anima.SetTrigger("ToZero");
        }
        // Waiting one frame lets the animator enter the new state, so the length read next belongs
        // to the transition.
        yield return 0;
        yield return new WaitForSeconds(view1Anima.GetCurrentAnimatorStateInfo(0).length);
        StartCoroutine(playerVoice());
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene131]) {
            buttonSkip.AddListenerFun(ButtonSkipFuc2);
        }
        // Input is set here as well because the hand point tap turns it off, and the intro skip
        // stops Init before Init can turn it on.
        b_input = true;
        yield break;
    }

    /// <summary>
    /// Prompt loop: it plays the current target sound, then waits up to timeMax seconds, counted
    /// from the start of playback, before playing again. A new clip starts only when playerEffect
    /// is off (the previous playAudio has finished), so shortened waits never stack two clips.
    /// </summary>
    IEnumerator playerVoice() {
        while (true) {
            if (b_win) {
                break;
            }
            if (!b_chioce && !playerEffect.enabled) {
                StartCoroutine(playAudio());
            }
            f_time = timeMax;
            while (f_time > 0) {
                if (b_chioce) {
                    break;
                }
                //no chioce
                yield return 0;
                f_time -= Time.deltaTime;
            }
        }
    }

    IEnumerator OpenDoor() {
        // Listeners are removed first so that back and skip cannot interrupt the transition and
        // the scene load.
        buttonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        view1Anima.SetTrigger("ToOne");
        yield return 0;
        yield return new WaitForSeconds(view1Anima.GetCurrentAnimatorStateInfo(0).length);
        // The unlock flag is written and saved only the first time this level is completed.
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene131]) {
            elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene131] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        doorAnima.enabled = true;
        yield return 0;
        yield return new WaitForSeconds(doorAnima.GetCurrentAnimatorStateInfo(0).length);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene132");

        yield break;
    }

    /// <summary>
    /// playerEffect marks that a prompt is playing, and playerVoice reads it to avoid starting
    /// another prompt on top.
    /// </summary>
    IEnumerator playAudio() {
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, playerVoiceClip[cur_index], 1f, false);
        playerEffect.enabled = true;
        yield return new WaitForSeconds(playerVoiceClip[cur_index].length);
        playerEffect.enabled = false;
    }
}

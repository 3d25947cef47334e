/*
 * Plays an intro cutscene and then waits for the player to tap the robot. Init, started by name,
 * runs the intro animation, walks the robot in, and opens a capsule. It then shows a placeholder
 * object with a looping sound and swaps it for the dog, and steps through dog, robot and old-alien
 * dialogue, each wait set by its clip's length. At its end it shows the guiding hand and sets
 * b_input. That lets Update take elrivex_RayCast's first hit on press and, on release when that
 * hit is the object named "Robot", load elrivex_Scene120 after a delay. Once the robot has
 * arrived, the skip button is wired, and it tears down the same state before loading that scene at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_Scene113 : MonoBehaviour {

    public GameObject dog_c, capusele0_mask;
    public GameObject handpoint;//引导手

    public Animator gameAnima, capsule1Anima;
    public AudioClip[] dogVoiceS = new AudioClip[5];
    public AudioClip[] robotVoiceS = new AudioClip[3];
    public AudioClip[] alienVoiceS = new AudioClip[3];

    public Robot robot;
    public Dog dog;
    public oldAlien alien;

    /// <summary>
    /// Captured on press and tested on release, so the check uses the object that was under the
    /// cursor when the button went down, not when it came up.
    /// </summary>
    GameObject cur_Obj;
    /// <summary>
    /// Gates all input handling in Update; only the last step of Init sets it, and both exit paths
    /// clear it.
    /// </summary>
    bool b_input;
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip buttonSkip;

    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip Effect_Yun;

    void Start() {
        StartCoroutine("Init");
    }

    void ButtonSkipFuc() {
        buttonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        // Stopping by name works only because Start launched Init by the same string.
        StopCoroutine("Init");
        b_input = false;
        // Turns off the robot's collider so no tap on it can register while the scene loads.
        robot.GetComponent<BoxCollider2D>().enabled = false;
        handpoint.SetActive(false);
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene120");
    }

    void Update() {
        if (b_input) {
            if (Input.GetMouseButtonDown(0)) {
                // This depends on an elrivex_RayCast instance in the scene whose list already
                // holds this press, which needs its Update to run before this one in the same
                // frame.
                cur_Obj = elrivex_RayCast._instance.Getfirst();
                // Feedback plays on every press, whatever was hit.
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
            } else if (Input.GetMouseButtonUp(0)) {
                // The match is by GameObject name, so the robot object must be named exactly
                // "Robot".
                if (cur_Obj != null && cur_Obj.name == "Robot") {
                    buttonSkip.RemoveAllListenerFun();
                    b_input = false;
                    // cur_Obj is the robot here, so disabling its collider blocks a second tap
                    // during the delayed load.
                    cur_Obj.GetComponent<BoxCollider2D>().enabled = false;
                    // Stops every coroutine this component started, including the alien's exit
                    // walk that was launched without being awaited.
                    StopAllCoroutines();
                    elrivexGameManager.getInstance().StopMusic(AudioType.voice);
                    handpoint.SetActive(false);
                    buttonBack.RemoveListenerFun();
                    // This LoadScene overload is run as a coroutine with a delay argument of 1,
                    // unlike the direct call on the skip path.
                    StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene120", 1));
                }
            }
        }
    }

    IEnumerator Init() {
        gameAnima.enabled = true;
        yield return 0;
        // The one-frame yield before it lets the enabled Animator enter its state, so the length
        // read here belongs to the intro clip.
        yield return new WaitForSeconds(gameAnima.GetCurrentAnimatorStateInfo(0).length);
        // Removes the intro Animator component once its clip has played; passing true also permits
        // destroying assets.
        DestroyImmediate(gameAnima, true);
        robot.SetActive(true);
        yield return 0;
        robot.PlayAnimation(Robot.r_st.Walk_z, Direct.right);
        // Yielding the move's IEnumerator makes Init wait until the robot reaches its spot before
        // going on.
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(robot.gameObject, new Vector3(-4.1f, -2.91f), robot.speed);

        // Skip becomes available only after the robot's entrance walk.
        buttonSkip.AddListenerFun(ButtonSkipFuc);

        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        capsule1Anima.enabled = true;
        yield return 0;
        yield return new WaitForSeconds(capsule1Anima.GetCurrentAnimatorStateInfo(0).length);

        dog_c.SetActive(true);
        // The sound is started looping, so it keeps going until the StopMusic call after the
        // 1.6-second wait.
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, Effect_Yun, 1, true);
        yield return new WaitForSeconds(1.6f);

        elrivexGameManager.getInstance().StopMusic(AudioType.sound);
        dog_c.SetActive(false);
        dog.SetActive(true);
        yield return 0;//转向延迟一帧

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Walk_4fen3, Direct.left));
        // Sets the mask sprite's alpha to zero as the dog walks away from the capsule.
        capusele0_mask.GetComponent<SpriteRenderer>().SetColorAlpha(0);
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(dog.gameObject, new Vector3(-1.82f, -2.87f), dog.speed);

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoiceS[0]);
        yield return new WaitForSeconds(dogVoiceS[0].length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        robot.PlayAnimation(Robot.r_st.Seek_z, Direct.right);
        yield return new WaitForSeconds(1);
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoiceS[0], 1);
        yield return new WaitForSeconds(robotVoiceS[0].length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        // The dog turns right here to face the alien who walks in next.
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));

        alien.PlayAnimation(oldAlien.a_st.Walk, Direct.left);
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(alien.gameObject, new Vector3(0.95f,-3.06f), alien.speed);

        alien.PlayAnimation(oldAlien.a_st.Talk, Direct.left);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, alienVoiceS[0]);
        yield return new WaitForSeconds(alienVoiceS[0].length);
        alien.PlayAnimation(oldAlien.a_st.Stand, Direct.left);

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoiceS[1]);
        yield return new WaitForSeconds(dogVoiceS[1].length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));

        alien.PlayAnimation(oldAlien.a_st.Talk, Direct.left);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, alienVoiceS[1]);
        yield return new WaitForSeconds(alienVoiceS[1].length);
        alien.PlayAnimation(oldAlien.a_st.Stand, Direct.left);

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoiceS[2]);
        yield return new WaitForSeconds(dogVoiceS[2].length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));

        alien.PlayAnimation(oldAlien.a_st.Talk, Direct.left);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, alienVoiceS[2]);
        yield return new WaitForSeconds(alienVoiceS[2].length);
        alien.PlayAnimation(oldAlien.a_st.Walk, Direct.left);
        // Started without yielding, so the alien walks off while the dog's next line plays at the
        // same time.
        StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(alien.gameObject, new Vector3(-7.5f,-3.54f), alien.speed));

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoiceS[3]);
        yield return new WaitForSeconds(dogVoiceS[3].length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        robot.PlayAnimation(Robot.r_st.Seek_z, Direct.right);
        yield return new WaitForSeconds(1);
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoiceS[1]);
        yield return new WaitForSeconds(robotVoiceS[1].length);

        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoiceS[4]);
        yield return new WaitForSeconds(dogVoiceS[4].length);

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoiceS[2]);
        yield return new WaitForSeconds(robotVoiceS[2].length);

        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        // Stand_z is replaced at once by ScreenLight in the same frame, so ScreenLight is the pose
        // that remains.
        robot.PlayAnimation(Robot.r_st.ScreenLight, Direct.right);
        handpoint.SetActive(true);
        // Input opens only here, after every line has played, so the robot cannot be tapped
        // earlier.
        b_input = true;
    }
}

/*
 * Plays a scripted cutscene from one coroutine started in Start. The dog and robot alternate voice
 * lines, and each wait lasts as long as the clip just played, so the next pose comes when the line
 * ends. Next, the stone animation is enabled and awaited, an explosion particle plays at the
 * stone, and both characters turn scared. After a last robot line the coroutine loads
 * elrivex_Scene112. Only after the first two lines is the skip button wired; SkipFun cuts the
 * sequence short and loads the same scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_Scene111 : MonoBehaviour {
    public Robot robot;
    public Dog dog;
    public Animator gameAnima;
    public Animator MaskErrorAnima;
    public Animator stoneAnima;
    public ParticleSystem airExplodeParticle;

    public AudioClip DogVoice1, DogVoice2,
        RobotVoice1, RobotVoice2;

    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip buttonSkip;
    public ParticleSystem clickparticle;
    public AudioClip clickaudio;

    void Start() {
        StartCoroutine(init());
    }

    /// <summary>
    /// The dog and robot take turns speaking, then the stone animation runs, then the scene moves
    /// to elrivex_Scene112.
    /// </summary>
    IEnumerator init() {
        // One second of stillness before the first line.
        yield return new WaitForSeconds(1);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice1, 1);
        yield return new WaitForSeconds(DogVoice1.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice1, 1);
        yield return new WaitForSeconds(RobotVoice1.length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);

        // The skip button gets its listener only from this point, so a press during the first two
        // lines does nothing here.
        buttonSkip.AddListenerFun(SkipFun);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice2, 1);
        yield return new WaitForSeconds(DogVoice2.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
        stoneAnima.enabled = true;
        // Waits one frame after enabling the Animator so that the state info read next belongs to
        // the state it has just entered, and the wait then matches that clip's length.
        yield return 0;
        yield return new WaitForSeconds(stoneAnima.GetCurrentAnimatorStateInfo(0).length);
        // The explosion is placed at the stone's transform once the stone animation has had time
        // to finish.
        elrivexGameManager.getInstance().PlayParticle(airExplodeParticle, stoneAnima.transform);
        gameAnima.enabled = true;
        MaskErrorAnima.enabled = true;
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Scared2_b, Direct.right));
        robot.PlayAnimation(Robot.r_st.Scared, Direct.right);
        yield return new WaitForSeconds(1);

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice2);
        yield return new WaitForSeconds(RobotVoice2.length);

        // The back button's listener is removed just before the final pause and scene change.
        buttonBack.RemoveListenerFun();
        robot.PlayAnimation(Robot.r_st.Scared, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Scared2_b, Direct.right));
        yield return new WaitForSeconds(1);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene112");
    }

    void SkipFun() {
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        buttonSkip.RemoveAllListenerFun();
        // Stopping init here keeps it from reaching its own LoadScene call later and loading
        // elrivex_Scene112 a second time.
        StopAllCoroutines();
        // Cuts off any voice clip still playing, since the coroutine that would have waited for it
        // is gone.
        elrivexGameManager.getInstance().StopMusic(AudioType.voice);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene112");
    }
}

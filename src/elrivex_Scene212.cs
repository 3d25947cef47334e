/*
 * Runs a pronunciation drill in two phases, each started from Update by a flag. Phase one shows
 * Letter_i_u_yu[0..2] in turn, plays DogVoice8 and the first clip of tone_i, tone_u or tone_yu,
 * records through the microphone, and exits the letter. After the third letter it plays
 * RobotVoice9 and switches to phase two. Phase two steps i_bout through LetterTone_i_u_yu, lines
 * up groups of four entries, and finally offers replay and next buttons. Either button marks level
 * 212 done and loads a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class elrivex_Scene212 : MonoBehaviour
{
    public elrivexLetter_i_u_yu[] Letter_i_u_yu;
    public elrivexLetterTone_i_u_yu[] LetterTone_i_u_yu;
    public GameObject nextButton;
    public GameObject replayButton;
    public AudioClip[] tone_i;
    public AudioClip[] tone_u;
    public AudioClip[] tone_yu;
    /// <summary>
    /// Cleared by either button so Update starts no new round while the scene is being left.
    /// </summary>
    bool b_input = true;
    /// <summary>
    /// Each phase flag is cleared when its coroutine starts and set again at the end, so only one
    /// round runs at a time.
    /// </summary>
    bool b_UpdateView1 = true;
    bool b_UpdateView2;
    /// <summary>
    /// A single index shared by both phases. Phase one counts 0, 1, 2. Phase two counts 0 to 3 and
    /// then jumps to 7 and 11.
    /// </summary>
    int i_bout = 0;
    public elrivexMicroPhone microphone;
    public AudioClip selectaudio;
    public ParticleSystem clickparticle;

    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;

    public AudioClip DogVoice8;
    public AudioClip RobotVoice9;

    void Start()
    {
        nextButton.GetComponent<Button>().onClick.AddListener(nextButtonClick);
        replayButton.GetComponent<Button>().onClick.AddListener(replayButtonClick);
    }
    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        StopAllCoroutines();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene221");
    }
    void nextButtonClick()
    {
        b_input = false;
        nextButton.SetActive(false);
        replayButton.SetActive(false);
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio, 1.0f, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        // i_bout is 0 when the buttons appear. Entries from index 8 up are the last group, which
        // the i_bout == 11 branch leaves shown, so only they are exited here.
        for (int i = 8; i < LetterTone_i_u_yu.Length; i++)
        {
            StartCoroutine(LetterTone_i_u_yu[i].ExitCurLetter(i_bout, true));
        }
        // The unlock is saved only on the first completion. UpdateView1 checks it to decide
        // whether skipping is allowed.
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[212])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[212] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene221", 1.0f));
    }
    void replayButtonClick()
    {
        b_input = false;
        replayButton.SetActive(false);
        nextButton.SetActive(false);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio, 1.0f, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        // Stops the drill coroutines before the exit animations are started, so the exits are not
        // cancelled.
        StopAllCoroutines();
        ButtonBack.RemoveListenerFun();
        for (int i = 8; i < LetterTone_i_u_yu.Length; i++)
        {
            StartCoroutine(LetterTone_i_u_yu[i].ExitCurLetter(i_bout, true));
        }
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[212])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[212] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene212", 1.0f));
    }
    void Update()
    {
        // Both flags are never set together, so the else-if only keeps a phase from starting
        // twice.
        if (b_input && b_UpdateView1)
        {
            b_UpdateView1 = false;
            StartCoroutine(UpdateView1());
        }
        else if (b_input && b_UpdateView2)
        {
            b_UpdateView2 = false;
            StartCoroutine(UpdateView2());
        }
    }

    IEnumerator UpdateView1()
    {
        /////第1个
        yield return Letter_i_u_yu[i_bout].ShowCurLeeter(i_bout);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
        //狗 按一按  
        yield return new WaitForSeconds(DogVoice8.length);
        ///挡板说  ai 
        if (i_bout == 0)
        {
            // Skip is offered only in the first round and only once the level has been completed
            // before.
            if (elrivexGameManager.getInstance().PermanentData.LevelLock[212])
            {
                ButtonSkip.AddListenerFun(ButtonSkipFuc);
            }
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, tone_i[0]);
            yield return new WaitForSeconds(tone_i[0].length);
        }
        if (i_bout == 1)
        {
            //挡板说  wu 
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, tone_u[0]);
            yield return new WaitForSeconds(tone_u[0].length);
        }
        if (i_bout == 2)
        {
            //挡板说  yu 
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, tone_yu[0]);
            yield return new WaitForSeconds(tone_yu[0].length);
        }
        //停顿几秒 麦克风显示录音
        yield return microphone.StarRecoding();
        yield return Letter_i_u_yu[i_bout].ExitCurLetter();
        // Trace: 0 goes to 1 and 1 goes to 2, each starting another phase-one round. At 2 it
        // resets and hands over to phase two.
        if (i_bout < 2)
        {
            i_bout++;
            b_UpdateView1 = true;
        }
        else if (i_bout == 2)
        {
            i_bout = 0;
//			小机器人捂住耳朵  让狗儿童读一读这些字母的发音
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice9);
            yield return new WaitForSeconds(RobotVoice9.length);
            b_UpdateView2 = true;
        }
    }

    IEnumerator UpdateView2()
    {
        // Only rounds 0 to 3 show and voice a single letter. They use tone_i[i_bout], so tone_i
        // needs at least four clips. Rounds 7 and 11 skip this part.
        if (i_bout <= 3)
        {
            yield return LetterTone_i_u_yu[i_bout].ShowCurLeeter(i_bout);

            //狗 按一按  
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
            //狗 按一按  
            yield return new WaitForSeconds(DogVoice8.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, tone_i[i_bout]);
            yield return new WaitForSeconds(tone_i[i_bout].length);


            //停顿几秒 麦克风显示录音
            yield return microphone.StarRecoding();
        }
        // Rounds 0 to 2 exit their letter and advance. At 3, PaiPai moves entries 0 to 3 to x =
        // -4, -1, 1.9 and 4.7, then those entries exit. Rounds 7 and 11 repeat this for entries 4
        // to 7 and 8 to 11.
        if (i_bout < 3)
        {
            yield return LetterTone_i_u_yu[i_bout].ExitCurLetter(i_bout, false);
            i_bout++;
            b_UpdateView2 = true;
        }
        else if (i_bout == 3)
        {
            yield return LetterTone_i_u_yu[i_bout].ExitCurLetter(i_bout, false);
            yield return PaiPai(new Vector3(-4.0f, 0.0f, 0.0f), 3);
            yield return PaiPai(new Vector3(-1.0f, 0.0f, 0.0f), 2);
            yield return PaiPai(new Vector3(1.9f, 0.0f, 0.0f), 1);
            yield return PaiPai(new Vector3(4.7f, 0.0f, 0.0f), 0);
            yield return new WaitForSeconds(0.5f);
            // With i_bout 3 this exits entries 0 to 3 at the same time rather than one after
            // another.
            for (int i = i_bout - 3; i <= i_bout; i++)
            {
                StartCoroutine(LetterTone_i_u_yu[i].ExitCurLetter(i_bout, false));
            }
            // 3 + 4 = 7, the last index of the next group of four.
            i_bout += 4;
            b_UpdateView2 = true;
        }
        else if (i_bout == 7)
        {
            yield return PaiPai(new Vector3(-4.0f, 0.0f, 0.0f), 3);
            yield return PaiPai(new Vector3(-1.0f, 0.0f, 0.0f), 2);
            yield return PaiPai(new Vector3(1.9f, 0.0f, 0.0f), 1);
            yield return PaiPai(new Vector3(4.7f, 0.0f, 0.0f), 0);
            yield return new WaitForSeconds(0.5f);
            for (int i = i_bout - 3; i <= i_bout; i++)
            {
                StartCoroutine(LetterTone_i_u_yu[i].ExitCurLetter(i_bout, false));
            }
            // 7 + 4 = 11, the last group.
            i_bout += 4;
            b_UpdateView2 = true;
        }
        else if (i_bout == 11)
        {
            yield return PaiPai(new Vector3(-4.0f, 0.0f, 0.0f), 3);
            yield return PaiPai(new Vector3(-1.0f, 0.0f, 0.0f), 2);
            yield return PaiPai(new Vector3(1.9f, 0.0f, 0.0f), 1);
            yield return PaiPai(new Vector3(4.7f, 0.0f, 0.0f), 0);
            yield return new WaitForSeconds(0.5f);
            // Entries 8 to 11 stay on screen here. They are exited only when a button is clicked.
            i_bout = 0;
            ButtonSkip.RemoveAllListenerFun();
            replayButton.SetActive(true);
            nextButton.SetActive(true);
        }

    }
    /// <summary>
    /// Counts back from i_bout. For example, with i_bout 7 and i_off 3, entry 4 moves to the given
    /// position. The move runs without being awaited while ShowAll is awaited.
    /// </summary>
    IEnumerator PaiPai(Vector3 destpos, int i_off)
    {
        StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(LetterTone_i_u_yu[i_bout - i_off].gameObject, destpos, 10f));
        yield return LetterTone_i_u_yu[i_bout - i_off].ShowAll(i_bout);
    }
}

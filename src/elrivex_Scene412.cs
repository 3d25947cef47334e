/*
 * Runs the lesson as two stages. First come three letter rounds. Each round shows a letter, plays
 * a dog prompt, records through the microphone and removes the letter. Then come three tone views
 * after the pinyin background fades in, followed by the next and replay buttons. Update starts a
 * stage coroutine when its flag is set, and each coroutine sets a flag for the following step when
 * it ends, so only one runs at a time. i_bout indexes Letters in the first stage and LetterTones
 * in the second, always 0 to 2. Both buttons mark level 412 as completed before loading a scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class elrivex_Scene412 : MonoBehaviour
{
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public GameObject NextAndReplayButton;
    public Button nextButton;
    public Button replayButton;
    public elrivexMicroPhone microphone;
    public ElrivexLetter412[] Letters;
    public ElrivexLetterTone412[] LetterTones;
    public ParticleSystem clickparticle;
    public SpriteRenderer PyBg;
    public AudioClip selectaudio;
    public AudioClip DogVoice8;
    public AudioClip DogVoice3;
    private bool b_UpdateView2 = false;
    private int i_bout = 0;
    private bool b_input = true;
    private bool b_first = true;
    /// <summary>
    /// This starts true so the first Update begins the first letter round.
    /// </summary>
    private bool b_UpdateView1 = true;
    void Start()
    {
        nextButton.GetComponent<Button>().onClick.AddListener(nextButtonClick);
        replayButton.GetComponent<Button>().onClick.AddListener(replayButtonClick);
    }
    void ButtonSkipFuc()
    {
        b_input = false;
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene421");
    }
    private void nextButtonClick()
    {
        b_input = false;
        ButtonBack.RemoveListenerFun();
        // The completion flag is saved only when it changes. Once set, later visits get the skip
        // button.
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[412])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[412] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        NextAndReplayButton.SetActive(false);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene421");
    }
    private void replayButtonClick()
    {
        b_input = false;
        ButtonBack.RemoveListenerFun();
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[412])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[412] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        NextAndReplayButton.SetActive(false);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene412");
    }
    void Update()
    {
        // After b_input turns false, no further step starts, although a coroutine already running
        // still finishes its current step.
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
    private IEnumerator UpdateView1()
    {
        yield return Letters[i_bout].ShowCurLeeter();
        // Skip is offered only in the first round, and only if this level was already completed.
        if (i_bout == 0 && elrivexGameManager.getInstance().PermanentData.LevelLock[412])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
        yield return new WaitForSeconds(DogVoice8.length);
        yield return microphone.StarRecoding();
        yield return Letters[i_bout].ExitCurLetter();
        // i_bout goes 0, 1, 2 and is then reset to 0 for the tone stage, so both arrays need at
        // least three entries.
        if (i_bout < 2)
        {
            i_bout++;
            b_UpdateView1 = true;
        }
        else if (i_bout == 2)
        {
            i_bout = 0;
            b_UpdateView2 = true;
        }
    }
    private IEnumerator UpdateView2()
    {
        if (b_first)
        {
            b_first = false;
            // Fades the pinyin background to full alpha over half a second, only before the first
            // tone.
            yield return PyBg.SetColorAlphaTo(1, 0.5f);
        }
        yield return LetterTones[i_bout].ShowCurLeeter();
        if (i_bout < 2)
        {
            i_bout++;
            b_UpdateView2 = true;
        }
        else if (i_bout == 2)
        {
            i_bout = 0;
            // Skip is removed once the next and replay buttons appear.
            ButtonSkip.RemoveAllListenerFun();
            NextAndReplayButton.SetActive(true);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice3);
            yield return new WaitForSeconds(DogVoice3.length);
        }
    }
}

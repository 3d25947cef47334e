/*
 * Walks through nine entries of letters with one coroutine and pauses twice for a Next or Replay
 * choice. Entries 0 to 3 each play an Rtone clip, DogVoice8 and a Dtone clip, then wait for a
 * microphone recording. Entries 5 to 8 play their own component's voice after half a second. At
 * indices 4 and 8 the loop spins until a button handler changes cur_index and clears b_wait.
 * Update separately gives press feedback and triggers the d, t, n and l animations once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class elrivex_Scene231 : MonoBehaviour
{
    public SetletterPosDelegate m_SetletterPosDelegate;
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip ButtonSkip;

    public GameObject NextAndReplay;
    public Button nextButton;
    public Button replayButton;

    public GameObject[] letters;
    /// <summary>
    /// Current entry, 0 to 8; the coroutine advances it in normal steps and the button handlers
    /// change it at the pauses.
    /// </summary>
    int cur_index = 0;
    /// <summary>
    /// b_wait holds the loop at a pause; b_playing keeps the loop running until Next is pressed at
    /// index 8.
    /// </summary>
    bool b_wait=true;
    bool b_playing=true;

    public elrivexMicroPhone m_microphone;
    GameObject cur_obj;

    public AudioClip[] Rtone;
    public AudioClip[] Dtone;
    public AudioClip clickaudio;
    public AudioClip DogVoice8;
    public AudioClip DogVoice19;

    public ParticleSystem clickparticle;


    void Start()
    {
        nextButton.onClick.AddListener(NextButtonClickFun);
        replayButton.onClick.AddListener(ReplayButtonClickFun);
        StartCoroutine(LetterUpdate_dtnl());
    }

    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene241");
    }
    void Update()
    {
        // Pressed objects shrink to 0.9 and return to 1 on release; there is no input gate, so
        // this works in every phase.
        if (Input.GetMouseButtonDown(0))
        {
           cur_obj=elrivex_RayCast._instance.Getfirst();
            if(cur_obj!=null)
            {
                cur_obj.transform.SetLocalScaleXY(0.9f,0.9f);
            }
        }
        else
        if (Input.GetMouseButtonUp(0))
        {
            if (cur_obj != null)
            {
                cur_obj.transform.SetLocalScaleXY(1f, 1f);
                // Each of these four objects animates once, because its collider is disabled so it
                // cannot be hit again.
                if (cur_obj.name.Equals("d") || cur_obj.name.Equals("t") || cur_obj.name.Equals("n") || cur_obj.name.Equals("l"))
                {
                    cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                    cur_obj.GetComponent<Animator>().enabled = true;
                }
            }
            cur_obj = null;
        }
    }

    void NextButtonClickFun()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        NextAndReplay.SetActive(false);
        // At 4, Next hides the pause entry and jumps to 5, and clearing b_wait lets the loop
        // continue there. The skip listener removed at the pause is restored if level 231 is
        // unlocked.
        if (cur_index == 4)
        {
            letters[cur_index].SetActive(false);
            cur_index = 5;
            b_wait = false;
            if (elrivexGameManager.getInstance().PermanentData.LevelLock[231])
            {
                ButtonSkip.AddListenerFun(ButtonSkipFuc);
            }
        }
        else if (cur_index == 8)
        {
            // b_playing is cleared so the loop ends instead of repeating index 8 while the next scene
            // loads.
            b_playing = false;
            b_wait = false;
            buttonBack.RemoveListenerFun();
            // The unlock is written and saved only the first time the last entry is passed.
            if (elrivexGameManager.getInstance().PermanentData.LevelLock[231] == false)
            {
                elrivexGameManager.getInstance().PermanentData.LevelLock[231] = true;
                elrivexGameManager.getInstance().SavePermanentData();
            }
            elrivexGameManager.getInstance().LoadScene("elrivex_Scene241");
        }
    }
    void ReplayButtonClickFun()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        NextAndReplay.SetActive(false);
        letters[cur_index].SetActive(false);
        // Replay at 4 restarts from entry 0, while at 8 it calls the delegate and restarts at 5,
        // so only the second half repeats.
        if (cur_index == 4)
        {      
            cur_index = 0;
            if (elrivexGameManager.getInstance().PermanentData.LevelLock[231])
            {
                ButtonSkip.AddListenerFun(ButtonSkipFuc);
            }
        }
        else if (cur_index == 8)
        {
            m_SetletterPosDelegate();
            cur_index = 5;
            if (elrivexGameManager.getInstance().PermanentData.LevelLock[231])
            {
                ButtonSkip.AddListenerFun(ButtonSkipFuc);
            }
        }
        b_wait = false;
    }

    IEnumerator LetterUpdate_dtnl()
    {
        while (b_playing)
        {
            letters[cur_index].SetActive(true);
            if (cur_index <= 3)
            {
                // The skip listener is added at entry 0 only when the level is already unlocked,
                // and it stays in place through entries 1 to 3.
                if (cur_index == 0 && elrivexGameManager.getInstance().PermanentData.LevelLock[231])
                {
                    ButtonSkip.AddListenerFun(ButtonSkipFuc);
                }
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Rtone[cur_index], 1, false);
                yield return new WaitForSeconds(Rtone[cur_index].length);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8, 1, false);
                yield return new WaitForSeconds(DogVoice8.length);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone[cur_index], 1, false);
                yield return new WaitForSeconds(Dtone[cur_index].length);
                // The loop advances only when the recording coroutine finishes.
                yield return m_microphone.StarRecoding();
                letters[cur_index].SetActive(false);
                cur_index += 1;
            }
            else if (cur_index == 4)
            {
                b_wait = true;
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice19, 1, false);
                yield return new WaitForSeconds(DogVoice19.length);
                ButtonSkip.RemoveAllListenerFun();
                NextAndReplay.SetActive(true);
                // Polls every frame until a button handler clears b_wait; the outer loop then
                // activates letters[cur_index] for the new index.
                while (b_wait)
                {
                    yield return null;
                }
            }
            else if (cur_index <= 7)
            {
                yield return new WaitForSeconds(0.5f);
                yield return letters[cur_index].GetComponent<elrivexScene231_dtnl>().PlayVoice(cur_index);
                letters[cur_index].SetActive(false);
                cur_index += 1;
            }
            else if (cur_index == 8)
            {
                yield return new WaitForSeconds(0.5f);
                yield return letters[cur_index].GetComponent<elrivexScene231_dtnl>().PlayVoice(cur_index);
                b_wait = true;
                ButtonSkip.RemoveAllListenerFun();
                NextAndReplay.SetActive(true);
                while (b_wait)
                {
                    yield return null;
                }
            }
        }
    }
}

/*
 * Runs a speaking practice over four letters. For each, the letter is shown, then a robot prompt,
 * a dog line and the letter's sound play in turn, and the microphone recording coroutine is
 * awaited before moving on. After the fourth, all four sounds replay a second apart, a closing dog
 * line plays and the Next and Replay buttons appear; LetterUpdate then waits on b_wait until a
 * button clears it. Next saves the unlock and loads elrivex_Scene151. Replay saves the unlock,
 * resets cur_index and lets the loop start over.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class elrivex_Scene140 : MonoBehaviour {
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip buttonSkip;
    public Button nextButton2;
    public Button replayButton2;
    public GameObject NextAndReplay2;
    /// <summary>
    /// Needs five entries: one per letter, plus a fifth shown at the final step when cur_index is
    /// 4.
    /// </summary>
    public GameObject[] letters;
    private int cur_index;
    private bool b_win;

    /// <summary>
    /// Holds LetterUpdate at the final step until Next or Replay clears it.
    /// </summary>
    private bool b_wait = true;
    public AudioClip[] robotVoices = new AudioClip[4];
    
    public elrivexMicroPhone m_microphone;
    public AudioClip clickaudio;
    public AudioClip DogVoice8;
    public AudioClip DogVoice19;
    public AudioClip[] bpmf;

    public ParticleSystem clickparticle;

    // Use this for initialization
    void Start(){
        nextButton2.onClick.AddListener(NextButtonClickFun);
        replayButton2.onClick.AddListener(ReplayButtonClickFun);
        StartCoroutine("LetterUpdate");
    }

    /// <summary>
    /// Skip, registered during the first letter only when the level was unlocked before, and
    /// removed at the final step.
    /// </summary>
    private void ButtonSkipFuc() {
        buttonBack.RemoveListenerFun();
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene151");
    }

    IEnumerator LetterUpdate() {
        while (!b_win) {
            letters[cur_index].SetActive(true);
            if(cur_index < 4) {
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoices[cur_index], 1f, false);
                yield return new WaitForSeconds(robotVoices[cur_index].length);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8, 1f, false);
                yield return new WaitForSeconds(DogVoice8.length);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, bpmf[cur_index], 1f, false);
                yield return new WaitForSeconds(bpmf[cur_index].length);
                if (elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene140] && cur_index == 0) {
                    buttonSkip.AddListenerFun(ButtonSkipFuc);
                }
                // Yielding the recording coroutine holds the loop until the microphone step
                // finishes.
                yield return m_microphone.StarRecoding();
                letters[cur_index].SetActive(false);
                if (cur_index < 4) {
                    cur_index++;
                }
            }else if(cur_index == 4) {
                // Each sound gets one second, whatever its clip length.
                for (int i = 0; i < 4; i++) {
                    elrivexGameManager.getInstance().PlayMusic(AudioType.voice, bpmf[i], 1f, false);
                    yield return new WaitForSeconds(1f);
                }
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice19, 1f, false);
                yield return new WaitForSeconds(DogVoice19.length);
                buttonSkip.RemoveAllListenerFun();
                b_wait = true;
                NextAndReplay2.SetActive(true);
                // After Replay this wait ends and the outer loop restarts at index 0; after Next,
                // b_win ends LetterUpdate.
                while (b_wait) {
                    yield return null;
                }
                //next or replay
            }
        }
    }

    void NextButtonClickFun() {
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        NextAndReplay2.SetActive(false);
        letters[cur_index].SetActive(false);
        buttonBack.RemoveListenerFun();
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene140]) {
            elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene140] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        b_win = true;
        b_wait = false;
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene151");
    }

    /// <summary>
    /// Replay also unlocks the level, so a later visit offers skip even if Next was never pressed.
    /// </summary>
    void ReplayButtonClickFun() {
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        NextAndReplay2.SetActive(false);
        letters[cur_index].SetActive(false);
        if(!elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene140]){
            elrivexGameManager.getInstance().PermanentData.LevelLock[elrivexGameManager.CurLevelParts.elrivex_Scene140] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        cur_index = 0;
        b_wait = false;
    }
}

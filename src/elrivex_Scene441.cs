/*
 * Runs a listening quiz: after two opening dog clips, five prompt clips play in a fixed order and
 * the player taps the zh, ch or sh button that matches each one. PlayVoiceUpdate drives the rounds
 * and opens an answer window by setting b_wait. The tap handlers judge against clipName at
 * clipIndex and start IsRight or IsError, and both of those clear b_wait to close the window
 * early. Only a right answer advances clipIndex, so a wrong or missing answer replays the same
 * prompt. After the fifth right answer the buttons are unhooked and the lever is hooked up;
 * pulling it unlocks level 441, saves, plays a closing alien sequence and loads elrivex_Scene442.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class elrivex_Scene441 : MonoBehaviour
{
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public GameObject bg;
    public GameObject Button_zh;
    public GameObject Button_ch;
    public GameObject Button_sh;
    public GameObject[] lights;
    public GameObject alien;
    public Sprite ZhSprite;
    public Sprite ChSprite;
    public Sprite ShSprite;

    public Sprite ZhSpriteRight;
    public Sprite ChSpriteRight;
    public Sprite ShSpriteRight;

    public Sprite ZhSpriteError;
    public Sprite ChSpriteError;
    public Sprite ShSpriteError;

    public GameObject ButtonLever;
    public GameObject ButtonLeverDown;
    public Animator maskError;

    bool b_first = true;


    /// <summary>
    /// Index of the current prompt, 0 to 4, into zh_ch_shClips, clipName and lights; only IsRight
    /// moves it forward.
    /// </summary>
    int clipIndex;
    /// <summary>
    /// Cleared by IsRight after the fifth right answer, which ends the prompt loop once the current
    /// window closes.
    /// </summary>
    bool b_PlayVoiceUpdate=true;

    /// <summary>
    /// True only while an answer window is open; PlayVoiceUpdate sets it after a prompt finishes,
    /// and the timeout, IsRight or IsError clears it.
    /// </summary>
    bool b_wait;
    // Set by the first answer to a prompt, so taps while that answer is judged are not judged.
    bool b_answered;
    
    public GameObject hintPoint;

    /// <summary>
    /// Seconds left in the current answer window, counted down each frame from ftimeMax; with
    /// ftimeMax at 5, an unanswered prompt is replayed about five seconds after it ends.
    /// </summary>
    float ftime;
    public const float ftimeMax = 5f;

    /// <summary>
    /// Guards the lever so a second tap before its listener is removed does not start End twice.
    /// </summary>
    bool b_click = true;


    public ParticleSystem clickparticle;
    public AudioClip clickaudio, rightaudio;
    public AudioClip DogVoice21, DogVoice22, AlienVoice6;


    [Tooltip(" 顺序: zh,sh,zh,ch,sh")]
    public AudioClip[] zh_ch_shClips = new AudioClip[5];

    /// <summary>
    /// Expected answer for each prompt, in the same order as zh_ch_shClips; the two arrays must
    /// stay aligned index for index.
    /// </summary>
    string[] clipName = new string[] { "zh", "sh","zh", "ch","sh" };
   

    void Start()
    {
        StartCoroutine(PlayVoiceUpdate());
    }

    /// <summary>
    /// Hooked up only when level 441 is already unlocked; it drops the skip and back listeners and
    /// stops all audio before loading the next scene.
    /// </summary>
    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene442");
    }


    void OnClickButton_zh()
    {
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
        // The click effect and sound still play outside the answer window, but the answer is only
        // judged while b_wait is set, after a prompt has finished, and once per prompt.
        if (!b_wait || b_answered)
            return;
        b_answered = true;
        if (clipName[clipIndex].Equals("zh"))
        {
            Button_zh.GetComponent<Image>().sprite = ZhSpriteRight;
            StartCoroutine(IsRight("zh"));
        }
        else
        {
            Button_zh.GetComponent<Image>().sprite = ZhSpriteError;
            StartCoroutine(IsError("zh"));
        }
    }

    void OnClickButton_ch()
    {
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
        if (!b_wait || b_answered)
            return;
        b_answered = true;
        if (clipName[clipIndex].Equals("ch"))
        {
            Button_ch.GetComponent<Image>().sprite = ChSpriteRight;
            StartCoroutine(IsRight("ch"));
        }
        else
        {
            Button_ch.GetComponent<Image>().sprite = ChSpriteError;
            StartCoroutine(IsError("ch"));
        }

    }
    void OnClickButton_sh()
    {

        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
        if (!b_wait || b_answered)
            return;
        b_answered = true;
        if (clipName[clipIndex].Equals("sh"))
        {
            Button_sh.GetComponent<Image>().sprite = ShSpriteRight;
            StartCoroutine(IsRight("sh"));
        }
        else
        {
            Button_sh.GetComponent<Image>().sprite = ShSpriteError;
            StartCoroutine(IsError("sh"));
        }

    }


    void OnClickButtonLever()
    {
        if (!b_click)
            return;
        b_click = false;
        ButtonBack.RemoveListenerFun();

        // Marks the level done and saves only on the first completion, so replays do not write the
        // save again.
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[441])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[441] = true;
            elrivexGameManager.getInstance().SavePermanentData();
        }

        hintPoint.SetActive(false);
        ButtonLever.SetActive(false);
        ButtonLeverDown.SetActive(true);
        ButtonLever.GetComponent<Button>().onClick.RemoveListener(OnClickButtonLever);
        StartCoroutine(End());
    }


    IEnumerator End()
    {
        // Skip is dropped first so it cannot load the next scene while the closing sequence is
        // still playing.
        ButtonSkip.RemoveAllListenerFun();
        bg.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1f);
        alien.SetActive(true);
        // One frame passes after activating the alien, so the length read next belongs to the
        // state its Animator entered on activation.
        yield return null;
        yield return new WaitForSeconds(alien.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, AlienVoice6);
        yield return new WaitForSeconds(AlienVoice6.length);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene442");
    }

    void AddListenerFuc()
    {
        Button_zh.GetComponent<Button>().onClick.AddListener(OnClickButton_zh);
        Button_ch.GetComponent<Button>().onClick.AddListener(OnClickButton_ch);
        Button_sh.GetComponent<Button>().onClick.AddListener(OnClickButton_sh);
    }
    void RemoveListenerFuc()
    {
        Button_zh.GetComponent<Button>().onClick.RemoveListener(OnClickButton_zh);
        Button_ch.GetComponent<Button>().onClick.RemoveListener(OnClickButton_ch);
        Button_sh.GetComponent<Button>().onClick.RemoveListener(OnClickButton_sh);
    }

    IEnumerator IsRight(string _name)
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, rightaudio);
        yield return new WaitForSeconds(rightaudio.length);
        // Lights the lamp for the prompt just answered, before clipIndex moves on.
        lights[clipIndex].SetActive(true);
        // Indices 0 to 3 advance to the next prompt. At 4 the quiz is finished: the loop flag is
        // cleared, the answer buttons lose their listeners, the hint is shown and the lever is
        // hooked up.
        if (clipIndex<4)
        {
            clipIndex++;
        }
        else if (clipIndex==4)
        {
            b_PlayVoiceUpdate = false;
            RemoveListenerFuc();
            hintPoint.SetActive(true);
            ButtonLever.GetComponent<Button>().onClick.AddListener(OnClickButtonLever);
        }
        if (_name.Equals("zh"))
        {
            Button_zh.GetComponent<Image>().sprite = ZhSprite;
        }
        if (_name.Equals("ch"))
        {
            Button_ch.GetComponent<Image>().sprite = ChSprite;
        }
        if (_name.Equals("sh"))
        {
            Button_sh.GetComponent<Image>().sprite = ShSprite;
        }
        // Clearing b_wait ends the answer window early, so PlayVoiceUpdate goes straight on to the
        // next prompt.
        b_wait = false;
    }

    IEnumerator IsError(string _name)
    {
        // The mask's Animator starts disabled. The first error enables it, which plays its default
        // state, and later errors replay it through the play trigger.
        if (!maskError.enabled)
        {
            maskError.enabled = true;
        }
        else
        {
            maskError.SetTrigger("play");
        }
        // Waits a frame so the Animator has entered the error state before its length is read; the
        // button sprite is restored only after that animation.
        yield return null;
        yield return new WaitForSeconds(maskError.GetCurrentAnimatorStateInfo(0).length);
        if (_name.Equals("zh"))
        {
            Button_zh.GetComponent<Image>().sprite = ZhSprite;
        }
        if (_name.Equals("ch"))
        {
            Button_ch.GetComponent<Image>().sprite = ChSprite;
        }
        if (_name.Equals("sh"))
        {
            Button_sh.GetComponent<Image>().sprite = ShSprite;
        }
        b_wait = false;
    }


    IEnumerator PlayVoiceUpdate()
    {
        if (b_first)
        {
            b_first = false;
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice21);
            yield return new WaitForSeconds(DogVoice21.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice22);
            yield return new WaitForSeconds(DogVoice22.length);
            AddListenerFuc();

            // Skip is offered only on an already unlocked level, and only after the opening voices
            // end.
            if (elrivexGameManager.getInstance().PermanentData.LevelLock[441])
            {
                ButtonSkip.AddListenerFun(ButtonSkipFuc);
            }

        }
        while (b_PlayVoiceUpdate)
        {
            // The whole prompt clip plays before the window opens, so taps during the clip only
            // give click feedback.
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, zh_ch_shClips[clipIndex]);
            yield return new WaitForSeconds(zh_ch_shClips[clipIndex].length);
            b_wait = true;
            b_answered = false;
            ftime = ftimeMax;
            // Ends when ftime drops below zero or when IsRight or IsError clears b_wait. Because
            // the loop yields before subtracting, the first frame is always waited out.
            while (ftime>=0)
            {
                if (!b_wait)
                    break;
                yield return null;
                ftime -= Time.deltaTime;
            }
            b_wait = false;
        }
    }
}

/*
 * Wraps a Button and an Image on the same object. Callers can show the button while attaching a
 * click handler, or hide it while removing all handlers. It also plays a voice clip that cannot be
 * replayed until the current clip's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ElrivexButtonVoice : MonoBehaviour {

    private Button voiceButton;
    private Image voiceImage;

    //是否能播放
    private bool b_play=true;
	// Use this for initialization
	void Start () {
        voiceButton = GetComponent<Button>();
        voiceImage = GetComponent<Image>();
	}

    public void AddListenerFun(UnityEngine.Events.UnityAction callFun)
    {
        voiceImage.enabled = true;
        voiceButton.onClick.AddListener(callFun);
    }

    public void RemoveAllListenerFun()
    {
        voiceImage.enabled = false;
        voiceButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 播放当前音效
    /// </summary>
    /// <param name="_clip"></param>
    public void PlayCurVoice(AudioClip _clip)
    {
        // b_play works as a lock: a call that arrives during playback is dropped, not queued, and
        // the lock clears only after the full clip length.
        if (!b_play)
        {
            return;
        }
        b_play = false;
        StartCoroutine(PlayVoice(_clip));
    }

    IEnumerator PlayVoice(AudioClip curClip)
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, curClip);
        yield return new WaitForSeconds(curClip.length);
        b_play = true;
    }
}

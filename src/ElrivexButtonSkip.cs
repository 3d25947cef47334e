/*
 * Shows a skip button and attaches a click handler to it. AddListenerFun does this at once, and
 * SkipButtonWaitTime does it after a countdown of ftimeMax seconds. RemoveAllListenerFun hides the
 * image and drops every handler. The Button, Image and Animator are fetched from the same
 * GameObject in Awake, so the public methods depend on Awake having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ElrivexButtonSkip : MonoBehaviour
{
    Button SkipButton;
    Image SkipImage;
    Animator SkipAnimator;
    public bool b_time;
    public const float ftimeMax = 10.0f;
    private float ftime;

    private void Awake()
    {
        SkipButton = GetComponent<Button>();
        SkipImage = GetComponent<Image>();
        SkipAnimator = GetComponent<Animator>();
    }

    /// <summary>
    /// The first call turns the Animator on so it starts from its entry state. Later calls find it
    /// still enabled, since RemoveAllListenerFun never disables it, and fire the Show trigger
    /// instead. Handlers accumulate: calling this twice without removing adds callFun twice.
    /// </summary>
    public void AddListenerFun(UnityEngine.Events.UnityAction callFun)
    {
        SkipImage.enabled = true;
        if (SkipAnimator.enabled == false)
        {
            SkipAnimator.enabled = true;
        }
        else
        {
            SkipAnimator.SetTrigger("Show");
        }
        SkipButton.onClick.AddListener(callFun);
    }

    public void RemoveAllListenerFun()
    {
        SkipImage.enabled = false;
        SkipButton.onClick.RemoveAllListeners();
    }

    private IEnumerator SkipButtonWaitTime(UnityEngine.Events.UnityAction callFun)
    {
        ftime = ftimeMax;
        // Counts down once per frame from 10 seconds. The loop keeps going until ftime goes below
        // zero, so the button appears on the first frame after the full 10 seconds have passed.
        while (ftime >= 0)
        {
            yield return null;
            ftime -= Time.deltaTime;
        }
        SkipImage.enabled = true;
        if (SkipAnimator.enabled == false)
        {
            SkipAnimator.enabled = true;
        }
        else
        {
            SkipAnimator.SetTrigger("Show");
        }
        SkipButton.onClick.AddListener(callFun);
    }
}

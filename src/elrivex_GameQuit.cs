/*
 * Quits on a second Escape press within timeDelay seconds. The first press starts a coroutine that
 * fades imageTip out over timeDelay and then resets the press count, so a later press starts over.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class elrivex_GameQuit : MonoBehaviour
{
    public Image imageTip;
    //负责退出程序
    private int clickTime = 0;
    private float timer = 0;
    public float timeDelay = 1;
    IEnumerator StartTimer()
    {
        Color color = imageTip.color;
        color.a = 1;
        imageTip.color = color;
        while (timer < timeDelay)
        {
            timer += Time.deltaTime;
            color.a = 1 - timer / timeDelay;
            imageTip.color = color;
            yield return null;
        }
        color.a = 0;
        imageTip.color = color;

        clickTime = 0;
        timer = 0;
    }
    private void FocusOnEscape()
    {
        // With the default timeDelay of 1, presses at 0 s and 0.6 s quit; presses 1.5 s apart only
        // start two separate fades.
        if (clickTime < 2)
        {
            StartCoroutine(StartTimer());
        }
        else
        {
            Application.Quit();

        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            clickTime++;
            FocusOnEscape();

        }
    }
}

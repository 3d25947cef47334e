/*
 * Fixes the main camera to a 1280×720 aspect with an orthographic half-height of 3.6 units and
 * keeps the screen from sleeping. At start it plays the attached clip once if the device reports
 * no network.
 */
using System.Collections;
using UnityEngine;

public class elrivex_SmartScale : MonoBehaviour
{
    private static float devWidth = 1280;
    private static float devHeight = 720;
    private static float devAspect = devWidth / devHeight;

    private Camera mainCamera;

    private AudioSource Nowifi;
    private bool isplay = true;

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Nowifi = GetComponent<AudioSource>();
        mainCamera = Camera.main;

        mainCamera.aspect = devAspect;
        // 720 × 0.01 / 2 = 3.6 world units, which is 100 pixels per unit across the design height.
        mainCamera.orthographicSize = devHeight * 0.01f / 2;

        // isplay starts true, so this check depends only on reachability. PlayNowifi holds isplay
        // false for the length of the clip.
        if(Application.internetReachability == NetworkReachability.NotReachable && isplay)
        {
            StartCoroutine(PlayNowifi());
        }
    }

    private IEnumerator PlayNowifi()
    {
        isplay = false;
        Nowifi.Play();
        yield return 0;
        yield return new WaitForSeconds(Nowifi.clip.length);
        isplay = true;
    }
}

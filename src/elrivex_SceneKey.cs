/*
 * Shows a key's state through two child masks. Update reads cur_st every frame: it turns the right
 * mask on for down and right, the error mask on for error, and both off for up. Children 0, 1 and
 * 2 must be the letter sprite, right mask and error mask, in that order. An error state reverts to
 * up by itself after about one second through CurStateToUP, and b_time ensures only one countdown
 * runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_SceneKey : MonoBehaviour
{
    public enum KeyState
    { 
        down,
        up,
        right,
        error,
    }

    private GameObject curLetter;
    private GameObject rightMask;
    private GameObject errorMask;
    public KeyState cur_st = KeyState.up;
    private bool b_time = true;
    private float f_time;
    private const float timeMax = 1.0f;

    void Start()
    {
        curLetter = transform.GetChild(0).gameObject;
        rightMask = transform.GetChild(1).gameObject;
        errorMask = transform.GetChild(2).gameObject;
    }

    /// <summary>
    /// Returns the sprite's asset name, so the letter is identified by how its sprite is named.
    /// </summary>
    public string GetCurLetter()
    {
        return curLetter.GetComponent<SpriteRenderer>().sprite.name;
    }

    void Update()
    {
        if (cur_st == KeyState.up)
        {
            rightMask.SetActive(false);
            errorMask.SetActive(false);
        }
        else if (cur_st == KeyState.down)
        {
            rightMask.SetActive(true);
            errorMask.SetActive(false);
        }
        else if (cur_st == KeyState.right)
        {
            rightMask.SetActive(true);
            errorMask.SetActive(false);
        }
        else if (cur_st == KeyState.error)
        {
            rightMask.SetActive(false);
            errorMask.SetActive(true);

            if (b_time)
            {
                StartCoroutine(CurStateToUP());
            }
        }
    }

    private IEnumerator CurStateToUP()
    {
        b_time = false;
        f_time = timeMax;
        while(f_time > 0f)
        {
            yield return 0;
            f_time -= Time.deltaTime;
        }
        cur_st = KeyState.up;
        b_time = true;
    }
}

/*
 * Hit sound gate: b_play stays false while the clip plays and becomes true again after the clip's
 * length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_Fighter : MonoBehaviour
{
    public bool b_play = true;
    public AudioSource fightattacked;
    //用于播放敌我双方被击中的效果音频
    public IEnumerator Playaudio()
    {
        b_play = false;
        fightattacked.Play();
        yield return new WaitForSeconds(fightattacked.clip.length);
        b_play = true;
    }
}

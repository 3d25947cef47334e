/*
 * Fires a laser effect: a call made while the Animator is disabled just enables it, later calls
 * set its Fire trigger, and every call plays the audio.
 */
using UnityEngine;
public class elrivexLaserBullet : MonoBehaviour {
    private Animator anima;
    private AudioSource m_audio;
	// Use this for initialization
	void Start () {
        anima = GetComponent<Animator>();
        m_audio = GetComponent<AudioSource>();
	}

    public void Fire()
    {
        if (anima.enabled==false)
        {
            anima.enabled = true;
        }
        else
        {
            anima.SetTrigger("Fire");
        }
        m_audio.Play();
    }
}

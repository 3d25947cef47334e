/*
 * Plays a bullet's sound and animation as two timed coroutines: a short 0.5-second hit, and a boat
 * attack that switches on a fire object after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexBullet : MonoBehaviour {

    private Animator curanima;

    private AudioSource curaudio;
    // Use this for initialization
    void Start () {

        curanima = GetComponent<Animator>();
        curaudio = GetComponent<AudioSource>();
        
	}
	

    public IEnumerator BulletEffect()
    {
        curaudio.Play();
        curanima.SetTrigger("attack");
        yield return new WaitForSeconds(0.5f);
    }



    public IEnumerator BulletLoop(GameObject fire)
    {
        curaudio.Play();
        curanima.SetTrigger("attackBoat");
        yield return new WaitForSeconds(1);
        fire.SetActive(true);
        // Subtracting the second already waited makes the boat attack last about one animation
        // length in total.
        yield return new WaitForSeconds(curanima.GetCurrentAnimatorStateInfo(0).length-1);
        
    }


}

/*
 * Plays a sound and deactivates whatever object enters this 2D trigger.
 */
using UnityEngine;

public class lpyballTrigger : MonoBehaviour {
    public AudioClip eatPoint;

    void OnTriggerEnter2D(Collider2D collision)
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, eatPoint);
        collision.gameObject.SetActive(false);
    }
}

using UnityEngine;
using System.Collections;

public class ElrivexLetterTone412 : MonoBehaviour
{
	public Vector2 destpos;
	public GameObject CurTone;
	public Sprite[] toneSprites;
	public AudioClip[] toneClips;
	public float speed = 5f;
	public IEnumerator ShowCurLeeter()
	{
		yield return  this.transform.MoveTo ( destpos,speed,true);
		if (!CurTone.GetComponent<Animator> ().enabled) {
			CurTone.GetComponent<Animator> ().enabled = true;
		} else {
			CurTone.GetComponent<Animator> ().SetTrigger ("ToOne");
		}
		int index = 0;
		// Plays every tone clip in order, waiting for each one. The sprite is swapped only from
		// index 1, so the first tone keeps CurTone's current sprite.
		while (index < toneClips.Length) {
			if (index > 0) {
				CurTone.GetComponent<SpriteRenderer> ().sprite = toneSprites [index];
			}
			elrivexGameManager.getInstance().PlayMusic (AudioType.voice, toneClips [index], 1f, false);
			yield return new WaitForSeconds (toneClips [index].length);
			index++;
		}
	}
}

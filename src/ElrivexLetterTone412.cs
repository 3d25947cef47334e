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
		// Plays every tone clip in order, waiting for each one. The first tone's sprite is set
		// here, so a second run does not start on the last one; the loop swaps it from index 1.
		CurTone.GetComponent<SpriteRenderer> ().sprite = toneSprites [0];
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

using UnityEngine;
using System.Collections;

public class ElrivexLetter431 : MonoBehaviour
{
	Animator CurAnima;
	SpriteRenderer CurLetterRenderer;
	public SpriteRenderer CurPicRenderer;
	public SpriteRenderer CurTextRenderer;
	public Sprite[] CurLetterSprites;
	public Sprite[] CurPicSprites;
	public Sprite[] CurTextSprites;
	public AudioClip[] Clips = new AudioClip[3];
	AudioSource curAudioSource;

	void Start()
	{
		CurAnima = GetComponent<Animator> ();
		CurLetterRenderer = GetComponent<SpriteRenderer> ();
		curAudioSource = GetComponent<AudioSource> ();
	}
	/// <summary>
	/// _index selects the letter, picture, text and clip together, so all four arrays must line up.
	/// Clips holds three entries by default.
	/// </summary>
	public IEnumerator ShowLetter(int _index)
	{
		CurLetterRenderer.sprite = CurLetterSprites [_index];
		CurPicRenderer.sprite = CurPicSprites [_index];
		CurTextRenderer.sprite = CurTextSprites[_index];
		// The first show enables the Animator, which starts its default state. Later shows replay
		// it with the ToOne trigger. A one-frame wait so that state is current before its length is read.
		if (!CurAnima.enabled) {
			CurAnima.enabled = true;
		} else {
			CurAnima.SetTrigger("ToOne");
		}
		yield return null;
		yield return new WaitForSeconds (CurAnima.GetCurrentAnimatorStateInfo (0).length);
		curAudioSource.clip = Clips[_index];
		curAudioSource.Play ();
		yield return new WaitForSeconds (Clips[_index].length);
	}
	public IEnumerator ExitLetter()
	{
		CurAnima.SetTrigger("ToZero");
		// A one-frame wait so the Animator is in the ToZero state before its length is read.
		yield return null;
		yield return new WaitForSeconds (CurAnima.GetCurrentAnimatorStateInfo (0).length);
	}
}

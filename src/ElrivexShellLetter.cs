/*
 * Shows a shell's left and right letters for one of six pairs, taken in an order shuffled at
 * Start. m_index picks the position in that order, and every method reads the same
 * pairOrder[m_index]. The usual flow is ShowLetter_l, then ShowLetter_r and PlayVoice, then
 * ExitLetter, which puts the left letter back for the next pair. GetLetterRname gives the expected
 * answer for the current pair.
 */
using UnityEngine;
using System.Collections;

public class ElrivexShellLetter : MonoBehaviour
{
	public Animator letterAnima_l;
	public Animator letterAnima_r;
	public SpriteRenderer letter_l;
	public SpriteRenderer letter_r;
	public Sprite[] letter_lSprites;
	public Sprite[] letter_rSprites;
	public int m_index;
	/// <summary>
	/// Allocated only for its Length of 6; Start replaces it with the array GetRandoms returns.
	/// </summary>
	int[] pairOrder = new int[6] ;
	AudioSource CurAudioSource;
	public AudioClip[] Clips1;
	public AudioClip[] Clips2;
	/// <summary>
	/// Names alternate by pair index: an even pair gives "ao" and an odd one gives "ou". Example:
	/// pairOrder[m_index] = 3 returns "ou".
	/// </summary>
	string[] letter_rName =new string[6]{"ao","ou","ao","ou","ao","ou"};

	void Start()
	{
		CurAudioSource = GetComponent<AudioSource> ();
		// The returned values index the sprite and clip arrays, so each must be below their
		// lengths.
		pairOrder = elrivexGameManager.getInstance().GetRandoms(pairOrder.Length,0,pairOrder.Length,false);
	}
	public IEnumerator ShowLetter_l()
	{
		letter_l.sprite = letter_lSprites [pairOrder [m_index]];
		letter_r.sprite = letter_rSprites [pairOrder [m_index]];
		if (!letterAnima_l.enabled) {
			letterAnima_l.enabled = true;
		} else {
			letterAnima_l.SetTrigger ("ToOne");
		}
		yield return null;
		yield return new WaitForSeconds (letterAnima_l.GetCurrentAnimatorStateInfo (0).length);
	}
	public IEnumerator PlayVoice()
	{
		CurAudioSource.clip = Clips1 [pairOrder [m_index]];
		CurAudioSource.Play ();
		// The second clip starts only after the first one's length has passed, and it is not
		// waited for.
		yield return new WaitForSeconds (Clips1 [pairOrder [m_index]].length);
		CurAudioSource.clip = Clips2 [pairOrder [m_index]];
		CurAudioSource.Play ();
	}
	public IEnumerator ExitLetter()
	{
		letterAnima_l.SetTrigger("ToZero");
		letterAnima_r.SetTrigger("ToZero");
		yield return null;
		yield return new WaitForSeconds (letterAnima_l.GetCurrentAnimatorStateInfo (0).length);	
		// Puts the left letter back at local x 0.33 after the exit, undoing the move toward zero
		// in ShowLetter_r.
		letter_l.transform.SetLocalPositionX (0.33f);
	}
	public string GetLetterRname()
	{
		return letter_rName [pairOrder [m_index]];
	}
	public IEnumerator ShowLetter_r()
	{
		// Runs at the same time as the right letter's animation instead of before it.
		StartCoroutine(letter_l.transform.MoveTo (Vector3.zero, 1f, true));
		if (!letterAnima_r.enabled) {
			letterAnima_r.enabled = true;
		} else {
			letterAnima_r.SetTrigger ("ToOne");
		}
		yield return null;
		yield return new WaitForSeconds (letterAnima_r.GetCurrentAnimatorStateInfo (0).length);
	}
	public IEnumerator shellExit()
	{
		// Enabling the shell's own Animator starts its default state, whose length is read after
		// one frame.
		this.GetComponent<Animator> ().enabled = true;
		yield return null;
		yield return new WaitForSeconds (this.GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).length);
	}
}

/*
 * Plays one letter card at a time, with curLetterIndex choosing sprites and a clip from parallel
 * arrays. ShowLetter fades the pictures in, plays the entry animation and then the clip.
 * ExitLetter fades out and advances curLetterIndex by one. Index 1 uses Pic2Anima in place of the
 * Pic fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElrivexLetter311 : MonoBehaviour 
{
	Animator curAnima;
	public SpriteRenderer CurLetter;
	public Sprite[] CurLetterSprite;
	public SpriteRenderer CurLetterpoint;
	public Sprite[] CurLetterpointSprite;
	public int curLetterIndex;
	public AudioSource CurLetterAudioSource;
	public AudioClip[] CurLetterAudioClips;

	public SpriteRenderer Pic;
	public Sprite[] PicSprite;
	public SpriteRenderer TextPic;
	public Sprite[] TextPicSprite;
	public Animator Pic2Anima;
	void Start () 
	{
		curAnima = GetComponent<Animator>();
	}
	public IEnumerator ShowLetter()
	{
		CurLetter.sprite = CurLetterSprite[curLetterIndex];
		CurLetterpoint.sprite = CurLetterpointSprite[curLetterIndex];
		CurLetterAudioSource.clip = CurLetterAudioClips[curLetterIndex];
		TextPic.sprite = TextPicSprite[curLetterIndex];
		// For index 1, Pic is left as it was, and Pic2Anima is triggered after the entry animation
		// instead.
		if(curLetterIndex!=1)
		{
			Pic.sprite = PicSprite[curLetterIndex];
			StartCoroutine(Pic.SetColorAlphaTo(1,1));
		}
		StartCoroutine(TextPic.SetColorAlphaTo(1,1));
		curAnima.SetTrigger("ToOne");
		// The one-frame wait means the state length read next is taken after the Animator has
		// processed the trigger.
		yield return null;
		yield return new WaitForSeconds(curAnima.GetCurrentAnimatorStateInfo(0).length);
		CurLetterAudioSource.Play();
		if(curLetterIndex==1)
		{
			Pic2Anima.SetTrigger("ToOne");
		}
		yield return new WaitForSeconds(CurLetterAudioClips[curLetterIndex].length);
	}
	public IEnumerator ExitLetter()
	{
		if(curLetterIndex!=1)
		{
			StartCoroutine(Pic.SetColorAlphaTo(0,1));
		}
		else
		{
			Pic2Anima.SetTrigger("ToZero");
		}
		StartCoroutine(TextPic.SetColorAlphaTo(0,1));
		curAnima.SetTrigger("ToZero");
		yield return null;
		yield return new WaitForSeconds(curAnima.GetCurrentAnimatorStateInfo(0).length);
		// Advancing only after the exit animation means the next ShowLetter uses the following
		// entry of every array. Each array therefore needs at least as many entries as the number
		// of letters shown.
		curLetterIndex++;
	}
}

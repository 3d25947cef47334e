/*
 * Keeps a bubble's pressed or raised state and its chosen tone, and keeps the sprites in step with
 * both. PlayVoice plays the clip for the current tone, and PlayVoiceHint plays any given index and
 * waits until that clip ends.
 */
using UnityEngine;
using System.Collections;

public class ElrivexLetter423 : MonoBehaviour
{
	public enum st {
		holdDown,
		Up,
	}
	public SpriteRenderer BubbleRenderer;
	public SpriteRenderer ToneRenderer;
	public Sprite DownBubbleSpite;
	public Sprite UpBubbleSpite;
	public Sprite[] ToneSprites;
	st  curst = st.Up;
	int CurTone;
	/// <summary>
	/// CurTone indexes both this array and ToneSprites, so with four clips valid tones are 0 to 3.
	/// </summary>
	public AudioClip[] LetterToneClips = new AudioClip[4];
	AudioSource CurAudioSource;

	void Start(){
		CurAudioSource = GetComponent<AudioSource>();
	}
	/// <summary>
	/// Only Up and holdDown exist, so every call sets one of the two bubble sprites.
	/// </summary>
	public void SetCurSt(st _st)
	{
		curst = _st;
		if (_st == st.Up) {
			BubbleRenderer.sprite = UpBubbleSpite;
		}else if (_st == st.holdDown) {
			BubbleRenderer.sprite = DownBubbleSpite;
		}
	}
	public st GetCurSt()
	{
		return curst;
	}
	public void SetCurTone(int _tone)
	{
		CurTone = _tone;
		ToneRenderer.sprite = ToneSprites[CurTone];
	}
	public int GetCurTone()
	{
		return CurTone;
	}
	public void PlayVoice()
	{
		CurAudioSource.clip = LetterToneClips [CurTone];
		CurAudioSource.Play ();
	}
	public IEnumerator PlayVoiceHint(int _index)
	{
		CurAudioSource.clip = LetterToneClips [_index];
		CurAudioSource.Play ();
		yield return new WaitForSeconds(LetterToneClips [_index].length);
	}
}

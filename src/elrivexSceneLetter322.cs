/*
 * Gives a letter a random tone index from 0 to 3 in Start, which sets the tone sprite and loads
 * the matching clip. PlayCurLetterVoice plays that clip while the scene manager's robot switches
 * to Talk_z for one second and then back to Stand_z. It returns the object's name, or null before
 * Start has set the AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexSceneLetter322 : MonoBehaviour 
{
	/// <summary>
	/// Static, so GameObject.Find("Manager") runs only for the first instance to start, and every
	/// instance shares the result.
	/// </summary>
	static elrivex_Scene322 manager = null;

	public SpriteRenderer CurTone;
	public Sprite[] CurToneSprites;
	private int CurIndex;

	public AudioClip[] CurLetterAudioClips;
	private AudioSource CurAudioSource;

	void Start () 
	{
		if(manager == null)
		{
			manager = GameObject.Find("Manager").GetComponent<elrivex_Scene322>();
		}
		RandomCurIndex();

		CurTone.sprite  = CurToneSprites[CurIndex];
	}
	void RandomCurIndex()
	{
		CurAudioSource = GetComponent<AudioSource>();

		// Integer Range excludes the upper bound, so the index is 0 to 3, and both CurToneSprites
		// and CurLetterAudioClips need four entries.
		CurIndex = UnityEngine.Random.Range(0,4);
		CurAudioSource.clip = CurLetterAudioClips[CurIndex];
	}
	public string PlayCurLetterVoice()
	{
		if(CurAudioSource!=null)
		{
			StartCoroutine(playVoice());
			return name;
		}
		return null;
	}
	IEnumerator playVoice()
	{
		manager.robot.PlayAnimation(Robot.r_st.Talk_z,Direct.right);
		CurAudioSource.Play();
		yield return new WaitForSeconds(1);
		manager.robot.PlayAnimation(Robot.r_st.Stand_z,Direct.right);
	}
	public void deleteAnimator()
	{
		Destroy(GetComponent<Animator>());
	}
}

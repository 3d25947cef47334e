/*
 * Shows an ei or ui letter with a tone mark and builds two name strings from the ElrivexGunLetter
 * singleton. SetCurTone expects a tone of 1 or more because it indexes CurToneSprite with _tone-1.
 * Each string joins the singleton's current name, this object's name and the tone.
 */
using System;
using UnityEngine;

public class ElrivexLetter342 : MonoBehaviour 
{
	SpriteRenderer CurLetter;
	public Sprite ei;
	public Sprite ui;
	[NonSerialized]
	public int iTone ;
	public SpriteRenderer CurTone;
	public Sprite[] CurToneSprite;
	[NonSerialized]
	public string ElrivexGunLetterName;
	public string LetterScreenViewName;
	void Start () 
	{
		CurLetter = GetComponent<SpriteRenderer>();
	}
	public void SetCurTone(int _tone)
	{
		iTone = _tone;
		CurTone.sprite = CurToneSprite[_tone-1];
		ElrivexGunLetterName = ElrivexGunLetter._instance.GetElrivexGunLetterName()+name+_tone.ToString();
		// For example, screen-view name "k", object name "ui" and tone 2 give "kui2".
		LetterScreenViewName = ElrivexGunLetter._instance.GetLetterScreenViewName()+name+_tone.ToString();
	}
	public void SetCurLetterSprite(int letterIndex)
	{
		// Indices 0 and 2 both use ei. Any other value leaves the sprite, the tone offset and the
		// name unchanged.
		if(letterIndex==0||letterIndex==2)
		{
			CurLetter.sprite = ei;
			CurTone.transform.SetLocalPositionX(-0.15f);
			this.ReName("ei");
		}
		else if(letterIndex==1)
		{
			CurLetter.sprite = ui;
			CurTone.transform.SetLocalPositionX(0.22f);
			this.ReName("ui");
		}
	}
	public void Init()
	{
		transform.SetLocalPositionXY(0,-2);
	}
}

/*
 * Holds the current gun letter as a static singleton. Start sets the singleton, indexes pyPrefabs
 * by object name and fills LetterSpriteIndex from elrivexGameManager.GetRandoms, passing the
 * sprite count. Callers then choose an entry with mIndex, and the name getters and ShowGunLetter
 * look up LetterSprites and LetterScreenViewName through LetterSpriteIndex[mIndex], so Start must
 * have run before any of them. ShowGunLetterAll briefly swaps the single sprite for a spawned
 * prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.XPath;
using UnityEngine.UI;
using System;

public class ElrivexGunLetter : MonoBehaviour 
{
	public static ElrivexGunLetter _instance = null;

	public Sprite[] LetterSprites;
	[NonSerialized]public int[] LetterSpriteIndex;
	/// <summary>
	/// Indexed by the same values as LetterSprites, so values taken from LetterSpriteIndex must
	/// stay below its three entries when read here.
	/// </summary>
	private string[] LetterScreenViewName = {"g","k",
											 "h"
											};

	public SpriteRenderer gunLetter;
	public Transform gunLetterAll;
	[NonSerialized]public int mIndex;
	public int[,] LetterTone = new int [3,3]{
											 {1,3,1},
											 {1,3,4},
											 {3,1,2}
											};
	Dictionary<string,GameObject> pyPrefabDictionary = new Dictionary<string,GameObject>();
	public GameObject[] pyPrefabs; //拼音数组

	public string GetElrivexGunLetterName()
	{
		return LetterSprites[LetterSpriteIndex[mIndex]].name;
	}
	public string GetLetterScreenViewName()
	{
		return LetterScreenViewName[LetterSpriteIndex[mIndex]];
	}
	void Start ()
	{
		_instance = this;
		for(int i = 0;i<pyPrefabs.Length;i++)
		{
			// Dictionary.Add throws on a repeated key, so every prefab in pyPrefabs needs a
			// distinct name.
			pyPrefabDictionary.Add(pyPrefabs[i].name,pyPrefabs[i]);
		}
		RandomLetterSpriteIndex();
	}
	public void ShowGunLetter()
	{
		gunLetter.sprite = LetterSprites[LetterSpriteIndex[mIndex]];
	}
	public IEnumerator ShowGunLetterAll(string _name)
	{
		gunLetter.gameObject.SetActive(false);
		// _name must match a prefab name registered in Start, or the dictionary lookup throws
		// KeyNotFoundException.
		GameObject pinyin = Instantiate(pyPrefabDictionary[_name]);
		pinyin.transform.SetParent(gunLetterAll);
		pinyin.transform.SetLocalPositionXY(0,0);
		pinyin.transform.SetlocalEulerAnglesZ(0);
		// The spawned prefab stays for two seconds, then it is destroyed and the single letter
		// sprite is shown again.
		yield return new WaitForSeconds(2);
		Destroy(pinyin);
		gunLetter.gameObject.SetActive(true);
	}
	void RandomLetterSpriteIndex()
	{
		LetterSpriteIndex = elrivexGameManager.getInstance().GetRandoms(LetterSprites.Length,0,LetterSprites.Length,false);
	}
	public void SetActive(bool _active)
	{
		gameObject.SetActive(_active);
	}
}

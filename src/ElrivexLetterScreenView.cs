/*
 * Shows one prefab at creatpos, looked up by name in a dictionary built in Start, and plays its
 * AudioSource. It then waits for the clip length, so a caller yielding on ShowLetterScreenView
 * resumes when the sound ends. DestroyCurPy removes the shown copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElrivexLetterScreenView : MonoBehaviour 
{
	Dictionary<string,GameObject> pyPrefabDictionary = new Dictionary<string,GameObject>();
	public GameObject[] pyPrefabs; //拼音数组
	public Transform creatpos; //创建位置
	void Start () 
	{
		for(int i = 0;i<pyPrefabs.Length;i++)
		{
			pyPrefabDictionary.Add(pyPrefabs[i].name,pyPrefabs[i]);
		}
	}
	public IEnumerator ShowLetterScreenView(string _name)
	{
		// Removes the previous copy so the spot holds one, provided nothing else is parented to
		// creatpos.
		if(creatpos.childCount == 1)
		{
			Destroy(creatpos.GetChild(0).gameObject);
		}
		// _name must be a prefab name added in Start, or the lookup throws.
		GameObject pinyin = Instantiate(pyPrefabDictionary[_name]);
		pinyin.transform.SetParent(creatpos);
		pinyin.transform.SetLocalPositionXY(0,0);
		pinyin.GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(pinyin.GetComponent<AudioSource>().clip.length);
	}
	public void DestroyCurPy()
	{
		if(creatpos.childCount == 1)
		{
			Destroy(creatpos.GetChild(0).gameObject);
		}
	}
	public void SetActive(bool _active)
	{
		gameObject.SetActive(_active);
	}
}

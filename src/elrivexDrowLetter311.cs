/*
 * Lets the player trace a letter with the mouse along path points, using one pen per stroke, then
 * shows the finished letter and plays its tone clips in turn. Update starts and stops a drag while
 * b_Drow is set. LateUpdate moves the current pen by the mouse delta and adds the next path point
 * when the pen is close to both that point and the one before it. GuaidianIndexs holds the path
 * indices where strokes end, and reaching one switches to the next pen. Releasing at the last
 * stroke end runs DrowLine, which finally clears manager.b_Drow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.XPath;

public class elrivexDrowLetter311 : MonoBehaviour 
{
	public elrivex_Scene311 manager;
	bool ismove { get; set; }
	private Vector3 lastmouseposition = Vector3.zero;
	public Vector2 destpos;
	public float speed = 10f;
	private bool b_tone=true;//字母读音开关

	public Transform[] path;
	/// <summary>
	/// Starts at 1 because LateUpdate also reads path[curpath_index-1].
	/// </summary>
	public int curpath_index = 1;
	public elrivex_Pen[] Pens;
	private int PensIndex;
	public bool b_Drow;
	public int[] GuaidianIndexs;
	private int GuaidianIndex;
	public SpriteRenderer tone;
	public GameObject[] fullLetters;//完整字母数组
	public GameObject[] WhiteLetters;
	public GameObject tem;//活动音素

	public Sprite[] letterTones;//字母读音显示数组
	public AudioClip[] letterToneClips;
	AudioSource letterAudioSource;
	int lettersToneIndex = 0;
	void Start()
	{
		letterAudioSource = GetComponent<AudioSource>();
	}
	void Update()
	{
		if(b_Drow)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Pens[PensIndex].transform.position = elrivexGameManager.getInstance().Getmouspos();
				Pens[PensIndex].SetMoveStarState(true);
				Pens[PensIndex].SetpenTextureState(true);
				// The first pen gets its starting path point only on a press when it holds no
				// points, so repeated presses do not add it twice.
				if(PensIndex == 0&&Pens[PensIndex].GetPositionCount()==0)
				{
					Pens[PensIndex].AddLinePosition(path[curpath_index].position);
				}
				ismove = true;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				// GuaidianIndex stops growing at the last entry, so this holds once the final
				// stroke end is reached, and drawing ends on that release.
				if(curpath_index==GuaidianIndexs[GuaidianIndex])
				{
					b_Drow = false;
					StartCoroutine(DrowLine());
				}
				ismove = false;
				lastmouseposition = Vector3.zero;
				// A first pen holding only its start point after release is emptied, so the next
				// press adds the start point again through the check above.
				if(PensIndex == 0&&Pens[PensIndex].GetPositionCount()==1)//这个if不能少
				{
					Pens[PensIndex].ClearPositionCount();
				}			
			}
		}
	}
	//结束绘画调用
	IEnumerator DrowLine()
	{
		tem.SetActive(false);
		for(int i = 0;i<fullLetters.Length;i++)
		{
			fullLetters[i].SetActive(true);
			WhiteLetters[i].SetActive(false);
		}
		Pens[PensIndex].SetpenTextureState(false);
		for(int i = 0;i<Pens.Length;i++)
		{
			if(Pens[i].GetPositionCount()!=0)
			{
				Pens[i].ClearPositionCount();
			}
		}

		bool hideFirstLetter=false;
		if(name.Equals("ui"))
		{
			hideFirstLetter = true;
		}
		// Each pass shows letterTones[lettersToneIndex], plays the matching clip and waits its
		// length, then advances. The loop ends when the index reaches letterTones.Length, so three
		// tones play three clips back to back.
		while (b_tone)
		{
			if(hideFirstLetter)
			{
				hideFirstLetter=false;
				fullLetters[0].SetActive(false);
			}
			tone.sprite = letterTones[lettersToneIndex];
			if(lettersToneIndex<=letterTones.Length-1)
			{
				letterAudioSource.clip = letterToneClips[lettersToneIndex];
				letterAudioSource.Play();
				yield return new WaitForSeconds(letterToneClips[lettersToneIndex].length);
				lettersToneIndex++;
				yield return null;
			}
			if(lettersToneIndex==letterTones.Length)
			{
				break;
			}
		}
		// Set only after the last tone clip has finished.
		manager.b_Drow = false;
	}
	void LateUpdate()
	{
		if(ismove)
		{
			// A zero lastmouseposition marks the first frame of a drag. That frame only records
			// the mouse, so the pen does not jump by the distance since the previous drag.
			if(lastmouseposition != Vector3.zero)
			{
				Vector3 delta = Camera.main.ScreenToWorldPoint(Input.mousePosition)-lastmouseposition;
				Pens[PensIndex].transform.position = Pens[PensIndex].transform.position + delta;
				Pens[PensIndex].UpdtatePentexture();
				// A point is taken only while GetSqrMagnitude gives below 1 from the previous
				// point and below 0.2 from the target point, so the pen must follow the path in
				// order.
				if(curpath_index<GuaidianIndexs[GuaidianIndex]&&
					elrivexGameManager.getInstance().GetSqrMagnitude(Pens[PensIndex].transform.position,path[curpath_index-1].position)<1f&&
					elrivexGameManager.getInstance().GetSqrMagnitude(Pens[PensIndex].transform.position,path[curpath_index].position)<0.2f
					)
				{
					Pens[PensIndex].AddLinePosition(path[curpath_index].position);
					curpath_index++;
					// Example with GuaidianIndexs {3, 6}: pen 0 draws path[1] and path[2].
					// Reaching index 3 starts pen 1 at the mouse with path[3] as its first point,
					// and it then draws up to path[5].
					if(curpath_index == GuaidianIndexs[GuaidianIndex])
					{
						if(GuaidianIndex<GuaidianIndexs.Length-1)
						{
							GuaidianIndex++;
						}
						if(PensIndex<Pens.Length-1)
						{
							PensIndex++;
							Pens[PensIndex].transform.position = elrivexGameManager.getInstance().Getmouspos();
							Pens[PensIndex].SetMoveStarState(true);
							Pens[PensIndex].SetpenTextureState(true);
							Pens[PensIndex].AddLinePosition(path[curpath_index].position);
							curpath_index++;
						}
					}
				}
			}
			lastmouseposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}
	public IEnumerator Show()
	{
		yield return transform.MoveTo(destpos,speed,true);
		yield return null;
	}
}

/*
 * Uses the same tracing scheme as elrivexDrowLetter311, but can run again. After the last stroke,
 * DrowLine reveals fullLetter, clears the pens, resets the path, pen and stroke indices and
 * manager.b_Drow, and then slides the object to destpos. Show and Exit play the object's own
 * Animator in and out. Init resets the tracing state without animation, and PlayCurAnimator fires
 * the "play" trigger along with the attached clip. Tracing begins only after a caller sets b_Drow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.XPath;


public class elrivexDrowLetter331 : MonoBehaviour 
{
	public elrivex_Scene331 manager;
	bool ismove { get; set; }
	private Vector3 lastmouseposition = Vector3.zero;
	public Vector3 destpos;
	public float speed = 10f;

	public Transform[] path;
	/// <summary>
	/// Starts at 1 because the proximity test reads path[curpath_index-1]. Init and DrowLine put it
	/// back to 1.
	/// </summary>
	public int curpath_index = 1;
	public elrivex_Pen[] Pens;
	private int PensIndex;
	public bool b_Drow;
	public int[] GuaidianIndexs;
	private int GuaidianIndex;
	public Animator fullLetter;
	AudioSource Curaudio;

	void Start()
	{
		Curaudio = GetComponent<AudioSource>();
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
				// A press adds the starting path point only when the first pen is empty, so
				// repeated presses during the first stroke do not duplicate it.
				if(PensIndex == 0&&Pens[PensIndex].GetPositionCount()==0)
				{
					Pens[PensIndex].AddLinePosition(path[curpath_index].position);
				}
				ismove = true;
			}
			else if(Input.GetMouseButtonUp(0))
			{
				// Drawing finishes only on a release at the final stroke end, because
				// GuaidianIndex stops at the last entry of GuaidianIndexs.
				if(curpath_index==GuaidianIndexs[GuaidianIndex])
				{
					b_Drow = false;
					StartCoroutine(DrowLine());
				}
				ismove = false;
				lastmouseposition = Vector3.zero;
				if(PensIndex == 0&&Pens[PensIndex].GetPositionCount()==1)//这个if不能少
				{
					Pens[PensIndex].ClearPositionCount();
				}			
			}
		}
	}
	void LateUpdate()
	{
		if(ismove)
		{
			// The first frame of a drag only records the mouse position, so the pen moves by
			// deltas from then on and never jumps to the cursor.
			if(lastmouseposition != Vector3.zero)
			{
				Vector3 delta = Camera.main.ScreenToWorldPoint(Input.mousePosition)-lastmouseposition;
				Pens[PensIndex].transform.position = Pens[PensIndex].transform.position + delta;
				Pens[PensIndex].UpdtatePentexture();
				// Example: with GetSqrMagnitude at 0.1 from path[2] and 0.6 from path[1], the pen
				// takes path[2]. At 1.2 from path[1], it does not.
				if(curpath_index<GuaidianIndexs[GuaidianIndex]&&
					elrivexGameManager.getInstance().GetSqrMagnitude(Pens[PensIndex].transform.position,path[curpath_index-1].position)<1f&&
					elrivexGameManager.getInstance().GetSqrMagnitude(Pens[PensIndex].transform.position,path[curpath_index].position)<0.2f
					)
				{
					Pens[PensIndex].AddLinePosition(path[curpath_index].position);
					curpath_index++;
					// At a stroke end, the next pen starts at the mouse with the next path point,
					// and curpath_index steps past that point. When no pens remain, the index
					// stays at the stroke end for the release check.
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
	IEnumerator DrowLine()
	{ 
		yield return null;
		// The first time, enabling the disabled Animator starts it playing. Later calls replay it
		// through the ToOne trigger instead.
		if(!fullLetter.enabled)
		{
			fullLetter.enabled = true;
		}
		else
		{
			fullLetter.SetTrigger("ToOne");
		}
		Pens[PensIndex].SetpenTextureState(false);
		for(int i = 0;i<Pens.Length;i++)
		{
			if(Pens[i].GetPositionCount()!=0)
			{
				Pens[i].ClearPositionCount();
			}
		}
		// Resetting these means a later trace starts again from path[1] with the first pen and
		// first stroke end.
		curpath_index = 1;
		PensIndex = 0;
		GuaidianIndex = 0;
		manager.b_Drow = false;

		yield return MoveToDestPos();
	}
	IEnumerator MoveToDestPos()
	{
		// Ends only because MoveTowards lands exactly on destpos, which the approximate != then
		// treats as equal.
		while(transform.localPosition != destpos)
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition,destpos,speed *Time.deltaTime);
			yield return 0;
		}
	}
	public IEnumerator Show()
	{
		// Same enable-or-trigger choice as fullLetter in DrowLine, applied to this object's own
		// Animator.
		if(!(GetComponent<Animator>().enabled))
		{
			GetComponent<Animator>().enabled = true;
		}
		else
		{
			GetComponent<Animator>().SetTrigger("ToOne");
		}
		yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
	}
	public IEnumerator Exit()
	{
		GetComponent<Animator>().SetTrigger("ToZero");
		fullLetter.SetTrigger("ToZero");
		yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
	}
	/// <summary>
	/// Resets what DrowLine resets, plus b_Drow, ismove and every pen's texture state. fullLetter
	/// and the position are left as they are.
	/// </summary>
	public void Init()
	{
		b_Drow = false;
		ismove = false;
		for(int i = 0;i<Pens.Length;i++)
		{
			if(Pens[i].GetPositionCount()!=0)
			{
				Pens[i].ClearPositionCount();
			}
			Pens[i].SetpenTextureState(false);
		}
		curpath_index = 1;
		PensIndex = 0;
		GuaidianIndex = 0;
		manager.b_Drow = false;
	}
	public IEnumerator PlayCurAnimator()
	{
		GetComponent<Animator>().SetTrigger("play");
		Curaudio.Play();
		// Waits for the clip length rather than the animation length, so callers resume when the
		// sound ends.
		yield return new WaitForSeconds(Curaudio.clip.length);
	}
}

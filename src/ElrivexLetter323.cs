/*
 * Slides the object left to local (-5.3, 0.2, 0) at 1.5 units per second and then jumps it to x
 * 7.5. curCoroutine ensures at most one move runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElrivexLetter323 : MonoBehaviour 
{
	public enum ifUse{yUse,nUse}
	public ifUse curState = ifUse.nUse;
	Coroutine curCoroutine = null;
	public void StopCurCoroutine()
	{
		if(curCoroutine!=null)
		{
			StopCoroutine(curCoroutine);
		}
	}
	public void MoveToEnd()
	{
		StopCurCoroutine();
		curCoroutine = StartCoroutine(moveTo());
	}
	IEnumerator moveTo()
	{
		// Vector3 != compares approximately and MoveTowards lands exactly on the target, so the
		// loop ends once the target is reached.
		while(transform.localPosition != new Vector3(-5.3f,0.2f,0))
		{
			transform.localPosition = Vector3.MoveTowards(transform.localPosition,new Vector3(-5.3f,0.2f,0),1.5f * Time.deltaTime);
			yield return 0;
		}
		transform.SetLocalPositionXY(7.5f,0.2f);
		curCoroutine = null;
	}
}

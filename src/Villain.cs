/*
 * Drives a DragonBones character through a state machine. SetCurSt stores a state and raises
 * b_active. On the next Update, the coroutine for that state starts once and the previous one is
 * stopped. Stand1 and Stand2 lead to ce_walk, which walks between LeftPos and RightPos and then
 * picks a stand state at random. ce_stand leads to ce_walk, stand_angry to a stand state and
 * ce_stand_angry to ce_stand. The frozen states lead to their stand states, which drop to the
 * floor and disable the collider. The holddown and frozen-stand states set no next state, so they
 * last until an outside SetCurSt call.
 */
using UnityEngine;
using DragonBones;
using System.Collections;

public class Villain : MonoBehaviour
{
	public enum VillainState
	{
		stand1,
		holddown,
		stand2,
		frozen,
		frozen_stand,

		ce_stand,
		ce_walk,
		ce_holddown,
		ce_frozen,
		ce_frozen_stand,

		stand_angry,
		ce_stand_angry,
	}
	UnityArmatureComponent VillainArmature;
	/// <summary>
	/// b_active starts true, so the state set here decides which coroutine runs on the first
	/// Update.
	/// </summary>
	[SerializeField]
	VillainState cur_st;
	public Vector2 LeftPos;
	public Vector2 RightPos;
	public int orderInLayer = 10;
	public float speed = 1f;
	Coroutine CurCoroutine;
	public AudioClip JumpDownAudio;
	bool b_active = true;
	void Awake()
	{
		// The armature must be on the first child, and its sorting order comes from orderInLayer.
		VillainArmature = transform.GetChild (0).GetComponent<UnityArmatureComponent> ();
		VillainArmature.sortingOrder = orderInLayer;
	}
	void Update()
	{
		// Each branch clears b_active, so one coroutine starts per SetCurSt call and is not
		// restarted every frame. Setting the same state again restarts it.
		if (b_active && cur_st == VillainState.stand1) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (Stand1 ());
		} else if (b_active && cur_st == VillainState.holddown) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (Holddown ());
		} else if (b_active && cur_st == VillainState.stand2) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (Stand2 ());
		} else if (b_active && cur_st == VillainState.frozen) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (Frozen ());
		} else if (b_active && cur_st == VillainState.frozen_stand) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (Frozen_stand ());
		} else if (b_active && cur_st == VillainState.ce_stand) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (CE_Stand ());
		} else if (b_active && cur_st == VillainState.ce_walk) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (RunPath ());
		}else if (b_active && cur_st == VillainState.ce_holddown) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (CE_Holddown ());
		} else if (b_active && cur_st == VillainState.ce_frozen) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (CE_frozen ());
		} else if (b_active && cur_st == VillainState.ce_frozen_stand) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (CE_frozen_stand ());
		} else if (b_active && cur_st == VillainState.stand_angry) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (Stand_angry ());
		} else if (b_active && cur_st == VillainState.ce_stand_angry) {
			b_active = false;
			StopCurCoroutine ();
			CurCoroutine = StartCoroutine (CE_Stand_angry ());
		}
	}
	IEnumerator RunPath()
	{
		VillainArmature.animation.Play ("ce_walk",-1);
		// Both cases at or beyond an end first walk to that end and then to the other one, so the
		// character always crosses the full span.
		if (this.transform.localPosition.x <= LeftPos.x) {
			SetFx (Direct.right);
			yield return this.transform.MoveTo(LeftPos,speed,true);
			SetFx (Direct.right);
			yield return this.transform.MoveTo(RightPos,speed,true);
		} else if (this.transform.localPosition.x >= RightPos.x) {
			SetFx (Direct.left);
			yield return this.transform.MoveTo(RightPos,speed,true);
			SetFx (Direct.left);
			yield return this.transform.MoveTo(LeftPos,speed,true);
		}else if(this.transform.localPosition.x > LeftPos.x&&this.transform.localPosition.x < RightPos.x){
			// A character between the ends but off the walk line first moves straight to
			// RightPos.y.
			if(this.transform.localPosition.y != LeftPos.y){
				yield return this.transform.MoveTo(new Vector3(this.transform.localPosition.x,RightPos.y,0f),speed,true);
			}
			// SetFx gives scale -1 for right and 1 for left, so the character keeps walking the
			// way it faces. The check uses exact values, so any other x scale skips both moves.
			if(this.transform.localScale.x==-1){
				SetFx(Direct.right);
				yield return this.transform.MoveTo(RightPos,speed,true);
			}else if(this.transform.localScale.x==1){
				SetFx(Direct.left);
				yield return this.transform.MoveTo(LeftPos,speed,true);
			}
		}
		// Range(0, 2) returns 0 or 1, so each stand state has an even chance.
		if (Random.Range(0,2) ==1) {
			SetCurSt(VillainState.stand1);
		}else{
			SetCurSt(VillainState.stand2);
		}
	}
	IEnumerator Stand1()
	{
		VillainArmature.animation.Play ("stand1",-1);
		yield return new WaitForSeconds (1f);
		VillainArmature.animation.Play("stand_transition",-1);
		// lastAnimationState is the stand_transition just played, so the wait matches its total
		// time.
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		VillainArmature.animation.Play("stand2",-1);
		yield return new WaitForSeconds(1f);
		SetCurSt (VillainState.ce_walk);
	}
	IEnumerator Stand2()
	{
		VillainArmature.animation.Play ("stand2",-1);
		yield return new WaitForSeconds (1f);
		VillainArmature.animation.Play("stand_transition",-1);
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		VillainArmature.animation.Play("stand1",-1);
		yield return new WaitForSeconds(1f);
		SetCurSt (VillainState.ce_walk);
	}
	IEnumerator CE_Stand()
	{
		VillainArmature.animation.Play ("ce_stand",-1);
		yield return null;
		SetCurSt (VillainState.ce_walk);
	}
	IEnumerator Holddown()
	{
		VillainArmature.animation.Play("holddown",-1);
		// Lifts the character 0.5 and sets z to 0.5; no next state follows.
		this.transform.position = new Vector3(this.transform.position.x,this.transform.position.y + 0.5f,0.5f);
		yield return null;
	}
	IEnumerator CE_Holddown()
	{
		VillainArmature.animation.Play("ce_holddown",-1);
		this.transform.position = new Vector3(this.transform.position.x,this.transform.position.y + 0.5f,0.5f);
		yield return null;
	}
	IEnumerator Stand_angry()
	{
		yield return this.transform._ParabolicTo (new Vector2 (this.transform.position.x, this.transform.position.y - 0.5f), 0.1f, 5f);
		VillainArmature.animation.Play("stand_angry",-1);
		// A one-frame wait before lastAnimationState's time is read for the new animation.
		yield return null;
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		if (Random.Range(0,2) ==0) {
			SetCurSt(VillainState.stand1);
		}else{
			SetCurSt(VillainState.stand2);
		}
	}
	IEnumerator CE_Stand_angry()
	{
		yield return this.transform._ParabolicTo (new Vector2 (this.transform.position.x, this.transform.position.y - 0.5f), 0.1f, 5f);
		VillainArmature.animation.Play("ce_stand_angry",-1);
		yield return null;
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		SetCurSt(VillainState.ce_stand);
	}
	IEnumerator Frozen()
	{
		VillainArmature.animation.Play("frozen",-1);
		yield return null;
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		SetCurSt(VillainState.frozen_stand);
	}
	IEnumerator Frozen_stand()
	{
		// Not stored in CurCoroutine, so the drop keeps running when the next state stops the
		// current coroutine.
		StartCoroutine (DownFloor ());
		VillainArmature.animation.Play("frozen_stand",-1);
		yield return null;
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		// Turns off collisions after the frozen stand plays, and no later state is set here.
		this.GetComponent<BoxCollider2D> ().enabled = false;
	}
	IEnumerator CE_frozen()
	{
		VillainArmature.animation.Play("ce_frozen",-1);
		yield return null;
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		SetCurSt(VillainState.ce_frozen_stand);
	}
	IEnumerator CE_frozen_stand()
	{
		StartCoroutine (DownFloor ());
		VillainArmature.animation.Play("ce_frozen_stand",-1);
		yield return null;
		yield return new WaitForSeconds(VillainArmature.animation.lastAnimationState.totalTime);
		this.GetComponent<BoxCollider2D> ().enabled = false;
	}
	IEnumerator DownFloor()
	{
			// Moves only the local y down to LeftPos.y at 7 units/s, with x kept and z set to 0.
			// The exact equality ends because MoveTowards lands on the target.
			while (this.transform.localPosition != new Vector3(this.transform.localPosition.x,LeftPos.y,0f)) {
				this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition,new Vector3(this.transform.localPosition.x,LeftPos.y,0f),7f*Time.deltaTime);
				yield return 0;
			}
			elrivexGameManager.getInstance().PlayMusic (AudioType.other,JumpDownAudio,1f,false);
	}
	void SetFx(Direct _direct)
	{
		if (_direct ==Direct.left) {
			this.transform.SetLocalScaleX (1f);
		} else {
			this.transform.SetLocalScaleX (-1f);
		}
	}
	public void SetCurSt(VillainState _st)
	{
		cur_st = _st;
		b_active = true;
	}
	public VillainState GetCurSt()
	{
		return cur_st;
	}
	void StopCurCoroutine()
	{
		// Null until the first state coroutine has started.
		if (CurCoroutine == null) {
			return;
		}
		StopCoroutine (CurCoroutine);
	}
}

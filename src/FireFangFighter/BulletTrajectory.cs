/*
 * Fires the Animator's "playing" trigger, waits one frame, then waits the current state's length.
 * Callers yielding on ShowTrajectory therefore resume when the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FireFangFighter
{

	public class BulletTrajectory : MonoBehaviour 
	{
		Animator trajectory;
		public SpriteRenderer trajectoryRender;

		void Start () 
		{
			trajectory = GetComponent<Animator>();
		}
		public IEnumerator ShowTrajectory()
		{
			trajectory.SetTrigger("playing");
			yield return null;
			yield return new WaitForSeconds(trajectory.GetCurrentAnimatorStateInfo(0).length);
		}
	}
}

/*
 * Drives a gun that turns toward the mouse and fires a shared bullet object. Turning stays off
 * until the first left click; after that, Update slerps the rotation each frame while b_roate is
 * set. attack and AttackBoat clear b_roate while they turn to a target, parent the bullet to
 * bulletCreatPos, run its effect coroutine, and then unparent it and move it aside. CreatGunPy
 * places one prefab copy at CreatPyPos, replacing any earlier copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElrivexGunLetter361 : MonoBehaviour 
{
	public Transform CreatPyPos;
	/// <summary>
	/// Latches after the first click so the click check sets b_roate only once; later, code can
	/// clear b_roate without a click turning it back on.
	/// </summary>
	private bool b_first;//按下奇奇的枪进行转向
	public bool b_roate;

	public GameObject bulletCreatPos;
	public elrivexBullet bullet;
	public GameObject FireLoop;

	public float speed = 10f;
	void Update()
	{
		if(!b_first)
		{
			if(Input.GetMouseButtonDown(0))
			{
				b_first = true;
				b_roate = true;
			}
		}
		if(b_roate)
		{
			Vector3 tar = Camera.main.ScreenToWorldPoint(Input.mousePosition)-transform.position;
			// LookRotation with forward as the axis and tar as up turns the object's local y axis
			// toward the cursor within the 2D plane.
			Quaternion end = Quaternion.LookRotation(Vector3.forward,tar);
			// Using speed*deltaTime as the slerp fraction eases the turn. At speed 10 and 60 fps,
			// each frame covers about a sixth of the remaining angle.
			transform.rotation = Quaternion.Slerp(transform.rotation,end,speed*Time.deltaTime);
		}
	}
	public void CreatGunPy(GameObject _prefab)
	{
		// Checks for exactly one child, so the spot holds at most one spawned copy as long as
		// nothing else is parented there.
		if(CreatPyPos.childCount == 1)
		{
			Destroy(CreatPyPos.GetChild(0).gameObject);
		}
		GameObject pinyin = Instantiate(_prefab);
		pinyin.ReName(_prefab.name);
		pinyin.transform.SetParent(CreatPyPos);
		pinyin.transform.localPosition = Vector3.zero;
		pinyin.transform.SetLocalScaleXY(0.8f,0.8f);
		pinyin.transform.SetlocalEulerAnglesZ(0);
		for(int j =0;j<pinyin.transform.childCount;j++)
		{
			Transform child = pinyin.transform.GetChild(j);
			for(int i = 0;i<child.childCount;i++)
			{
				// Sorting order 8 is set on the root, each child and each grandchild. Deeper
				// descendants keep their own order, and every one of these levels needs a
				// SpriteRenderer.
				child.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder = 8;
			}
			child.GetComponent<SpriteRenderer>().sortingOrder = 8;
		}
		pinyin.GetComponent<SpriteRenderer>().sortingOrder = 8;
		pinyin.GetComponent<AudioSource>().Play();
	}
	public IEnumerator attack(Vector3 pos)
	{
		b_roate = false;
		yield return transform.RoateTo(pos,10);
		bullet.transform.SetParent(bulletCreatPos.transform);
		bullet.transform.SetLocalPositionXY(0,0);
		bullet.transform.SetlocalEulerAnglesZ(0);
		yield return bullet.BulletEffect();
		// With no parent, local x 10 is a world position, so the bullet is moved out to x 10 until
		// the next shot.
		bullet.transform.parent = null;
		bullet.transform.SetLocalPositionXY(10,0);
		bullet.transform.SetlocalEulerAnglesZ(0);
		b_roate = true;
	}
	public IEnumerator AttackBoat(GameObject curBoat)
	{
		b_roate = false;
		yield return transform.RoateTo(curBoat.transform.position,10);
		bullet.transform.SetParent(bulletCreatPos.transform);
		bullet.transform.SetLocalPositionXY(0,0);
		bullet.transform.SetlocalEulerAnglesZ(0);
		yield return bullet.BulletLoop(FireLoop);
		bullet.transform.parent = null;
		bullet.transform.SetLocalPositionXY(10,0);
		bullet.transform.SetlocalEulerAnglesZ(0);
		// Unlike attack, this leaves b_roate false, so the gun stops following the mouse after
		// this call.
		FireLoop.SetActive(false);
	}
}

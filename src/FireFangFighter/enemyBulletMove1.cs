/*
 * Pooled enemy bullet. Init stops any leftover coroutine, sets the speed from the scene difficulty
 * and aims the bullet. Update then moves it along its local down axis until y reaches -4.5, where
 * it leaves EnemyBulletList and goes back to the pool. A TriggerAll bullet touching it does the
 * same.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FireFangFighter
{
	public class enemyBulletMove1 :BulletBase
	{
		float speed;
		public float speedMax = 3.0f; //移动速度
		bool ismove;
		Coroutine curCoroutine = null;

		void Update ()
		{
			if(ismove)
			{
				if(transform.position.y <=-4.5f)
				{
					ismove = false;
					Elrivex_Scene444.Instance.EnemyBulletList.Remove(gameObject);
					Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
				}
				// Translate works in local space by default. Init points local up away from the
				// player, so moving down heads toward where the player was.
				transform.Translate(Vector3.down * speed * Time.deltaTime);
			}
		}
		public void Init()
		{
			if(curCoroutine!=null)
			{
				StopCoroutine(curCoroutine);
				curCoroutine = null;
			}
			// Example: speedMax 3 and difficulty 6 give 3 + 6/3 = 5 units per second. The 3f
			// divisor keeps the division in floats.
			speed = speedMax+Elrivex_Scene444.Instance.i_difficultyValue/3f;
			transform.SetlocalEulerAnglesZ(0);
			Vector3 awayFromPlayer = transform.position - Elrivex_Scene444.Instance.GetFighterPlayerPosition();
			transform.rotation = Quaternion.LookRotation(Vector3.forward,awayFromPlayer);
			ismove = true;
		}
		void OnTriggerEnter2D(Collider2D collision) 
		{
			if(collision.GetComponent<BulletBase>() == null)
			{
				return;
			}
			if(collision.GetComponent<BulletBase>().CurTpye == TriggerType.TriggerAll)
			{
				Elrivex_Scene444.Instance.EnemyBulletList.Remove(gameObject);
				Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
			}
		}
	}
}

/*
 * Pooled enemy bullet that moves along its local down axis at speedMax plus a third of the scene
 * difficulty. It leaves EnemyBulletList and returns to the pool below y -4.5, or when a TriggerAll
 * bullet touches it. Unlike enemyBulletMove1, Init leaves the rotation as it is.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FireFangFighter
{
	public class enemyBulletMove2 : BulletBase  //敌方子弹
	{
		public float speedMax = 4.0f; //移动速度
		float speed;
		bool ismove;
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
				transform.Translate(Vector3.down * speed * Time.deltaTime);
			}
		}
		public void Init()
		{
			// Example: 4 + 3/3 gives 5 units per second at difficulty 3.
			speed = speedMax+Elrivex_Scene444.Instance.i_difficultyValue/3f;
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

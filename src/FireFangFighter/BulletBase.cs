/*
 * Shared bullet fields. Enemy bullets return themselves to the pool when a collider carrying a
 * BulletBase with CurTpye TriggerAll touches them.
 */
using UnityEngine;

namespace FireFangFighter
{
	public class BulletBase : MonoBehaviour 
	{
		public enum TriggerType{TriggerAll,TriggerFighter}  //触发器类型

		public float ATK; //攻击力
		public Transform BulletHead; //子弹头
		public TriggerType CurTpye = TriggerType.TriggerFighter; //触发器类型
	}
}

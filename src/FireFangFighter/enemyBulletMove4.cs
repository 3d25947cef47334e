/*
 * Moves a fan bullet after Init sets its z rotation; Update translates along local down, so the
 * angle sets the direction, and gives the bullet back to the pool below y = -4.5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FireFangFighter
{
    public class enemyBulletMove4 : BulletBase
    {
        private bool ismove;
        public float speed = 2;

        void Update()
        {
            if (ismove)
            {
                //播放销毁,小于-4.5的y值
                if (transform.position.y <= -4.5f)
                {
                    ismove = false;
                    Elrivex_Scene444.Instance.EnemyBulletList.Remove(gameObject);
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
                }

                transform.Translate(Vector3.down * speed * Time.deltaTime);
            }
        }
        public void Init(float angle)
        {
            transform.SetlocalEulerAnglesZ(angle);
            ismove = true;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Only a BulletBase whose CurTpye is TriggerAll removes this bullet; other colliders,
            // including ones without BulletBase, are ignored.
            if (collision.GetComponent<BulletBase>() == null)
                return;
            if (collision.GetComponent<BulletBase>().CurTpye == TriggerType.TriggerAll)
            {
                Elrivex_Scene444.Instance.EnemyBulletList.Remove(gameObject);
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
            }
        }
    }
}

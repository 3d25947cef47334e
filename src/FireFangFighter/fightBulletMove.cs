/*
 * Moves a player bullet along its local up after Init and gives it back to the pool when
 * deleteTime runs out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FireFangFighter
{
    public class fightBulletMove : BulletBase
    {
        public float speed;
        bool ismove;
        public float deleteTime = 0.5f;
        void Update()
        {
            if (ismove)
            {
                deleteTime -= Time.deltaTime;
                if (deleteTime <= 0)
                {
                    ismove = false;
                    // Reset to a fixed 0.5 before pooling, so a reused bullet gets a fresh
                    // lifetime whatever value the inspector set.
                    deleteTime = 0.5f;
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
                }

                transform.Translate(Vector3.up * speed * Time.deltaTime);
            }
        }
        /// <summary>
        /// 飞机开火子弹移动
        /// </summary>
        public void Init()
        {
            ismove = true;
        }
    }
}

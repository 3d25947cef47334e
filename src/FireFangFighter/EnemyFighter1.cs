/*
 * Drives a small enemy that crosses the screen diagonally from the top edge, fires one shot
 * partway down and can be shot by the player. Start gives it a random skin and builds the drop
 * list. Init is called on each reuse: it scales health and speed by difficulty and starts
 * MoveToEnd. Reaching the bottom end point or dying removes the enemy from EnemyList and gives it
 * back through GameObjectPoolSetInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FireFangFighter
{
    public class EnemyFighter1 : FighterBase
    {
        public GameObject[] PyPrefabs;

        public GameObject bullet;
        public Transform creatpy;
        public Transform creatbullet;
        public GameObject EnemyExplode;
        public GameObject bulletAirExplode;

        public float speedMax = 2;
        private float speed;
        public float HpMax = 1f;
        private float Hp;
        public int enemyScore = 2;
        private int CreatItemProb = 5;

        Coroutine CurCoroutine = null;

        private void Start()
        {
            CurItemListAdd();


            // Random.Range with ints excludes the upper bound, so any index of PyPrefabs can be
            // picked; the array must not be empty.
            GameObject skin = Instantiate<GameObject>(PyPrefabs[UnityEngine.Random.Range(0, PyPrefabs.Length)]);
            skin.transform.SetParent(creatpy);
            skin.transform.SetLocalPositionXY(0, 0);
            skin.transform.SetLocalScaleXY(1, 1);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Stopping the previous run keeps a reused object from having two movement coroutines
            // at once.
            if (CurCoroutine != null)
            {
                StopCoroutine(CurCoroutine);
                CurCoroutine = null;
            }
            Hp = HpMax * Elrivex_Scene444.Instance.i_difficultyValue;
            // Example: with i_difficultyValue 3 and the defaults, Hp is 1 * 3 = 3 and speed is 2 +
            // 3 / 3 = 3 units per second.
            speed = speedMax + Elrivex_Scene444.Instance.i_difficultyValue / 3f;
            transform.position = new Vector3(UnityEngine.Random.Range(-4.5f, 4.5f), 5, 0);
            // The end point is always on the other side: a spawn at x = -2 heads for x in 3..5,
            // and a spawn at x = 1 heads for x in -5..-3, both at y = -5.
            CurCoroutine = StartCoroutine(MoveToEnd(new Vector3((transform.position.x <= 0) ? UnityEngine.Random.Range(3f, 5f) : UnityEngine.Random.Range(-5f, -3f), -5, 0)));
        }
        /// <summary>
        /// 移动到终点
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        IEnumerator MoveToEnd(Vector3 target)
        {
            while (transform.position != target)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
                // The shot fires only while the collider is still disabled, so it happens once per
                // pass, and the enemy cannot be hit until it has fired.
                if (!GetComponent<PolygonCollider2D>().enabled)
                {
                    //到达指定位置发射炮弹
                    if (transform.position.y <= 3.5f)
                    {
                        Onfire();
                        GetComponent<PolygonCollider2D>().enabled = true;
                    }
                }

                yield return 0;
            }
            Elrivex_Scene444.Instance.EnemyList.Remove(gameObject);
            Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
        }

        private void Onfire()
        {
            GameObject shot = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(bullet);
            Elrivex_Scene444.Instance.EnemyBulletList.Add(shot);
            shot.transform.SetLocalScaleXY(0.7f, 0.7f);
            shot.transform.position = creatbullet.position;
            shot.GetComponent<enemyBulletMove1>().Init();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag.Equals("fighterbullet"))
            {
                Hp -= collision.GetComponent<fightBulletMove>().ATK;
                if (Hp <= 0)
                {
                    Elrivex_Scene444.Instance.EnemyList.Remove(gameObject);
                    Elrivex_Scene444.Instance.CurScore += enemyScore;
                    //销毁当前物体同时生成奖励
                    if (UnityEngine.Random.Range(0, CreatItemProb) == 0)
                    {
                        GameObject item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(CurItemList[UnityEngine.Random.Range(0, CurItemList.Count)]);
                        item.transform.position = transform.position;
                    }
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);

                    Elrivex_Scene444.Instance.playParticle(EnemyExplode, transform.position);
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);

                }
                else
                {
                    Elrivex_Scene444.Instance.playParticle(bulletAirExplode, collision.GetComponent<BulletBase>().BulletHead.position);
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                }
            }
        }
    }
}

/*
 * Drives the second enemy fighter type, which follows the same life cycle as EnemyFighter1 but has
 * no random skin. Init scales Hp and speed by difficulty and starts MoveToEnd, and the collider
 * stays off until the single shot at y <= 3. OnTriggerEnter2D takes the player's bullet damage,
 * adds score and may drop an item. The object leaves EnemyList and goes back to the pool either at
 * the bottom end point or on death.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FireFangFighter
{
    public class EnemyFighter2 : FighterBase
    {
        public GameObject bullet;
        public Transform creatbullet;
        public GameObject EnemyExplode;
        public GameObject bulletAirExplode;

        public float speedMax = 3;
        private float speed;
        public float HpMax = 3f;
        private float Hp;
        public int enemyScore = 4;
        private int CreatItemProb = 5;

        public void Init()
        {
            if (CurCoroutine != null)
            {
                StopCoroutine(CurCoroutine);
                CurCoroutine = null;
            }
            // Example: with i_difficultyValue 2 and the defaults, Hp is 3 * 2 = 6 and speed is 3 +
            // 2 / 3, about 3.67.
            Hp = HpMax * Elrivex_Scene444.Instance.i_difficultyValue;
            speed = speedMax + Elrivex_Scene444.Instance.i_difficultyValue / 3f;
            transform.position = new Vector3(UnityEngine.Random.Range(-4.5f, 4.5f), 5, 0);
            CurCoroutine = StartCoroutine(MoveToEnd(new Vector3((transform.position.x <= 0) ? UnityEngine.Random.Range(3f, 5f) : UnityEngine.Random.Range(-5f, -3f), -5, 0)));
        }
        Coroutine CurCoroutine = null;
        private void Start()
        {
            // Fills CurItemList once per component; the drop roll on death picks from it.
            CurItemListAdd();
        }

        IEnumerator MoveToEnd(Vector3 target)
        {
            // MoveTowards never overshoots, so the loop ends on the exact target and the enemy is
            // pooled there.
            while (transform.position != target)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

                if (!GetComponent<PolygonCollider2D>().enabled)
                {
                    //到达指定位置发射炮弹
                    if (transform.position.y <= 3)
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
            shot.transform.position = creatbullet.position;
            shot.GetComponent<enemyBulletMove2>().Init();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag.Equals("fighterbullet"))
            {
                // In both branches the hitting bullet is given back to the pool; only the killing
                // hit adds score, rolls a drop and plays EnemyExplode.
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

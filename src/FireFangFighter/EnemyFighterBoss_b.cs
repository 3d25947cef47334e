/*
 * Runs the larger boss. init resets it above the screen with health scaled by difficulty, and Init
 * slides it in to (0, 1.5) before it can be hit. MoveOnPath then loops through MovePoss forever,
 * launching attacks at certain waypoints. OnFire1 shows warning trajectories and then fires two
 * beams from pos1 and pos2, while OnFire2 sprays a four-bullet fan from pos3. OnTriggerEnter2D
 * shrinks the health bar and gives mid-fight drops; on death it gives rewards, clears
 * Elrivex_Scene444.Instance.b_wait and returns any attached beams and the boss to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FireFangFighter
{
    public class EnemyFighterBoss_b : FighterBase
    {
        public GameObject bullet3;
        public GameObject bullet4;
        public Transform pos1;
        public Transform pos2;
        public Transform pos3;
        public BulletTrajectory[] trajectory;
        public float[] Angles = { -100, -50, 50, 100};
        public Transform bloodBar;
        public GameObject EnemyExplode;
        public GameObject bulletAirExplode;

        public float speed = 1f;
        public Vector3[] MovePoss;
        public float Hp = 1000f;
        private float HpMax = 1000;
        /// <summary>
        /// Full width of the health bar: losing all of HpMax moves bloodBar from its start at -0.57
        /// to -1.71.
        /// </summary>
        private float bloodLength = 1.14f;

        public int enemyScore = 200;
        private int CreatItemProb = 1;

        Coroutine CurCoroutine = null;
        AudioSource warAudioSource;
        private void Start()
        {
            warAudioSource = GetComponent<AudioSource>();
        }
        public void init()
        {
            if (CurCoroutine != null)
            {
                StopCoroutine(CurCoroutine);
                CurCoroutine = null;
            }
            transform.SetPositionXY(0, 6);
            Hp = 1000 * Elrivex_Scene444.Instance.i_difficultyValue;
            HpMax = 1000 * Elrivex_Scene444.Instance.i_difficultyValue;
            bloodBar.SetLocalPositionX(-0.57f);
            bloodBar.parent.gameObject.SetActive(false);
            // CurCoroutine tracks Init and later MoveOnPath, so a new init stops whichever is
            // running; attack coroutines started along the path are not tracked and are not
            // stopped.
            CurCoroutine = StartCoroutine(Init());
        }


        IEnumerator Init()
        {
            yield return transform.MoveTo(new Vector3(0, 1.5f, 0), speed, false);
            CurCoroutine = StartCoroutine(MoveOnPath());
            bloodBar.parent.gameObject.SetActive(true);
            GetComponent<PolygonCollider2D>().enabled = true;

        }
        IEnumerator MoveOnPath()
        {
            int _index = 0;
            while (true)
            {
                yield return transform.MoveTo(MovePoss[_index], speed, false);
                // Arriving at index 1 or 6 starts the beam attack and at 3 or 7 the fan, indices
                // that exist only if MovePoss is long enough; the attacks run on their own while
                // the boss keeps moving.
                if (_index == 3 || _index == 7)
                    StartCoroutine(OnFire2());
                else if (_index == 1 || _index == 6)
                    StartCoroutine(OnFire1());
                if(_index< MovePoss.Length - 1)
                    _index++;
                else if (_index == MovePoss.Length-1)
                {
                    _index = 0;
                }
            }
        }

        IEnumerator OnFire1()
        {
            warAudioSource.Play();
            // All trajectories play together; only the last one is waited on, so the beams appear
            // when it ends. With no trajectories the beams fire at once.
            for (int i = 0; i < trajectory.Length; i++)
            {
                if (i == trajectory.Length - 1)
                    yield return trajectory[i].ShowTrajectory();
                else
                    StartCoroutine(trajectory[i].ShowTrajectory());
            }
            warAudioSource.Stop();
            GameObject beam1 = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(bullet3);
            beam1.transform.SetParent(pos1);
            beam1.transform.SetLocalPositionXY(0, 0);
            GameObject beam2 = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(bullet3);
            beam2.transform.SetParent(pos2);
            beam2.transform.SetLocalPositionXY(0, 0);

            StartCoroutine(beam1.GetComponent<enemyBulletMove3>().attack());
            // Only beam2's attack is waited on before both beams are given back; attack() detaches
            // each beam from its mount when it finishes.
            yield return beam2.GetComponent<enemyBulletMove3>().attack();
            Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(beam1);
            Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(beam2);

        }

        IEnumerator OnFire2()
        {
            GameObject fanBullet = null;
            // The count is fixed at 4, so Angles needs at least four entries; each bullet's Init
            // takes one as its z rotation.
            for (int i = 0; i < 4; i++)
            {
                fanBullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(bullet4);
                fanBullet.transform.position = pos3.position;
                fanBullet.GetComponent<enemyBulletMove4>().Init(Angles[i]);
            }
            yield return null;

        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag.Equals("fighterbullet"))
            {
                Hp -= collision.GetComponent<fightBulletMove>().ATK;
                // Example: with HpMax 1000 and ATK 2, the bar moves left by 1.14 / 1000 * 2 =
                // 0.00228.
                bloodBar.SetLocalPositionX(bloodBar.localPosition.x - bloodLength / HpMax * collision.GetComponent<fightBulletMove>().ATK);
                if (Hp <= 0)
                {
                    Elrivex_Scene444.Instance.EnemyBossList.Remove(gameObject);
                    Elrivex_Scene444.Instance.CurScore += enemyScore;


                    //销毁当前物体同时生成奖励
                    GameObject item = null;
                    // CreatItemProb is 1, so Random.Range(0, 1) is always 0 and every kill drops
                    // one random BulletItems entry and two LifeItem.
                    if (UnityEngine.Random.Range(0, CreatItemProb) == 0)
                    {
                        item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(BulletItems[UnityEngine.Random.Range(0, BulletItems.Length)]);
                        item.transform.position = transform.position;

                        item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(LifeItem);
                        item.transform.position = transform.position;

                        item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(LifeItem);
                        item.transform.position = transform.position;
                    }
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);

                    Elrivex_Scene444.Instance.b_wait = false;
                    Elrivex_Scene444.Instance.playParticle(EnemyExplode, transform.position);
                    // A beam still mid-attack is parented to pos1, since attack() detaches only at
                    // its end, so it is given back to the pool and detached here.
                    if (pos1.childCount == 1)
                    {
                        Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(pos1.GetChild(0).gameObject);
                        pos1.GetChild(0).parent = null;
                    }
                    if (pos2.childCount == 1)
                    {
                        Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(pos2.GetChild(0).gameObject);
                        pos2.GetChild(0).parent = null;
                    }
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
                }
                else
                {
                    Elrivex_Scene444.Instance.playParticle(bulletAirExplode, collision.GetComponent<BulletBase>().BulletHead.position);
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);

                    // Each drop comes once, on the hit that takes Hp down to or past 70% or 40% of
                    // HpMax.
                    if (Hp <= HpMax * 0.7f && Hp + collision.GetComponent<fightBulletMove>().ATK > HpMax * 0.7f)
                    {
                        GameObject item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(BulletItems[UnityEngine.Random.Range(0, BulletItems.Length)]);
                        item.transform.position = transform.position;
                    }
                    if (Hp <= HpMax * 0.4f && Hp + collision.GetComponent<fightBulletMove>().ATK > HpMax * 0.4f)
                    {
                        GameObject item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(protectItem);
                        item.transform.position = transform.position;
                    }
                }
            }
        }
    }
}

/*
 * Runs the smaller boss with the same life cycle as EnemyFighterBoss_b. init places it above the
 * screen with Hp and HpMax set to 100 times the difficulty. Init brings it to (0, 1.5) and only
 * then shows the health bar and enables hits. MoveOnPath swings it between three points, firing a
 * beam each time it reaches the center. Death gives score and items, clears b_wait and returns the
 * boss and any attached beam to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FireFangFighter
{
    public class EnemyFighterBoss_s : FighterBase
    {
        public GameObject bullet;
        public Transform pos1;
        public BulletTrajectory trajectory;
        public Transform bloodBar;
        public GameObject EnemyExplode;
        public GameObject bulletAirExplode;

        public float speed = 1f;
        public Vector3 leftpos;
        public Vector3 centerpos;
        public Vector3 rightpos;
        public float Hp = 100f;
        private float HpMax = 100;
        private float bloodLength = 1.14f;

        public int enemyScore = 100;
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
            Hp = 100 * Elrivex_Scene444.Instance.i_difficultyValue;
            HpMax = 100 * Elrivex_Scene444.Instance.i_difficultyValue;
            // Puts the bar at full width; each hit then slides it left in proportion to damage
            // over HpMax.
            bloodBar.SetLocalPositionX(-0.57f);
            bloodBar.parent.gameObject.SetActive(false);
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
            // Order per loop: left, center (fire), right, center (fire); OnFire runs on its own so
            // the boss keeps moving while the beam plays.
            while (true)
            {
                yield return transform.MoveTo(leftpos, speed, false);

                yield return transform.MoveTo(centerpos, speed, false);
                StartCoroutine(OnFire());

                yield return transform.MoveTo(rightpos, speed, false);
                yield return transform.MoveTo(centerpos, speed, false);
                StartCoroutine(OnFire());
            }
        }

        IEnumerator OnFire()
        {
            warAudioSource.Play();
            // Waits for the warning trajectory to finish, with the warning sound playing, before
            // the beam appears.
            yield return trajectory.ShowTrajectory();
            warAudioSource.Stop();
            GameObject beam = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(bullet);
            beam.transform.SetParent(pos1);
            beam.transform.SetLocalPositionXY(0, 0);
            // The beam is given back after its attack, which has already detached it from pos1.
            yield return beam.GetComponent<enemyBulletMove3>().attack();
            Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(beam);
        }



        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag.Equals("fighterbullet"))
            {
                Hp -= collision.GetComponent<fightBulletMove>().ATK;
                // Example: with difficulty 1, HpMax is 100 and a hit of ATK 1 moves the bar 1.14 /
                // 100 = 0.0114 left.
                bloodBar.SetLocalPositionX(bloodBar.localPosition.x - bloodLength / HpMax * collision.GetComponent<fightBulletMove>().ATK);
                if (Hp <= 0)
                {
                    Elrivex_Scene444.Instance.EnemyBossList.Remove(gameObject);
                    Elrivex_Scene444.Instance.CurScore += enemyScore;

                    //销毁当前物体同时生成奖励
                    GameObject item = null;
                    // CreatItemProb is 1, so this always holds: every kill drops one random
                    // BulletItems entry plus, with even odds from Random.Range(0, 2), either
                    // LifeItem or protectItem.
                    if (UnityEngine.Random.Range(0, CreatItemProb) == 0)
                    {
                        item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(BulletItems[UnityEngine.Random.Range(0, BulletItems.Length)]);
                        item.transform.position = transform.position;
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(LifeItem);
                            item.transform.position = transform.position;

                        }
                        else
                        {
                            item = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(protectItem);
                            item.transform.position = transform.position;

                        }
                    }
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);

                    Elrivex_Scene444.Instance.b_wait = false;
                    Elrivex_Scene444.Instance.playParticle(EnemyExplode, transform.position);
                    // A beam still mid-attack stays parented to pos1, so it is given back to the
                    // pool and detached along with the boss.
                    if (pos1.childCount == 1)
                    {
                        Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(pos1.GetChild(0).gameObject);
                        pos1.GetChild(0).parent = null;
                    }
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
                }
                else
                {
                    // Non-lethal hits only play the small burst at the bullet's BulletHead and
                    // give the bullet back; unlike the larger boss there are no mid-fight drops.
                    Elrivex_Scene444.Instance.playParticle(bulletAirExplode, collision.GetComponent<BulletBase>().BulletHead.position);
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                }
            }
        }
    }
}

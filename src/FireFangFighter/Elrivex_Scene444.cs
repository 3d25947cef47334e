/*
 * Runs the fighter round and exposes itself as a static Instance that the record panel and
 * particles use. Update counts a 40 second timer down. When it expires, Update raises the
 * small-boss flag for the first three times and the big-boss flag for the fourth. CreatEnemyUpdate
 * reads those flags. It spawns a regular fighter every second, or a boss followed by escort waves
 * until b_wait turns false, and then restarts the timer. The class also scrolls two looping
 * backgrounds, runs star and stone effects, and refreshes the score text every fifth frame. One
 * GameObjectPool supplies all spawned objects and takes them back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
namespace FireFangFighter
{
    public class Elrivex_Scene444 : MonoBehaviour
    {
        public static Elrivex_Scene444 Instance = null;              //单例
        public GameObject bg1;                  //背景图片1
        public GameObject bg2;                  //背景图片2
        public FighterPlayer fighterPlayer;             //玩家飞机类
        /// <summary>
        /// Also restored after every boss fight.
        /// </summary>
        public const float playingTimeMax = 40;         //玩一场的限时
        /// <summary>
        /// Counts small bosses since the last big boss, ranging from 0 to 3.
        /// </summary>
        private int smallBossNum = 0;               //小Boss的数量
        public bool b_palyingTime;      //是否开始计时
        public float playingTime;               //计时变量

        /// <summary>
        /// Set true when a boss spawns. Nothing in this class clears it, and the escort loop keeps
        /// spawning until it is false.
        /// </summary>
        public bool b_wait;         //是否在播放小boss的警告动画，也可以理解成是否在玩
        public GameObject enemyFight1;
        public GameObject enemyFight2;
        public GameObject enemyFightBoss_s;
        public GameObject enemyFightBoss_b;
        /// <summary>
        /// The spawn loop runs while this is false. Setting it true ends the loop at its next
        /// check, and the coroutine then resets it to false.
        /// </summary>
        public bool b_creatEnemy; 
        private bool b_enemyFight1 = true;
        private bool b_enemyFightBoss_s = false;
        private bool b_enemyFightBoss_b = false;
        /// <summary>
        /// Rises by 0.1 per small boss and 0.2 per big boss, and is reset to 1 by Init. It is not
        /// read in this class.
        /// </summary>
        public float i_difficultyValue = 1.0f;
        public const float fcreatTimeMax = 1;
        private GameObjectPool m_pool = new GameObjectPool();
        /// <summary>
        /// These lists track live spawned objects so ElrivexRecord can return all of them to the
        /// pool on replay.
        /// </summary>
        public List<GameObject> EnemyList = new List<GameObject>();
        public List<GameObject> EnemyBossList = new List<GameObject>();
        public List<GameObject> EnemyBulletList = new List<GameObject>();

        public Star[] Stars;
        public ElrivexStoneMove[] Stones;
        public ElrivexRecord Record;

        public Text CurScoreText;
        public int CurScore;

        public AudioClip BGM4;
        private void Awake()
        {
            Instance = this;
        }
        void Start()
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM4, 0.8f, false);
            StartCoroutine(CreatStoneLoop());
            StartCoroutine(StarMoveLoop());
            Init();
        }
        public GameObject MaskError;
        public IEnumerator PlayMaskError(float time)
        {
            MaskError.SetActive(true);
            yield return new WaitForSeconds(time);
            MaskError.SetActive(false);
        }
        /// <summary>
        /// Resets the wave state for a new round. ElrivexRecord calls this on replay after it has
        /// returned all enemies to the pool.
        /// </summary>
        public void Init()
        {
            i_difficultyValue = 1;
            smallBossNum = 0;
            CurScore = 0;
            playingTime = playingTimeMax;
            b_palyingTime = true;
            b_enemyFight1 = true;
            b_enemyFightBoss_s = false;
            b_enemyFightBoss_b = false;
            // The player's own Init coroutine runs alongside the new spawn coroutine.
            StartCoroutine(fighterPlayer.Init());
            StartCoroutine(CreatEnemyUpdate());
        }
        IEnumerator CreatEnemyUpdate()
        {
            // One second passes before the first spawn.
            yield return new WaitForSeconds(1);
            while (!b_creatEnemy)
            {
                if (b_enemyFight1)
                {
                    GameObject enemy = null;
                    // The integer Range excludes 10, so it yields 0 to 9, giving fighter type 2 a
                    // 1 in 10 chance.
                    if (Random.Range(0, 10) == 0)
                    {
                        enemy = m_pool.GameObjectPoolGetInfo(enemyFight2);
                        enemy.GetComponent<EnemyFighter2>().Init();
                    }
                    else
                    {
                        enemy = m_pool.GameObjectPoolGetInfo(enemyFight1);
                        enemy.GetComponent<EnemyFighter1>().Init();
                    }
                    EnemyList.Add(enemy);
                    // This gives one regular fighter per fcreatTimeMax, which is one second.
                    yield return new WaitForSeconds(fcreatTimeMax);
                }
                else if (b_enemyFightBoss_s)
                {
                    // The flag is cleared at once so this boss spawns only once.
                    b_enemyFightBoss_s = false;
                    GameObject enemy = m_pool.GameObjectPoolGetInfo(enemyFightBoss_s);
                    enemy.GetComponent<EnemyFighterBoss_s>().init();
                    EnemyBossList.Add(enemy);
                    // The warning mask shows for three seconds while the boss enters.
                    StartCoroutine(PlayMaskError(3));
                    b_wait = true;
                    while (b_wait)
                    {
                        // Escorts spawn every three seconds, using the same 1 in 10 type choice.
                        if (Random.Range(0, 10) == 0)
                        {
                            enemy = m_pool.GameObjectPoolGetInfo(enemyFight2);
                            enemy.GetComponent<EnemyFighter2>().Init();
                        }
                        else
                        {
                            enemy = m_pool.GameObjectPoolGetInfo(enemyFight1);
                            enemy.GetComponent<EnemyFighter1>().Init();
                        }
                        EnemyList.Add(enemy);
                        yield return new WaitForSeconds(3);
                    }
                    // After a small boss, the count rises and regular waves and the 40 second
                    // timer resume. Example: after the third small boss the count is 3, so the
                    // next timeout picks the big boss.
                    smallBossNum++;
                    i_difficultyValue += 0.1f;
                    b_enemyFight1 = true;
                    playingTime = playingTimeMax;
                    b_palyingTime = true;
                }
                else if (b_enemyFightBoss_b)
                {
                    b_enemyFightBoss_b = false;
                    GameObject enemy = m_pool.GameObjectPoolGetInfo(enemyFightBoss_b);
                    enemy.GetComponent<EnemyFighterBoss_b>().init();
                    EnemyBossList.Add(enemy);
                    StartCoroutine(PlayMaskError(3));
                    b_wait = true;
                    while (b_wait)
                    {
                        if (Random.Range(0, 10) == 0)
                        {
                            enemy = m_pool.GameObjectPoolGetInfo(enemyFight2);
                            enemy.GetComponent<EnemyFighter2>().Init();
                        }
                        else
                        {
                            enemy = m_pool.GameObjectPoolGetInfo(enemyFight1);
                            enemy.GetComponent<EnemyFighter1>().Init();
                        }
                        EnemyList.Add(enemy);
                        // The big boss gets escorts every four seconds instead of three.
                        yield return new WaitForSeconds(4);
                    }
                    // Resetting to 0 makes the cycle of three small bosses then one big boss
                    // repeat.
                    smallBossNum = 0;
                    i_difficultyValue += 0.2f;
                    b_enemyFight1 = true;
                    playingTime = playingTimeMax;
                    b_palyingTime = true;
                }
                
            }
            b_creatEnemy = false;
        }
        void Update()
        {

            // When the timer reaches 0 it stops, and a boss is chosen from smallBossNum: 0, 1 or 2
            // gives a small boss, 3 gives the big one.
            if (b_palyingTime)
            {
                playingTime -= Time.deltaTime;
                if (playingTime <= 0)
                {
                    b_palyingTime = false;
                    if (smallBossNum < 3)
                    {
                        b_enemyFightBoss_s = true;
                        b_enemyFight1 = false;
                    }
                    else if (smallBossNum == 3)
                    {
                        b_enemyFightBoss_b = true;
                        b_enemyFight1 = false;
                    }
                }
            }
            // Both backgrounds slide down one unit per second. One that passes y -7.1 jumps to
            // 7.1, a 14.2 unit wrap. The wrapped one gets sorting order 1 and the other gets 0.
            bg1.transform.Translate(Vector3.down * Time.deltaTime);
            bg2.transform.Translate(Vector3.down * Time.deltaTime);
            if (bg1.transform.position.y <= -7.1f)
            {
                bg1.transform.SetPositionY(7.1f);
                bg1.GetComponent<SpriteRenderer>().sortingOrder = 1;
                bg2.GetComponent<SpriteRenderer>().sortingOrder = 0;
            }
            if (bg2.transform.position.y <= -7.1f)
            {
                bg2.transform.SetPositionY(7.1f);
                bg1.GetComponent<SpriteRenderer>().sortingOrder = 0;
                bg2.GetComponent<SpriteRenderer>().sortingOrder = 1;
            }
        }
        void LateUpdate()
        {
            // The score text is rebuilt only every fifth frame, not every frame.
            if (Time.frameCount % 5 == 0)
            {
                CurScoreText.text = CurScore.ToString();
            }
        }
        public Vector3 GetFighterPlayerPosition()
        {
            return fighterPlayer.transform.position;
        }
        public void playParticle(GameObject curparticle, Vector3 pos)
        {
            // Takes a pooled copy of the effect. ParticelBase returns it to this same pool after
            // its own delete time.
            GameObject particle = m_pool.GameObjectPoolGetInfo(curparticle);
            particle.transform.position = pos;
            particle.GetComponent<ParticelBase>().play();
        }
        // 对象池
        public GameObjectPool GetPool()
        {
            return m_pool;
        }

        IEnumerator StarMoveLoop()
        {
            while (true)
            {
                // Runs one randomly chosen star at a time and waits for its flight to end before
                // picking again. The same star can be picked twice in a row.
                yield return Stars[Random.Range(0, Stars.Length)].StarMoveLoop();
            }
        }

        IEnumerator CreatStoneLoop()
        {
            while (true)
            {
                // The five seconds are counted with deltaTime, so they follow the game's time
                // scale.
                float timeLeft = 5;
                while (timeLeft > 0)
                {
                    yield return null;
                    timeLeft -= Time.deltaTime;
                }
                {
                    // Random.Range(1, 3) with integers gives 1 or 2. That many indices within the
                    // Stones range come from GetRandoms, and each chosen stone starts moving.
                    int[] index = elrivexGameManager.getInstance().GetRandoms(Random.Range(1, 3), 0, Stones.Length, false);
                    for (var i = 0; i < index.Length; i++)
                    {
                        Stones[index[i]].StoneMoveLoop();
                    }
                    yield return null;
                }
            }
        }
    }
}

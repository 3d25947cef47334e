/*
 * Drives the player's fighter: a mouse drag moves it inside a fixed box and, every tenth frame
 * while held, fires the current bullet pattern with its sound, while trigger contacts apply
 * damage, spend shield charges or apply pickups. Awake builds four dictionaries keyed by the six
 * bullet names, which link each name to a prefab, a fire method, an upgrade count and a sound.
 * FireAction and CurBulletName hold the active weapon. Init must run before play because it is
 * where FireAction is first set and the collider enabled. Bullets, enemies and pickups are taken
 * from and returned to the pool and lists of Elrivex_Scene444.Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
namespace FireFangFighter
{
    /// <summary>
    /// 玩家飞机
    /// </summary>
    public class FighterPlayer : MonoBehaviour
    {
        /// <summary>
        /// Last world-space mouse position seen while dragging; Vector3.zero means there is no
        /// previous sample, so the first drag frame after a press only records a position and does
        /// not move the fighter.
        /// </summary>
        private Vector3 lastmouseposition = Vector3.zero;
        public GameObject cover;
        /// <summary>
        /// Shield charges: while above zero, each non-boss hit costs one charge instead of health,
        /// and a boss contact drops it straight to zero.
        /// </summary>
        private int iCoverNum;
        public GameObject Curfighter;
        /// <summary>
        /// 拖尾火焰动画
        /// </summary>
        public Animator CurfighterAnima;
        /// <summary>
        /// 监测鼠标按下
        /// </summary>
        private bool b_fire;
        /// <summary>
        /// Resting point reached at the end of Init; its y of -2.2 is also the lowest y that
        /// OnMouseDrag allows.
        /// </summary>
        private Vector3 startPos = new Vector3(0, -2.2f, 0);
        /// <summary>
        /// Hash of the animator's "st" integer, set to 0, 1 or 2 for no horizontal move, a leftward
        /// move and a rightward move.
        /// </summary>
        private int animatorId = Animator.StringToHash("st");
        /// <summary>
        /// Key into the bullet dictionaries for the active weapon; it also picks the sound played
        /// with each volley.
        /// </summary>
        private string CurBulletName = "fightBullet1";
        /// <summary>
        /// 发射子弹动作
        /// </summary>
        private UnityEngine.Events.UnityAction FireAction;
        /// <summary>
        /// 其他的发射类型
        /// </summary>
        public Transform creatposC;
        public Transform creatposL;
        public Transform creatposR;
        /// <summary>
        /// 子弹预设体
        /// </summary>
        public GameObject[] bulletPrefabs;
        /// <summary>
        /// 子弹预设体子弹类型字典
        /// </summary>
        private Dictionary<string, GameObject> bulletPrefabsDictionary = new Dictionary<string, GameObject>();
        /// <summary>
        /// 子弹发射类型的动作字典
        /// </summary>
        private Dictionary<string, UnityEngine.Events.UnityAction> BulletActionsDictionary = new Dictionary<string, UnityEngine.Events.UnityAction>();
        /// <summary>
        /// 子弹不同类型道具的数量
        /// </summary>
        private Dictionary<string, int> BulletItemNumsDictionary = new Dictionary<string, int>();
        /// <summary>
        /// 子弹类型是否使用超过某个时间
        /// </summary>
        private bool b_time;
        /// <summary>
        /// Seconds left on the current weapon pickup; each pickup resets it to ftimeMax (10), and
        /// Update counts it down only while b_time is set.
        /// </summary>
        private float ftime;
        private const float ftimeMax = 10;
        /// <summary>
        /// 子弹发射概率
        /// </summary>
        private int bulletProb = 10;
        public AudioClip[] audioClip;
        private Dictionary<string, AudioClip> bulletAudioClipsDictionary = new Dictionary<string, AudioClip>();
        /// <summary>
        /// 声音播放器
        /// </summary>
        AudioSource CurAudioSource;
        /// <summary>
        /// 道具声音
        /// </summary>
        public AudioClip GetItemClip;
        public Troughbar troughbar;
        /// <summary>
        /// Enemy ATK values are subtracted from this and it is shown on troughbar as Hp / iHpMax,
        /// e.g. 2 / 3 after one point of damage.
        /// </summary>
        private float Hp = fHpMax;
        private const float fHpMax = 3;
        private const float iHpMax = 3; //玩家生命总值
        /// <summary>
        /// 死亡
        /// </summary>
        public GameObject EnemyExplode;
        public GameObject FighterExplode;
        public GameObject CoverParticle;
        public GameObject bulletAirExplode;
        void Awake()
        {
            // Index i of bulletPrefabs and audioClip belongs to "fightBullet{i+1}", so both arrays
            // need at least six entries or Awake throws; every weapon starts with an upgrade count
            // of 0.
            bulletPrefabsDictionary.Add("fightBullet1", this.bulletPrefabs[0]);
            bulletPrefabsDictionary.Add("fightBullet2", this.bulletPrefabs[1]);
            bulletPrefabsDictionary.Add("fightBullet3", this.bulletPrefabs[2]);
            bulletPrefabsDictionary.Add("fightBullet4", this.bulletPrefabs[3]);
            bulletPrefabsDictionary.Add("fightBullet5", this.bulletPrefabs[4]);
            bulletPrefabsDictionary.Add("fightBullet6", this.bulletPrefabs[5]);
            BulletActionsDictionary.Add("fightBullet1", new UnityAction(fireBullet1));
            BulletActionsDictionary.Add("fightBullet2", new UnityAction(fireBullet2));
            BulletActionsDictionary.Add("fightBullet3", new UnityAction(fireBullet3));
            BulletActionsDictionary.Add("fightBullet4", new UnityAction(fireBullet4));
            BulletActionsDictionary.Add("fightBullet5", new UnityAction(fireBullet5));
            BulletActionsDictionary.Add("fightBullet6", new UnityAction(fireBullet6));
            BulletItemNumsDictionary.Add("fightBullet1", 0);
            BulletItemNumsDictionary.Add("fightBullet2", 0);
            BulletItemNumsDictionary.Add("fightBullet3", 0);
            BulletItemNumsDictionary.Add("fightBullet4", 0);
            BulletItemNumsDictionary.Add("fightBullet5", 0);
            BulletItemNumsDictionary.Add("fightBullet6", 0);
            this.bulletAudioClipsDictionary.Add("fightBullet1", this.audioClip[0]);
            this.bulletAudioClipsDictionary.Add("fightBullet2", this.audioClip[1]);
            this.bulletAudioClipsDictionary.Add("fightBullet3", this.audioClip[2]);
            this.bulletAudioClipsDictionary.Add("fightBullet4", this.audioClip[3]);
            this.bulletAudioClipsDictionary.Add("fightBullet5", this.audioClip[4]);
            this.bulletAudioClipsDictionary.Add("fightBullet6", this.audioClip[5]);
        }
        void Start()
        {
            // Cached once for PlayAudio and StopAudio, so the fighter needs an AudioSource
            // component.
            CurAudioSource = GetComponent<AudioSource>();
        }
        /// <summary>
        /// 开始初始化
        /// </summary>
        public IEnumerator Init()
        {
            // Resets health and weapon and parks the fighter below the play area at y -5.4 before
            // flying it in.
            Hp = fHpMax;
            this.transform.SetPositionY(-5.4f);
            this.CurBulletName = "fightBullet1";
            FireAction = new UnityAction(fireBullet1);
            Curfighter.SetActive(true);
            // A hidden bar is just shown; a visible one is refilled with a ratio of 1.
            if (troughbar.gameObject.activeSelf == false)
            {
                troughbar.SetActive(true);
            }
            else
            {
                troughbar.bloodUpdate(1);
            }

            // The collider is only enabled after the move toward startPos finishes, so the fighter
            // takes no hits or pickups while flying in; run this as a coroutine and wait for it.
            yield return this.transform.MoveTo(startPos, 3f, false);
            GetComponent<PolygonCollider2D>().enabled = true;
        }

        void OnMouseDown()
        {
            b_fire = true;
        }

        void OnMouseUp()
        {
            b_fire = false;
            // Clearing the clip makes PlayAudio start the sound again on the next volley.
            StopAudio();
            lastmouseposition = Vector3.zero;  //鼠标抬起的需要还原
            if (Curfighter.activeSelf)
            {
                CurfighterAnima.SetInteger(animatorId, 0);
            }
        }

        void OnMouseDrag()
        {
            if (b_fire)
            {
                // bulletProb is a frame interval: with 10, volleys fire on frames 10, 20, 30 and
                // so on, about six a second at 60 fps, and only while the press began on the
                // fighter.
                if (Time.frameCount % bulletProb == 0)
                {
                    FireAction();
                    PlayAudio(bulletAudioClipsDictionary[this.CurBulletName]);
                }
                // The fighter moves by the mouse's world-space change since the previous drag
                // frame, so it keeps its offset from the cursor instead of snapping to it.
                if (lastmouseposition != Vector3.zero)
                {
                    var now = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    var mouseOffest = now - lastmouseposition;

                    this.transform.position += mouseOffest;
                    if (mouseOffest.x < 0)
                    {
                        CurfighterAnima.SetInteger(animatorId, 1);
                    }
                    else if (mouseOffest.x > 0)
                    {
                        CurfighterAnima.SetInteger(animatorId, 2);
                    }
                    else if (mouseOffest.x == 0)
                    {
                        CurfighterAnima.SetInteger(animatorId, 0);
                    }
                    // Clamp to x in [-5.5, 5.5] and y in [-2.2, 2.5] after the move; e.g. a drag
                    // that would reach x 6.1 leaves the fighter at 5.5.
                    if (this.transform.position.x > 5.5f)
                    {
                        this.transform.SetPositionX(5.5f);
                    }
                    else if (this.transform.position.x < -5.5f)
                    {
                        this.transform.SetPositionX(-5.5f);
                    }

                    if (this.transform.position.y > 2.5f)
                    {
                        this.transform.SetPositionY(2.5f);
                    }
                    else if (this.transform.position.y < -2.2f)
                    {
                        this.transform.SetPositionY(-2.2f);
                    }

                }
                // Recorded on every drag frame, including the first, so the next frame has a base
                // to measure from.
                lastmouseposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
        }
        //根据当前的发射方式进行相应的发射
        private void fireBullet1()
        {
            // An upgrade count of 0 gives a single centre shot; a count of one or more gives a
            // three-shot spread like fightBullet2, and further pickups add nothing more.
            if (BulletItemNumsDictionary["fightBullet1"] == 0)
            {
                var bullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet1"]);

                bullet.transform.position = creatposC.position;
                bullet.GetComponent<fightBulletMove>().Init();
            }
            else if (1 <= BulletItemNumsDictionary["fightBullet1"])
            {
                var bullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet1"]);
                bullet.transform.position = creatposC.position;
                bullet.GetComponent<fightBulletMove>().Init();

                var bulletL = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet1"]);
                bulletL.transform.position = creatposL.position;
                bulletL.GetComponent<fightBulletMove>().Init();

                var bulletR = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet1"]);
                bulletR.transform.position = creatposR.position;
                bulletR.GetComponent<fightBulletMove>().Init();
            }

        }

        private void fireBullet2()
        {
            // Always a three-way volley from the centre, left and right muzzles, each bullet taken
            // from the scene pool and reset by its Init.
            var bullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet2"]);
            bullet.transform.position = creatposC.position;
            bullet.GetComponent<fightBulletMove>().Init();

            var bulletL = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet2"]);
            bulletL.transform.position = creatposL.position;
            bulletL.GetComponent<fightBulletMove>().Init();

            var bulletR = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet2"]);
            bulletR.transform.position = creatposR.position;
            bulletR.GetComponent<fightBulletMove>().Init();
        }

        private void fireBullet3()
        {
            // Types 3 to 6 each fire one bullet of their own prefab from the centre muzzle.
            var bullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet3"]);
            bullet.transform.position = creatposC.position;
            bullet.GetComponent<fightBulletMove>().Init();
        }

        private void fireBullet4()
        {
            var bullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet4"]);
            bullet.transform.position = creatposC.position;
            bullet.GetComponent<fightBulletMove>().Init();
        }

        private void fireBullet5()
        {
            var bullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet5"]);
            bullet.transform.position = creatposC.position;
            bullet.GetComponent<fightBulletMove>().Init();
        }
        private void fireBullet6()
        {
            var bullet = Elrivex_Scene444.Instance.GetPool().GameObjectPoolGetInfo(this.bulletPrefabsDictionary["fightBullet6"]);
            bullet.transform.position = creatposC.position;
            bullet.GetComponent<fightBulletMove>().Init();
        }

        private void PlayAudio(AudioClip bulletaudio)
        {
            // With no clip, the new one is set and played; if the same clip is already set, the
            // call returns so holding fire does not restart the sound every volley; a different
            // clip is swapped in and played.
            if (this.CurAudioSource.clip == null)
            {
                this.CurAudioSource.clip = bulletaudio;
            }
            else if (this.CurAudioSource.clip.name == bulletaudio.name)
            {
                return;
            }

            this.CurAudioSource.clip = bulletaudio;
            this.CurAudioSource.Play();
        }

        private void StopAudio()
        {
            // Only the clip reference is cleared, which lets PlayAudio treat the next sound as
            // new.
            this.CurAudioSource.clip = null;
        }


        //玩家受到攻击情况
        void OnTriggerEnter2D(Collider2D collision)
        {
            // Enemy bullets and enemy bodies share one damage path, chosen by whether a shield
            // charge remains.
            if (collision.CompareTag("enemybullet") || collision.CompareTag("enemy"))
            {
                if (iCoverNum == 0)
                {
                    if (collision.CompareTag("enemybullet"))
                    {
                        Elrivex_Scene444.Instance.playParticle(this.bulletAirExplode, collision.GetComponent<BulletBase>().BulletHead.position);
                        // Bullet damage comes from BulletBase.ATK and body damage from
                        // FighterBase.ATK, so objects with these tags need those components.
                        Hp -= collision.GetComponent<BulletBase>().ATK;
                        Elrivex_Scene444.Instance.EnemyBulletList.Remove(collision.gameObject);
                    }


                    if (collision.CompareTag("enemy"))
                    {
                        Elrivex_Scene444.Instance.playParticle(EnemyExplode, collision.transform.position);
                        Hp -= collision.GetComponent<FighterBase>().ATK;
                        // Bosses stay in EnemyList after a ramming hit, so only regular enemies
                        // are taken off it.
                        if (collision.name.Contains("EnemyFighterBoss") == false)
                        {
                            Elrivex_Scene444.Instance.EnemyList.Remove(collision.gameObject);
                        }

                    }

                    // The colliding object is returned to the pool whether or not the player
                    // survives; a boss is not, it stays in EnemyBossList to be fought.
                    if (Hp > 0)
                    {
                        if (collision.name.Contains("EnemyFighterBoss") == false)
                        {
                            Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                        }
                        this.troughbar.bloodUpdate(Hp / iHpMax);
                    }
                    else if (Hp <= 0)
                    {
                        // At zero or below the run ends: the object is pooled as usual, the
                        // scene's playing and spawning flags change, firing and sound stop, the
                        // fighter is hidden with its collider off so no further hits arrive, and
                        // the record screen starts.
                        Elrivex_Scene444.Instance.playParticle(FighterExplode, transform.position);
                        if (collision.name.Contains("EnemyFighterBoss") == false)
                        {
                            Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                        }
                        Elrivex_Scene444.Instance.b_palyingTime = false;
                        b_fire = false;
                        StopAudio();
                        Curfighter.SetActive(false);
                        GetComponent<PolygonCollider2D>().enabled = false;
                        this.troughbar.bloodUpdate(Hp / iHpMax);
                        Elrivex_Scene444.Instance.b_wait = false;
                        Elrivex_Scene444.Instance.b_creatEnemy = true;
                        StartCoroutine(Elrivex_Scene444.Instance.Record.ShowRecord());
                    }
                }
                else if (iCoverNum >= 1)
                {
                    // With a shield the hit costs no health, and only particles mark it.
                    if (collision.CompareTag("enemybullet"))
                    {
                        Elrivex_Scene444.Instance.playParticle(CoverParticle, collision.GetComponent<BulletBase>().BulletHead.position);
                    }


                    if (collision.CompareTag("enemy"))
                    {
                        if (collision.name.Contains("EnemyFighterBoss") == false)
                        {
                            Elrivex_Scene444.Instance.playParticle(EnemyExplode, collision.transform.position);
                        }
                        else
                        {
                            Elrivex_Scene444.Instance.playParticle(CoverParticle, transform.position);
                        }
                    }
                    // A boss contact breaks the whole shield at once and is not pooled; any other
                    // hit removes one charge and pools the object, after taking it off the scene's
                    // lists so nothing pools it again.
                    if (collision.name.Contains("EnemyFighterBoss"))
                    {
                        iCoverNum = 0;
                    }
                    else
                    {
                        Elrivex_Scene444.Instance.EnemyList.Remove(collision.gameObject);
                        Elrivex_Scene444.Instance.EnemyBulletList.Remove(collision.gameObject);
                        Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                        iCoverNum--;
                    }


                    if (iCoverNum == 0)
                    {
                        // The shield visual plays out once the last charge is gone, whether a boss
                        // or a normal hit took it.
                        this.cover.GetComponent<Animator>().SetTrigger("Exit");
                    }
                }
            }
            else if (collision.CompareTag("ItemProtect"))
            {
                //保护罩道具
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, GetItemClip, 1, false);
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                // The first charge raises the shield: its Animator is enabled on the first pickup
                // ever and uses the "Show" trigger after that; further pickups while shielded
                // stack, e.g. three pickups absorb three normal hits.
                if (this.iCoverNum == 0)
                {
                    iCoverNum++;
                    if (this.cover.GetComponent<Animator>().enabled == false)
                    {
                        this.cover.GetComponent<Animator>().enabled = true;
                    }
                    else
                    {
                        this.cover.GetComponent<Animator>().SetTrigger("Show");
                    }


                }
                else if (iCoverNum > 0)
                {
                    iCoverNum++;
                }
            }
            else if (collision.CompareTag("ItemBullet"))
            {
                //子弹道具
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, GetItemClip, 1, false);
                string _itemName = collision.GetComponent<ItemBullet>()._name;
                // A fightBullet1 item raises that type's upgrade count; any other item name swaps
                // the firing action and its sound to that type, and the name must be one of the six
                // keys or the lookup throws.
                if (_itemName == "fightBullet1")
                {
                    BulletItemNumsDictionary[_itemName]++;
                }
                else
                {
                    this.FireAction = this.BulletActionsDictionary[_itemName];
                    this.CurBulletName = _itemName;
                }
                // Every weapon pickup restarts the full 10-second window, so the effect lasts ten
                // seconds after the latest pickup, not the first.
                ftime = ftimeMax;
                if (b_time == false)
                {
                    b_time = true;
                }
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
            }
            else if (collision.CompareTag("ItemLife"))
            {
                //生命道具
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, GetItemClip, 1, false);
                // Heals one point only while below fHpMax; the pickup is pooled either way.
                if (Hp < fHpMax)
                {
                    ++Hp;
                    troughbar.bloodUpdate(Hp / iHpMax);
                }
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                
            }
            else if (collision.CompareTag("ItemBoom"))
            {
                //炸弹道具
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, GetItemClip, 1, false);
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(collision.gameObject);
                // Every regular enemy, then every enemy bullet, is pooled and removed, working
                // from the end of each list so each RemoveAt stays cheap and the index stays
                // valid.
                while (Elrivex_Scene444.Instance.EnemyList.Count > 0)
                {
                    Elrivex_Scene444.Instance.playParticle(EnemyExplode, Elrivex_Scene444.Instance.EnemyList[Elrivex_Scene444.Instance.EnemyList.Count - 1].transform.position);
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(Elrivex_Scene444.Instance.EnemyList[Elrivex_Scene444.Instance.EnemyList.Count - 1]);
                    Elrivex_Scene444.Instance.EnemyList.RemoveAt(Elrivex_Scene444.Instance.EnemyList.Count - 1);
                }
                while (Elrivex_Scene444.Instance.EnemyBulletList.Count > 0)
                {
                    Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(Elrivex_Scene444.Instance.EnemyBulletList[Elrivex_Scene444.Instance.EnemyBulletList.Count - 1]);
                    Elrivex_Scene444.Instance.EnemyBulletList.RemoveAt(Elrivex_Scene444.Instance.EnemyBulletList.Count - 1);
                }
            }
        }



        void Update()
        {
            // When the window runs out, the weapon falls back to single-shot fightBullet1 and its
            // upgrade count is cleared, whatever type was active.
            if (b_time == true)
            {
                ftime -= Time.deltaTime;
                if (ftime <= 0)
                {
                    b_time = false;
                    BulletItemNumsDictionary["fightBullet1"] = 0;
                    this.FireAction = this.BulletActionsDictionary["fightBullet1"];
                    this.CurBulletName = "fightBullet1";
                }
            }
        }
    }
}

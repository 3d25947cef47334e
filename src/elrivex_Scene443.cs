/*
 * Runs a scrolling shooter stage: two backgrounds scroll and wrap, the player drags the fighter
 * sideways and releases it to fire, and enemy fighters fly out of the UFO into fixed slots.
 * FightUpdate drives the rounds: it refills empty slots, has a random enemy play its voice into
 * the static RightName, then waits until b_wait is cleared. The static fields are shared state, so
 * Start resets each of them, because statics keep their values across scene loads. Once
 * b_FightUpdate goes false, the decorative loops stop, every enemy flies back and is destroyed,
 * progress is saved and a closing dialogue leads to elrivex_Select.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FireFangFighter;

public class elrivex_Scene443 : MonoBehaviour
{
    public elrivexButtonBack ButtonBack;
    /// <summary>
    /// Off until the first wave reaches its second slot; until then taps on the fighter are
    /// ignored.
    /// </summary>
    bool b_input;
    public static string RightName=string.Empty;//当前的正确读音
    /// <summary>
    /// FightUpdate keeps running rounds while this is true; nothing in this class sets it false.
    /// </summary>
    public static bool b_FightUpdate=true;
    /// <summary>
    /// Set once a round's voice has played; FightUpdate then waits for it to be cleared, which this
    /// class never does itself.
    /// </summary>
    public static bool b_wait = false;
    public static int i_bout = 1;
    public Dog dog;
    public Robot robot;
    public Alien alien;
    public GameObject bg1, bg2, bg3;
    public  GameObject FigherPlayer;
    public  Animator CurfighterAnima;
    public Transform fightFirePos;
    public  GameObject[] enemyfighters;
    public  GameObject Ufo;
    public Transform[] enemyDestposs;
    /// <summary>
    /// The list is static, so it outlives the scene; Start empties it, and the ending loop below
    /// empties it before leaving.
    /// </summary>
    public static List<GameObject> enemyfighterList = new List<GameObject>();
    public GameObject fightBullet;
    /// <summary>
    /// Fire does nothing while this is false; this class only ever resets it to true.
    /// </summary>
    public static bool b_fire = true;

    GameObject Cur_obj;
    bool ismove = false;
    Vector3 lastmouseposition = Vector3.zero;

    public OperationTip CurOperation;
    public AudioClip AlienVoice7;
    public AudioClip AlienVoice8;

    public ParticleSystem clickparticle;
    public GameObject puffLoopParticle;
    public AudioClip clickaudio,DogVoice23,DogVoice24;
    public AudioClip bulletaudio;
    public AudioClip RobotVoice21;

    /// <summary>
    /// True until the intro has run; FightUpdate uses it for the fighter's entry animation and for
    /// starting the music, tip and input once.
    /// </summary>
    bool b_first = true;
    public ElrivexStoneMove[] Stone;
    public Star[] Stars;
    public GameObject TraiLoop;
    public AudioClip BGM2, BGM3;
    void Start()
    {
        RightName = string.Empty;
        b_FightUpdate = true;
        b_wait = false;
        i_bout = 1;
        enemyfighterList.Clear();
        b_fire = true;
        // Started by name so that FightUpdate can later stop three of them with StopCoroutine and
        // the same string, which works only for coroutines started by name.
        StartCoroutine("CreatStoneLoop");
        StartCoroutine("FightUpdate");
        StartCoroutine("PlayTrailoopParticle");
        StartCoroutine("StarMoveLoop");
    }

   

    void Update()
    {
        // Both backgrounds scroll down one unit per second. Whichever reaches y -7.1 jumps to 7.1,
        // 14.2 units higher, and the sorting orders swap so the one that just wrapped draws on
        // top.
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
        // A press on the fighter hides the tip and starts a drag; a release that began on the
        // fighter fires, so each drag ends in one shot.
        if (b_input&&Input.GetMouseButtonDown(0))
        {
            Cur_obj = elrivex_RayCast._instance.Getfirst();
            if (Cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                if (Cur_obj.name.Equals("FighterPlayer"))
                {
                    CurOperation.SetTipActiveFlase();
                    ismove = true;
                }
            }
        }
        else if (b_input && Input.GetMouseButtonUp(0))
        {
            if (Cur_obj != null)
            {
                if (Cur_obj.name.Equals("FighterPlayer"))
                {
                    Fire();
                }
            }
            ismove = false;
            lastmouseposition = Vector3.zero;
            Cur_obj = null;
        }
    }

    void Fire()
    {
        if (!b_fire)
            return;
        // Sets st back to 0, the same value LateUpdate uses when there is no sideways movement.
        CurfighterAnima.SetInteger("st", 0);
        elrivexGameManager.getInstance().PlayMusic(AudioType.other, bulletaudio);
        GameObject bullet = Instantiate(fightBullet);
        bullet.transform.position = fightFirePos.position;
    }

    private void LateUpdate()
    {
        if (ismove)
        {
            if (lastmouseposition != Vector3.zero)
            {
                Vector3 delta = (Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastmouseposition);
                // Only the horizontal part of the pointer movement is kept, so the fighter slides
                // along x and its height never changes.
                delta = Vector3.Project(delta, Vector3.right);
                if (Cur_obj != null)
                {
                    // st becomes 1 for leftward movement, 2 for rightward and 0 for none this
                    // frame.
                    if (delta.x<0)
                    {
                        CurfighterAnima.SetInteger("st", 1);
                    }
                    if (delta.x > 0)
                    {
                        CurfighterAnima.SetInteger("st", 2);
                    }
                    if (delta.x == 0)
                    {
                        CurfighterAnima.SetInteger("st", 0);
                    }
                    Cur_obj.transform.position = Cur_obj.transform.position + delta;
                  
                    // Clamps x to the range -5.5 to 5.5; a move that lands at 6.2 is set back to
                    // 5.5.
                    if (Cur_obj.transform.position.x>5.5f)
                    {
                        Cur_obj.transform.SetPositionX(5.5f);
                    }else if (Cur_obj.transform.position.x < -5.5f)
                    {
                        Cur_obj.transform.SetPositionX(-5.5f);

                    }


                }

            }

            lastmouseposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
    IEnumerator FightUpdate()
    {
        if (b_first)
        {
            FigherPlayer.GetComponent<Animator>().enabled=true;
            yield return null;
            // Waits a frame so the enabled Animator has entered its state, then waits out that
            // state's length. Then the entry Animator component is destroyed and CurfighterAnima
            // takes over.
            yield return new WaitForSeconds(FigherPlayer.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
            Destroy(FigherPlayer.GetComponent<Animator>());
            CurfighterAnima.enabled = true;
        }
        
        while (b_FightUpdate)
        {
            //创建敌机
            for (int i = 0; i < enemyDestposs.Length; i++)
            {
                // Only a slot with no child gets a new enemy. enemyfighters is indexed by slot, so
                // it needs at least as many entries as enemyDestposs.
                if (enemyDestposs[i].childCount==0)
                {
                    GameObject enemy = Instantiate(enemyfighters[i]);
                    enemyfighterList.Add(enemy);
                    enemy.transform.position = Ufo.transform.position;
                    enemy.transform.SetParent(enemyDestposs[i]);
                    // Each enemy spawns at the UFO, is parented to its slot and moves in through
                    // MoveTo; its BoxCollider2D is enabled only after that move ends.
                    StartCoroutine(EnemyFightMoveToEnd(enemy));
                }
                // On the first pass, once the second slot is handled, the fight music, tip, input
                // and AlienVoice7 start; with fewer than two slots this never runs.
                if (b_first&& i == 1)
                {
                    elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM3, 0.8f, true);
                    b_first = false;
                    CurOperation.ShowOperationTip(FigherPlayer.transform.position, OperationTip.TipState.tone1);
                    b_input = true;
                    elrivexGameManager.getInstance().PlayMusic(AudioType.voice, AlienVoice7);
                }
            }
            yield return new WaitForSeconds(1f);
            // After a one-second pause, a random listed enemy plays its voice and returns the name
            // stored in RightName. Integer Random.Range excludes its upper bound, so any index
            // from 0 to Count - 1 can be picked.
            RightName = enemyfighterList[Random.Range(0, enemyfighterList.Count)].GetComponent<ElrivexEnemyFighter>().PlayVoice();
            b_wait = true;
            while (b_wait)
            {
                yield return null;
            }
        }

        elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM2, 0.8f, true);
        StopCoroutine("CreatStoneLoop");
        StopCoroutine("PlayTrailoopParticle");
        StopCoroutine("StarMoveLoop");


        
        //结束并去下一关
        while (enemyfighterList.Count > 0)
        {
            // Enemies leave one at a time from the front of the list. Each is unparented from its
            // slot, flies back to the UFO through ToBack, then is destroyed and removed, until the
            // list is empty.
            enemyfighterList[0].transform.parent = null;
            yield return enemyfighterList[0].GetComponent<ElrivexEnemyFighter>().ToBack(Ufo.transform.position, new Vector3(0, 0, -30), 7f);
            Destroy(enemyfighterList[0]);
            enemyfighterList.RemoveAt(0);
        }

        /*记录到0第四关第一张动画显示*/
        ButtonBack.RemoveListenerFun();
        // Points the saved entry for key '4' at elrivex_Scene411 and sets b_elrivexScene444, then
        // saves once for both.
        elrivexGameManager.getInstance().PermanentData.LsceneName['4'] = "elrivex_Scene411";
        if (!elrivexGameManager.getInstance().PermanentData.b_elrivexScene444)
        {
            elrivexGameManager.getInstance().PermanentData.b_elrivexScene444 = true;
        }
        elrivexGameManager.getInstance().SavePermanentData();

        /*最后的介绍动画*/

        Ufo.GetComponent<Animator>().enabled = true;
        yield return MyExtension._ParabolicTo(Ufo.transform, new Vector2(-0.59f, 2.69f), 1, -10);
        puffLoopParticle.SetActive(false);
        bg3.SetActive(true);
        yield return new WaitForSeconds(1f);
        // The closing dialogue runs in turn: each speaker switches to a talking pose, its clip
        // plays, and after the clip's length it returns to a standing or happy pose before the
        // next starts.
        alien.PlayAnimation(Alien.Alien_st.stand2, Direct.left);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice23);
        yield return new WaitForSeconds(DogVoice23.length);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Happy_z, Direct.right));
        alien.PlayAnimation(Alien.Alien_st.stand2_talk, Direct.left);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, AlienVoice8);
        yield return new WaitForSeconds(AlienVoice8.length);
        alien.PlayAnimation(Alien.Alien_st.stand2, Direct.left);
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice21);
        yield return new WaitForSeconds(RobotVoice21.length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice24);
        yield return new WaitForSeconds(DogVoice24.length);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Happy_z, Direct.right));
        elrivexGameManager.getInstance().LoadScene("elrivex_Select");
    }

    IEnumerator EnemyFightMoveToEnd(GameObject _enemy)
    {
        yield return MyExtension.MoveTo(_enemy.transform, Vector3.zero, 6f);
        _enemy.GetComponent<BoxCollider2D>().enabled = true;
    }

    IEnumerator StarMoveLoop()
    {
        while (true)
        {
            // Runs one randomly chosen star's movement at a time and waits for it to finish before
            // choosing the next.
            yield return Stars[Random.Range(0,Stars.Length)].StarMoveLoop();
        }
    }

    IEnumerator CreatStoneLoop()
    {
        while (true)
        {
            // Every five seconds one or two stones are set moving, since integer Random.Range(1,
            // 3) gives 1 or 2.
            float f = 5f;
            while (f>0f)
            {

                yield return null;
                f -= Time.deltaTime;
            }
            int[] index = elrivexGameManager.getInstance().GetRandoms(Random.Range(1, 3), 0, Stone.Length);
            
            for (int i = 0; i < index.Length; i++)
            {
                // StoneMoveLoop is called directly and not waited on, so the five-second timer
                // restarts at once.
                Stone[index[i]].StoneMoveLoop();
            }
            yield return null;
        }
    }

    IEnumerator PlayTrailoopParticle()
    {
        while (true)
        {
            // A coin flip, Random.Range(0, 2) giving 0 or 1, picks whether the trail dives from
            // (0, 6) to (-7, 0) or to (7, 0). It then rises back to y 6 at the x it reached and
            // waits seven seconds before the next run.
            if (Random.Range(0,2)==1)
            {
                TraiLoop.transform.position = new Vector3(0, 6, 0);
                yield return MyExtension.MoveTo(TraiLoop.transform, new Vector3(-7, 0, 0), 8f,false);
                yield return MyExtension.MoveTo(TraiLoop.transform, new Vector3(TraiLoop.transform.position.x, 6, 0), 8f,false);
            }
            else
            {
                TraiLoop.transform.position = new Vector3(0, 6, 0);
                yield return MyExtension.MoveTo(TraiLoop.transform, new Vector3(7, 0, 0), 8f,false);
                yield return MyExtension.MoveTo(TraiLoop.transform, new Vector3(TraiLoop.transform.position.x, 6, 0), 8f, false);
            }
            float f = 7f;
            while (f>0)
            {
                yield return null;
                f -= Time.deltaTime;
            }
        }
    }
   
}

/*
 * Runs a pinyin quiz. Each question spawns three to five pooled tone bubbles at random spots,
 * reads one of them aloud and waits for a click. Update picks the clicked object on mouse down and
 * judges it on mouse up. A right pick turns the gun, fires, lowers the missile's particle rate and
 * advances the bout, while a wrong pick plays a dog voice line, clears the bubbles and asks again.
 * After the fifth right answer the missile can be dragged upward in LateUpdate. Releasing it
 * records a scene name in permanent data and loads the selection scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
using UnityEngine.UI;
///<summary>
///汉语拼音 胖胖的爱
///</summary>
public class elrivex_Scene243 : MonoBehaviour
{
    public elrivexButtonBack ButtonBack;
    //是否不可输入
    private bool b_input;
    public Robot robot;
    public Dog dog;
    //是否在移动
    private bool ismove;
    private GameObject cur_obj;
    public OperationTip hintdrag;
    //选项位置组
    public Transform[] pinyinCreatPos;
    //选项预值件组
    public GameObject[] pinyinPrefabs;
    //创建拼音数
    private int CreatNum;
    //位置索引
    private int[] Creatpos_index;
    //拼音索引
    private int[] Creatpinyin_index;
    //炮台
    public GameObject Gun;
    public GameObject missile;
    //子弹
    public elrivexLaserBullet LaserBullet;
    //导弹粒子
    public ParticleSystem missileParticle;
    //导弹粒子组件
    private ParticleSystem.EmissionModule missileMoule;
    //背景地
    public SpriteRenderer Mask;
    //池
    private GameObjectPool m_pool;
    //第一次
    private bool b_first = true;
    //正确的拼音
    private string _rightname = string.Empty;
    /// <summary>
    /// Zero means there is no previous drag sample; on that frame LateUpdate only records the
    /// pointer and moves nothing.
    /// </summary>
    private Vector3 lastmouseposition = Vector3.zero;
    //点击粒子
    public ParticleSystem clickparticle;
    //正确粒子
    public ParticleSystem rightparticle;
    //错误粒子
    public ParticleSystem errorparticle;
    //点击音效
    public AudioClip clickaudio;
    //炮弹音效
    public AudioClip bombaudio;
    //音效
    public AudioClip rightAudio;
    //第几回合
    private int i_bout = 1;
    //导弹生命值
    private float missileLife = 10;
    public AudioClip DogVoice23;
    public AudioClip DogVoice24;
    public AudioClip DogVoice25;
    public AudioClip DogVoice26;
    public AudioClip DogVoice27;
    public AudioClip DogVoice28;
    public AudioClip RobotVoice31;
    public AudioClip RobotVoice32;
    public AudioClip RobotVoice33;
    public AudioClip BGM3;
    // Use this for initialization
    void Start()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM3, 0.8f, true);
        // The emission module is cached so IsRight can lower its rate as missileLife drops.
        missileMoule = missileParticle.emission;
        // The pool is built from the prefab array and later hands out bubbles by name, prefab
        // index and tone.
        m_pool = new GameObjectPool(ref pinyinPrefabs);
        StartCoroutine(AudioUpdate());
    }
    // Update is called once per frame
    void Update()
    {
        if (b_input && Input.GetMouseButtonDown(0))
        {
            // The raycast hit stays in cur_obj until release, so the press and the release act on
            // the same object even if the pointer moves off it.
            cur_obj = elrivex_RayCast._instance.Getfirst();
            if (cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio);
                // A pressed object shrinks to 0.9 and is restored to 1 on release.
                cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
                if (cur_obj.name.Equals("missile"))
                {
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    // Pressing the missile only starts the drag; it launches on release.
                    ismove = true;
                    hintdrag.SetTipActiveFlase();
                }
            }
            return;
        }
        if (b_input && Input.GetMouseButtonUp(0))
        {
            if (cur_obj != null)
            {
                cur_obj.transform.SetLocalScaleXY(1f, 1f);
                if (cur_obj.name.Equals("missile"))
                {
                    StartCoroutine(End());
                }
                else
                {
                    // Bubbles are judged by object name, which must equal the name taken from the
                    // spoken bubble in AudioUpdate.
                    if (cur_obj.name.Equals(_rightname))
                    {
                        elrivexGameManager.getInstance().PlayParticle(clickparticle);
                        //do right thing
                        StartCoroutine(IsRight(cur_obj));
                    }
                    else if (!cur_obj.name.Equals(_rightname))
                    {
                        elrivexGameManager.getInstance().PlayParticle(errorparticle);
                        //do error thing
                        StartCoroutine(IsError(cur_obj));
                    }
                }
            }
            // Drag state is reset on every release while input is open, whether or not anything
            // was hit.
            ismove = false;
            lastmouseposition = Vector3.zero;
            cur_obj = null;
            return;
        }
    }

    /// <summary>
    /// 结束
    /// </summary>
    /// <returns></returns>
    private IEnumerator End()
    {
        // Input stays closed from here on; the scene is left after the dog's voice line ends.
        b_input = false;
        ButtonBack.RemoveListenerFun();
        // The key '2' entry of LsceneName is set and saved before the scene changes.
        elrivexGameManager.getInstance().PermanentData.LsceneName['2'] = "elrivex_Scene211";
        elrivexGameManager.getInstance().SavePermanentData();
        missile.GetComponent<Animator>().enabled = true;
        //导弹发射
        missile.GetComponent<elrivex_IParabolicTo>().ParabolicTo(new Vector2(0.64f, -0.03f), 1f, -20);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice28);
        yield return new WaitForSeconds(DogVoice28.length);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_z, Direct.right));
        elrivexGameManager.getInstance().LoadScene("elrivex_Select");
    }

    private void LateUpdate()
    {
        if (ismove)
        {
            if (lastmouseposition != Vector3.zero)
            {
                Vector3 v = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastmouseposition;
                // Only the vertical part of the pointer's world-space movement is applied, so the
                // missile slides up and down but never sideways. For example, a move of (0.3, 0.2)
                // shifts it by (0, 0.2).
                v = Vector3.Project(v, Vector3.up);
                if (cur_obj != null)
                {
                    //限制y轴
                    cur_obj.transform.position += v;
                    // 0.44 is the lowest y allowed; dragging below it clamps there.
                    if (cur_obj.transform.position.y <= 0.44f)
                    {
                        cur_obj.transform.SetPositionY(0.44f);
                    }
                }
            }
            lastmouseposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    /// <summary>
    /// 读题音效 1/开始随机出拼音 
    /// </summary>
    /// <returns></returns>
    private IEnumerator AudioUpdate()
    {
        //随机生成拼音
        yield return RandomCreatPy();
        // Because of b_first, the three robot voice lines play only for the first question; later
        // questions go straight to the reading.
        if (b_first)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice31);
            yield return new WaitForSeconds(RobotVoice31.length);
        }
        // _index picks one of the spawned bubbles at random. Its spot is Creatpos_index[_index],
        // and the bubble is that spot's first child.
        int _index = Random.Range(0, Creatpos_index.Length);
        if (b_first)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice32);
            yield return new WaitForSeconds(RobotVoice32.length);
        }

        //读题音效
        yield return pinyinCreatPos[Creatpos_index[_index]].GetChild(0).GetComponent<elrivexPyBubble>().PlayToneAudio();
        //记录正确拼音
        _rightname = pinyinCreatPos[Creatpos_index[_index]].GetChild(0).GetComponent<elrivexPyBubble>().GetCurName();
        if (b_first)
        {
            b_first = false;
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice33);
            yield return new WaitForSeconds(RobotVoice33.length);
        }
        //放开操作
        b_input = true;
    }
    /// <summary>
    /// 答对
    /// </summary>
    /// <param name="bubble">当期选中的图腾</param>
    /// <returns></returns>
    private IEnumerator IsRight(GameObject bubble)
    {
        b_input = false;
        yield return null;
        //炮口转动
        yield return MyExtension.RoateTo(Gun.transform, bubble.transform.position, 10f);

        //射击
        LaserBullet.Fire();
        elrivexGameManager.getInstance().PlayParticle(rightparticle, bubble.transform);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, bombaudio);
        yield return ClearBubble(bubble);
        // Each right answer takes 2 from missileLife, so 10 becomes 8, 6, 4, 2 and 0 over five
        // bouts. This plays DogVoice23 at 8, DogVoice25 at 6, and DogVoice26 at 4 and below.
        missileLife -= 2;
        if (missileLife == 8)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice23);
            yield return new WaitForSeconds(DogVoice23.length);
        }
        else if (missileLife == 6)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice25);
            yield return new WaitForSeconds(DogVoice25.length);
        }
        else if (missileLife <= 4)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice26);
            yield return new WaitForSeconds(DogVoice26.length);
        }
        // The particle rate is set to the remaining life, so emission thins with each right answer
        // and reaches zero after the fifth.
        missileMoule.rateOverTime = new ParticleSystem.MinMaxCurve(missileLife);
        //炮复位
        StartCoroutine(MyExtension.RoateTo(Gun.transform, Vector3.up, 5));
        // i_bout starts at 1, so bouts 2 to 5 ask another question and reaching 6 ends the quiz.
        i_bout++;
        if (i_bout < 6)
        {
            StartCoroutine(AudioUpdate());

        }
        else if (i_bout == 6)
        {
            //遮罩、炮筒消失
            StartCoroutine(MyExtension.SetColorAlphaTo(Mask, 0, 1));
            StartCoroutine(MyExtension.SetColorAlphaTo(Gun.transform.GetChild(0).GetComponent<SpriteRenderer>(), 0, 1));
            //小狗、机器人出现
            robot.SetActive(true);
            dog.SetActive(true);
            m_pool.Clear();
            //完美问答
            robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice27);
            yield return new WaitForSeconds(DogVoice27.length);
            robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
            hintdrag.ShowOperationTip(missile.transform.position, OperationTip.TipState.tone1);
            // Enabling the missile's collider and reopening input lets the final drag begin.
            missile.GetComponent<BoxCollider2D>().enabled = true;
            //放开操作
            b_input = true;
        }

    }
    /// <summary>
    /// 答错
    /// </summary>
    /// <param name="bubble"></param>
    /// <returns></returns>
    private IEnumerator IsError(GameObject bubble)
    {
        b_input = false;
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice24);
        yield return new WaitForSeconds(DogVoice24.length);
        // A wrong pick still clears every bubble and builds a fresh question; i_bout and
        // missileLife stay unchanged.
        yield return ClearBubble(bubble);
        StartCoroutine(AudioUpdate());
    }
    /// <summary>
    /// 随机生成拼音
    /// </summary>
    /// <returns></returns>
    private IEnumerator RandomCreatPy()
    {
        // Integer Random.Range excludes its upper bound, so 3 to 5 bubbles are made, and the index
        // arrays from GetRandoms are read at positions 0 to CreatNum - 1.
        CreatNum = Random.Range(3, 6);
        Creatpos_index = elrivexGameManager.getInstance().GetRandoms(CreatNum, 0, pinyinCreatPos.Length);
        Creatpinyin_index = elrivexGameManager.getInstance().GetRandoms(CreatNum, 0, pinyinPrefabs.Length);
        for (int i = 0; i < CreatNum; i++)
        {
            int _id;
            // Prefab nu gets a tone from 2 to 4, and every other prefab gets a tone from 1 to 4.
            // The tone is appended to the prefab name, so a prefab named ma with tone 3 is
            // requested as ma3.
            if (pinyinPrefabs[Creatpinyin_index[i]].name.Equals("nu"))
            {
                _id = Random.Range(2, 5);
            }
            else
            {
                _id = Random.Range(1, 5);
            }
            string _name = pinyinPrefabs[Creatpinyin_index[i]].name + _id;
            GameObject bubble = m_pool.Get(_name, Creatpinyin_index[i], _id);
            bubble.GetComponent<elrivexPyBubble>().SetToneID(_id);

            // Each bubble is parented to its spot and zeroed locally, which lets later code find
            // it with GetChild(0).
            bubble.transform.parent = pinyinCreatPos[Creatpos_index[i]];
            bubble.transform.SetLocalPositionXY(0, 0);
            yield return new WaitForSeconds(0.04f);
        }
        yield return null;
    }

    /// <summary>
    /// 清除气泡
    /// </summary>
    /// <returns></returns>
    private IEnumerator ClearBubble(GameObject bubble)
    {
        //清除选择的小球
        int index = -1;
        // The first pass returns the picked bubble to the pool and waits half a second. The second
        // pass returns the rest, skipping index, one every 0.04 seconds.
        for (int i = 0; i < CreatNum; i++)
        {
            if (pinyinCreatPos[Creatpos_index[i]].GetChild(0).name.Equals(bubble.name))
            {
                m_pool.Set(pinyinCreatPos[Creatpos_index[i]].GetChild(0).gameObject);
                index = i;
                yield return new WaitForSeconds(0.5f);
            }
        }
        //清除其他小球
        for (int i = 0; i < CreatNum; i++)
        {
            if (index != i)
            {
                m_pool.Set(pinyinCreatPos[Creatpos_index[i]].GetChild(0).gameObject);
            }
            yield return new WaitForSeconds(0.04f);
        }
    }
}

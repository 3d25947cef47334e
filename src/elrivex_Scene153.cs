/*
 * Runs a five-round listening quiz. Each round spawns three to five syllables at random anchor
 * points, plays the tone of one of them, and waits for the player to tap the matching one. A
 * correct tap turns the gun, fires the laser and pools the syllables; a wrong tap pools them and
 * starts a fresh round. Coroutines drive this flow, and b_input gates Update so that taps only
 * count between the prompt and the reply. After the fifth correct answer the missile becomes
 * draggable, and releasing a tap on it ends the lesson through End.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class elrivex_Scene153 : MonoBehaviour
{
    public elrivexButtonBack ButtonBack;
    /// <summary>
    /// True only for the first round. It gates the three robot voice lines so they play once per
    /// scene load.
    /// </summary>
    private bool b_first = true;
    private bool b_input = false;

    /// <summary>
    /// GetCurName value of the syllable whose tone was played this round. A tap is right only when
    /// the tapped syllable's name equals this.
    /// </summary>
    private string _rightname = string.Empty;

    public Transform[] pinyinCreatPos;
    public GameObject[] pinyinPrefabs;

    private int CreatNum;
    private int[] Creatpos_index;
    private int[] Creatpinyin_index;
    private int cur_ID;

    public GameObject missile;
    public GameObject gun;
    public elrivexLaserBullet LaserBullet;

    /// <summary>
    /// Counts rounds from 1. IsRight increments it, and reaching 6, after five correct answers,
    /// switches to the missile phase.
    /// </summary>
    private int i_bout = 1;
    public ParticleSystem missileParticle;
    private ParticleSystem.EmissionModule missileMoule;
    /// <summary>
    /// Drops by 2 on each correct answer (10, 8, 6, 4, 2, 0) and is copied into the missile
    /// particle emission rate.
    /// </summary>
    private float missileLife = 10;

    public OperationTip handpoint;
    bool ismove;
    /// <summary>
    /// Vector3.zero marks that no drag sample is stored yet, so the first LateUpdate of a drag only
    /// records the position.
    /// </summary>
    private Vector3 lastmouseposition = Vector3.zero;
    GameObject cur_obj;

    public AudioClip bombaudio;
    public AudioClip clickaudio;

    public AudioClip RobotVoice31;
    public AudioClip DogVoice27;
    public AudioClip DogVoice28;
    public AudioClip DogVoice23;
    public AudioClip DogVoice24;
    public AudioClip DogVoice25;
    public AudioClip DogVoice26;
    public AudioClip RobotVoice32;
    public AudioClip RobotVoice33;

    public ParticleSystem clickparticle;
    public ParticleSystem rightparticle;
    public ParticleSystem errorparticle;

    public AudioClip BGM3;
    Dictionary<string, GameObject> m_pool = new Dictionary<string, GameObject>();
    private void Start()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM3, 0.8f, true);
        missileMoule = missileParticle.emission;
        StartCoroutine(AudioUpdate());
    }
    private void Update()
    {
        // Taps use the first object returned by elrivex_RayCast. Scaling it to 0.9 gives press
        // feedback that mouse-up undoes. Only the missile sets ismove, so it is the only object
        // LateUpdate drags.
        if (b_input && Input.GetMouseButtonDown(0))
        {
            cur_obj = elrivex_RayCast._instance.Getfirst();
            if (cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1.0f, false);
                cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
                if (cur_obj.name.Equals("missile"))
                {
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    ismove = true;
                    handpoint.SetTipActiveFlase();
                }
            }
        }
        else if (b_input && Input.GetMouseButtonUp(0))
        {
            if (cur_obj != null)
            {
                cur_obj.transform.SetLocalScaleXY(1, 1);
                if (cur_obj.name.Equals("missile"))
                {
                    cur_obj.GetComponent<SpriteRenderer>().sortingOrder = 7;
                    StartCoroutine(End());
                }
                else
                {
                    // Any non-missile hit is assumed to carry elrivex_Pinyin; the answer is matched by
                    // name, which GetinfoPool sets to prefab name plus tone ID.
                    if (cur_obj.GetComponent<elrivex_Pinyin>().GetCurName().Equals(_rightname))
                    {
                        elrivexGameManager.getInstance().PlayParticle(clickparticle);
                        StartCoroutine(IsRight(cur_obj));
                    }
                    else
                    {
                        elrivexGameManager.getInstance().PlayParticle(errorparticle);
                        StartCoroutine(IsError());
                    }
                }    
            }
            // Clearing cur_obj and the drag sample on every release, even one that hit nothing,
            // stops a later drag from jumping by the distance to an old position.
            ismove = false;
            lastmouseposition = Vector3.zero;
            cur_obj = null;
        }
    }

    private void LateUpdate()
    {
        if (ismove)
        {
            if (lastmouseposition != Vector3.zero)
            {
                // Only the vertical part of the mouse movement is applied; for example, a move of
                // (0.3, 0.2, 0) raises the missile by 0.2. The floor at y 0.44 stops it from going
                // lower.
                var offsetPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastmouseposition;
                offsetPosition = Vector3.Project(offsetPosition, Vector3.up);
                if (cur_obj != null)
                {
                    cur_obj.transform.position = cur_obj.transform.position + offsetPosition;
                    if (cur_obj.transform.position.y <= 0.44f)
                    {
                        cur_obj.transform.SetPositionY(0.44f);
                    }
                }
            }
            lastmouseposition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    private IEnumerator AudioUpdate()
    {
        // Waits for every syllable to spawn before any prompt, so Creatpos_index is filled before
        // _index is drawn from it.
        yield return RandomCreatPy();
        
        if (b_first)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice31, 1.0f, false);
            yield return new WaitForSeconds(RobotVoice31.length);
        }

        // _index picks one of the slots just filled, so the prompted syllable is one that was
        // spawned this round.
        var _index = Random.Range(0, Creatpos_index.Length);
        if (b_first)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice32, 1.0f, false);
            yield return new WaitForSeconds(RobotVoice32.length);
        }
        yield return pinyinCreatPos[Creatpos_index[_index]].GetChild(0).GetComponent<elrivex_Pinyin>().PlayToneAudio();

        _rightname = pinyinCreatPos[Creatpos_index[_index]].GetChild(0).GetComponent<elrivex_Pinyin>().GetCurName();
        if (b_first)
        {
            b_first = false;
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice33, 1.0f, false);
            yield return new WaitForSeconds(RobotVoice33.length);
        }   
        // Input opens only after the tone has played, and in round one after the instructions too.
        b_input = true;
    }

    private IEnumerator IsRight(GameObject syllable)
    {
        // Closing input first stops further taps from counting while the shot plays out.
        b_input = false;
        yield return null;
        yield return RoateTo(gun.transform, syllable.transform, 10);

        LaserBullet.Fire();
        yield return new WaitForSeconds(0.5f);

        elrivexGameManager.getInstance().PlayParticle(rightparticle, syllable.transform);
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, bombaudio, 1.0f, false);
        // The hit syllable is pooled and detached here, so Clear finds its slot empty and skips
        // it.
        SetinfoPool(syllable);
        yield return new WaitForSeconds(0.5f);

        yield return Clear();

        missileLife -= 2;

        // Traced: the first correct answer gives 8 and DogVoice23, the second gives 6 and
        // DogVoice25, and the third to fifth (4, 2, 0) each give DogVoice26.
        if(missileLife == 8)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice23, 1.0f, false);
            yield return new WaitForSeconds(DogVoice23.length);
        }
        else if (missileLife == 6)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice25, 1.0f, false);
            yield return new WaitForSeconds(DogVoice25.length);
        }
        else if (missileLife <= 4)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice26, 1.0f, false);
            yield return new WaitForSeconds(DogVoice26.length);
        }
        
        missileMoule.rateOverTime = new ParticleSystem.MinMaxCurve(missileLife);

        // Vector3.up is treated as a world point here, so the barrel turns toward (0, 1, 0). This
        // rotation is not awaited and runs alongside the next round.
        StartCoroutine(RoateTo(gun.transform, Vector3.up, 5));

        ++i_bout;
        if (i_bout < 6)
        {
            StartCoroutine(AudioUpdate());
        }
        else if (i_bout == 6)
        {
            // Only the dictionary is emptied; the pooled syllables remain in the scene as inactive
            // objects.
            m_pool.Clear();
            StartCoroutine(RoateTo(gun.transform, transform, 10));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice27, 1.0f, false);
            yield return new WaitForSeconds(DogVoice27.length);
            // Enables the missile's collider and shows the hand tip at the missile, then reopens
            // input for the drag phase.
            missile.GetComponent<BoxCollider2D>().enabled = true;
            handpoint.ShowOperationTip(missile.transform.position, OperationTip.TipState.tone1);
            b_input = true;
        }     
    }

    private IEnumerator IsError()
    {
        b_input = false;

        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice24, 1.0f, false);
        yield return new WaitForSeconds(DogVoice24.length);

        // A wrong answer pools every syllable and restarts with a fresh random set; i_bout and
        // missileLife stay unchanged.
        yield return Clear();
        StartCoroutine(AudioUpdate());
    }

    private IEnumerator End()
    {
        b_input = false;
        // With its listeners removed, a click on Back no longer runs elrivexButtonBack.LoadScene.
        // That method would otherwise store this scene as lesson 1's resume point after the reset
        // below.
        ButtonBack.RemoveListenerFun();
        // Resets lesson 1's resume point to its first scene. The change is saved after the scene
        // load is requested.
        elrivexGameManager.getInstance().PermanentData.LsceneName['1'] = "elrivex_Scene111";
        missile.GetComponent<Animator>().enabled = true;
        missile.GetComponent<elrivex_IParabolicTo>().ParabolicTo(new Vector2(0.1f, -0.4f), 1.0f, -20.0f);

        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice28, 1.0f, false);
        yield return new WaitForSeconds(DogVoice28.length);
        
        // Set before loading so elrivex_Scene152 can read it on entry.
        elrivex_Scene152.b_missile = true;
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene152");
        elrivexGameManager.getInstance().SavePermanentData();
    }

    //随机生成拼音
    private IEnumerator RandomCreatPy()
    {
        // Random.Range with int bounds excludes the maximum, so 3, 4 or 5 syllables are spawned.
        CreatNum = Random.Range(3, 6);
        Creatpos_index = elrivexGameManager.getInstance().GetRandoms(CreatNum, 0, pinyinCreatPos.Length, false);
        Creatpinyin_index = elrivexGameManager.getInstance().GetRandoms(CreatNum, 0, pinyinPrefabs.Length, false);
        for(int i = 0; i < CreatNum; ++i)
        {
            // Each syllable is parented to its anchor and centred on it. The 0.04 s pause staggers
            // their appearance.
            var syllable = GetinfoPool(pinyinPrefabs[Creatpinyin_index[i]]);
            syllable.transform.SetParent(pinyinCreatPos[Creatpos_index[i]]);
            syllable.transform.SetLocalPositionXY(0, 0);
            yield return new WaitForSeconds(0.04f);
        }
    }

    //炮管朝向目标
    private IEnumerator RoateTo(Transform transForm, Transform transTo, float speed)
    {
        // LookRotation with forward as the view axis and curv as up gives the 2D rotation whose
        // local up points at the target. Slerp with t = speed × deltaTime (for example 10 × 0.016
        // ≈ 0.16) covers that fraction of the remaining angle each frame. The loop ends once
        // Unity's approximate quaternion equality holds.
        Vector3 curv = transTo.position - transForm.position;
        Quaternion q = Quaternion.LookRotation(Vector3.forward, curv);
        while (transForm.rotation != q)
        {
            transForm.rotation = Quaternion.Slerp(transForm.rotation, q, speed * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator RoateTo(Transform transForm, Vector3 vecTo, float speed)
    {
        Vector3 curv = vecTo - transForm.position;
        Quaternion q = Quaternion.LookRotation(Vector3.forward, curv);
        while (transForm.rotation != q)
        {
            transForm.rotation = Quaternion.Slerp(transForm.rotation, q, speed * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator Clear()
    {
        for (int i = 0; i < CreatNum; ++i)
        {
            // A slot with one child still holds an unanswered syllable. The slot of a syllable
            // that was already pooled has no child and is skipped.
            if (pinyinCreatPos[Creatpos_index[i]].childCount == 1)
            {
                SetinfoPool(pinyinCreatPos[Creatpos_index[i]].GetChild(0).gameObject);
                yield return new WaitForSeconds(0.04f);
            }
        }
    }

    private GameObject GetinfoPool(GameObject prefab)
    {
        GameObject _go = null;
        // The pool key is the prefab name plus a tone drawn at random from the prefab's
        // toneIDList; for example, prefab a with tone 3 gives a3. If an object is stored under
        // that key, it is reactivated and re-tagged instead of a new one being instantiated.
        cur_ID = RandomCurID(prefab.GetComponent<elrivex_Pinyin>().toneIDList);  
        var _name = prefab.name + cur_ID;
        if (m_pool.ContainsKey(_name))
        {
            _go = m_pool[_name];
            _go.GetComponent<elrivex_Pinyin>().SetToneID(cur_ID);
            _go.GetComponent<elrivex_Pinyin>().SetCurName(_name);
            _go.SetActive(true);
        }
        else
        {
            _go = Instantiate(prefab);
            _go.GetComponent<elrivex_Pinyin>().SetToneID(cur_ID);
            _go.GetComponent<elrivex_Pinyin>().SetCurName(_name);
        }
        return _go;
    }

    int RandomCurID(int[] _id)
    {
        return _id[Random.Range(0, _id.Length)];
    }

    /// <summary>
    /// Detaches the object, hides it and sets its x to 10, so it no longer counts as a child of its
    /// anchor. It is stored under its GameObject name; if that name is already present, the stored
    /// object is kept.
    /// </summary>
    private void SetinfoPool(GameObject go)
    {
        go.transform.parent = null;
        go.SetActive(false);
        go.transform.SetLocalPositionX(10.0f);
        if (!m_pool.ContainsKey(go.name))
        {
            m_pool.Add(go.name, go);
        }
    }
}

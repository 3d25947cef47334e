/*
 * Runs the home screen: looping background music, two welcome voice lines followed by a hint, and
 * an airship intro that leads into endless waves of bacteria. Each wave spawns two bacteria, waits
 * until the player has clicked both away, pauses two seconds and repeats. Update gives
 * press-and-release feedback on whatever the raycast helper returns. Flags guard the dog and start
 * handlers so that repeated clicks are ignored while they run.
 */
using UnityEngine;
using System.Collections;
using DragonBones;
using System.Collections.Generic;

public class elrivex_Home : MonoBehaviour
{
    public UnityArmatureComponent dogarmature;//狗狗
    public GameObject airship;//飞船狗
    public GameObject bacteriaPrefab;//细菌
    public Transform CreatPos;
    /// <summary>
    /// Object pressed on mouse down; the release acts on this same object.
    /// </summary>
    private GameObject cur_obj;

    public AudioClip BGM1;
    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip bulletaudio;

    public AudioClip luckdogClip;
    public AudioClip learnPyClip;

    public Transform[] Pos;
    public GameObject HintPoint;
    /// <summary>
    /// One-shot flag: once it is cleared the start button never loads the scene again.
    /// </summary>
    private bool b_start = true;
    /// <summary>
    /// Cleared while the dog's click animation plays and set again when it returns to standing.
    /// </summary>
    private bool b_dog = true;

    /// <summary>
    /// Live bacteria of the current wave; the spawn loop waits for this list to empty.
    /// </summary>
    private List<GameObject> EnemyList = new List<GameObject>();

    void Start()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM1,0.5f, true);
        StartCoroutine(playWelComeVoice());

        StartCoroutine(AirShip());
    }

    /// <summary>
    /// The second voice starts only after the first clip's full length, and the hint appears after
    /// both.
    /// </summary>
    IEnumerator playWelComeVoice()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, luckdogClip,1.0f,false);
        yield return new WaitForSeconds(luckdogClip.length);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, learnPyClip, 1.0f, false);
        yield return new WaitForSeconds(learnPyClip.length);

        HintPoint.SetActive(true);
    }

    IEnumerator AirShip()
    {
        //播放飞船播放
        airship.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(airship.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);

        //开始生成怪兽
        while (true)
        {
            // Pos needs at least two entries. The coroutine waits for each bacterium's move to
            // local zero under Pos[i] before spawning the next, so the pair arrives one after the
            // other.
            for (int i = 0; i < 2; i++)
            {
                GameObject bacterium = Instantiate(bacteriaPrefab);
                bacterium.transform.position = CreatPos.position;
                bacterium.transform.SetParent(Pos[i]);
                bacterium.GetComponent<Animator>().enabled=true;
                EnemyList.Add(bacterium);
                yield return bacterium.transform.MoveTo(Vector3.zero, 4, true);
            }
            while (true)
            {
                if (EnemyList.Count==0)
                {
                    break;
                }
                yield return null;
            }
            yield return new WaitForSeconds(2.0f);
        }

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            cur_obj = elrivex_RayCast._instance.Getfirst();

            if (cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1.0f,false);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
            }

        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (cur_obj != null)
            {
                cur_obj.transform.SetLocalScaleXY(1.0f ,1.0f);
                if (cur_obj.name.Contains("bacteria"))
                {
                    // Disabling the collider stops the same bacterium from being clicked again
                    // while it dies.
                    cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                    StartCoroutine(ClickBacteria(cur_obj));
                }
            }
        }
    }


    public void ClickDogFuc()
    {
        if (b_dog)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1.0f, false);
            elrivexGameManager.getInstance().PlayParticle(clickparticle);
            b_dog = false;
            StartCoroutine(ClickDog());
        }
    }

    public void ClickStarButtonFuc()
    {
        if (b_start)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1.0f, false);
            elrivexGameManager.getInstance().PlayParticle(clickparticle);
            HintPoint.SetActive(false);
            b_start = false;
            StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Select",0.5f));
        }
    }

    IEnumerator ClickBacteria(GameObject bacterium)
    {
        // The bacterium leaves EnemyList only after Die finishes, so the wave loop does not
        // advance mid-animation.
        yield return bacterium.GetComponent<Bacteria>().Die();
        EnemyList.Remove(bacterium);
    }

    IEnumerator ClickDog()
    {
        dogarmature.animation.Play("click", -1);
        yield return null;

        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, bulletaudio, 1.0f, false);

        // Waits the click clip's totalTime before returning to stand and re-enabling clicks.
        yield return new WaitForSeconds(dogarmature.animation.lastAnimationState.totalTime);
        dogarmature.animation.Play("stand", -1);
        b_dog = true;
    }

}

/*
 * Drives the lesson select screen. It plays the background music, wires the bonus aircraft button,
 * and from the saved flags shows either the lock or the unlock animation. Update records the
 * object pressed on mouse-down and acts on it at mouse-up. A part1 to part4 object then loads that
 * lesson's resume scene from PermanentData.LsceneName. Pressing the object named game starts a
 * horizontal drag that LateUpdate applies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class elrivex_Select : MonoBehaviour
{
    public AudioClip audioselect;
    public AudioClip BGM2;

    GameObject cur_obj;
    GameObject top_obj;
    bool ismove;

    public ParticleSystem clickparticle;
    public ParticleSystem BoxBombparticle;
    public float sp;

    public Button AircraftButton;
    public GameObject Lock;
    public GameObject fighterloopparticle;

    private Vector3 lastmousePosition = Vector3.zero;
    void Start()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM2, 0.8f, true);  
        AircraftButton.onClick.AddListener(PlayElrivexScene444);

        // b_elrivexScene444 opens the bonus; b_LocklpyScene444 makes the unlock animation play only
        // once, since it is cleared and saved before it runs.
        if (elrivexGameManager.getInstance().PermanentData.b_elrivexScene444)
        {
            if (elrivexGameManager.getInstance().PermanentData.b_LocklpyScene444)
            {
                elrivexGameManager.getInstance().PermanentData.b_LocklpyScene444 = false;
                elrivexGameManager.getInstance().SavePermanentData();
                StartCoroutine(OpenLock());
            }
            else
            {
                Lock.SetActive(false);
                fighterloopparticle.SetActive(true);
            }
        }
        else
        {
            Lock.SetActive(true);
            fighterloopparticle.SetActive(false);
        }
    }

    private IEnumerator OpenLock()
    {
        yield return new WaitForSeconds(0.4f);
        elrivexGameManager.getInstance().PlayParticle(BoxBombparticle, Lock.transform);
        yield return new WaitForSeconds(0.5f);
        Lock.GetComponent<Animator>().SetTrigger("Color");
        yield return null;
        // The frame yielded first lets the Animator process the Color trigger. The wait then uses
        // the length of whatever state layer 0 is in at that moment.
        yield return new WaitForSeconds(Lock.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        fighterloopparticle.SetActive(true);
    }

    public void PlayElrivexScene444()
    {
        if (elrivexGameManager.getInstance().PermanentData.b_elrivexScene444)
        {
            // The listener is removed before loading so that a second tap cannot request the scene
            // again.
            AircraftButton.onClick.RemoveListener(PlayElrivexScene444);
            elrivexGameManager.getInstance().LoadScene("elrivex_Scene444");
        }
        else
        {
            // Without the bonus flag, the tap only writes a log message.
            Debug.Log("小朋友!要先学习完所有的拼音才能玩哦!");
        }   
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Uses Getlast from elrivex_RayCast. The object named Panel gets no sound, particle or
            // press scale.
            cur_obj = elrivex_RayCast._instance.Getlast();
            if (cur_obj != null)
            {
                if (cur_obj.name.Equals("game"))
                {
                    // 鼠标拖拽
                    ismove = true;
                }
                else if(!cur_obj.name.Equals("Panel"))
                {
                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, audioselect, 1.0f, false);
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
                }  
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (cur_obj != null)
            {
                // The game object was never scaled down on press, so only other objects are scaled
                // back.
                if (!cur_obj.name.Equals("game"))
                {
                    cur_obj.transform.SetLocalScaleXY(1, 1);
                }
                
                // cur_obj comes from mouse-down, so the press decides the lesson. For example,
                // pressing part2 and releasing anywhere still loads LsceneName['2'].
                if (cur_obj.name.Equals("part1"))
                {
                    elrivexGameManager.getInstance().LoadScene(elrivexGameManager.getInstance().PermanentData.LsceneName['1']);
                }
                else if (cur_obj.name.Equals("part2"))
                {
                    elrivexGameManager.getInstance().LoadScene(elrivexGameManager.getInstance().PermanentData.LsceneName['2']);
                }
                else if (cur_obj.name.Equals("part3"))
                {
                    elrivexGameManager.getInstance().LoadScene(elrivexGameManager.getInstance().PermanentData.LsceneName['3']);
                }
                else if (cur_obj.name.Equals("part4"))
                {
                    elrivexGameManager.getInstance().LoadScene(elrivexGameManager.getInstance().PermanentData.LsceneName['4']);
                }
            }
            ismove = false;
            lastmousePosition = Vector3.zero;
            cur_obj = null;
        }
    }

    private void LateUpdate()
    {
        if (ismove)
        {
            // Vector3.zero means no sample has been stored yet, so the first frame of a drag only
            // records the position; mouse-up resets it.
            if (lastmousePosition != Vector3.zero)
            {
                // The offset is last minus current, so the object moves opposite to the pointer,
                // scaled by sp, and only x is kept. For example, a drag of 0.5 to the right with
                // sp 2 moves it 1.0 to the left.
                var offset = lastmousePosition - Camera.main.ScreenToWorldPoint(Input.mousePosition);
                offset = Vector3.Project(offset, Vector3.right) * sp;
                if (cur_obj != null)
                {
                    cur_obj.transform.position += offset;
                    // Clamping x to the range -1.6 to 1.6 writes a whole new position, with y and
                    // z set to 0.
                    if (cur_obj.transform.position.x <= -1.6f)
                    {
                        cur_obj.transform.position = new Vector3(-1.6f, 0, 0);
                    }
                    else if (cur_obj.transform.position.x >= 1.6f)
                    {
                        cur_obj.transform.position = new Vector3(1.6f, 0, 0);
                    }
                }
            }
            lastmousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
}

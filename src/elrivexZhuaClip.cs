/*
 * Moves a claw that grabs stones and hands them to the dog when the manager raises
 * ZhuaPinyinStoneHandle. Each run lowers the claw toward the stone nearest in x, grabs it if it
 * lies within 0.5 units horizontally, lifts it and carries it to (max_fx, min_fy). When a stone
 * was grabbed, it is dropped onto the dog and the dog speaks a line chosen by the stone's name.
 * The b_Zhua flag lets only one run happen at a time. stonePos shrinks as stones are delivered;
 * when it is empty, index becomes -1 and manager.End is started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class elrivexZhuaClip : MonoBehaviour {

    public elrivex_Scene222 manager;
    public Transform clip0;
    
    private int index = 0;

    private AudioSource errorAudio;
    private AudioSource ladderAudio;

    public AudioClip DogVoice11;
    public AudioClip DogVoice12;
    public AudioClip DogVoice13;
    /// <summary>
    /// b_Zhua is true while the claw is idle; it is cleared when a run starts and set again at its
    /// end.
    /// </summary>
    private bool b_Zhua = true;

    public AudioClip jumpdownAudio;

    [SerializeField]
    public List<Transform> stonePos = new List<Transform>();

    public float min_fx = -3.3f;
    public float max_fx = 2.9f;
    /// <summary>
    /// min_fy is the height the claw returns to after each descent.
    /// </summary>
    private float min_fy = -0.2f;

    private Vector3 CurPos = Vector3.zero;

    /// <summary>
    /// The x offset on the dog for the next delivered stone grows by 0.1 each time: 0.6, then 0.7,
    /// then 0.8.
    /// </summary>
    private float locaOffx = 0.6f;

    void Start ()
    {
        errorAudio = GetComponent<AudioSource>();
        ladderAudio = clip0.GetComponent<AudioSource>();
        manager.m_ZhuaPinyinStoneHandle += new ZhuaPinyinStoneHandle(ZhuaPinyinStoneEventFun);
    }

    public void ZhuaPinyinStoneEventFun()
    {
        // A request that arrives during a run is dropped, not queued.
        if (b_Zhua)
        {
            b_Zhua = false;
            StartCoroutine(ZhuaPinyinStone());
        }
    }

    IEnumerator ZhuaPinyinStone()
    {
        clip0.GetComponent<Animator>().SetTrigger("fang");
        ladderAudio.Play();

        // GetOffY also picks index as the stone nearest in x; the claw stops 1.37 below that
        // stone's y, so a stone at y = -2.0 gives a target of -3.37.
        CurPos = new Vector3(transform.position.x, GetOffY(), 0);
        while (transform.position != CurPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, CurPos,2 * Time.deltaTime);
            yield return 0;
        }

        clip0.GetComponent<Animator>().SetTrigger("zhua");

        yield return null;
        // Skips a frame before reading the grab animation's length on layer 0, then waits that
        // long.
        yield return new WaitForSeconds(clip0.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);

        bool isright = false;
        // index -1 means no stones are left; in that case GetOffY returned 0 and nothing can be
        // grabbed.
        if (index != -1)
        {
            // A grab succeeds only when the claw's x is at most 0.5 from the chosen stone's x.
            if (GetOffX(transform.position.x, stonePos[index].position.x) <= 0.5f)
            {
                isright = true;
                // The stone is parented to clip0 while keeping its world position, then placed at
                // local (0, 0.5), moved forward to z -0.5, halved in scale and drawn at
                // sortingOrder 9.
                stonePos[index].SetParent(clip0, true);
                stonePos[index].SetLocalPositionXY(0,0.5f);
                stonePos[index].SetLocalPositionZ(-0.5f);
                stonePos[index].SetLocalScaleXY(0.5f, 0.5f);
                stonePos[index].GetComponent<SpriteRenderer>().sortingOrder = 9;
            }
        }

        CurPos = new Vector3(transform.position.x, min_fy, 0);
        while (transform.position != CurPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, CurPos, 2 * Time.deltaTime);
            yield return 0;
        }

        // The error sound plays after lifting only on a miss, and not again if it is still
        // playing.
        if (isright == false)
        {
            if (!errorAudio.isPlaying)
                errorAudio.Play();
        }

        // The claw carries to the right end at 4 units per second, twice the descent speed.
        CurPos = new Vector3(max_fx,min_fy,0);
        while (transform.position != CurPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, CurPos, 4 * Time.deltaTime);
            yield return 0;
        }

        ladderAudio.Stop();

        // Delivery runs only when clip0 has exactly three children, and a grabbed stone is one of
        // them.
        if(clip0.childCount == 3)
        {
            stonePos[index].GetComponent<elrivexRoationSelf>().enabled = true;
            stonePos[index].SetLocalPositionXY(1.2f, 0.5f);

            yield return new WaitForSeconds(1.0f);

            stonePos[index].SetLocalPositionXY(3.2f, -1.72f);
            yield return stonePos[index].MoveTo(new Vector3(2.86f, -3.53f, 0), 8,true);
            elrivexGameManager.getInstance().PlayMusic(AudioType.sound, jumpdownAudio, 1.0f, false);
            // One above the dog's orderInLayer, so the stone is drawn over the dog.
            stonePos[index].GetComponent<SpriteRenderer>().sortingOrder = manager.dog.orderInLayer+1;
            stonePos[index].parent = null;

            yield return elrivexGameManager.getInstance().MoveToPositionOnLine(stonePos[index].gameObject, new Vector3(1.79f, -3.24f, 0), 2, true);
            stonePos[index].GetComponent<elrivexRoationSelf>().enabled = false;
            // The stone is parented to the dog with its world position kept, then placed at
            // (locaOffx, 0.98) with no z rotation, so each delivered stone sits 0.1 further right.
            stonePos[index].SetParent(manager.dog.transform, true);
            stonePos[index].SetLocalPositionXY(locaOffx, 0.98f);
            stonePos[index].SetlocalEulerAnglesZ(0);
            locaOffx += 0.1f;

            // The voice line is chosen by the stone's name; a stone not named stone1, stone2 or
            // stone3 gets no speech.
            if (stonePos[index].name.Equals("stone1"))
            {
                manager.dog.PlayAnimation(new DogState(D_Type.type_z,d_st.Smile_Talk_z,Direct.left));
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice11, 1.0f, false);
                yield return new WaitForSeconds(DogVoice11.length);
                manager.dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.left));
            }
            else if (stonePos[index].name.Equals("stone2"))
            {
                manager.dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_Talk_z, Direct.left));
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice12, 1.0f, false);
                yield return new WaitForSeconds(DogVoice12.length);
                manager.dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.left));
            }
            else if (stonePos[index].name.Equals("stone3"))
            {
                manager.dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_Talk_z, Direct.left));
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice13, 1.0f, false);
                yield return new WaitForSeconds(DogVoice13.length);
                manager.dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.left));
            }

            // The delivered stone leaves the list, and index returns to 0; once the list is empty,
            // index -1 blocks further grabs and the scene's End is started.
            stonePos.RemoveAt(index);
            index = 0;
            if (stonePos.Count == 0)
            {
                index = -1;
                StartCoroutine(manager.End());
            }
        }
        // Reset even after a miss, so the next request can start a new run.
        b_Zhua = true;
    }

    private float GetOffY()
    {
        // With no stones left, the claw aims for y = 0.
        if (index == -1)
            return 0;
            
        index = 0;
        // A linear scan from index 0; on a tie the earlier stone is kept because only a strictly
        // smaller distance replaces it.
        float minOffx = GetOffX(this.transform.position.x, stonePos[index].position.x);
        for(int i = 1;i<stonePos.Count;i++)
        {
            float offx = GetOffX(this.transform.position.x, stonePos[i].position.x);
            if (minOffx > offx)
            {
                minOffx = offx;
                index = i;
            }
        }
        return stonePos[index].position.y - 1.37f;
    }

    private float GetOffX(float x1, float x2)
    {
        return Mathf.Abs(x1 - x2);
    }
}

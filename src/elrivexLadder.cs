/*
 * Raises or lowers a stack of three ladder pieces by one level per answer and tracks the level in
 * cur_st. A right answer moves up until ladder3, and a wrong answer moves down until NULL; at
 * either end the call only plays and stops the sound. Each step moves the pieces that must travel
 * together. All but the last piece start as separate coroutines, and the method yields on the last
 * one, so cur_st updates once that piece arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexLadder : MonoBehaviour
{
    public enum st//哪层
    {
        NULL,
        ladder1,
        ladder2,
        ladder3
    }

    //当前层
    public st cur_st = st.NULL;
    //三张梯子
    public GameObject[] Ladders;
    //目的地
    private Vector3 destpos;
    private Vector3 destpos1;               //3.436
    private Vector3 destpos2;               //2.069
    private Vector3 destpos3;               //0.528

    //梯子移动速度
    private float speed=1;

    //声音
    private AudioSource cursource;
    // Use this for initialization
    void Start()
    {
        // destpos is the fully lowered height. destpos3, destpos2 and destpos1 are the heights of
        // the first, second and third levels, as the switch below uses them.
        destpos = new Vector3(-0.1f, -1.0f, 0);
        destpos1 = new Vector3(-0.1f, 3.436f, 0);
        destpos2 = new Vector3(-0.1f, 2.069f, 0);
        destpos3 = new Vector3(-0.1f, 0.528f, 0);
        cursource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// 梯子升降
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateLadder(bool isright)
    {
        // The sound runs for the whole move and is stopped at the end, even when no case applies
        // and nothing moves.
        cursource.Play();
        //升
        if(isright&&cur_st!= st.ladder3)
        {
            switch(cur_st)
            {
                //升到第一层
                case st.NULL:
                    // Going from NULL to ladder1 lifts all three pieces to the first-level height.
                    // Each higher level lifts one fewer piece, so only Ladders[0] reaches
                    // destpos1.
                    StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[0], destpos3, speed, true));
                    StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[1], destpos3, speed, true));
                    yield return elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[2], destpos3, speed, true);
                    cur_st = st.ladder1;
                    break;
                //升到第二层
                case st.ladder1:
                    StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[0], destpos2, speed, true));
                    yield return elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[1], destpos2, speed, true);
                    cur_st = st.ladder2;
                    break;
                //升到第三层
                case st.ladder2:
                    yield return elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[0], destpos1, speed, true);
                    cur_st = st.ladder3;
                    break;
                default:break;
            }
            
        }
        //当前层不为空，且答错了下降
        else if(!isright&&cur_st!= st.NULL)
        {
            switch(cur_st)
            {
                case st.ladder3:
                    // Lowering mirrors raising: from ladder3 only Ladders[0] drops, from ladder2
                    // two pieces drop, and from ladder1 all three return to destpos.
                    yield return elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[0], destpos2, speed, true);
                    cur_st = st.ladder2;
                    break;
                case st.ladder2:
                    StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[0], destpos3, speed, true));
                    yield return elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[1], destpos3, speed, true);
                    cur_st = st.ladder1;
                    break;
                case st.ladder1:
                    StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[0], destpos, speed, true));
                    StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[1], destpos, speed, true));
                    yield return elrivexGameManager.getInstance().MoveToPositionOnLine(Ladders[2], destpos, speed, true);
                    cur_st = st.NULL;
                    break;
                default:break;
            }
        }
        cursource.Stop();
    }

    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }
}

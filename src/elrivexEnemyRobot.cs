/*
 * Drives an enemy robot that fires a projectile at the dog's centre, plays click reactions on a
 * DragonBones armature and dodges when a 2D trigger is entered. The dodge moves the parent
 * transform, captured in Awake, along a parabola and then back to where it started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;
public class elrivexEnemyRobot : MonoBehaviour {

    public elrivex_Scene241 manager;

    public UnityArmatureComponent Armature;


    public Transform gunCreatpos;
    private Transform robotparent;
    public string CurClickName;
    public string CurStandName;
    public string CurAnimaName;

    public string IsrightName;
    public GameObject CurGunprefab;
    //闪开的位置
    public Vector2 SidestepPos = Vector2.zero;

    private bool b_sidestep = true;
    private bool b_lock = true;

    private void Awake()
    {
        robotparent = transform.parent;
    }


    /// <summary>
    /// 创建炮弹
    /// </summary>
    /// <returns></returns>
	public IEnumerator CreatGunComponent()
    {
        GameObject go=GameObject.Instantiate(CurGunprefab);
        go.transform.position = gunCreatpos.position;
        // Sorting one below the dog keeps the shot drawn behind it.
        go.GetComponent<SpriteRenderer>().sortingOrder = manager.dog.orderInLayer - 1;
        while(go.transform.position!=manager.dog.CenterPos)
        {
            go.transform.position = Vector3.MoveTowards(go.transform.position, manager.dog.CenterPos, 10 * Time.deltaTime);
            yield return 0;
        }
        // The shot is deactivated, not destroyed, once it reaches the target at 10 units per
        // second.
        go.SetActive(false);
    }

    /// <summary>
    /// 点击后对应点击的动作；如果正确站立不动
    /// </summary>
    /// <returns></returns>
    public IEnumerator playClickAnimation(bool _right)
    {
        Armature.animation.Play(CurClickName, -1);
        // Waiting one frame lets lastAnimationState refer to the clip just started before its
        // totalTime is used as the wait.
        yield return null;
        yield return new WaitForSeconds(Armature.animation.lastAnimationState.totalTime);
        //选对了
        if (_right)
        {
            // Once a right answer clears b_lock, later wrong answers fall back to the stand
            // animation instead of CurAnimaName.
            b_lock = false;
            Armature.animation.Play(CurStandName, -1);
        }
        else
        {
            if (b_lock)
            {
                Armature.animation.Play(CurAnimaName, -1);
            }
            else
            {
                Armature.animation.Play(CurStandName, -1);
            }
        }
    }

    /// <summary>
    /// 闪避计划
    /// </summary>
    /// <returns></returns>
     IEnumerator Sidestep()
    {
        Vector3 curv = robotparent.position;
        robotparent.GetComponent<elrivex_IParabolicTo>().ParabolicTo(SidestepPos, 0.5f, -10);
        // The return to the saved position starts after a fixed 1.5 second wait.
        yield return new WaitForSeconds(1.5f);
        //回来
        StartCoroutine(MyExtension.MoveTo(robotparent, curv, 3, true));
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The robot sidesteps only on the first trigger contact; b_sidestep is never set back.
        if(b_sidestep)
        {
            b_sidestep = false;
            StartCoroutine(Sidestep());
        }
    }
}

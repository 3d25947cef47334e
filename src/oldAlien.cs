/*
 * Drives a DragonBones character held by the first child. Awake fetches the armature and applies
 * the sorting order, PlayAnimation flips the character for the given direction and plays the
 * animation for the chosen state, and GetRst reports the last state set.
 */
using DragonBones;
using UnityEngine;

public class oldAlien : MonoBehaviour
{
    private UnityArmatureComponent alienArmature;
    public int orderInLayer = 10;//显示层级
    public enum a_st
    {
        Stand,
        Walk,
        Talk
    }
    private a_st cur_st;
    public float speed = 1;

    void Awake()
    {
        alienArmature = transform.GetChild(0).GetComponent<UnityArmatureComponent>();
        alienArmature.sortingOrder = orderInLayer;
    }
    /// <summary>
    /// 设置当前动画状态
    /// </summary>
    /// <param name="_st"></param>
    /// <param name="_direct"></param>
    public void PlayAnimation(a_st _st, Direct _direct = Direct.left)
    {
        cur_st = _st;
        // Direct.left keeps scale x at 1 and Direct.right mirrors it with -1; any other Direct
        // value leaves the current facing.
        if (_direct == Direct.left)
        {
            transform.SetLocalScaleX(1);
        }
        else if(_direct == Direct.right)
        {
            transform.SetLocalScaleX(-1);
        }
        switch (cur_st)
        {
            case a_st.Stand:
                alienArmature.animation.Play("stand");
                break;
            case a_st.Walk:
                alienArmature.animation.Play("walk");
                break;
            case a_st.Talk:
                alienArmature.animation.Play("talk");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 返回当前外星人状态
    /// </summary>
    /// <returns></returns>
    public a_st GetRst()
    {
        // Before any PlayAnimation call this is Stand, the enum's first value.
        return cur_st;
    }
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}

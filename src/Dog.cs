/*
 * Plays a dog character built from five DragonBones armatures, one for each D_Type that has a
 * case. A DogState pairs an armature type, an animation state and a facing. PlayAnimation
 * activates only the armature for that type, mirrors the root for the facing, then plays the clip
 * named for the state. Awake pushes the same sorting order to all five armatures, SetOrderInLayer
 * does so again later, and GetRst returns the last state requested.
 */
using UnityEngine;
using DragonBones;
/// <summary>
/// Selects which armature PlayAnimation shows; type_taunt and type_eat have no case there.
/// </summary>
public enum D_Type//狗狗动画类型
{
    type_4fen3 = 0,
    type_b,
    type_c,
    type_z,
    type_taunt,
    type_eat,
    type_cRun
}
/// <summary>
/// Each value's suffix names the D_Type whose armature can play it. PlayAnimation only plays a
/// state when its suffix matches the requested type, so DogState(type_b, Stand_c) shows the type_b
/// armature and plays nothing.
/// </summary>
public enum d_st
{
    Stand_4fen3 = 0,
    Talk_4fen3,
    Talk_unhappy_4fen3,
    Walk_4fen3,
    Smile_4fen3,
    Stand_unhappy_4fen3,
    Stand1_b,
    Stand2_b,
    Talk01_b,
    Talk02_b,
    Talk1_b,
    Talk2_b,
    Talk3_b,
    Talk4_b,
    Scared_b,
    Scared2_b,
    Walk_b,
    Stand_c,
    Talk_c,
    Walk_c,
    Stand_z,
    Smile_Talk_z,
    Smile_z,
    Happy_z,
    HuiShou_z,
    HappyHand_z,
    HappyTalk_z,
    run_cRun
}


/// <summary>
/// Direction defaults to right when omitted, as in new DogState(D_Type.type_b, d_st.Stand1_b).
/// </summary>
public struct DogState
{
    public D_Type Dogtype;
    public d_st dog_st;
    public Direct direct;
    public DogState(D_Type _type, d_st _st, Direct _direct = Direct.right)
    {
        Dogtype = _type;
        dog_st = _st;
        direct = _direct;
    }
}
/// <summary>
/// 狗狗类
/// </summary>
public class Dog : MonoBehaviour
{
    /// <summary>
    /// Last state given to PlayAnimation; before any call it holds the struct's default values.
    /// </summary>
    private DogState cur_st;
    private DogState last_st;
    #region 公共字段
    public UnityArmatureComponent DogArmature_4fen3;
    public UnityArmatureComponent DogArmature_b;
    public UnityArmatureComponent DogArmature_c;
    public UnityArmatureComponent DogArmature_z;
    public UnityArmatureComponent DogArmature_cRun;
    /// <summary>
    /// Applied to all five armatures in Awake; a later change only takes effect through
    /// SetOrderInLayer.
    /// </summary>
    public int orderInLayer=10;
    public float speed = 3;
    /// <summary>
    /// Set in Awake to one unit above the dog's world position with z = 0; a dog at (2, -3, 5)
    /// gives (2, -2, 0). It does not follow later movement.
    /// </summary>
    public Vector3 CenterPos = Vector3.zero; 
    #endregion


    #region 生命周期区域
    void Awake()
    {
        DogArmature_4fen3.sortingOrder = orderInLayer;
        DogArmature_b.sortingOrder = orderInLayer;
        DogArmature_c.sortingOrder = orderInLayer;
        DogArmature_z.sortingOrder = orderInLayer;
        DogArmature_cRun.sortingOrder = orderInLayer;
        CenterPos = new Vector3(transform.position.x, transform.position.y + 1, 0);
    }

    #endregion

    #region 方法区

    /// <summary>
    /// Keeps the field and every armature's sortingOrder in step, so whichever armature is active
    /// draws at the same order.
    /// </summary>
    public void SetOrderInLayer(int _orderlayer)
    {
        orderInLayer = _orderlayer;
        DogArmature_4fen3.sortingOrder = _orderlayer;
        DogArmature_b.sortingOrder = _orderlayer;
        DogArmature_c.sortingOrder = _orderlayer;
        DogArmature_z.sortingOrder = _orderlayer;
        DogArmature_cRun.sortingOrder = _orderlayer;
    }

    /// <summary>
    /// Works in three passes over the state: armature visibility, then facing, then the clip. For
    /// type_taunt or type_eat the first and third switches match nothing, so the visible armature
    /// and its clip stay as they were and only the facing changes.
    /// </summary>
    public void PlayAnimation(DogState _st)
    {
        cur_st = _st;
        switch (cur_st.Dogtype)
        {
            case D_Type.type_4fen3:
                {
                    // Each case turns one armature on and the other four off, so after a call with
                    // a handled type exactly one is visible.
                    DogArmature_4fen3.gameObject.SetActive(true);
                    DogArmature_b.gameObject.SetActive(false);
                    DogArmature_c.gameObject.SetActive(false);
                    DogArmature_z.gameObject.SetActive(false);
                    DogArmature_cRun.gameObject.SetActive(false);
                    break;
                }
            case D_Type.type_b:
                {
                    DogArmature_4fen3.gameObject.SetActive(false);
                    DogArmature_b.gameObject.SetActive(true);
                    DogArmature_c.gameObject.SetActive(false);
                    DogArmature_z.gameObject.SetActive(false);
                    DogArmature_cRun.gameObject.SetActive(false);
                    break;
                }
            case D_Type.type_c:
                {
                    DogArmature_4fen3.gameObject.SetActive(false);
                    DogArmature_b.gameObject.SetActive(false);
                    DogArmature_c.gameObject.SetActive(true);
                    DogArmature_z.gameObject.SetActive(false);
                    DogArmature_cRun.gameObject.SetActive(false);
                    break;
                }
            case D_Type.type_z:
                {
                    DogArmature_4fen3.gameObject.SetActive(false);
                    DogArmature_b.gameObject.SetActive(false);
                    DogArmature_c.gameObject.SetActive(false);
                    DogArmature_z.gameObject.SetActive(true);
                    DogArmature_cRun.gameObject.SetActive(false);
                    break;
                }
            case D_Type.type_cRun:
                {
                    DogArmature_4fen3.gameObject.SetActive(false);
                    DogArmature_b.gameObject.SetActive(false);
                    DogArmature_c.gameObject.SetActive(false);
                    DogArmature_z.gameObject.SetActive(false);
                    DogArmature_cRun.gameObject.SetActive(true);
                    break;
                }
        }
        // Facing sets the root's local X scale (1 for right, -1 for left), which mirrors all
        // armatures together; any other Direct value leaves the scale unchanged.
        switch (_st.direct)
        {
            case Direct.right:
                {
                    transform.SetLocalScaleX(1);
                    break;
                }
            case Direct.left:
                transform.SetLocalScaleX(-1);
                break;
        }
        // In DragonBones a play count of -1 leaves the number of loops to the animation's own
        // data. A state from another type's group matches no case and starts no new clip.
        switch (cur_st.Dogtype)
        {
            case D_Type.type_4fen3:
                {
                    switch (cur_st.dog_st)
                    {
                        case d_st.Stand_4fen3:
                            DogArmature_4fen3.animation.Play("stand", -1);
                            break;
                        case d_st.Talk_4fen3:
                            DogArmature_4fen3.animation.Play("talk", -1);
                            break;
                        case d_st.Talk_unhappy_4fen3:
                            DogArmature_4fen3.animation.Play("talk_unhappy", -1);
                            break;
                        case d_st.Walk_4fen3:
                            DogArmature_4fen3.animation.Play("walk", -1);
                            break;
                        case d_st.Smile_4fen3:
                            DogArmature_4fen3.animation.Play("smile", -1);
                            break;
                        case d_st.Stand_unhappy_4fen3:
                            DogArmature_4fen3.animation.Play("stand_unhappy", -1);
                            break;
                    }
                    break;
                }
            case D_Type.type_b:
                {
                    switch (cur_st.dog_st)
                    {
                        case d_st.Stand1_b:
                            DogArmature_b.animation.Play("stand1", -1);
                            break;
                        case d_st.Stand2_b:
                            DogArmature_b.animation.Play("stand2", -1);
                            break;
                        case d_st.Talk01_b:
                            DogArmature_b.animation.Play("talk01", -1);
                            break;
                        case d_st.Talk02_b:
                            DogArmature_b.animation.Play("talk02", -1);
                            break;
                        case d_st.Talk1_b:
                            DogArmature_b.animation.Play("talk1", -1);
                            break;
                        case d_st.Talk2_b:
                            DogArmature_b.animation.Play("talk2", -1);
                            break;
                        case d_st.Talk3_b:
                            DogArmature_b.animation.Play("talk3", -1);
                            break;
                        case d_st.Talk4_b:
                            DogArmature_b.animation.Play("talk4", -1);
                            break;
                        case d_st.Scared_b:
                            DogArmature_b.animation.Play("scared", -1);
                            break;
                        case d_st.Scared2_b:
                            DogArmature_b.animation.Play("scared2", -1);
                            break;
                        case d_st.Walk_b:
                            DogArmature_b.animation.Play("walk", -1);
                            break;
                    }
                    break;
                }
            case D_Type.type_c:
                {
                    switch (cur_st.dog_st)
                    {
                        case d_st.Stand_c:
                            DogArmature_c.animation.Play("stand", -1);
                            break;
                        case d_st.Talk_c:
                            DogArmature_c.animation.Play("talk", -1);
                            break;
                        case d_st.Walk_c:
                            DogArmature_c.animation.Play("walk", -1);
                            break;
                    }
                    break;
                }
            case D_Type.type_z:
                {
                    switch (cur_st.dog_st)
                    {
                        case d_st.Stand_z:
                            DogArmature_z.animation.Play("stand", -1);
                            break;
                        case d_st.Smile_Talk_z:
                            DogArmature_z.animation.Play("smile_talk", -1);
                            break;
                        case d_st.Smile_z:
                            DogArmature_z.animation.Play("smile", -1);
                            break;
                        case d_st.Happy_z:
                            // These four states map to numbered clip names in the z armature
                            // rather than descriptive ones.
                            DogArmature_z.animation.Play("03_1", -1);
                            break;
                        case d_st.HuiShou_z:
                            DogArmature_z.animation.Play("02", -1);
                            break;
                        case d_st.HappyHand_z:
                            DogArmature_z.animation.Play("08_1", -1);
                            break;
                        case d_st.HappyTalk_z:
                            DogArmature_z.animation.Play("08_2", -1);
                            break;
                    }
                    break;
                }
            case D_Type.type_cRun:
                {
                    switch (cur_st.dog_st)
                    {
                        case d_st.run_cRun:
                            DogArmature_cRun.animation.Play("run", -1);
                            break;
                    }
                    break;
                }
        }
    }


    /// <summary>
    /// Returns the last requested state, not one read back from the armatures.
    /// </summary>
    public DogState GetRst()
    {
        return cur_st;
    }


    /// <summary>
    /// Toggles the whole dog object, every armature included.
    /// </summary>
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
    /// <summary>
    /// Scales each armature's own transform rather than the root, so this size multiplies with the
    /// ±1 facing scale from PlayAnimation instead of overwriting it.
    /// </summary>
    public void SetAllLocalScale(float x,float y)
    {
        DogArmature_4fen3.transform.SetLocalScaleXY(x, y);
        DogArmature_b.transform.SetLocalScaleXY(x, y);
        DogArmature_c.transform.SetLocalScaleXY(x, y);
        DogArmature_z.transform.SetLocalScaleXY(x, y);
        DogArmature_cRun.transform.SetLocalScaleXY(x, y);
    }

    #endregion

}

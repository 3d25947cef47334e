/*
 * Drives a DragonBones character on this object's first child. Awake caches that child's armature,
 * sets its sorting order and starts the stand1 clip. PlayAnimation records the requested state,
 * flips facing through the X scale and plays the clip with the same name as the state. The getters
 * read back the last requested state and the length of the latest clip.
 */
using DragonBones;
using UnityEngine;

public class Alien : MonoBehaviour
{
    public enum Alien_st
    {
        sit1, turn, sit2, sit_talk, stand1, stand1_talk1, stand1_talk2, jump, stand2, stand2_talk
    }

    public int orderInLayer = 10;

    private Alien_st cur_st = Alien_st.stand1;

    public float speed = 1f;

    private UnityArmatureComponent alienArmature;

    void Awake()
    {
        // Awake fails if this object has no child, or if its first child has no armature
        // component.
        alienArmature = transform.GetChild(0).GetComponent<UnityArmatureComponent>();
        alienArmature.sortingOrder = orderInLayer;
        PlayAnimation(Alien_st.stand1);
    }


    /// <summary>
    /// Left sets X scale to 1 and right sets it to -1. Any other Direct value keeps the current
    /// facing. Every Alien_st value is mapped to the clip of the same name.
    /// </summary>
    public void PlayAnimation(Alien_st _st, Direct _direct = Direct.left)
    {
        cur_st = _st;
        if (_direct == Direct.left) transform.SetLocalScaleX(1);
        else if (_direct == Direct.right) transform.SetLocalScaleX(-1);
        switch (cur_st)
        {
            case Alien_st.sit1:
                alienArmature.animation.Play("sit1");
                break;
            case Alien_st.turn:
                alienArmature.animation.Play("turn");
                break;
            case Alien_st.sit2:
                alienArmature.animation.Play("sit2");
                break;
            case Alien_st.sit_talk:
                alienArmature.animation.Play("sit_talk");
                break;
            case Alien_st.stand1:
                alienArmature.animation.Play("stand1");
                break;
            case Alien_st.stand1_talk1:
                alienArmature.animation.Play("stand1_talk1");
                break;
            case Alien_st.stand1_talk2:
                alienArmature.animation.Play("stand1_talk2");
                break;
            case Alien_st.jump:
                alienArmature.animation.Play("jump");
                break;
            case Alien_st.stand2:
                alienArmature.animation.Play("stand2");
                break;
            case Alien_st.stand2_talk:
                alienArmature.animation.Play("stand2_talk");
                break;
        }
    }
    /// <summary>
    /// Returns the state last passed to PlayAnimation, not what the armature is actually showing.
    /// </summary>
    public Alien_st GetRst()
    {
        return cur_st;
    }
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
    public float GetAlienArmatureTolTime()
    {
        // Reads the latest animation state, so the value reflects the most recent Play call.
        return alienArmature.animation.lastAnimationState.totalTime;
    }
    public void SetLocalScale(float x, float y)
    {
        // Scales the armature child rather than this transform, so it combines with the left/right
        // flip that PlayAnimation applies here.
        alienArmature.transform.SetLocalScaleXY(x, y);
    }

}

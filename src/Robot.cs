/*
 * Drives the robot's on-screen character through a DragonBones armature on its first child and
 * plays an AudioSource on the same object. Awake caches both components and applies orderInLayer,
 * so every other method depends on Awake having run. Scene scripts call PlayAnimation to pick a
 * pose. It records the state, flips the object horizontally for left or right, stops any sound,
 * and plays the armature animation mapped to that state. The sound restarts only for Talk_b,
 * Seek_z and Seek_c.
 */
using UnityEngine;

public class Robot : MonoBehaviour {
	public int orderInLayer=10;
	public float speed=2f;
	public enum r_st
	{
		Stand_z=0,
		Stand_c,
		Stand_b,
		Talk_c,
		Talk_z,
		Talk_b,
		Talk_bhead,
		Talk_tx,
		Walk_z,
		Walk_c,
		Walk_b,
		Seek_z,
		Seek_c,
        ScreenLight,
        Happying,
        Look_l,
        Look_r,
        Scared,
        Roation,
	}
	r_st cur_st;
	DragonBones.UnityArmatureComponent RobotArmature;
	AudioSource SonicAdvacnce;
	void Awake()
	{
		SonicAdvacnce=GetComponent<AudioSource>();
		// The armature is looked up on child index 0, so the prefab's first child must carry the
		// UnityArmatureComponent.
		RobotArmature= transform.GetChild (0).GetComponent<DragonBones.UnityArmatureComponent> ();
		RobotArmature.sortingOrder=orderInLayer;
	}
	public void SetOrderInLayer(int _orderlayer)
	{
		RobotArmature.sortingOrder=_orderlayer;
	}
	/// <summary>
	/// A direction other than left or right leaves the current X scale as it is, so the robot keeps
	/// facing its last way.
	/// </summary>
	public void PlayAnimation(r_st _st,Direct _direct=Direct.right)
	{
		cur_st = _st;
        if (_direct == Direct.right)
        {
            transform.SetLocalScaleX(1f);
        }
        else if(_direct == Direct.left)
        {
            transform.SetLocalScaleX(-1f);
        }
		// Stopping first silences the states that have no sound. The three sound states then
		// restart the clip from its beginning.
		SonicAdvacnce.Stop ();
		switch (cur_st) {
		case r_st.Stand_z:
			RobotArmature.animation.Play("1");
			break;
		case r_st.Stand_c:
			RobotArmature.animation.Play("11");
			break;
		case r_st.Stand_b:
			RobotArmature.animation.Play("01");
			break;
		case r_st.Talk_z:
			RobotArmature.animation.Play("2");
			break;
		case r_st.Talk_c:
			RobotArmature.animation.Play("13");
			break;
		case r_st.Talk_b:
			RobotArmature.animation.Play("03");
			SonicAdvacnce.Play ();
			break;
		case r_st.Talk_bhead:
			RobotArmature.animation.Play("04");
			break;
		case r_st.Talk_tx:
			RobotArmature.animation.Play("15");
			break;
		case r_st.Walk_z:
			RobotArmature.animation.Play("3");
			break;
		case r_st.Walk_c:
			RobotArmature.animation.Play("12");
			break;
		case r_st.Walk_b:
			RobotArmature.animation.Play("02");
			break;
		case r_st.Seek_z:
			RobotArmature.animation.Play("4");
			SonicAdvacnce.Play ();
			break;
		case r_st.Seek_c:
			RobotArmature.animation.Play("14");
			SonicAdvacnce.Play ();
			break;
        case r_st.ScreenLight:
            RobotArmature.animation.Play("5");
			break;
        case r_st.Happying:
            RobotArmature.animation.Play("6");
            break;

        case r_st.Look_l:
            RobotArmature.animation.Play("7");
            break;
        case r_st.Look_r:
            RobotArmature.animation.Play("8");
            break;
        case r_st.Scared:
            RobotArmature.animation.Play("9");
            break;
        case r_st.Roation:
            RobotArmature.animation.Play("10");
            break;
		}
	}
	public r_st GetRst()
	{
		return cur_st;
	}
    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }
    public float GetAnimationToleTime()
    {
		// Gives the full length of the most recently played armature animation, not the time
		// remaining in it.
		return RobotArmature.animation.lastAnimationState.totalTime;
    }
	public void SetLocalScale(float x,float y)
	{
		// Scales the armature child rather than the root, so it combines with the ±1 X flip that
		// PlayAnimation sets on the root.
		RobotArmature.transform.SetLocalScaleXY (x,y);
	}
}

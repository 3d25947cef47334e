/*
 * Spins the object each frame about its local z axis by r_speed degrees per frame. The rate is not
 * scaled by deltaTime, and the direction comes from SetCurDirect.
 */
using UnityEngine;

public class elrivexRoationSelf : MonoBehaviour 
{
	public enum r_direct{back,forward};
	public r_direct CurDirect ;

	public float r_speed = 3.0f;
	/// <summary>
	/// Starts as back whatever CurDirect is set to in the Inspector, until SetCurDirect is called.
	/// </summary>
	Vector3 curDirect = Vector3.back; 
	public void SetCurDirect(r_direct _direct)
	{
		CurDirect = _direct;
		if(CurDirect == r_direct.back)
		{
			curDirect = Vector3.back;
		}
		else if(CurDirect == r_direct.forward)
		{
			curDirect = Vector3.forward;
		}
	}
	void Update () 
	{
		transform.Rotate(curDirect * r_speed,Space.Self);
	}
}

using UnityEngine;

/// <summary>
/// A drag handle that tilts toward the pointer and turns the tilt into a direction and a speed.
/// </summary>
public class elrivex_Joystack : MonoBehaviour {
	public enum Direct
	{
		Zero,
		up,
		down,
		left,
		right
	}
	public Direct direct;
	public float speed;
	bool ismove;

	BoxCollider2D box;
	AudioSource ladderAudio;
	void Start()
	{
		box=GetComponent<BoxCollider2D>();
		ladderAudio=GetComponent<AudioSource>();
	}
	void OnMouseDown()
	{
		ismove = true;
		ladderAudio.Play();
	}
	/// <summary>
	/// Releasing resets direction, speed and rotation, so readers see zero motion until the next
	/// press.
	/// </summary>
	void OnMouseUp()
	{
		ladderAudio.Stop();
		direct = Direct.Zero;
		speed = 0f;
		ismove = false;
		transform.eulerAngles = new Vector3(0f, 0f, 0f);
	}

	void Update()
	{
		if (ismove) {
			Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.LookAt(pos);
			// The two extra rotations turn the LookAt result, which points along +Z, into a tilt
			// about Z that can be read from the euler angles.
			transform.Rotate (new Vector3 (90f, 0, 0));

			transform.Rotate (new Vector3 (0, 90f, 0));
			Vector3 angles = transform.rotation.eulerAngles;
			Quaternion rotation = transform.rotation;
			//控制摇杆转动的角度

			if (transform.rotation.eulerAngles.z > 50f) {
				angles.z = 50f;
				rotation.eulerAngles = angles;
				transform.rotation = rotation;
			}
			if (transform.rotation.eulerAngles.z < -50f) {
				angles.z = -50f;
				rotation.eulerAngles = angles;
				transform.rotation = rotation;
			}


			// The y angle comes out 0 for a tilt to the left and 180 to the right, give or take
			// float noise, so it is compared within a degree; straight up or down (y about 90)
			// keeps the last direction and speed. At the 50 degree cap speed is 50 * 0.05 = 2.5.
			if (Mathf.Abs(angles.y) < 1f)
			{
				direct = Direct.left;
				speed = angles.z * 0.05f;
			}
			else if(Mathf.Abs(angles.y - 180f) < 1f)
			{
				direct = Direct.right;
				speed = angles.z * 0.05f;
			}
		}
	}
	public void SetBoxState(bool _st)
	{
		box.enabled=_st;
	}
}

/*
 * Gives each enemy fighter one random syllable, shown as a sprite and matched to a voice clip, and
 * drives its reactions to the player's bullets. Start picks one index that selects both the clip
 * and the sprite, and PlayVoice returns that clip's name to the caller. When a wrong fighter is
 * hit, the bullet calls EludeBullet and Fire. When the right fighter is hit, the bullet calls
 * FightDie, which moves the shared static round state in elrivex_Scene443 forward. ToBack is a
 * separate exit move toward a given point.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Enemy fighter that carries one random syllable. Bullets count a hit as correct when the
/// collider's name equals elrivex_Scene443.RightName.
/// </summary>
public class ElrivexEnemyFighter : MonoBehaviour
{
	public string letter_lName = string.Empty;
	public SpriteRenderer letter_r;
	public Sprite[] letter_rSprites;
	public float speed = 2f;
	int mIndex = -1;
	public AudioClip[] CurVoices;
	string CurVoiceName = string.Empty;
	public AudioSource CurAudioSource;
	public bool b_EludeBullet = true;
	public GameObject Bullet;
	public Transform creatPos1;
	public Transform creatPos2;
	public AudioClip fireAudio;
	public AudioClip eludebulletaudio;
	public AudioClip dieaudio;
	public ParticleSystem bombpaticle;
	void Start()
	{
		// Random.Range with ints leaves out the upper bound, so 4 sprites give an index from 0 to
		// 3. The same index also reads CurVoices, so that array needs at least as many entries as
		// letter_rSprites, and neither may be empty.
		mIndex = Random.Range (0, letter_rSprites.Length);
		CurVoiceName = CurVoices [mIndex].name;
		this.ReName (CurVoices [mIndex].name);
		letter_r.sprite = letter_rSprites [mIndex];
	}
	public string PlayVoice()
	{
		// mIndex is -1 until Start has run, so this needs Start to have run first.
		CurAudioSource.clip = CurVoices [mIndex];
		CurAudioSource.Play ();
		return CurVoiceName;
	}
	public void Fire()
	{
		CurAudioSource.clip = fireAudio;
		CurAudioSource.Play ();
		GameObject bullet1 = Instantiate (Bullet);
		bullet1.transform.position = creatPos1.position;
		GameObject bullet2 = Instantiate (Bullet);
		bullet2.transform.position = creatPos2.position;
		// This static flag is set true here, and the bullet's trigger handler sets it false when
		// it hits a wrong fighter.
		elrivex_Scene443.b_fire = true;
	}
	public IEnumerator EludeBullet()
	{
		CurAudioSource.clip = eludebulletaudio;
		CurAudioSource.Play ();
		// While this is false, the bullet handler starts no second dodge, so two tilts never
		// overlap; it is set true again only after the return rotation.
		b_EludeBullet = false;
		// Range(0, 2) returns 0 or 1, so the fighter tilts 20 degrees one way or the other around
		// z and then rotates back to zero.
		if (Random.Range (0, 2) == 0) {
			yield return this.transform.RoateToAngle (new Vector3 (0f, 0f, 20f), 10f);
		} else {
			yield return this.transform.RoateToAngle(new Vector3 (0f, 0f, -20f), 10f);
		}
		yield return this.transform.RoateToAngle (Vector3.zero, 10f);
		b_EludeBullet = true;
	}
	public IEnumerator FightDie()
	{
		elrivexGameManager.getInstance ().PlayParticle (bombpaticle, bombpaticle.transform.position);
		elrivexGameManager.getInstance().PlayMusic (AudioType.other,dieaudio,1f,false);
		yield return new WaitForSeconds (0.5f);
		// i_bout counts up to 6. At 5 a death makes it 6; the next death, at 6, clears
		// b_FightUpdate instead of counting on.
		if (elrivex_Scene443.i_bout < 6) {
			elrivex_Scene443.i_bout++;
		} else if (elrivex_Scene443.i_bout == 6) {
			elrivex_Scene443.b_FightUpdate = false;
		}
		// Cleared before this fighter is destroyed. Bullets read b_wait in their Start to decide
		// whether to enable their collider.
		elrivex_Scene443.b_wait = false;
		Destroy(this.gameObject);
	}
	public IEnumerator ToBack(Vector3 ufoPos,Vector3 EulerTo,float speed)
	{
		Quaternion q = Quaternion.Euler (EulerTo);
		this.GetComponent<Animator> ().SetTrigger ("exit");
		// The loop needs exact equality; it ends because MoveTowards lands exactly on the target.
		// The Slerp factor speed * deltaTime only eases the rotation and is not tied to arrival.
		while (this.transform.position != ufoPos) {
			this.transform.position = Vector3.MoveTowards (this.transform.position, ufoPos, speed * Time.deltaTime);
			this.transform.rotation = Quaternion.Slerp (this.transform.rotation, q, speed * Time.deltaTime);
			yield return 0;
		}
	}
}

/*
 * Moves a player bullet upward and resolves its hits. A hit on the fighter whose name equals
 * RightName kills it. Any other fighter dodges and fires back.
 */
using UnityEngine;

public class LpyfightBulletMove : MonoBehaviour
{
	public float speed = 15f;
	public float deleteTime = 0.5f;
	void Start()
	{
		// The collider is enabled only when b_wait is true at spawn; otherwise it keeps the
		// prefab's setting.
		if (elrivex_Scene443.b_wait) {
			this.GetComponent<BoxCollider2D> ().enabled = true;
		}
	}
	void Update()
	{
		deleteTime -= Time.deltaTime;
		if (deleteTime<=0f) {
			Destroy(this.gameObject);
		}
		// Moves in local space along the bullet's up axis: 15 units/s for 0.5 s is 7.5 units
		// before it is destroyed.
		this.transform.Translate (Vector3.up * speed * Time.deltaTime);
	}
	void OnTriggerEnter2D(Collider2D collision)
	{
		ElrivexEnemyFighter enemyFighter = collision.gameObject.GetComponent<ElrivexEnemyFighter> ();
		if (elrivex_Scene443.RightName.Equals (collision.name)) {
			collision.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
			// Clearing RightName stops any later bullet from matching again until a new right name
			// is set.
			elrivex_Scene443.enemyfighterList.Remove (collision.gameObject);
			elrivex_Scene443.RightName = string.Empty;
			enemyFighter.StartCoroutine (enemyFighter.FightDie ());
			Destroy (this.gameObject);
		} else {
			// The player and enemy bullets are ignored; any other collider counts as a wrong
			// fighter.
			if (!collision.gameObject.name.Equals ("FighterPlayer")
			    && !collision.gameObject.name.Contains ("enemyBullet")) {
				elrivex_Scene443.b_fire = false;
				if (enemyFighter.b_EludeBullet) {
					enemyFighter.StartCoroutine (enemyFighter.EludeBullet ());
				}
				// Fire runs on every wrong hit, even while a dodge is already playing.
				collision.gameObject.GetComponent<ElrivexEnemyFighter>().Fire ();
			}
		}
	}
}

/*
 * Moves a bullet down at speed units per second and destroys it when deleteTime reaches zero. On
 * touching the object named FighterPlayer, it starts that fighter's Playaudio coroutine when
 * b_play is set, then destroys itself.
 */
using UnityEngine;

public class ElrivexEnemyFightBulletMove : MonoBehaviour
{
    public float speed = 10f;
    public float deleteTime = 0.5f;

    private void Update()
    {
        deleteTime -= Time.deltaTime;
       if (deleteTime<=0)
        {
            Destroy(gameObject);
        }
        transform.Translate(Vector3.down * speed * Time.deltaTime);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name.Equals("FighterPlayer"))
        {
            elrivex_Fighter player = collision.gameObject.GetComponent<elrivex_Fighter>();
            if (player.b_play)
            {
                player.StartCoroutine(player.Playaudio());
            }
            Destroy(gameObject);
        }
    }
}

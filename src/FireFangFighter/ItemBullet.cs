/*
 * A weapon pickup whose _name must be one of the player's six bullet keys; Start aims it once at a
 * random point on y -5.
 */
using UnityEngine;
namespace FireFangFighter
{
    public class ItemBullet : ItemBase
    {
        public string _name;
        Vector3 direct = Vector3.zero;

        void Start()
        {
            direct = new Vector3(Random.Range(-5f, 5), -5, 0) - transform.position;
            direct.Normalize();
        }
        void Update()
        {
            Ondestroy();
            transform.Translate(direct * speed * Time.deltaTime);
        }
    }
}

/*
 * A pickup moving on a heading chosen once in Start toward y -5, returned to the pool by Ondestroy
 * once off screen.
 */
using UnityEngine;

namespace FireFangFighter
{
    public class ItemReply :ItemBase
    {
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

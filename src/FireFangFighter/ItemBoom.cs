/*
 * A bomb pickup that drifts toward a random point on y -5 with x in [-5, 5] at speed units per
 * second, checking exit bounds before each step.
 */
using UnityEngine;

namespace FireFangFighter
{
    /// <summary>
    /// 炸弹道具
    /// </summary>
    public class ItemBoom : ItemBase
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

/*
 * A pickup aimed once in Start, so a pooled copy reused later keeps its old heading; each Update
 * checks bounds, then moves it.
 */
using UnityEngine;

namespace FireFangFighter
{
    /// <summary>
    /// 防御道具
    /// </summary>
    public class ItemDefense : ItemBase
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

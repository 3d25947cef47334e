/*
 * Shared base for pickups: each subclass's Update calls Ondestroy, which hands the item to the
 * scene pool once it has moved past any screen edge; Ondestroy is a plain method, not Unity's
 * OnDestroy callback.
 */
using UnityEngine;
namespace FireFangFighter
{
    public class ItemBase : MonoBehaviour
    {
        public enum ItemType
        {
            attack,
            defense,
            reply
        }
        public ItemType m_Type;
        /// <summary>
        /// Integer division when the component is created, e.g. a 1920 by 1080 screen gives sw 9
        /// and sh 5; an item counts as gone once it passes these by its own scale.
        /// </summary>
        float sw = Screen.width / 200;
        float sh = Screen.height / 200;
        public float speed = 2;
        public void Ondestroy()
        {
            if (transform.position.x <= -sw - transform.localScale.x)
            {
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
            }
            if (transform.position.x >= sw + transform.localScale.x)
            {
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
            }
            if (transform.position.y <= -sh - transform.localScale.y)
            {
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
            }
            if (transform.position.y >= sh + transform.localScale.y)
            {
                Elrivex_Scene444.Instance.GetPool().GameObjectPoolSetInfo(gameObject);
            }
        }
    }
}

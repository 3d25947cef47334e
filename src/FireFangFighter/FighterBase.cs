/*
 * Holds drop prefabs shared by enemies. CurItemListAdd appends each BulletItems entry, then
 * protectItem, LifeItem and BoomItem; with three bullet items, a uniform pick gives each of six
 * entries one chance in six. A second call duplicates entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FireFangFighter
{
    public class FighterBase : MonoBehaviour
    {
        public GameObject[] BulletItems;
        public GameObject protectItem;
        public GameObject LifeItem;
        public GameObject BoomItem;
        public List<GameObject> CurItemList = new List<GameObject>();
        public float ATK = 1f;

        public void CurItemListAdd()
        {
            for (int i = 0; i < BulletItems.Length; i++)
            {
                CurItemList.Add(BulletItems[i]);
            }
            CurItemList.Add(protectItem);
            CurItemList.Add(LifeItem);
            CurItemList.Add(BoomItem);
        }
    }
}

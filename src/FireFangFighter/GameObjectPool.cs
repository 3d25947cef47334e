/*
 * Recycles scene objects instead of destroying them: GameObjectPoolSetInfo deactivates an object
 * and files it by name, and GameObjectPoolGetInfo hands back the oldest filed object for a prefab
 * or instantiates a new one. The four enemy kinds have fixed lists chosen by name. Items,
 * particles and bullets are grouped in dictionaries keyed by object name and recognised by their
 * ItemBase, ParticelBase or BulletBase component. For those three kinds, a returned instance must
 * carry the same name its prefab is fetched by, which is why their clones are renamed. Deriving
 * from UnityEngine.Object gives the class Instantiate.
 */
using UnityEngine;
using System.Collections.Generic;
namespace FireFangFighter
{
    public class GameObjectPool : UnityEngine.Object
    {
        public bool bbb;
        /// <summary>
        /// 敌人的容器数组   
        /// </summary>
        List<GameObject> enemyFighter_pool1 = new List<GameObject>();
        List<GameObject> enemyFighter_pool2 = new List<GameObject>();
        List<GameObject> enemyFighterBoss_pool_s = new List<GameObject>();
        List<GameObject> enemyFighterBoss_pool_b = new List<GameObject>();
        /// <summary>
        /// 道具容器
        /// </summary>
        Dictionary<string, List<GameObject>> Item_pool = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// 碎片容器
        /// </summary>
        Dictionary<string, List<GameObject>> particle_pool = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// 子弹容器（飞机的，敌人的）
        /// </summary>
        Dictionary<string, List<GameObject>> bullet_pool = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// 设置物体池
        /// </summary>
        public void GameObjectPoolSetInfo(GameObject data)
        {

            // Enemy names are matched with Contains, so an instance named "EnemyFighter1(Clone)",
            // as Instantiate names it, still goes to the right list; the collider is switched off
            // here and Get does not switch it back on, so that is up to whoever spawns the enemy.
            if (data.name.Contains("EnemyFighter1"))
            {
                data.GetComponent<PolygonCollider2D>().enabled = false;
                data.SetActive(false);
                enemyFighter_pool1.Add(data);
            }
            if (data.name.Contains("EnemyFighter2"))
            {
                data.GetComponent<PolygonCollider2D>().enabled = false;
                data.SetActive(false);
                enemyFighter_pool2.Add(data);
            }
            if (data.name.Contains("EnemyFighterBoss_s"))
            {
                data.GetComponent<PolygonCollider2D>().enabled = false;
                data.SetActive(false);
                enemyFighterBoss_pool_s.Add(data);
            }
            if (data.name.Contains("EnemyFighterBoss_b"))
            {
                data.GetComponent<PolygonCollider2D>().enabled = false;
                data.SetActive(false);
                enemyFighterBoss_pool_b.Add(data);
            }
            // Items, particles and bullets get one list per exact name, created the first time
            // that name is returned.
            if (data.GetComponent<ItemBase>() != null)
            {
                data.SetActive(false);
                if (Item_pool.ContainsKey(data.name))
                {
                    Item_pool[data.name].Add(data);
                }
                else
                {
                    Item_pool.Add(data.name, new System.Collections.Generic.List<GameObject>());
                    Item_pool[data.name].Add(data);
                }

            }

            // Particles are filed without being deactivated, and Get hands them back without
            // activating them, so their active state is whatever the caller sets.
            if (data.GetComponent<ParticelBase>() != null)
            {
                if (particle_pool.ContainsKey(data.name))
                {
                    particle_pool[data.name].Add(data);
                }
                else
                {
                    particle_pool.Add(data.name, new List<GameObject>());
                    particle_pool[data.name].Add(data);
                }
            }

            if (data.GetComponent<BulletBase>() != null)
            {
                data.SetActive(false);
                if (bullet_pool.ContainsKey(data.name))
                {
                    bullet_pool[data.name].Add(data);
                }
                else
                {
                    bullet_pool.Add(data.name, new System.Collections.Generic.List<GameObject>());
                    bullet_pool[data.name].Add(data);
                }


            }

        }
        /// <summary>
        /// 从物体池里取gameobject
        /// </summary>
        public GameObject GameObjectPoolGetInfo(GameObject key)
        {
            // Stays null when the prefab's name and components match none of the kinds below.
            GameObject data = null;
            // Enemy prefabs are matched by exact name and their clones are not renamed, which the
            // Contains checks in GameObjectPoolSetInfo allow for.
            if (key.name == "EnemyFighter1")
            {
                if (enemyFighter_pool1.Count == 0)
                {
                    data = Instantiate(key);
                }
                else if (enemyFighter_pool1.Count > 0)
                {
                    // Taking index 0 makes each list first-in first-out: the object returned
                    // longest ago is reused first.
                    data = enemyFighter_pool1[0];
                    enemyFighter_pool1.RemoveAt(0);
                    data.SetActive(true);
                }

            }
            if (key.name == "EnemyFighter2")
            {
                if (enemyFighter_pool2.Count == 0)
                {
                    data = Instantiate(key);
                }
                else if (enemyFighter_pool2.Count > 0)
                {
                    data = enemyFighter_pool2[0];
                    enemyFighter_pool2.RemoveAt(0);
                    data.SetActive(true);
                }

            }

            if (key.name == "EnemyFighterBoss_s")
            {
                if (enemyFighterBoss_pool_s.Count == 0)
                {
                    data = Instantiate(key);
                }
                else if (enemyFighterBoss_pool_s.Count > 0)
                {
                    data = enemyFighterBoss_pool_s[0];
                    enemyFighterBoss_pool_s.RemoveAt(0);
                    data.SetActive(true);
                }
            }

            if (key.name == "EnemyFighterBoss_b")
            {
                if (enemyFighterBoss_pool_b.Count == 0)
                {
                    data = Instantiate(key);
                }
                else if (enemyFighterBoss_pool_b.Count > 0)
                {
                    data = enemyFighterBoss_pool_b[0];
                    enemyFighterBoss_pool_b.RemoveAt(0);
                    data.SetActive(true);
                }
            }
            //道具
            if (key.GetComponent<ItemBase>() != null)
            {
                if (Item_pool.ContainsKey(key.name))
                {
                    if (Item_pool[key.name].Count == 0)
                    {
                        data = Instantiate(key);
                        // The clone gets the prefab's name because the Set side files it under
                        // data.name and a later Get looks it up under key.name; without this, a
                        // "(Clone)" suffix would put returns and fetches under different keys.
                        data.ReName(key.name);
                    }
                    else if (Item_pool[key.name].Count > 0)
                    {
                        data = Item_pool[key.name][0];
                        Item_pool[key.name].RemoveAt(0);
                        data.SetActive(true);
                    }
                }
                else
                {
                    data = Instantiate(key);
                    data.ReName(key.name);
                }
            }


            if (key.GetComponent<ParticelBase>() != null)
            {
                if (particle_pool.ContainsKey(key.name))
                {
                    if (particle_pool[key.name].Count == 0)
                    {
                        data = Instantiate(key);
                        data.ReName(key.name);
                    }
                    else if (particle_pool[key.name].Count > 0)
                    {
                        data = particle_pool[key.name][0];
                        particle_pool[key.name].RemoveAt(0);
                    }
                }
                else
                {
                    data = Instantiate(key);
                    data.ReName(key.name);
                }
            }


            if (key.GetComponent<BulletBase>() != null)
            {
                if (bullet_pool.ContainsKey(key.name))
                {
                    if (bullet_pool[key.name].Count == 0)
                    {
                        data = Instantiate(key);
                        data.ReName(key.name);

                    }
                    else
                    {
                        data = bullet_pool[key.name][0];
                        bullet_pool[key.name].RemoveAt(0);
                        data.SetActive(true);
                    }

                }
                else
                {
                    data = Instantiate(key);
                    data.ReName(key.name);
                }
            }

            return data;
        }


    }
}

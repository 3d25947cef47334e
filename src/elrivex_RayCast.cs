/*
 * On each left mouse press, this collects every GameObject whose 2D collider contains the cursor's
 * world point into a list. The list is kept until the next press, so any script reading it through
 * the static instance between presses sees the hits of the latest click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// RayCast使用介绍
///   1 绑定实例化函数于物体上
///   2 确保所有检测物体（应当游戏开始时即存在于场景中）绑定了2d碰撞盒
///   3 该类内function，可返回单个GameObject，或返回点击点的所有被检测物体，多个返回点中，按照离主摄像机的远近，即从前往后排列
/// </summary>
public class elrivex_RayCast : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it stays null until an instance has awoken; if several instances exist, the
    /// last one to wake is kept.
    /// </summary>
    public static elrivex_RayCast _instance = null; //单例
    /// <summary>
    /// Holds the hits of the most recent press, in the order RaycastAll returned them.
    /// </summary>
    List<GameObject> CastList = new List<GameObject>();

    void Awake() {
        _instance = this; //确保每其它类中均可获取本实例
    }
    
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            // A zero direction makes the cast a point test at the cursor, so only colliders that
            // overlap that point are hit.
            RaycastHit2D[] hits = Physics2D.RaycastAll(Getmouspos(), Vector2.zero);
            // The list is cleared on every press, so a press that hits nothing makes all three
            // getters return null.
            CastList.Clear();
            if (hits != null && hits.Length != 0) {
                for (int i = 0; i < hits.Length; i++) {
                    CastList.Add(hits[i].collider.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// 返回离主摄像机最近的检测物体，无则返回null
    /// </summary>
    /// <returns></returns>
    public GameObject Getfirst() {
        if (CastList.Count == 0) {
            return null;
        } else {
            return CastList[0];
        }
    }
    /// <summary>
    /// 返回离主摄像机最远的检测物体，无则返回null
    /// </summary>
    /// <returns></returns>
    public GameObject Getlast() {
        if (CastList.Count == 0) {
            return null;
        } else {
            return CastList[CastList.Count - 1];
        }
    }
    /// <summary>
    /// 返回所有被点击到的物体，无则返回null
    /// </summary>
    /// <returns></returns>
    public GameObject[] GetAll() {
        if (CastList.Count == 0) {
            return null;
        } else {
            // A new array is returned, so callers cannot change the stored list through it.
            return CastList.ToArray();
        }
    }

    Vector2 Getmouspos() {
        // Only x and y are kept for the 2D physics query; the z that comes from the camera
        // conversion is dropped.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new Vector2(pos.x, pos.y);
    }
}

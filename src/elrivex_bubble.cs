/*
 * Keeps m_name equal to the first child's name, refreshing it in Start and on each
 * UpdateM_nameEvent from manager.
 */
using UnityEngine;

public class elrivex_bubble : MonoBehaviour
{
    public string m_name = string.Empty;
    public Vector3 m_CreatPos;
    public elrivex_Scene151 manager;
    void Start()
    {
        UpdateM_name();
        manager.UpdateM_nameEvent += UpdateM_name;
    }
    void UpdateM_name()
    {
        m_name = transform.GetChild(0).name;
    } 
}

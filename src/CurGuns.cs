using UnityEngine;

/// <summary>
/// 子弹脚本
/// </summary>
public class CurGuns : MonoBehaviour
{
}

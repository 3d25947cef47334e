using UnityEngine;

/// <summary>
/// Moves back and forth between its start position and start+range, on the y axis for direction 0
/// or the x axis for direction 1. Any other direction leaves the offset at zero, so the object
/// stays still.
/// </summary>
public class elrivexLoopMoveSelf : MonoBehaviour
{
    /// <summary>
    /// 移动速度
    /// </summary>
    public float moveSpeed;
    /// <summary>
    /// 移动范围
    /// </summary>
    public float range;//移动范围
    /// <summary>
    /// 方向标识
    /// </summary>
    public float direction;//0 上下移动 1左右移动
    private Vector2 destPose;//目标
    private Vector2 offset;//偏移量
    // Use this for initialization
    void Start ()
    {
        // A zero in the inspector means "use defaults": a range of 0.5, and a random speed so that
        // several objects drift out of step.
        if (range == 0)
        {
            range = 0.5f;
        }
        if(moveSpeed == 0)
        {
            moveSpeed = Random.Range(0.5f, 1f);//生成移动速度
        }
        //根据方向设置初始位置
        if (direction == 0)
        {
            offset = new Vector2(0, range);
        }
        else if(direction == 1)
        {
            offset = new Vector2(range, 0);
        }
        destPose = (Vector2)transform.localPosition + offset;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Exact equality works because MoveTowards lands on destPose exactly. Flipping the offset
        // sends the object back to the opposite end.
        if ((Vector2)transform.localPosition == destPose)//循环执行边界检测
        {
            offset = -offset;//相反方向继续移动
            destPose += offset;
        }
        //一直移动
        gameObject.transform.localPosition = Vector2.MoveTowards(transform.localPosition, destPose, moveSpeed * Time.deltaTime);
    }
}

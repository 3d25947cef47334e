/*
 * Moves the object along an arc to a 2D target in a set time, keeping its z. The upward start
 * speed is derived from gravity and time so that the arc returns to the straight line just as the
 * time runs out, while horizontal motion is a linear blend. m_IsAct blocks a second flight until
 * the first ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 抛物线运动
/// </summary>
public class elrivex_IParabolicTo : MonoBehaviour
{


    public Vector2 m_TargetPosition;
    public float m_Time = 0.5f;
    public float m_Gravity = -10;
    public bool m_PlayOnStart;

    private bool m_IsAct;

    public bool IsAct
    {
        get { return m_IsAct; }
    }
    public void Play()
    {
        ParabolicTo(m_TargetPosition, m_Time, m_Gravity);
    }
    public void ParabolicTo(Vector2 p_TargetPosition, float p_Time, float p_Gravity)
    {
        if (m_IsAct)
            return;

        m_IsAct = true;
        StartCoroutine(_ParabolicTo(p_TargetPosition, p_Time, p_Gravity));
    }

    IEnumerator _ParabolicTo(Vector2 p_TargetPosition, float p_Time, float p_Gravity)
    {
        // With m_Time 0.5 and m_Gravity -10 the upward speed is 2.5, and ParabolicTime gives 2 ×
        // 2.5 / 10 = 0.5. The flight therefore lasts exactly p_Time and peaks 0.3125 above the
        // line at 0.25 s.
        float l_VerticalVelocity = -p_Gravity * p_Time / 2;
        float l_Time = ParabolicTime(l_VerticalVelocity, p_Gravity);
        float l_Timer = 0;

        float l_PosZ = transform.position.z;
        Vector2 l_oldPos = transform.position;

        while (l_Timer < l_Time)
        {
            l_Timer += Time.deltaTime;
            Vector3 l_NewPos = Vector2.Lerp(l_oldPos, p_TargetPosition, l_Timer / l_Time);

            l_NewPos.z = l_PosZ;
            // Lerp clamps at 1 and the curve returns 0 once the timer passes the flight time, so
            // the last frame lands exactly on the target.
            l_NewPos.y += ParabolicCurve(l_VerticalVelocity, p_Gravity, l_Timer);
            transform.position = l_NewPos;

            yield return null;
        }

        m_IsAct = false;
    }

    /// <summary>
    /// 抛物线运动方式的曲线
    /// </summary>
    /// <param name="p_Velocity">垂直方向上的初速度</param>
    /// <param name="p_Gravity">重力加速度</param>
    /// <param name="p_TimeLine">运动时间</param>
    private float ParabolicCurve(float p_Velocity, float p_Gravity, float p_TimeLine)
    {
        // 到达地面的时间
        if (p_TimeLine >= ParabolicTime(p_Velocity, p_Gravity))
        {
            return 0.0f;
        }

        return p_Velocity * p_TimeLine + p_Gravity * 0.5f * p_TimeLine * p_TimeLine;
    }
    /// <summary>
    /// 抛物时间
    /// </summary>
    private float ParabolicTime(float p_Velocity, float p_Gravity)
    {
        // When speed and gravity share a sign the arc never comes back down, hence the infinite
        // time.
        if (p_Velocity * p_Gravity > 0)
        {
            return float.PositiveInfinity;
        }

        float l_Time = Mathf.Abs(p_Velocity / p_Gravity);
        return 2 * l_Time;
    }

    void Start()
    {
        if (m_PlayOnStart)
        {
            ParabolicTo(m_TargetPosition, m_Time, m_Gravity);
        }
    }

    void Update()
    {

    }
}

/*
 * Extension helpers for Unity components and strings. Single-axis setters rebuild a Transform's
 * position, scale or rotation vector while keeping the other axes, and parsers turn text into ints
 * with 0 as the fallback. Colour setters clamp channels to 0..1, and several coroutines (straight
 * moves, rotations, alpha fades, a parabolic jump) change a Transform or SpriteRenderer a little
 * each frame. The coroutines only return IEnumerators, so a MonoBehaviour must run them with
 * StartCoroutine, and they stop when that behaviour stops. SetColorAlphaTo reuses SetColorAlpha
 * for its clamping, and PlayParticle and _ParabolicTo rely on the private Getmouspos and Parabolic
 * helpers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every method takes a `this` parameter, so each can be called as if it were an instance method,
/// e.g. transform.SetPositionX(2).
/// </summary>
public static class MyExtension
{
    /// <summary>
    /// 设置transform.position X为x
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x"></param>
    public static void SetPositionX(this Transform trans, float x = 0)
    {
        // Transform.position hands back a Vector3 copy, so assigning position.x directly would not
        // compile; the whole vector is rebuilt with the current y and z read back. A call with no
        // argument moves the object to x = 0 in world space.
        trans.position = new Vector3(x, trans.position.y, trans.position.z);
    }
    /// <summary>
    /// 设置transform.position Y为y
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="y"></param>
    public static void SetPositionY(this Transform trans, float y = 0)
    {
        trans.position = new Vector3(trans.position.x, y, trans.position.z);
    }
    /// <summary>
    /// 设置transform.position Z为z
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="z"></param>
    public static void SetPositionZ(this Transform trans, float z = 0)
    {
        trans.position = new Vector3(trans.position.x, trans.position.y, z);
    }
    /// <summary>
    /// 设置transform.position x,y
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static void SetPositionXY(this Transform trans, float x = 0,float y = 0)
    {
        // Only z is kept here, so SetPositionXY(3, 4) on an object at (1, 2, 5) leaves it at (3,
        // 4, 5).
        trans.position = new Vector3(x, y, trans.position.z);
    }

    /// <summary>
    /// 设置transform.LocalPosition X为x
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x"></param>
    public static void SetLocalPositionX(this Transform trans, float x = 0)
    {
        // Same pattern as the world setters but in the parent's space, so a child keeps its offset
        // from the parent wherever the parent moves.
        trans.localPosition = new Vector3(x, trans.localPosition.y, trans.localPosition.z);
    }
    /// <summary>
    /// 设置transform.LocalPosition Y为y
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="y"></param>
    public static void SetLocalPositionY(this Transform trans, float y = 0)
    {
        trans.localPosition = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
    }
    /// <summary>
    /// 设置transform.LocalPosition Z为z
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="z"></param>
    public static void SetLocalPositionZ(this Transform trans, float z = 0)
    {
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, z);
    }
    /// <summary>
    /// 设置transform.LocalPosition x,y
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static void SetLocalPositionXY(this Transform trans, float x = 0, float y = 0)
    {
        trans.localPosition = new Vector3(x, y, trans.localPosition.z);
    }

    /// <summary>
    /// 设置transform.localScale.x为x
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x"></param>
    public static void SetLocalScaleX(this Transform trans, float x = 1)
    {
        // Scale setters default to 1 rather than 0, so a call with no argument resets that axis to
        // its unscaled size instead of flattening it.
        trans.localScale = new Vector3(x, trans.localScale.y, trans.localScale.z);
    }
    /// <summary>
    /// 设置transform.localScale.y为y
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="y"></param>
    public static void SetLocalScaleY(this Transform trans, float y = 1)
    {
        trans.localScale = new Vector3(trans.localScale.x, y, trans.localScale.z);
    }
    /// <summary>
    /// 设置transform.localScale.z为z
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="z"></param>
    public static void SetLocalScaleZ(this Transform trans, float z = 1)
    {
        trans.localScale = new Vector3(trans.localScale.x, trans.localScale.y, z);
    }
    /// <summary>
    /// 设置transform.localScale.xy
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static void SetLocalScaleXY(this Transform trans, float x = 1,float y = 1)
    {
        trans.localScale = new Vector3(x, y, trans.localScale.z);
    }

    /// <summary>
    /// 设置transform.localEulerAngles.x为angleX
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="angleX"></param>
    public static void SetlocalEulerAnglesX(this Transform trans, float angleX = 0)
    {
        // The other two axes are read back from the stored rotation, so Unity may report them in
        // an equivalent but different form, such as 350 where -10 was set earlier.
        trans.localEulerAngles = new Vector3(angleX, trans.localEulerAngles.y, trans.localEulerAngles.z);
    }
    /// <summary>
    /// 设置transform.localEulerAngles.y为angleY
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="angleY"></param>
    public static void SetlocalEulerAnglesY(this Transform trans, float angleY = 0)
    {
        trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, angleY, trans.localEulerAngles.z);
    }
    /// <summary>
    /// 设置transform.localEulerAngles.z为angleZ
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="angleZ"></param>
    public static void SetlocalEulerAnglesZ(this Transform trans, float angleZ = 0)
    {
        trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y, angleZ);
    }
    /// <summary>
    /// 设置transform.eulerAngles.x为angleX
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="angleX"></param>
    public static void SetEulerAnglesX(this Transform trans, float angleX = 0)
    {
        // World-space variant: eulerAngles includes parent rotations, so the value set here is the
        // final orientation in the scene rather than one relative to the parent.
        trans.eulerAngles = new Vector3(angleX, trans.eulerAngles.y, trans.eulerAngles.z);
    }
    /// <summary>
    /// 设置transform.eulerAngles.y为angleY
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="angleY"></param>
    public static void SetEulerAnglesY(this Transform trans, float angleY = 0)
    {
        trans.eulerAngles = new Vector3(trans.eulerAngles.x, angleY, trans.eulerAngles.z);
    }
    /// <summary>
    /// 设置eulerAngles.z为angleZ
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="angleZ"></param>
    public static void SetEulerAnglesZ(this Transform trans, float angleZ = 0)
    {
        trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, angleZ);
    }
   

    /// <summary>
    /// 将string参数转成int类型数据
    /// </summary>
    /// <param name="str"></param>
    /// <returns>默认为0</returns>
    public static int GetInt(this string str)
    {
        // 0 is returned both for the text "0" and for text that fails to parse.
        int _num = 0;
        try
        {
            // int.Parse throws on null, empty text, non-digits or values outside the int range;
            // the empty catch swallows all of these, so "42" gives 42 while "4.2", "abc" and
            // "3000000000" all give 0.
            _num = int.Parse(str);
        }
        catch (System.Exception)
        {

        }
        return _num;
    }
    /// <summary>
    /// 将char参数转成int类型数据
    /// </summary>
    /// <param name="c"></param>
    /// <returns>默认为0</returns>
    public static int GetInt(this char c)
    {
        int _num = 0;
        try
        {
            // The char becomes a one-character string so int.Parse can read it; '7' gives 7 and
            // 'x' gives 0 through the catch below.
            string str = new string(c, 1);
            _num = int.Parse(str);
        }
        catch (System.Exception)
        {

        }
        return _num;
    }
    /// <summary>
    /// 获取string最后一个值
    /// </summary>
    /// <param name="Str"></param>
    /// <returns></returns>
    public static char GetLastIndexofStr(this string Str)
    {
        // The string must be non-empty, since for "" the index is -1 and the access throws.
        return Str[Str.Length - 1];
    }

    /// <summary>
    /// 重命名
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="_name"></param>
    public static void ReName(this Object obj, string _name)
    {
        // Object here resolves to UnityEngine.Object, so this renames any Unity object, such as a
        // GameObject as shown in the hierarchy.
        obj.name = _name;
    }
    /// <summary>
    /// 设置透明色值0~1
    /// </summary>
    /// <param name="this_color"></param>
    /// <param name="_a"></param>
    public static void SetColorAlpha(this SpriteRenderer this_color, float _a = 1)
    {
        // Alpha is clamped to 0..1, so 1.5 becomes 1 and -0.2 becomes 0; the colour is then
        // rebuilt with the renderer's current r, g and b.
        if (_a > 1)
        {
            _a = 1;
        }
        else if (_a < 0)
        {
            _a = 0;
        }
        this_color.color = new Color(this_color.color.r, this_color.color.g, this_color.color.b, _a);
    }
    /// <summary>
    /// 设置颜色值0~1
    /// </summary>
    /// <param name="this_color"></param>
    /// <param name="_a"></param>
    public static void SetColor(this SpriteRenderer this_color, float _r = 1,float _g = 1, float _b = 1, float _a = 1)
    {
        // Each channel is clamped on its own. Unlike SetColorAlpha, the previous colour is
        // discarded, so a call with no arguments sets opaque white.
        if (_r > 1)
        {
            _r = 1;
        }
        else if (_r < 0)
        {
            _r = 0;
        }
        if (_g > 1)
        {
            _g = 1;
        }
        else if (_g < 0)
        {
            _g = 0;
        }
        if (_b > 1)
        {
            _b = 1;
        }
        else if (_b < 0)
        {
            _b = 0;
        }
        if (_a > 1)
        {
            _a = 1;
        }
        else if (_a < 0)
        {
            _a = 0;
        }
        this_color.color = new Color(_r, _g, _b, _a);
    }


    /// <summary>
    /// 设置物体移动到指定位置
    /// </summary>
    /// <param name="target"></param>
    /// <param name="moveSpeed"></param>
    /// <returns></returns>
    public static IEnumerator MoveTo(this Transform trans,Vector3 target, float moveSpeed,bool b_local = true)
    {
        // b_local decides whether target is read as a local (parent-relative) or a world position.
        if (b_local)
        {
            while (trans.localPosition != target)
            {
                // Each frame advances at most moveSpeed * Time.deltaTime units, e.g. 2 units/s at
                // 60 fps is about 0.033 per frame. MoveTowards never overshoots, so the last step
                // lands on target and the loop ends.
                trans.localPosition = Vector3.MoveTowards(trans.localPosition, target, moveSpeed * Time.deltaTime);
                // Yielding 0 suspends the coroutine until the next frame.
                yield return 0;
            }
        }
        else
        {
            while (trans.position != target)
            {
                trans.position = Vector3.MoveTowards(trans.position, target, moveSpeed * Time.deltaTime);
                yield return 0;
            }
        }
    }
    /// <summary>
    /// 设置物体转动
    /// </summary>
    /// <param name="transTo"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    public static IEnumerator RoateTo(this Transform trans,Vector3 transTo,float speed)
    {
        // The direction is taken once, from the start position, so later movement of the object
        // does not change the aim.
        Vector3 curv = transTo - trans.position;
        // LookRotation keeps the z axis on world forward and turns the y axis toward curv, so the
        // object's up side ends up pointing at transTo, as in a 2D scene seen along z.
        Quaternion q = Quaternion.LookRotation(Vector3.forward, curv);
        while (trans.rotation != q)
        {
            // Slerp covers the fraction speed * Time.deltaTime of the remaining angle each frame,
            // so the turn eases out; speed 5 at 60 fps closes about 8% of the gap per frame. The
            // loop ends once Unity's tolerant quaternion comparison treats the two rotations as
            // equal.
            trans.rotation = Quaternion.Slerp(trans.rotation, q, speed * Time.deltaTime);
            yield return null;
        }
    }
    /// <summary>
    /// 转动角度
    /// </summary>
    /// <param name="EulerTo"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    public static IEnumerator RoateToAngle(this Transform trans, Vector3 EulerTo, float speed)
    {
        // EulerTo is an absolute world rotation in degrees, not an amount added to the current
        // one.
        Quaternion q = Quaternion.Euler(EulerTo);
        while (trans.rotation != q)
        {
            trans.rotation = Quaternion.Slerp(trans.rotation, q, speed * Time.deltaTime);
            yield return null;
        }
    }


    /// <summary>
    /// 播放粒子动画
    /// </summary>
    /// <param name="cur_particle"></param>
    /// <param name="pos">为空时默认生成位置为点击鼠标位置</param>
    /// <returns></returns>
    public static void PlayParticle(this ParticleSystem cur_particle, Transform pos = null)
    {
        // A null particle system makes the call a no-op.
        if (cur_particle == null)
        {
            return;
        }
        if (pos == null)
        {
            // With no anchor, the effect is placed at the mouse's world x and y, and its z becomes
            // 0 through the Vector2-to-Vector3 conversion.
            cur_particle.transform.position = Getmouspos();
        }
        else
        {
            cur_particle.transform.position = pos.position;
        }
        cur_particle.Play();
    }

    /// <summary>
    /// 持续改变SpriteRenderer颜色
    /// </summary>
    /// <param name="sp">spriteRenderer</param>
    /// <param name="_alpha">要改变到的透明值 中间值0.5f</param>
    /// <param name="offset">改变量 微调即可</param>
    /// <returns></returns>
    public static IEnumerator SetColorAlphaTo(this SpriteRenderer sp, float _alpha,float offset = 0.4f)
    {
        // timer is the Lerp fraction and grows by Time.deltaTime * offset each frame; offset 0.4
        // at 60 fps adds about 0.0067, so it reaches 0.8 after roughly two seconds.
        float timer = 0;
        if (_alpha > 1)
        {
            _alpha = 1;
        }
        else if (_alpha < 0)
        {
            _alpha = 0;
        }
        // The direction is chosen once from the starting alpha; if alpha already equals the
        // target, neither branch runs and the coroutine ends at once.
        if (sp.color.a > _alpha)
        {
            while (sp.color.a > _alpha)
            {
                timer += Time.deltaTime * offset;
                // Past 0.8 the fraction jumps straight to 1, so the next Lerp step covers the
                // whole remaining gap instead of creeping toward it.
                if (timer >= 0.8f)
                {
                    timer = 1;
                }
                // Lerp starts from the current alpha each frame rather than from the original
                // value, so the fade is fast at first and slows near the target; SetColorAlpha
                // clamps the result and keeps r, g and b.
                sp.SetColorAlpha(Mathf.Lerp(sp.color.a, _alpha, timer));
                yield return 0;
            }
        }
        else if(sp.color.a < _alpha)
        {
            while (sp.color.a < _alpha)
            {
                timer += Time.deltaTime * offset;
                if (timer >= 0.8f)
                {
                    timer = 1;
                }
                sp.SetColorAlpha(Mathf.Lerp(sp.color.a, _alpha, timer));
                yield return 0;
            }
        }
    }

    /// <summary>
    /// 获取鼠标位置
    /// </summary>
    /// <returns></returns>
    private static Vector2 Getmouspos()
    {
        // Input.mousePosition is in screen pixels; the main camera converts it to world space and
        // z is dropped, so only x and y are returned. Camera.main must exist.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new Vector2(pos.x, pos.y);
    }

    /// <summary>
    /// Moves the object in a straight line on x and y from its start to p_TargetPosition over
    /// p_Time seconds, adds a vertical parabola on top, and keeps the original z. The sign of
    /// p_Gravity decides the arc: with p_Time 1 and p_Gravity -10 the object rises 1.25 units above
    /// the line at mid-flight, and with +10 it dips 1.25 below.
    /// </summary>
    public static IEnumerator _ParabolicTo(this Transform trans,Vector2 p_TargetPosition, float p_Time, float p_Gravity)
    {
        // Choosing v = -g * T / 2 makes the curve v*t + g*t²/2 return to 0 at t = T, so the object
        // ends at the target height.
        float l_VerticalVelocity = -p_Gravity * p_Time * 0.5f;              //根据加速度和移动时间计算出垂直速度
        // ParabolicTime gives 2 * |v / g|, which with this v is p_Time again. With p_Gravity 0 it
        // becomes 0/0 = NaN, the loop condition is false, and the object does not move.
        float l_Time = ParabolicTime(l_VerticalVelocity, p_Gravity);        //根据垂直速度和加速度计算落地时间
        float l_Timer = 0;                                                  //计时器
        float l_PosZ = trans.position.z;                                    //原来物体的Z坐标
        // The start point is stored as a Vector2, so z is handled separately through l_PosZ.
        Vector2 l_oldPos = trans.position;
        while (l_Timer < l_Time)                                            //未落地时时间未超过要求时间
        {
            l_Timer += Time.deltaTime;                                      //计时器加
                                                                            //实时更新物体的x,y坐标
            Vector3 l_NewPos = Vector2.Lerp(l_oldPos, p_TargetPosition, l_Timer / l_Time);
            l_NewPos.z = l_PosZ;                                            //实时更新物体的Z坐标
            // Vector2.Lerp clamps its fraction to 1, and ParabolicCurve returns 0 once the timer
            // passes the flight time. So the last frame places the object on p_TargetPosition even
            // when l_Timer overshoots.
            l_NewPos.y += ParabolicCurve(l_VerticalVelocity, p_Gravity, l_Timer);
            trans.position = l_NewPos;
            yield return null;
        }
    }

    /// <summary>
    /// 物体移动计算抛物线方程
    /// </summary>
    /// <param name="p_Velocity">垂直速度</param>
    /// <param name="p_Gravity">重力</param>
    /// <param name="p_TimeLine"></param>
    /// <returns></returns>
    private static float ParabolicCurve(float p_Velocity, float p_Gravity, float p_TimeLine)
    {
        // The flight time is recomputed from the same arguments, so past it the vertical offset is
        // held at 0 instead of continuing beyond the line.
        if (p_TimeLine >= ParabolicTime(p_Velocity, p_Gravity))//当计时器时间大于垂直时间X落地时间的时候
            return 0;
        // With v 5 and g -10 the offset is 0 at t 0, 1.25 at t 0.5 and 0 again at t 1.
        return p_Velocity * p_TimeLine + 0.5f * p_Gravity * p_TimeLine * p_TimeLine;//根据距离=速度×时间+1/2*加速度×时间²,计算当前飞行物体垂直坐标增量
    }

    /// <summary>
    /// 计算出飞走时间
    /// </summary>
    /// <param name="p_Velocity">垂直速度</param>
    /// <param name="p_Gravity">重力</param>
    /// <returns></returns>
    private static float ParabolicTime(float p_Velocity, float p_Gravity)
    {
        // When v and g have the same sign, v*t + g*t²/2 never returns to zero after t = 0, so the
        // flight is treated as endless.
        if (p_Velocity * p_Gravity > 0)//如果速度与重力相乘大于0 
        {
            return float.PositiveInfinity;//返回无穷大
        }
        // The zero crossing of v*t + g*t²/2 is t = -2v/g; with opposite signs this equals 2*|v/g|,
        // e.g. v 5 and g -10 give 1 second.
        float a = Mathf.Abs(p_Velocity / p_Gravity);//取绝对值
        return 2 * a;//计算飞行总时间
    }
}

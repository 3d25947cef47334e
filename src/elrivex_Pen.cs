/*
 * Wraps a LineRenderer as a drawing stroke. Points are appended one at a time and cleared in bulk,
 * and the line is drawn with a material built in Start. The class also shows, hides and moves a
 * separate pen texture and toggles its first child.
 */
using UnityEngine;

public class elrivex_Pen : MonoBehaviour
{
    public GameObject penTexture;
    private LineRenderer line;
    private GameObject movestar;

    void Start()
    {
        line = GetComponent<LineRenderer>();
        line.material = new Material(Shader.Find("Sprites/Default"));
        line.positionCount = 0;
        movestar = transform.GetChild(0).gameObject;
    }

    public void ClearPositionCount()
    {
        line.positionCount = 0;
    }

    public void AddLinePosition(Vector3 cur_pos)
    {
        // Growing the count first makes the new slot the last one: with 3 points the count becomes
        // 4 and index 3 is set.
        line.positionCount++;
        line.SetPosition(line.positionCount-1, cur_pos);
    }

    public int GetPositionCount()
    {
        return line.positionCount;
    }


    public void SetpenTextureState(bool _b)
    {
        penTexture.SetActive(_b);
    }

    public void SetMoveStarState(bool _b)
    {
        movestar.SetActive(_b);
    }

    public void UpdtatePentexture()
    {
        penTexture.transform.position = transform.position;
    }


    public void SetLineWidth(float _swidth , float _ewidth = 0.0f)
    {
        line.startWidth = _swidth;
        // An end width of zero or near zero means uniform width: SetLineWidth(0.2f) gives 0.2 at
        // both ends.
        if (_ewidth >= -0.0001f && _ewidth <= 0.0001f )
        {
            line.endWidth = _swidth;
        }
        else
        {
            line.endWidth = _ewidth;
        }
      
    }
}

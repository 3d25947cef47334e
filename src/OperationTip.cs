/*
 * Shows one of four arrow children at a given position. Start caches the first four children as
 * arrows, ShowOperationTip moves the tip object and activates the arrow matching the TipState, and
 * SetTipActiveFlase hides all four. Showing a new arrow does not hide one shown before, so callers
 * hide them first to switch between tones.
 */
using UnityEngine;

public class OperationTip : MonoBehaviour
{
    public enum TipState
    {
        tone1,
        tone2,
        tone3,
        tone4
    }
    private GameObject arrowTone1;
    private GameObject arrowTone2;
    private GameObject arrowTone3;
    private GameObject arrowTone4;
    // Use this for initialization
    void Start ()
    {
        // The object needs at least four children in this order, one per TipState value; these
        // fields stay null until Start runs.
        arrowTone1 = transform.GetChild(0).gameObject;
        arrowTone2 = transform.GetChild(1).gameObject;
        arrowTone3 = transform.GetChild(2).gameObject;
        arrowTone4 = transform.GetChild(3).gameObject;
    }
	
    /// <summary>
    /// 显示操作引导
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="_tip"></param>
    public void ShowOperationTip(Vector3 pos, TipState _tip = TipState.tone1)
    {
        transform.position = pos;
        if (_tip == TipState.tone1)
        {
            arrowTone1.SetActive(true);
        }
        else if (_tip == TipState.tone2)
        {
            arrowTone2.SetActive(true);
        }
        else if (_tip == TipState.tone3)
        {
            arrowTone3.SetActive(true);
        }
        else if (_tip == TipState.tone4)
        {
            arrowTone4.SetActive(true);
        }
    }

    /// <summary>
    /// 主动调用全部关闭
    /// </summary>
    public void SetTipActiveFlase()
    {
        arrowTone1.SetActive(false);
        arrowTone2.SetActive(false);
        arrowTone3.SetActive(false);
        arrowTone4.SetActive(false);
    }
}

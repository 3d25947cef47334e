/*
 * On a mouse click the object shrinks to 0.9 on x and y for 0.2 seconds, and b_click blocks
 * further clicks until it is restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexPlantClick : MonoBehaviour
{
    private bool b_click =true;
    private void OnMouseDown()
    {
        if (b_click)
        {
            b_click = false;
            StartCoroutine(playAnimation());
        }
    }

    private IEnumerator playAnimation()
    {
        transform.SetLocalScaleXY(0.9f,0.9f);
        yield return new WaitForSeconds(0.2f);
        transform.SetLocalScaleXY(1f, 1f);
        b_click = true;
    }
}

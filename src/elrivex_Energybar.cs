/*
 * Raises an Image fill toward a target and shows an effect when the bar ends nearly full.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class elrivex_Energybar : MonoBehaviour
{
    public Image bar;

    public GameObject Effect;

    public IEnumerator AddFillAmount(float _amount)
    {
        float fill = bar.fillAmount;
        // Fill rises by one frame's deltaTime every 0.1 s; a target below the current fill skips
        // the loop entirely.
        while (fill<=_amount)
        {
            bar.fillAmount = fill;
            yield return new WaitForSeconds(0.1f);
            fill += Time.deltaTime;
        }
        if (bar.fillAmount>=0.98f&&bar.fillAmount<=1.0f)
        {
            Effect.SetActive(true);
            yield return new WaitForSeconds(2.0f);
        }
    }

    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }

}

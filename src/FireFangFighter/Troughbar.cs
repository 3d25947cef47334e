using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace FireFangFighter
{
    /// <summary>
    /// Eases a UI fill bar toward a target amount. Start eases it to full. Each bloodUpdate call
    /// stops any easing in progress and starts a new one toward the given amount.
    /// </summary>
    public class Troughbar : MonoBehaviour
    {
        public Image bar;

        Coroutine CurCoroutine = null;
        void Start()
        {
            CurCoroutine = StartCoroutine(FillAmountLerp(1));
        }

        public void bloodUpdate(float curAmount)
        {
            // Stopping the running easing first keeps two coroutines from pulling the bar in
            // opposite directions.
            if(CurCoroutine != null)
            { 
            StopCoroutine(CurCoroutine);
                CurCoroutine = null;
            }
            CurCoroutine = StartCoroutine(FillAmountLerp(curAmount));
        }
        /// <summary>
        /// Each frame closes 10 percent of the remaining gap and snaps to the target once within
        /// 0.001. Example: 0.5 toward 1 goes 0.55, then 0.595, and so on. Only one of the two loops
        /// runs, depending on direction.
        /// </summary>
        IEnumerator FillAmountLerp(float _amount)
        {
            while (bar.fillAmount < _amount)
            {
                bar.fillAmount = Mathf.Lerp(bar.fillAmount, _amount, 0.1f);

                if (bar.fillAmount >= _amount - 0.001f && bar.fillAmount < _amount + 0.001f)
                {
                    bar.fillAmount = _amount;
                }
                yield return null; //为了保证计时器每帧能计时一次，我们让该协程每帧返回即可
            }
            while (bar.fillAmount > _amount)
            {
                bar.fillAmount = Mathf.Lerp(bar.fillAmount, _amount, 0.1f);

                if (bar.fillAmount >= _amount - 0.001f && bar.fillAmount < _amount + 0.001f)
                {
                    bar.fillAmount = _amount;
                }
                yield return null; //为了保证计时器每帧能计时一次，我们让该协程每帧返回即可
            }
            // Clearing the handle means bloodUpdate has nothing to stop after the easing finishes.
            CurCoroutine = null;
        }
        public void SetActive(bool _active)
        {
            gameObject.SetActive(_active);
        }
    }
}

/*
 * Shows a three second countdown, changing sprite each second. Num limits how many times it
 * appears. Once Num is 0, ShowTimer returns at once without showing anything.
 */
using UnityEngine;
using System.Collections;
namespace FireFangFighter
{
    public class Timer : MonoBehaviour
    {
        public SpriteRenderer timerRenderer;
        public Sprite[] timerSprites;
        public int Num = 3;
        private float ftime = 0;
        private const float ftimeMax = 3;
        public IEnumerator ShowTimer()
        {
            if (Num != 0)
            {
                gameObject.SetActive(true);
                ftime = ftimeMax;
                while (ftime > 0)
                {
                    // From 3 to 2 seconds sprite 0 shows, from 2 to 1 sprite 1, and below 1 sprite
                    // 2, so the array needs at least three sprites.
                    if (ftime >= 2) timerRenderer.sprite = timerSprites[0];
                    else if (ftime >= 1) timerRenderer.sprite = timerSprites[1];
                    else if (ftime > 0) timerRenderer.sprite = timerSprites[2];
                    yield return null;
                    ftime -= Time.deltaTime;
                }
                // Num drops only after a full countdown is shown.
                Num--;
                gameObject.SetActive(false);
            }
        }
    }
}

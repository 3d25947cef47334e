/*
 * Animates one letter in and out with the Animator triggers "ToOne" and "ToZero". On entry it then
 * shows the order number and plays the robot voice; on exit it hides the number, swaps sprites,
 * plays a sound, and waits one second before animating out.
 */
using UnityEngine;
using System.Collections;

public class elrivexScene222Letter : MonoBehaviour {

    public Animator CurAnimator;//显示当前字母的动画

    public GameObject orderNum;
    public SpriteRenderer[] CurLetterSprRender;
    public Sprite[] CurLetterSpr_y;

    public AudioClip robotLetterVoice;
    public AudioClip Effect_logo;

    public IEnumerator ShowCurLeeter()
    {
        CurAnimator.SetTrigger("ToOne");
        // Skips a frame before reading the state length of layer 0, then waits that long.
        yield return null;
        yield return new WaitForSeconds(CurAnimator.GetCurrentAnimatorStateInfo(0).length);
        orderNum.SetActive(true);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotLetterVoice, 1.0f, false);
    }

    public IEnumerator ExitCurLetter()
    {
        orderNum.SetActive(false);
        for (int i = 0; i < CurLetterSprRender.Length; i++)
        {
            // The two arrays are paired by index, so CurLetterSpr_y needs at least as many sprites
            // as CurLetterSprRender has renderers.
            CurLetterSprRender[i].sprite = CurLetterSpr_y[i];
        }
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, Effect_logo, 1.0f, false);
        yield return new WaitForSeconds(1.0f);
        CurAnimator.SetTrigger("ToZero");
        yield return null;
        yield return new WaitForSeconds(CurAnimator.GetCurrentAnimatorStateInfo(0).length);
    }
}

/*
 * Shows a letter card, then has pens trace it stroke by stroke along CurPath. ShowCurLeeter swaps
 * in the CurLetterSpr_w sprites and plays the enter animation. It then plays the robot voice while
 * DrowLineAI draws in parallel. After drawing, the letter switches to the CurLetterSpr_y sprites
 * and every pen's line is cleared. ExitCurLetter plays the leave animation. CurPath must hold
 * enough points for the fixed stroke ends of the given bout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexLetter_i_u_yu : MonoBehaviour {

    public Animator CurAnimator;
    public GameObject CurTexture;
    public Sprite CurTextureSprite;
    public GameObject orderNum;
    public AudioClip robotLetterVoice;
    public SpriteRenderer[] CurLetterSprRender;
    public Sprite[] CurLetterSpr_w;
    public Sprite[] CurLetterSpr_y;
    public Transform[] CurPath;

    public elrivex_Pen[] pens;
    private elrivex_Pen curpen;
    public IEnumerator ShowCurLeeter(int cur_bout)
    {
        CurTexture.GetComponent<SpriteRenderer>().sprite = CurTextureSprite;
        for (int a = 0; a < CurLetterSprRender.Length;a++)
        {
            // Renderer a takes sprite a, so CurLetterSprRender and both sprite arrays line up by
            // position and must be at least as long.
            CurLetterSprRender[a].sprite = CurLetterSpr_w[a];
        }
        CurAnimator.SetTrigger("ToOne");
        CurTexture.GetComponent<Animator>().SetTrigger("ToOne");
        // One frame is skipped so the Animator is in the triggered state before its clip length is
        // read as the wait.
        yield return null;
        yield return new WaitForSeconds(CurAnimator.GetCurrentAnimatorStateInfo(0).length);
        orderNum.SetActive(true);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotLetterVoice);
        // Drawing runs as its own coroutine, so this method ends after the voice length whether or
        // not tracing has finished.
        StartCoroutine(DrowLineAI(cur_bout));
        yield return new WaitForSeconds(robotLetterVoice.length);
    }

    public IEnumerator ExitCurLetter()
    {
        CurAnimator.SetTrigger("ToZero");
        CurTexture.GetComponent<Animator>().SetTrigger("ToZero");
        yield return null;
        yield return new WaitForSeconds(CurAnimator.GetCurrentAnimatorStateInfo(0).length);
    }
    IEnumerator DrowLineAI(int _bout)
    {
        // Each bout hard-codes where the strokes split. In bout 0 the first pen draws points 0 to
        // 7, glides to point 9, and then the second pen draws from point 8 to the end as a
        // separate line.
        if (_bout == 0)
        {
            curpen = pens[0];
            curpen.SetpenTextureState(true);
            int i = 0;
            for(i=0;i<=7;i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position = CurPath[i].position;
                curpen.UpdtatePentexture();
                // Points are placed one per 0.04 seconds, so the stroke appears point by point.
                yield return new WaitForSeconds(0.04f);
            }
            // After the loop, i is 8, so the pen glides at 4 units per second to CurPath[9]
            // without adding any line points.
            while(curpen.transform.position!=CurPath[i+1].position)
            {
                curpen.transform.position = Vector3.MoveTowards(curpen.transform.position, CurPath[i + 1].position, 4 * Time.deltaTime);
                curpen.UpdtatePentexture();
                yield return 0;
            }
            // The next pen keeps the loop index, so its line starts at CurPath[i] and runs to the
            // end of the path.
            curpen = pens[1];
            for (;i<CurPath.Length;i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position = CurPath[i].position;
                curpen.UpdtatePentexture();
                yield return new WaitForSeconds(0.04f);
            }
        }
        else if(_bout==1)
        {
            curpen = pens[0];
            curpen.SetpenTextureState(true);
            int i = 0;
            // Bout 1 uses the same pattern split after point 10: the first pen draws 0 to 10,
            // glides to 12, and the second pen draws from 11 onward.
            for (i = 0; i <= 10;i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position =CurPath[i].position;
                curpen.UpdtatePentexture();
                yield return new WaitForSeconds(0.04f);
            }
            while (curpen.transform.position != CurPath[i + 1].position)
            {
                curpen.transform.position = Vector3.MoveTowards(curpen.transform.position, CurPath[i + 1].position, 4 * Time.deltaTime);
                curpen.UpdtatePentexture();
                yield return 0;
            }
            curpen = pens[1];
            for (; i < CurPath.Length; i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position = CurPath[i].position;
                curpen.UpdtatePentexture();
                yield return new WaitForSeconds(0.04f);
            }
        }
        else if(_bout==2)
        {
            // Bout 2 uses four pens with stroke ranges 0–9, 10–16, 17–18 and 19 to the end. Each
            // glide targets the point two past the last one drawn, for example 11 after 9.
            curpen = pens[0];
            curpen.SetpenTextureState(true);
            int i = 0;
            for (i = 0; i <= 9; i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position = CurPath[i].position;
                curpen.UpdtatePentexture();
                yield return new WaitForSeconds(0.04f);
            }
            while (curpen.transform.position != CurPath[i + 1].position)
            {
                curpen.transform.position = Vector3.MoveTowards(curpen.transform.position, CurPath[i + 1].position, 4 * Time.deltaTime);
                curpen.UpdtatePentexture();
                yield return 0;
            }
            curpen = pens[1];
            for (;i<=16;i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position = CurPath[i].position;
                curpen.UpdtatePentexture();
                yield return new WaitForSeconds(0.04f);
            }
            while (curpen.transform.position != CurPath[i + 1].position)
            {
                curpen.transform.position = Vector3.MoveTowards(curpen.transform.position, CurPath[i + 1].position, 4 * Time.deltaTime);
                curpen.UpdtatePentexture();
                yield return 0;
            }
            curpen = pens[2];
            for(;i<=18;i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position = CurPath[i].position;
                curpen.UpdtatePentexture();
                yield return new WaitForSeconds(0.04f);
            }
            while (curpen.transform.position != CurPath[i + 1].position)
            {
                curpen.transform.position = Vector3.MoveTowards(curpen.transform.position, CurPath[i + 1].position, 4 * Time.deltaTime);
                curpen.UpdtatePentexture();
                yield return 0;
            }
            curpen = pens[3];
            for (;i<CurPath.Length; i++)
            {
                curpen.AddLinePosition(CurPath[i].position);
                curpen.transform.position = CurPath[i].position;
                curpen.UpdtatePentexture();
                yield return new WaitForSeconds(0.04f);
            }
        }
        // The order number hides as soon as tracing ends, and the yellow sprites appear one second
        // later.
        orderNum.SetActive(false);

        yield return new WaitForSeconds(1f);

        for(int a=0;a<CurLetterSprRender.Length;a++)
        {
            CurLetterSprRender[a].sprite = CurLetterSpr_y[a];
        }
        for(int a=0;a<pens.Length;a++)
        {
            pens[a].ClearPositionCount();
        }
        // Here curpen is the last pen of the bout, for example pens[3] in bout 2.
        curpen.SetpenTextureState(false);
    }
}

/*
 * Shows and hides one letter and its tone mark across numbered rounds (_bout), using
 * elrivexGameManager for alpha fades and voice playback, and elrivexBallMove for the ball's path.
 * The letter and its points fade in only on bouts 0, 4 and 8 and fade out on bouts 3, 7 and 11,
 * unless the exit is forced. They therefore stay visible through each run of four bouts, while the
 * tone mark appears and disappears every bout. ShowAll restores the full letter with its tone
 * sound at the end.
 */
using UnityEngine;
using System.Collections;

public class elrivexLetterTone_i_u_yu : MonoBehaviour {

    public GameObject ball;
    public GameObject Cur_tone;//当前字母的音调
    public GameObject []point;
    public AudioClip CurVoice;//当前字母的音
    public GameObject CurLetter;//当前字母
    public AudioClip Cur_toneClip;//当前字母的音调名称音

    /// <summary>
    /// 显示当前字母
    /// </summary>
    /// <param name="_bout">音调点个数</param>
    public IEnumerator ShowCurLeeter(int _bout)
    {
        // This object and the ball are reset to their local origin before every showing, so the
        // ball always starts its path from the same spot.
        MyExtension.SetLocalPositionXY(transform,0,0);
        MyExtension.SetLocalPositionXY(ball.transform, 0.0f, 0.0f);

        // Bouts 0, 4 and 8 open a run of four; on the other bouts the letter and points are
        // already visible from the opening bout.
        if (_bout == 0 || _bout == 4 || _bout == 8)
        {
            StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.GetComponent<SpriteRenderer>(), 1,0.5f));
            // CurLetter and each point must have a first child with a SpriteRenderer; parent and
            // child fade together over 0.5 s and are not awaited.
            StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.transform.GetChild(0).GetComponent<SpriteRenderer>(), 1, 0.5f));

            for(int i = 0;i<point.Length;i++)
            {
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].GetComponent<SpriteRenderer>(), 1, 0.5f));
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].transform.GetChild(0).GetComponent<SpriteRenderer>(), 1, 0.5f));
            }
        }
       
        yield return null;

        StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(ball.GetComponent<SpriteRenderer>(), 1, 0.5f));
        // CurVoice is optional and skipped when null; Cur_toneClip has no such check and is read
        // for its length.
        if(CurVoice != null)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, CurVoice, 1, false);
            yield return new WaitForSeconds(CurVoice.length);
        }
       
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Cur_toneClip,1, false);
        yield return new WaitForSeconds(Cur_toneClip.length);
        // Waits for the ball's whole path, then fades the ball out over 0.7 s without waiting; it
        // awaits only the tone mark's fade-in, so the coroutine ends once the mark is fully shown.
        yield return ball.GetComponent<elrivexBallMove>().MoveToPath();
        StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(ball.GetComponent<SpriteRenderer>(), 0.0f, 0.7f));
        yield return elrivexGameManager.getInstance().SetColorAlphaTo(Cur_tone.GetComponent<SpriteRenderer>(), 1.0f,0.5f);
    }

    public IEnumerator ExitCurLetter(int _bout,bool _b = false)
    {
        // _b forces the fade-out on any bout; otherwise only bouts 3, 7 and 11, which close a run
        // of four, hide the letter and points.
        if(_b)
        {
            StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.GetComponent<SpriteRenderer>(), 0, 0.5f));
            StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.transform.GetChild(0).GetComponent<SpriteRenderer>(), 0, 0.5f));

            for (int i = 0; i < point.Length; i++)
            {
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].GetComponent<SpriteRenderer>(), 0, 0.5f));
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].transform.GetChild(0).GetComponent<SpriteRenderer>(), 0, 0.5f));
            }
        }
        else if (_bout == 3 || _bout == 7 || _bout == 11)
        {
            StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.GetComponent<SpriteRenderer>(), 0, 0.5f));
            StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.transform.GetChild(0).GetComponent<SpriteRenderer>(), 0, 0.5f));

            for (int i = 0; i < point.Length; i++)
            {
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].GetComponent<SpriteRenderer>(), 0, 0.5f));
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].transform.GetChild(0).GetComponent<SpriteRenderer>(), 0, 0.5f));
            }
        }

        yield return null;
        // The tone mark fades out on every bout, and this fade is awaited.
        yield return elrivexGameManager.getInstance().SetColorAlphaTo(Cur_tone.GetComponent<SpriteRenderer>(), 0, 0.5f);     
    }

    public IEnumerator ShowAll(int _bout)
    {
        // Points fade back in only on bout 11; the letter itself fades in on every call.
        if (_bout == 11)
        {
            for (int i = 0; i < point.Length; i++)
            {
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].GetComponent<SpriteRenderer>(), 1, 0.5f));
                StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(point[i].transform.GetChild(0).GetComponent<SpriteRenderer>(), 1, 0.5f));
            }
        }
        
        StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.GetComponent<SpriteRenderer>(), 1, 0.5f));
        StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(CurLetter.transform.GetChild(0).GetComponent<SpriteRenderer>(), 1, 0.5f));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Cur_toneClip, 1, false);
        // The tone clip is not waited out; after 0.5 s the tone mark's fade-in starts and is
        // awaited, so it overlaps the clip.
        yield return new WaitForSeconds(0.5f);
        yield return elrivexGameManager.getInstance().SetColorAlphaTo(Cur_tone.GetComponent<SpriteRenderer>(), 1,0.5f);
    }
}

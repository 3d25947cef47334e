/*
 * Controls one box on a belt: it slides to a target point, opens to show its gun part or a puff of
 * smoke, plays its exit animation, and is reset to closed for reuse. Movement runs through one
 * stored coroutine, which MoveToEnd restarts and MoveTo clears when it arrives. AddOrderLayer and
 * SumOrderLayer shift the box, gun, mask and letter renderers by the same amount, so they must be
 * called in pairs; Init calls SumOrderLayer. OpenBox, Exit and PlayCurVoice are coroutines for a
 * caller to start or yield on. Effects and sounds go through the game manager singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElrivexBox331 : MonoBehaviour
{
    [Header("CurBoxState")]
    public boxSt curSt;


    [Header("CurBoxRenderer")]
    public SpriteRenderer boxRender;

    [Header("CurBoxSprit1")]
    public Sprite boxSpritOpening;
    [Header("CurBoxSprit2")]
    public Sprite boxSpritClosing;


    [Header("GunComponent")]
    public GameObject gunComponent;

    [Header("CurBoxMask")]
    public GameObject boxMask;

    [Header("BoxLetter")]
    public SpriteRenderer Letter;

    [Header("CurSpeed")]
    public float speed = 1.0f;

    [Header("CurPos")]
    public Vector3 target;

    /// <summary>
    /// Handle of the running MoveTo. It is null when no move is in progress, and MoveToEnd checks
    /// it to decide whether there is a move to stop.
    /// </summary>
    private Coroutine curCoroutine;



    [Header("CurAnimator")]
    private Animator curAnima;



    [Header("ErrorAudio")]
    public AudioClip Erroraudio;

    [Header("CurClip")]
    public AudioClip CurClip;

    [Header("BoxBombAudio")]
    public AudioClip boxbombaudio;
    [Header("BoxBombParticle")]
    public ParticleSystem boxBombparticle;
    [Header("BoxSmokeParticle")]
    public ParticleSystem boxOpenSmokeparticle;


    // Use this for initialization
    void Start()
    {
        // Cached once here, because Exit and Init both use the animator.
        curAnima = GetComponent<Animator>();
    }

    public void AddOrderLayer()
    {
        // Adding 6 to all four renderers raises the box group and keeps their order among
        // themselves. For example, 3 becomes 9, and SumOrderLayer brings it back to 3.
        boxRender.sortingOrder += 6;
        // A box with no gun part leaves this field null.
        if (gunComponent != null)
        {
            gunComponent.GetComponent<SpriteRenderer>().sortingOrder += 6;
        }
        boxMask.GetComponent<SpriteRenderer>().sortingOrder += 6;
        Letter.sortingOrder += 6;
    }


    void SumOrderLayer()
    {
        boxRender.sortingOrder -= 6;
        if (gunComponent != null)
        {
            gunComponent.GetComponent<SpriteRenderer>().sortingOrder -= 6;
        }
        boxMask.GetComponent<SpriteRenderer>().sortingOrder -= 6;
        Letter.sortingOrder -= 6;
    }

    public IEnumerator OpenBox(bool isright)
    {
        curSt = boxSt.Open;

        boxRender.sprite = boxSpritOpening;
        boxMask.SetActive(true);
        // Only a correct open on a box that holds a gun part reveals the part. Every other open
        // shows smoke.
        if (isright == true && gunComponent != null)
        {
            gunComponent.SetActive(true);

            // Detaching the gun keeps it in place when the box later moves or plays its exit
            // animation.
            gunComponent.transform.parent = null;
            elrivexGameManager.getInstance().PlayParticle(boxBombparticle, transform.position);
            elrivexGameManager.getInstance().PlayMusic(AudioType.sound, boxbombaudio, 1, false);
        }
        else
        {
            elrivexGameManager.getInstance().PlayParticle(boxOpenSmokeparticle, transform.position);
            elrivexGameManager.getInstance().PlayMusic(AudioType.sound, boxbombaudio, 1, false);
        }


        // The visual change is already done at this point, and the single yield lets callers run
        // the open as a coroutine.
        yield return null;

    }

    public IEnumerator Exit()
    {
        // A disabled animator is only switched back on. An enabled one gets the ToZero trigger.
        if (curAnima.enabled == false)
        {
            curAnima.enabled = true;
        }
        else
        {
            curAnima.SetTrigger("ToZero");

        }
        // Waits for the length of the state that layer 0 reports at this moment, then fades the
        // gun part.
        yield return new WaitForSeconds(curAnima.GetCurrentAnimatorStateInfo(0).length);
        if (gunComponent != null)
        {
            StartCoroutine(MyExtension.SetColorAlphaTo(gunComponent.GetComponent<SpriteRenderer>(), 0.0f, 0.4f));

        }
    }



    /// <summary>
    /// Resets to closed at local (8, 0.5), ready for the belt to feed it again, and lowers the
    /// sorting order, which assumes AddOrderLayer ran before.
    /// </summary>
    public void Init()
    {
        curSt = boxSt.Close;
        boxRender.sprite = boxSpritClosing;
        boxMask.SetActive(false);
        transform.SetLocalPositionXY(8, 0.5f);
        curAnima.SetTrigger("ToOne");
        SumOrderLayer();
        curSt = boxSt.Show;
        GetComponent<BoxCollider2D>().enabled = true;
    }


    public void StopCurCoroutine()
    {
        StopCoroutine(curCoroutine);
    }



    public void MoveToEnd()
    {
        // Stops a move that is still running, so two MoveTo loops never pull the box at the same
        // time.
        if (curCoroutine != null)
        {
            StopCurCoroutine();
        }
        curCoroutine = StartCoroutine(MoveTo());
    }


    IEnumerator MoveTo()
    {
        // Unity's Vector3 inequality allows a small tolerance, and MoveTowards lands exactly on
        // the target, so the loop ends. At speed 1 and 60 frames per second, the box moves about
        // 0.017 units per frame.
        while (transform.localPosition != target)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
            yield return 0;
        }
        // Cleared on arrival, so a later MoveToEnd does not try to stop a coroutine that has
        // already finished.
        curCoroutine = null;
    }

    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);

    }


    public void SetBoxEnable(bool _enable)
    {
        // Controls whether taps can hit the box. Init switches it back on.
        GetComponent<BoxCollider2D>().enabled = _enable;
    }

    public IEnumerator PlayCurVoice()
    {
        if (CurClip != null)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Erroraudio, 1, false);
            yield return new WaitForSeconds(Erroraudio.length);
        }
    }

    public enum boxSt
    {
        Close, Open, Show
    }
}

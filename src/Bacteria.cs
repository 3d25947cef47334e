/*
 * Drives a bacterium character: its DragonBones armature plays "jump", "stand" and "die" inside
 * coroutines that callers start. It hops along parabolas through MyExtension._ParabolicTo, slides
 * in straight lines with Vector3.MoveTowards, and spawns particle prefabs under CreatPyPos. Start
 * caches the Animator and AudioSource that Die, Jump and Grow_up use, so those must not run before
 * Start.
 */
using UnityEngine;
using System.Collections;
using DragonBones;
//细菌
public class Bacteria : MonoBehaviour
{
    public UnityArmatureComponent curArmature;
    public Transform CreatPyPos;
    
    private AudioSource audiosource;
    private Animator curanima;

    void Start()
    {
        curanima = GetComponent<Animator>();
        audiosource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// 播放点击动画
    /// </summary>
    public IEnumerator playClickAnimation()
    {
        // The loop count -1 is passed for both jump and stand here, while Die passes 1.
        curArmature.animation.Play("jump", -1);

        // Skips one frame, then waits for the last animation state's total time before switching
        // back to stand.
        yield return null;
        yield return new WaitForSeconds(curArmature.animation.lastAnimationState.totalTime);

        curArmature.animation.Play("stand", -1);
    }

    /// <summary>
    /// 细菌攻击舌头
    /// </summary>
    public IEnumerator DuoBattack()
    {
        curArmature.animation.Play("jump", -1);
        // Hops up-left by (-1, +1) in 0.3 s, pauses 1 s, then hops by (+1, -1), so the net move is
        // zero and the bacterium lands where it started.
        yield return MyExtension._ParabolicTo(transform, new Vector2(transform.localPosition.x - 1, transform.localPosition.y + 1), 0.3f, -10);
        yield return new WaitForSeconds(1.0f);
        yield return MyExtension._ParabolicTo(transform, new Vector2(transform.localPosition.x + 1, transform.localPosition.y - 1), 0.3f, -10);

        curArmature.animation.Play("stand", -1);
      
    }

    /// <summary>
    /// 细菌死了
    /// </summary>
    public IEnumerator Die()
    {
        // The collider is turned off before the death animation, so the bacterium stops receiving
        // 2D collider hits while it fades out.
        GetComponent<BoxCollider2D>().enabled = false;
        curArmature.animation.Play("die", 1);
        audiosource.Play();
        yield return new WaitForSeconds(curArmature.animation.lastAnimationState.totalTime);
        Destroy(gameObject);
    }

    //细菌跳远
    public IEnumerator Jump()
    {
        yield return new WaitForSeconds(0.5f);
        curArmature.animation.Play("jump", -1);
        yield return MyExtension._ParabolicTo(transform, new Vector2(3.7f, -0.12f), 1, -10);
        curArmature.animation.Play("stand", -1);
        
        // Turns the Animator back on only after the long jump to (3.7, -0.12) has finished.
        curanima.enabled = true;
    }

    public void MoveToEnd(Vector3 _target,float sp)
    {
        // Starts the move and keeps no handle to it, so callers cannot wait for the move or stop
        // it.
        StartCoroutine(MoveTo(_target,sp));
    }

    private IEnumerator MoveTo(Vector3 target,float moveSpeed)
    {
        // The loop ends only on exact equality; MoveTowards returns the target itself once the
        // remaining distance is at most one step (for example sp 2 at 0.02 s per frame gives 0.04
        // units per frame).
        while (transform.position != target)
        {
            transform.position = Vector3.MoveTowards(transform.position, target, moveSpeed * Time.deltaTime);

            yield return 0;
        }
    }

    //细菌长大
    public void Grow_up()
    {
        curanima.SetBool("big",true);//细菌长大
    }

    //生成细菌喷出的颗粒
    public void CreatBacteriaPy(GameObject _prefab)
    {
        GameObject py = Instantiate(_prefab);
        py.transform.SetParent(CreatPyPos);
        py.transform.localPosition = Vector3.zero;
        py.transform.SetLocalScaleXY(1.0f,1.0f);
        // Sets sortingOrder 6 on the spawned root, each child and each grandchild; every one of
        // them needs a SpriteRenderer, or GetComponent yields null and the assignment throws.
        for (int i = 0; i < py.transform.childCount; i++)
        {
            Transform child = py.transform.GetChild(i);
            for (int j = 0; j < child.childCount; j++)
            {
                child.GetChild(j).GetComponent<SpriteRenderer>().sortingOrder = 6;
            }
            child.GetComponent<SpriteRenderer>().sortingOrder = 6;
        }
        py.GetComponent<SpriteRenderer>().sortingOrder = 6;
    }

    //结束动画归位
    public IEnumerator MoveToBack(Vector3 target)
    {
        while (transform.position != target)
        {
            // Moves at a fixed 8 units per second, and the object is destroyed on arrival.
            transform.position = Vector3.MoveTowards(transform.position, target, 8 * Time.deltaTime);

            yield return 0;
        }
        Destroy(gameObject);
    }
}

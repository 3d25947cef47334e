/*
 * Shows a letter sprite that can switch to a full version, and moves its first child, a stone,
 * onto another transform. The stone travels in world space at moveSpeed, then is parented to the
 * target with a fixed offset and scale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class elrivex_LetterAOE : MonoBehaviour
{
    public Sprite letterSprite;
    public Sprite fullletterSprite;
    public Sprite lineLetterSprite;

    public SpriteRenderer cur_sprite;
    Transform pystone;

    private float moveSpeed = 8.0f;

    public float offx;
    public bool b_isRight = false;
    void Start()
    {
         pystone= transform.GetChild(0);
    }

    public void IsRight()
    {
        cur_sprite.sprite = fullletterSprite;
        b_isRight = true;
    }

    public IEnumerator pyStoneMoveTo(Transform trans)
    {
        pystone.parent = null;
        pystone.GetComponent<SpriteRenderer>().sortingOrder = 6;
        // The target's position is read again every frame, so the stone follows a target that
        // moves.
        while (pystone.position != trans.position)
        {
            pystone.position = Vector3.MoveTowards(pystone.position, trans.position, moveSpeed * Time.deltaTime);
            yield return 0;
        }
        // The count is taken before the stone is attached, so it covers only the target's own
        // children.
        if (trans.childCount==1)
        {
            pystone.GetComponent<SpriteRenderer>().sortingOrder = 7;
        }
        pystone.SetParent(trans);
        pystone.SetLocalPositionXY(offx, 1.8f);
        pystone.SetLocalScaleXY(0.4f, 0.4f);
    }

}

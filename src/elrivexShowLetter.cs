/*
 * Shows five letters in random order, one question and answer per round. Start draws a permutation
 * of 0 to 4, and ShowQuestion puts the current letter's sprite from bulleletters on firstSR.
 * ShowAnswer adds the yellow sprite, positions the object for that letter, yields the energy bar
 * update, clears both sprites and moves on to the next letter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexShowLetter : MonoBehaviour
{
    public Sprite[] bulleletters;
    public Sprite[] yellowletters;
    public SpriteRenderer firstSR;
    public SpriteRenderer secondSR;
    private int cur_indexNum =0;
    public elrivex_Energybar bar;
    private int[] cur_index = new int[5];
    void Start ()
    {
        // Five distinct values from [0, 5) form a shuffled 0..4, so each letter appears exactly
        // once.
        cur_index = elrivexGameManager.getInstance().GetRandoms(cur_index.Length, 0, cur_index.Length);
    }
	
    public int ShowQuestion()
    {
        firstSR.sprite = bulleletters[(cur_index[cur_indexNum])];
        transform.localPosition = new Vector3(0.81f, 0.4f, -0.5f);
        transform.GetChild(0).localPosition = new Vector3(0.46f, 0.1f, 0f);
        // The returned index tells the caller which letter is being asked.
        return cur_index[cur_indexNum];
    }

    public IEnumerator ShowAnswer(float fillamount)
    {
        secondSR.sprite = yellowletters[cur_index[cur_indexNum]];
        if (cur_index[cur_indexNum] == 0)
        {
            transform.localPosition = new Vector3(0.59f, 0.46f, -0.5f);
            transform.GetChild(0).localPosition = new Vector3(0.46f, -0.1f, 0f);
        }
        else if (cur_index[cur_indexNum] == 1)
        {
            transform.localPosition = new Vector3(0.58f, 0.33f, -0.5f);
            transform.GetChild(0).localPosition = new Vector3(0.46f, 0.1f, 0f);
        }
        else if (cur_index[cur_indexNum] == 2)
        {
            transform.localPosition = new Vector3(0.59f, 0.4f, -0.5f);
            transform.GetChild(0).localPosition = new Vector3(0.58f, 0f, 0f);
        }
        else if (cur_index[cur_indexNum] == 3 || cur_index[cur_indexNum] == 4)
        {
            transform.localPosition = new Vector3(0.59f, 0.4f, -0.5f);
            transform.GetChild(0).localPosition = new Vector3(0.46f, 0f, 0f);
        }
        yield return bar.AddFillAmount(fillamount);
        firstSR.sprite = null;
        secondSR.sprite = null;
        // After five rounds the index reaches 5, so at most five questions can be asked.
        cur_indexNum++;
    }

    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }
}

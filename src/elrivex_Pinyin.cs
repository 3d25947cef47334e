/*
 * Shows and sounds one of four tones for this object. The tone picks the sprite and clip at index
 * toneID - 1 and builds the current name from the object name.
 */
using UnityEngine;
using System.Collections;

public class elrivex_Pinyin : MonoBehaviour
{
    private int toneID = 1;
    public SpriteRenderer tone;
    public Sprite[] toneSprites = new Sprite[4];
    public AudioClip[] toneAudios = new AudioClip[4];
    public int[] toneIDList;

    private string CurName;

    public void SetToneID(int _id)
    {
        // Out-of-range ids are ignored, keeping the old tone, sprite and name.
        if (_id<1 || _id>4)
        {
            return;
        }
        toneID = _id;
        tone.sprite = toneSprites[toneID-1];
        // An object named "a" at tone 3 gives "a3".
        CurName = this.name + toneID;

        if (_id ==2)
        {
            tone.flipX = true;
        }
        else
        {
            tone.flipX = false;
        }
    }

    public IEnumerator PlayToneAudio()
    {
        // Waits the clip's length, so a caller yielding on this resumes when the tone finishes.
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, toneAudios[toneID-1], 1.0f, false);

        yield return new WaitForSeconds(toneAudios[toneID-1].length);
    }
    public int GetToneID()
    {
        return toneID;
    }

    public string GetCurName()
    {
        return CurName;
    }

    public void SetCurName(string _name)
    {
        CurName = _name;
        this.name = _name;
    }

}

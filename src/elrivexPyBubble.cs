/*
 * Keeps a tone ID from 1 to 4 that selects one of four sprites and clips; SetToneID ignores values
 * outside that range, and PlayToneAudio waits for the clip's length only when the clip is set.
 */
using UnityEngine;
using System.Collections;

public class elrivexPyBubble : MonoBehaviour {

    public SpriteRenderer tone;
    public Sprite[] toneSprites = new Sprite[4];
    public AudioClip[] toneAudios = new AudioClip[4];

    private int toneID = 1;
    public IEnumerator PlayToneAudio()
    {
        // toneID - 1 maps IDs 1–4 onto array indices 0–3; the default ID 1 uses index 0.
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, toneAudios[toneID - 1], 1.0f, false);
        if(toneAudios[toneID-1] != null)
            yield return new WaitForSeconds(toneAudios[toneID - 1].length);
    }

    public void SetToneID(int _id)
    {
        if (_id < 1 || _id > 4)
            return;
        toneID = _id;
        tone.sprite = toneSprites[toneID-1];
    }

    public string GetCurName()
    {
        return this.name;
    }
}

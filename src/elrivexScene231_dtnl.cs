/*
 * Plays a two-letter sequence: ball_i slides to ballpos_i and the i tone mark fades in, then each
 * letter in turn is pulled toward destpos by an armature "la" animation while its clip plays.
 * Between the two pulls, letters[0] is thrown off along a parabola and letters[1] slides into its
 * place. Start subscribes SetletterPos to the manager's delegate, and that handler restores the
 * points, ball, tone marks and the letter positions saved by PlayVoice. If the handler fires
 * before PlayVoice has run, both letters are placed at the zero vector.
 */
using UnityEngine;
using System.Collections;
using DragonBones;

public class elrivexScene231_dtnl : MonoBehaviour {
    public elrivex_Scene231 manager;

    public GameObject Armature;
    private UnityArmatureComponent armature;
    public Transform destpos;

    public GameObject ball_i;
    public GameObject Curtone_i;
    public GameObject Curtone_u;
    public Transform ballpos_i;

    public GameObject []point_i;
    public GameObject[] point_u;

    public GameObject[] letters = new GameObject[2];

    public AudioClip movesound;
    public AudioClip []audioClips = new AudioClip[2];

    /// <summary>
    /// Both positions stay at Vector3.zero until SaveLetterCreatPos runs.
    /// </summary>
    private Vector3 letterCreatpos1 = Vector3.zero;
    private Vector3 letterCreatpos2 = Vector3.zero;

    void Start () {
        armature = Armature.GetComponent<UnityArmatureComponent>();
        manager.m_SetletterPosDelegate += new SetletterPosDelegate(SetletterPos);
    }

    public IEnumerator PlayVoice(int _index)
    {
        // The positions are captured before anything moves, so SetletterPos can put the letters
        // back.
        SaveLetterCreatPos();

        StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(ball_i.GetComponent<SpriteRenderer>(), 1.0f,0.5f));
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(ball_i, ballpos_i.position, 1.0f, false);
        StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(ball_i.GetComponent<SpriteRenderer>(), 0.0f,0.5f));
        // The ball's collider stays off after it arrives; SetletterPos turns it back on.
        ball_i.GetComponent<BoxCollider2D>().enabled = false;
        StartCoroutine(elrivexGameManager.getInstance().SetColorAlphaTo(Curtone_i.GetComponent<SpriteRenderer>(), 1.0f,0.5f));

        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, audioClips[0],1.0f,false);
        yield return ArmatureLa(0);
        // ArmatureLa takes 0.45 + 0.39 = 0.84 s, so subtracting 0.84 makes the whole wait match
        // the clip; for a 2.0 s clip this waits 1.16 s more.
        yield return new WaitForSeconds(audioClips[0].length - 0.84f);

        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, movesound,1.0f, false);
        // letters[0] is thrown to (9, 6) without waiting, while letters[1] slides at speed 5 to
        // letters[0]'s saved x and keeps its own y.
        letters[0].GetComponent<elrivex_IParabolicTo>().ParabolicTo(new Vector2(9.0f, 6.0f), 0.5f, -10.0f);
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(
            letters[1], new Vector3(letterCreatpos1.x,letters[1].transform.position.y,0.0f), 5.0f, false);

        yield return elrivexGameManager.getInstance().SetColorAlphaTo(Curtone_u.GetComponent<SpriteRenderer>(), 1.0f, 0.5f);

        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, audioClips[1], 1.0f, false);
        yield return ArmatureLa(1);
        yield return new WaitForSeconds(audioClips[1].length - 0.84f);
    }

    private IEnumerator ArmatureLa(int _index)
    {
        Armature.SetActive(true);
        // destpos takes the letter's y, so the pull runs horizontally toward destpos's x.
        destpos.SetPositionY(letters[_index].transform.position.y);
        armature.animation.Play("la",-1);
        yield return new WaitForSeconds(0.45f);
        // The letter's move starts 0.45 s into "la" and is not awaited; the armature is hidden
        // 0.39 s later, whether or not the letter has arrived.
        StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(letters[_index], destpos.position, 6, false));
        yield return new WaitForSeconds(0.39f);
        Armature.SetActive(false);
    }

    private void SaveLetterCreatPos()
    { 
        letterCreatpos1 = letters[0].transform.position;
        letterCreatpos2 = letters[1].transform.position;
    }

    private void SetletterPos()
    {
        // Turns every point back on, fades the ball and both tone marks to zero alpha, re-enables
        // the ball's collider and returns the letters to their saved positions.
        for (int i = 0; i < point_i.Length; i++)
            point_i[i].SetActive(true);
        for (int i = 0; i < point_u.Length; i++)
            point_u[i].SetActive(true);

        if (ball_i != null)
        {
            ball_i.transform.SetLocalPositionXY(0, 0);
            ball_i.GetComponent<SpriteRenderer>().SetColorAlpha(0);
            ball_i.GetComponent<BoxCollider2D>().enabled = true;
        }

        if (Curtone_i != null)
            Curtone_i.GetComponent<SpriteRenderer>().SetColorAlpha(0);
        if (Curtone_u != null)
            Curtone_u.GetComponent<SpriteRenderer>().SetColorAlpha(0);

        letters[0].transform.position = letterCreatpos1;
        letters[1].transform.position = letterCreatpos2;
    }
}

/*
 * Runs a listen-and-pick round. Start maps each stone name to its tone clip and launches Init,
 * which plays the intro and dialogue, starts ShowpyStone feeding stones along the belt, and hands
 * off to PlayDogVoice. PlayDogVoice speaks the current target tone, opens input and blocks on
 * b_wait. Update turns a press and release on a stone into an IsRight call, which either parks the
 * stone on the dog and advances Dtone_aiEiuiIndex or flies it back to the belt. IsRight clearing
 * b_wait is what lets PlayDogVoice prompt again, so prompting and judging alternate and never
 * overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Vowel-stone scene: the dog speaks "ai", "ei" and "ui" in turn, and the player picks the matching
/// stone from the belt; three correct picks finish the scene and load elrivex_Scene331.
/// </summary>
public class elrivex_Scene323 : MonoBehaviour
{
    /// <summary>
    /// Gates clicks: set true only after PlayDogVoice finishes a prompt, and set false on the
    /// release that picks a stone, so only one pick is judged at a time.
    /// </summary>
    private bool b_input;

    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip ButtonSkip;

    public Dog dog;
    public Robot robot;

    [SerializeField]
    public List<GameObject> pyStones = new List<GameObject>();
    private bool b_win;
    /// <summary>
    /// Handshake with PlayDogVoice, which sets this and spins until IsRight clears it once a pick
    /// has been judged.
    /// </summary>
    private bool b_wait;

    /// <summary>
    /// Object hit on mouse down, held until the matching mouse up; null when the press hit nothing.
    /// </summary>
    private GameObject Cur_obj;
    public GameObject elevatorDoor;

    public elrivexRoationSelf[] gears;
    public GameObject effect;
    public Transform belt2;

    /// <summary>
    /// Amount taken off a correct stone's sorting order when it is parked on the dog. It drops by
    /// one after each correct pick, so the three picks are lowered by 3, 2 and 1, and stones that
    /// start at the same order draw each later one above the earlier ones.
    /// </summary>
    private int orderInlayerNum = 3;

    public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip elevatorOpen;
    public AudioClip erroraudio;
    public AudioClip RobotVoice9;
    public AudioClip RobotVoice10;
    public AudioClip DogVoice12;
    public AudioClip DogVoice13;
    public AudioClip DogVoice14;
    public AudioClip DogVoice18;
    public AudioClip Dtone_a;
    public AudioClip Dtone_o;
    public AudioClip Dtone_e;
    public AudioClip Dtone_i;
    public AudioClip Dtone_u;
    public AudioClip Dtone_yu;
    /// <summary>
    /// Target tones in prompt order; element k must match Dtone_RightName[k], and Start reads
    /// elements 0 to 2, so it needs at least three clips.
    /// </summary>
    public AudioClip[] Dtone_aiEiui;
    /// <summary>
    /// Current round, 0 to 2; indexes both Dtone_aiEiui and Dtone_RightName.
    /// </summary>
    private int Dtone_aiEiuiIndex = 0;
    /// <summary>
    /// A picked stone is right when its GameObject name equals the entry for the current round.
    /// </summary>
    private string[] Dtone_RightName = new string[] { "ai", "ei","ui" };
    /// <summary>
    /// Keeps PlayDogVoice looping; set false only after the last correct pick.
    /// </summary>
    private bool b_PlayDogVoice = true;


    /// <summary>
    /// Maps a stone's GameObject name to its tone so a wrong pick can sound the stone the player
    /// chose; a name that is not one of its nine keys would throw KeyNotFoundException in Update.
    /// </summary>
    private Dictionary<string, AudioClip> DtoneDictionary = new Dictionary<string, AudioClip>();

    // Use this for initialization
    void Start()
    {
        DtoneDictionary.Add("a", Dtone_a);
        DtoneDictionary.Add("o", Dtone_o);
        DtoneDictionary.Add("e", Dtone_e);
        DtoneDictionary.Add("i", Dtone_i);
        DtoneDictionary.Add("u", Dtone_u);
        DtoneDictionary.Add("yu", Dtone_yu);
        DtoneDictionary.Add("ai", Dtone_aiEiui[0]);
        DtoneDictionary.Add("ei", Dtone_aiEiui[1]);
        DtoneDictionary.Add("ui", Dtone_aiEiui[2]);
        // Init drives the rest of the scene; ShowpyStone and PlayDogVoice are both started from
        // it.
        StartCoroutine("Init");
    }

    /// <summary>
    /// Registered by Init only when level 323 is already unlocked; removes both button listeners
    /// before stopping all audio and loading elrivex_Scene331, the same scene the win path loads.
    /// </summary>
    private void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene331");
    }

    // Update is called once per frame
    void Update()
    {
        if (b_input && Input.GetMouseButtonDown(0))
        {
            // The first raycast hit is taken with no check that it is a stone, so any clickable
            // object must carry ElrivexLetter323, BoxCollider2D and SpriteRenderer for IsRight to
            // work on it.
            Cur_obj = elrivex_RayCast._instance.Getfirst();
            if (Cur_obj != null)
            {
                // Press feedback: shrink to 0.9 until the release restores scale 1.
                Cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
            }
        }
        else if (b_input && Input.GetMouseButtonUp(0))
        {
            if (Cur_obj != null)
            {
                // Input closes before judging; PlayDogVoice reopens it only after its next prompt.
                b_input = false;
                // A wrong pick sounds the chosen stone's own tone at once; a correct one is voiced
                // later inside IsRight.
                if (!Cur_obj.name.Equals(Dtone_RightName[Dtone_aiEiuiIndex]))
                {
                    elrivexGameManager.getInstance().PlayMusic(AudioType.other, DtoneDictionary[Cur_obj.name], 1, false);
                }
                Cur_obj.transform.SetLocalScaleXY(1, 1);
                StartCoroutine(IsRight(Cur_obj));
            }
            // Cleared on every release, so a release without a fresh press cannot trigger another
            // pick.
            Cur_obj = null;
        }
    }

    private IEnumerator Init()
    {
        // Elevator sound, then the door animator is switched on; its current state length is used
        // as the door-open time before gears and effect start.
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, elevatorOpen, 1, false);
        yield return new WaitForSeconds(0.5f);
        elevatorDoor.GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(elevatorDoor.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        for (int i = 0; i < gears.Length; i++)
        {
            gears[i].enabled = true;
        }
        effect.SetActive(true);
        // Skip is offered only for an already finished level; IsRight sets this flag on the first
        // win.
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[323])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        // Stones start moving while the characters walk in, so the belt fills before input opens.
        StartCoroutine(ShowpyStone());
        robot.PlayAnimation(Robot.r_st.Walk_z, Direct.right);
        robot.GetComponent<Animator>().enabled = true;
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Walk_4fen3, Direct.left));
        dog.GetComponent<Animator>().enabled = true;
        // Both characters walk for the length of the dog's current animation state, then stand.
        yield return new WaitForSeconds(dog.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));

        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice12, 1, false);
        yield return new WaitForSeconds(DogVoice12.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice9, 1, false);
        yield return new WaitForSeconds(RobotVoice9.length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice13, 1, false);
        yield return new WaitForSeconds(DogVoice13.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
        StartCoroutine(PlayDogVoice());
    }
    /// <summary>
    /// Prompt loop: each pass replays the current target. After a wrong pick the index is unchanged
    /// so the same tone repeats; after a right one it has already advanced.
    /// </summary>
    private IEnumerator PlayDogVoice()
    {
        while (b_PlayDogVoice)
        {
            dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_aiEiui[Dtone_aiEiuiIndex], 1, false);
            yield return new WaitForSeconds(Dtone_aiEiui[Dtone_aiEiuiIndex].length);
            dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
            b_input = true;
            b_wait = true;
            // Blocks until IsRight sets b_wait false; when the last pick also cleared
            // b_PlayDogVoice, the loop ends here.
            while (b_wait) { yield return null; }

        }
    }

    /// <summary>
    /// Sends stones out one at a time: each unused stone is placed at (7.5, 0.2) and told to
    /// MoveToEnd, and the next is held until GetSqrMagnitude from that spawn point reaches 6, which
    /// spaces stones along the belt. Stones marked yUse are passed over.
    /// </summary>
    private IEnumerator ShowpyStone()
    {
        while (!b_win)
        {
            for (int i = 0; i < pyStones.Count; i++)
            {
                if (pyStones[i].GetComponent<ElrivexLetter323>().curState == ElrivexLetter323.ifUse.nUse)
                {
                    pyStones[i].transform.SetLocalPositionXY(7.5f, 0.2f);
                    pyStones[i].GetComponent<ElrivexLetter323>().MoveToEnd();
                    while (true)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(pyStones[i].transform.localPosition, new Vector3(7.5f, 0.2f, 0)) >= 6)
                        {
                            break;
                        }
                        yield return null;
                    }
                }
            }
            yield return null;
        }
    }

    private IEnumerator IsRight(GameObject stone)
    {
        elrivexGameManager.getInstance().StopMusic(AudioType.voice);
        stone.GetComponent<BoxCollider2D>().enabled = false;
        // yUse makes ShowpyStone skip this stone while it is judged or parked.
        stone.GetComponent<ElrivexLetter323>().curState = ElrivexLetter323.ifUse.yUse;
        // Stops the stone's own running coroutine before it flies to the dog.
        stone.GetComponent<ElrivexLetter323>().StopCurCoroutine();
        yield return stone.transform._ParabolicTo(new Vector2(1, -0.92f), 1, -20);
        // Parented to the dog at a fixed local spot; the negative x scale mirrors the sprite.
        stone.transform.SetParent(dog.transform);
        stone.transform.SetLocalPositionXY(0.7f, 1.13f);
        stone.transform.SetLocalScaleXY(-0.5f, 0.5f);
        SpriteRenderer sp = stone.GetComponent<SpriteRenderer>();
        // Example: a stone at order 10 goes to 7 on the first pick. A wrong stone gets the same
        // amount back later, because orderInlayerNum changes only on a correct pick.
        sp.sortingOrder = sp.sortingOrder - orderInlayerNum;
        elrivexGameManager.getInstance().StopMusic(AudioType.voice);
        if (stone.name.Equals(Dtone_RightName[Dtone_aiEiuiIndex]))
        {
            dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, Dtone_aiEiui[Dtone_aiEiuiIndex], 1, false);
            yield return new WaitForSeconds(Dtone_aiEiui[Dtone_aiEiuiIndex].length);

            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice14, 1, false);
            yield return new WaitForSeconds(DogVoice14.length);
            dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
            orderInlayerNum--;
            // Rounds 0 and 1 advance the target and release PlayDogVoice; round 2 ends the scene.
            if (Dtone_aiEiuiIndex < 2)
            {
                Dtone_aiEiuiIndex++;
                b_wait = false;
            }
            else if (Dtone_aiEiuiIndex == 2)
            {
                // Both flags drop together so the waiting PlayDogVoice leaves its loop instead of
                // prompting a fourth time.
                b_PlayDogVoice = false;
                b_wait = false;
                // Back and skip are unhooked before the closing lines, so neither can leave
                // partway through the ending.
                buttonBack.RemoveListenerFun();
                ButtonSkip.RemoveAllListenerFun() ;
                // The unlock is written and saved only once, on the first completion.
                if (!elrivexGameManager.getInstance().PermanentData.LevelLock[323])
                {
                    elrivexGameManager.getInstance().PermanentData.LevelLock[323] = true;
                    elrivexGameManager.getInstance().SavePermanentData();
                }
                dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.left));

                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice18, 1, false);
                yield return new WaitForSeconds(DogVoice18.length);
                dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.left));
                robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
                elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice10, 1, false);
                yield return new WaitForSeconds(RobotVoice10.length);
                robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
                elrivexGameManager.getInstance().LoadScene("elrivex_Scene331");
            }
        }
        else
        {
            dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_unhappy_4fen3, Direct.left));
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, erroraudio, 1, false);
            yield return new WaitForSeconds(erroraudio.length);
            dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_unhappy_4fen3, Direct.left));

            // The wrong stone flies back to the belt's spawn point, gets back the sorting order it
            // lost, and is re-parented to belt2 at 0.8 scale.
            yield return stone.transform._ParabolicTo(new Vector3(7.5f, 0.2f), 1, -20);
            SpriteRenderer sp2 = stone.GetComponent<SpriteRenderer>();
            sp2.sortingOrder = sp2.sortingOrder + orderInlayerNum;
            stone.transform.SetParent(belt2);
            stone.transform.SetLocalPositionXY(7.5f, 0.2f);
            stone.transform.SetLocalScaleXY(0.8f, 0.8f);
            // nUse and the re-enabled collider put it back into ShowpyStone's rotation and make it
            // clickable again.
            stone.GetComponent<ElrivexLetter323>().curState = ElrivexLetter323.ifUse.nUse;
            stone.GetComponent<BoxCollider2D>().enabled=true;
            yield return new WaitForSeconds(0.5f);
            // Short pause before PlayDogVoice repeats the same tone.
            b_wait = false;
        }
    }
}

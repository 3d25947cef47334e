/*
 * Runs a level in two phases, both driven by mouse input. First, the player drags and releases
 * three gun parts, and each one jumps into its own slot. Once all three have landed the left
 * machine becomes tappable, which enables the right machine, and tapping that builds the letter
 * gun. Next, UpdateLearn runs rounds in which letter stones are dragged onto the gun; IsRight
 * counts three correct drops per round, and three rounds win the level. Update handles press and
 * release, LateUpdate moves the held object with the cursor, and the flags b_input, b_wait and
 * ismove coordinate the two.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class elrivex_Scene342 : MonoBehaviour
{

    [Header("BackButton")]
    public elrivexButtonBack buttonBack;

    [Header("ElrivexButtonSkip")]
    public ElrivexButtonSkip ButtonSkip;

    /// <summary>
    /// Set on press when the tapped object may be dragged. LateUpdate moves Cur_obj only while this
    /// is true.
    /// </summary>
    private bool ismove;
    private GameObject Cur_obj;

    [Header("ClickParticle")]
    public ParticleSystem clickparticle;

    [Header("RightParticle")]
    public ParticleSystem rightpariticle;

    [Header("ClickAudio")]
    public AudioClip clickaudio;

    [Header("Gunpos1")]
    public Transform gunpos1;

    [Header("Gunpos2")]
    public Transform gunpos2;

    [Header("Gunpos3")]
    public Transform gunpos3;
    /// <summary>
    /// Number of gun parts that have landed in their slots. When it reaches 3, JumpTo enables the
    /// left machine.
    /// </summary>
    private int gunComponentNum;

    [Header("MachineLeft")]
    public GameObject MachineLeft;

    [Header("MachineRight")]
    public GameObject MachineRight;

    [Header("EffectLeft")]
    public GameObject effectLeft;

    [Header("EffectRight")]
    public GameObject effectRight;

    [Header("HintPointLeft")]
    public GameObject HintPointLeft;

    [Header("HintPointRight")]
    public GameObject HintPointRight;

    [Header("ElrivexGunLetter")]
    public ElrivexGunLetter Gun;

    [Header("ThunderParticle1")]
    public GameObject thunderparticle1;


    [Header("LetterScreenView")]
    public ElrivexLetterScreenView ScreenView;

    [Header("ElrivexLetter")]
    public ElrivexLetter342[] pyinStones;
    /// <summary>
    /// b_win ends the UpdateLearn loop. b_wait is true while a round waits for its correct stones,
    /// and it also allows stones to be dragged.
    /// </summary>
    private bool b_win;
    private bool b_wait;

    [Header("DogVoice25")]
    public AudioClip DogVoice25;

    [Header("DogVoice26")]
    public AudioClip DogVoice26;

    [Header("DogVoice27")]
    public AudioClip DogVoice27;


    [Header("RobotVoice19")]
    public AudioClip RobotVoice19;


    /// <summary>
    /// Cleared while IsRight plays its feedback, so presses and releases are ignored during that
    /// time. It stays false once the level is won.
    /// </summary>
    private bool b_input = true;
    /// <summary>
    /// Vector3.zero means there is no previous cursor position for the drag yet.
    /// </summary>
    private Vector3 lastMousepos = Vector3.zero;
    /// <summary>
    /// Counts correct drops in the current round, starting from 1.
    /// </summary>
    private int RightNum = 1;


    void Start()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, DogVoice25, 1, false);
        // The skip button is wired up only after 4 seconds, and only when this level is already
        // unlocked.
        Invoke("ButtonSkipShow", 4);

    }

    private void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        buttonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene361");
    }


    private void ButtonSkipShow()
    {
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[342])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (b_input)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Cur_obj = elrivex_RayCast._instance.Getfirst();
                if (Cur_obj != null)
                {
                    elrivexGameManager.getInstance().PlayParticle(clickparticle);
                    elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
                    // Scaling to 0.9 on press and back to 1 on release shows that the object is
                    // pressed.
                    Cur_obj.transform.SetLocalScaleXY(0.9f, 0.9f);
                    // Gun parts can always be dragged. Other objects, such as letter stones, can
                    // be dragged only while a round is waiting.
                    if (Cur_obj.name.Contains("gun"))
                    {
                        ismove = true;
                    }
                    else if (b_wait == true)
                    {
                        ismove = true;
                    }

                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (Cur_obj != null)
                {
                    Cur_obj.transform.SetLocalScaleXY(1, 1);

                    // Releasing a gun part anywhere sends it to its matching slot. Its collider is
                    // switched off so it cannot be picked again.
                    if (Cur_obj.name.Equals("gun1"))
                    {
                        Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                        StartCoroutine(JumpTo(Cur_obj, gunpos1));

                    }
                    else if (Cur_obj.name.Equals("gun2"))
                    {
                        Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                        StartCoroutine(JumpTo(Cur_obj, gunpos2));

                    }

                    else if (Cur_obj.name.Equals("gun3"))
                    {
                        Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
                        StartCoroutine(JumpTo(Cur_obj, gunpos3));

                    }
                    // Each machine responds once: it loses its collider and starts its effect. The
                    // left machine also passes the hint and a new collider to the right one.
                    if (Cur_obj.name.Equals("machineLeft"))
                    {
                        HintPointLeft.SetActive(false);
                        Destroy(MachineLeft.GetComponent<BoxCollider2D>());
                        effectLeft.SetActive(true);


                        HintPointRight.SetActive(true);
                        MachineRight.AddComponent<BoxCollider2D>();

                    }
                    else if (Cur_obj.name.Equals("machineRight"))
                    {
                        HintPointRight.SetActive(false);
                        Destroy(MachineRight.GetComponent<BoxCollider2D>());
                        effectRight.SetActive(true);
                        StartCoroutine(NewWeapenGun());
                    }

                    // A squared distance below 2 (a distance below about 1.41) from the gun counts
                    // as a drop on it. A drop farther away snaps the stone back to its parent's
                    // origin.
                    if (b_wait == true)
                    {
                        if (elrivexGameManager.getInstance().GetSqrMagnitude(Cur_obj.transform.position, Gun.transform.position) < 2f)
                        {
                            StartCoroutine(IsRight(Cur_obj));
                        }
                        else if (elrivexGameManager.getInstance().GetSqrMagnitude(Cur_obj.transform.position, Gun.transform.position) > 2f)
                        {
                            Cur_obj.transform.SetLocalPositionXY(0, 0);

                        }
                    }

                }
                // Resetting lastMousepos means the next drag starts fresh, instead of jumping by
                // how far the cursor moved since this release.
                ismove = false;
                lastMousepos = Vector3.zero;
                Cur_obj = null;
            }

        }
    }

    void LateUpdate()
    {
        if (ismove)
        {

            // On the first dragged frame the code only records the cursor position. On later
            // frames the object moves by the change; for example, a cursor moving from x 1 to x
            // 1.5 moves it 0.5 to the right, so it keeps its offset from the cursor.
            if (lastMousepos != Vector3.zero)
            {
                Vector3 delta = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastMousepos;
                if (Cur_obj != null)
                {
                    Cur_obj.transform.position += delta;
                }

            }
            lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);


        }
    }


    IEnumerator UpdateLearn()
    {
        while (b_win == false)
        {
            Gun.ShowGunLetter();
            for (int i = 0; i < pyinStones.Length; i++)
            {
                // Only stone 1 gets the current letter's sprite. Stone i gets its tone from the
                // row LetterSpriteIndex[mIndex] of LetterTone at column i, so that table needs one
                // column per stone.
                if (i == 1)
                {
                    pyinStones[i].SetCurLetterSprite(Gun.LetterSpriteIndex[Gun.mIndex]);
                }

                pyinStones[i].SetCurTone(Gun.LetterTone[Gun.LetterSpriteIndex[Gun.mIndex], i]);

            }
            for (int i = 0; i < pyinStones.Length; i++)
            {
                // Every stone moves back to its parent's origin at the start of a round.
                StartCoroutine(MyExtension.MoveTo(pyinStones[i].transform, Vector2.zero, 5));
            }
            // The round then waits here until IsRight clears b_wait after the round's third
            // correct drop.
            b_wait = true;
            while (b_wait == true)
            {
                yield return null;
            }

        }


    }

    IEnumerator IsRight(GameObject stone)
    {
        b_input = false;
        ElrivexLetter342 curlpy = stone.GetComponent<ElrivexLetter342>();
        elrivexGameManager.getInstance().PlayParticle(rightpariticle);
        // The stone is reset and its letter is shown on the gun and the screen before the round
        // counter changes.
        curlpy.Init();
        StartCoroutine(Gun.ShowGunLetterAll(curlpy.ElrivexGunLetterName));
        yield return ScreenView.ShowLetterScreenView(curlpy.LetterScreenViewName);
        yield return null;
        // Trace: the first two correct drops raise RightNum from 1 to 2 and then to 3. The third
        // correct drop takes the == 3 branch, which ends the round and sets the count back to 1.
        if (RightNum < 3)
        {
            RightNum++;
        }
        else if (RightNum == 3)
        {
            // mIndex selects the gun's letter and goes up by one per round until it reaches 2. The
            // round that finishes at 2 wins the level.
            if (Gun.mIndex < 2)
            {
                Gun.mIndex++;
            }
            else if (Gun.mIndex == 2)
            {
                b_win = true;
            }
            ScreenView.DestroyCurPy();
            b_wait = false;
            RightNum = 1;

        }


        if (b_win == false)
        {
            b_input = true;
        }
        else
        {


            buttonBack.RemoveListenerFun();
            ButtonSkip.RemoveAllListenerFun();

            // The unlock flag is written and saved only the first time the level is won.
            // ButtonSkipShow checks this flag on later visits.
            if (!elrivexGameManager.getInstance().PermanentData.LevelLock[342])
            {
                elrivexGameManager.getInstance().PermanentData.LevelLock[342] = true;
                elrivexGameManager.getInstance().SavePermanentData();
            }
            elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice27, 1, false);
            yield return new WaitForSeconds(DogVoice27.length);
            elrivexGameManager.getInstance().LoadScene("elrivex_Scene361");


        }




    }

    /// <summary>
    /// Counts the part once it has landed, so parts released together open the left machine once.
    /// </summary>
    IEnumerator JumpTo(GameObject part, Transform slot)
    {
        yield return MyExtension._ParabolicTo(part.transform, slot.position, 0.5f, -20);
        // Parenting the part to its slot keeps it there. When NewWeapenGun destroys the slots,
        // Unity destroys the parts under them as well.
        part.transform.SetParent(slot);
        part.transform.SetLocalPositionXY(0, 0);
        gunComponentNum++;
        if (gunComponentNum == 3)
        {
            HintPointLeft.SetActive(true);
            MachineLeft.AddComponent<BoxCollider2D>();
        }

    }


    IEnumerator NewWeapenGun()
    {
        // Waits one second for the right machine's effect, shows the thunder, waits again, then
        // replaces the three slotted parts with the finished gun.
        yield return new WaitForSeconds(1);
        thunderparticle1.SetActive(true);
        yield return new WaitForSeconds(1);
        Destroy(gunpos1.gameObject);
        Destroy(gunpos2.gameObject);
        Destroy(gunpos3.gameObject);
        Gun.SetActive(true);
        // With looping switched off, the thunder particles finish their current cycle and stop
        // instead of repeating.
        ParticleSystem.MainModule CurMain = thunderparticle1.GetComponent<ParticleSystem>().main;
        CurMain.loop = false;
        effectRight.SetActive(false);
        effectLeft.SetActive(false);
        ScreenView.SetActive(true);
        // The two voice lines play one after the other, each awaited for its clip length, before
        // the letter rounds begin.
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice26, 1, false);
        yield return new WaitForSeconds(DogVoice26.length);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice19, 1, false);
        yield return new WaitForSeconds(RobotVoice19.length);
        StartCoroutine(UpdateLearn());

    }











}

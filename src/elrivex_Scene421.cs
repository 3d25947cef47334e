/*
 * Runs a three-round letter-picking game between two scripted dialogues, then waits for a button
 * press before loading elrivex_Scene422. Start registers each round's scene objects under its
 * letter name and launches Init. Init's dialogue ends by raising b_UpdateVoice, and Update turns
 * that flag into one UpdateVoice round, which plays the round's clip and fills every slot in
 * CreatPos with a bubble. Taps are judged in Update only while b_input is set: a correct bubble is
 * destroyed, a wrong tap shuffles the board, and clearing the last correct bubble runs
 * DeleteAllChild. DeleteAllChild either raises the flag for the next round or, after the third
 * round, starts End, which then waits on nextButtonClick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class elrivex_Scene421 : MonoBehaviour {
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Button nextButton;
    public Dog dog;
    public Robot robot;
    public Alien alien;
    /// <summary>
    /// Gates tap handling in Update; Update clears it when a round starts and DeleteAllChild clears
    /// it when a round ends, while UpdateVoice sets it as it places the bubbles.
    /// </summary>
    private bool b_input=false;
    /// <summary>
    /// One-shot request read by Update: Init and DeleteAllChild set it, and Update clears it and
    /// starts a single UpdateVoice round.
    /// </summary>
    private bool b_UpdateVoice = false;
    /// <summary>
    /// Keeps End in its polling loop after the next button appears; nextButtonClick clears it.
    /// </summary>
    private bool b_wait;
    /// <summary>
    /// Object hit on mouse-down, kept until the matching mouse-up and then reset to null.
    /// </summary>
    private GameObject Cur_obj;
    public Transform[] CreatPos;
    public GameObject[] BubbleLetterPrefab ;
    /// <summary>
    /// Correct bubbles still to be tapped in the current round; the round ends when this reaches
    /// zero.
    /// </summary>
    private int CurNum=0;
    public AudioClip[] CuLetterClips;
    /// <summary>
    /// Round number from 0 to 2; it indexes CurLetterName, CuLetterClips and BubbleLetterPrefab, so
    /// each of those needs at least three entries.
    /// </summary>
    private int CurIndex = 0;
    /// <summary>
    /// A tapped bubble counts as correct when its object name contains the entry for the current
    /// round.
    /// </summary>
    private string[] CurLetterName = new string[] { "ao", "ou", "iu" };
    /// <summary>
    /// Maps each letter name to the scene objects that are hidden one by one at the end of that
    /// letter's round.
    /// </summary>
    private Dictionary<string, GameObject[]> GameObjectDictionary = new Dictionary<string, GameObject[]>();
    public GameObject[] GameObject_ao;
    public GameObject[] GameObject_ou;
    public GameObject[] GameObject_iu;
    public ParticleSystem clickparticle;
    public AudioClip selectaudio;
    public AudioClip erroraudio;
    public AudioClip robotVoice6;
    public AudioClip robotVoice7;
    public AudioClip robotVoice8;
    public AudioClip RobotVoice23;
    public AudioClip dogVoice4;
    public AudioClip dogVoice5;
    public AudioClip dogVoice6;
    public AudioClip dogVoice7;
    public AudioClip alienVoice1;
    public AudioClip alienVoice2;
    // Use this for initialization
    void Start () {
        // Keys must match CurLetterName, because DeleteAllChild looks the array up by
        // CurLetterName[CurIndex]; Dictionary.Add throws if the same key is added twice.
        GameObjectDictionary.Add("ao", GameObject_ao);
        GameObjectDictionary.Add("ou", GameObject_ou);
        GameObjectDictionary.Add("iu", GameObject_iu);
        nextButton.GetComponent<Button>().onClick.AddListener(nextButtonClick);
        StartCoroutine(Init());


    }
    /// <summary>
    /// Skip-button listener: it drops the button listeners and stops all audio before loading
    /// elrivex_Scene422 directly, so no clip from this scene keeps playing.
    /// </summary>
    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene422");
    }
     /// <summary>
     /// Runs when the next button shown at the end of End is pressed: it marks this level unlocked,
     /// saving only on the first unlock, hides the button and clears b_wait so End can walk the
     /// characters off.
     /// </summary>
     void nextButtonClick()
    {
        ButtonBack.RemoveListenerFun();
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[Level.elrivex_Scene421])
        {
            elrivexGameManager.getInstance().PermanentData.LevelLock[Level.elrivex_Scene421]=true;
            elrivexGameManager.getInstance().SavePermanentData();
        }
        elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio, 1f, false);
        elrivexGameManager.getInstance().PlayParticle(clickparticle);
        nextButton.gameObject.SetActive(false);
        b_wait = false;
    }
    /// <summary>
    /// Opening sequence. Robot and dog walk in together, but only the dog's move is awaited, so the
    /// dialogue starts when the dog arrives. Skip is offered here only if the level was already
    /// unlocked, and each line waits for its clip's full length before the next animation plays.
    /// </summary>
    IEnumerator Init()
    {
        alien.PlayAnimation(Alien.Alien_st.sit1, Direct.left);
        robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b,Direct.left));
        StartCoroutine(MyExtension.MoveTo(robot.transform, new Vector3(0.07f, -3.66f), robot.speed));
        yield return MyExtension.MoveTo(dog.transform, new Vector3(2.66f, -3.77f), dog.speed);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[Level.elrivex_Scene421])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        robot.PlayAnimation(Robot.r_st.Talk_b, Direct.right);
        yield return new WaitForSeconds(1f);
        robot.PlayAnimation(Robot.r_st.Talk_tx, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoice6, 1f, false);
        yield return new WaitForSeconds(robotVoice6.length);
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk3_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoice4, 1f, false);
        yield return new WaitForSeconds(dogVoice4.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        robot.PlayAnimation(Robot.r_st.Talk_bhead, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice23, 1f, false);
        yield return new WaitForSeconds(RobotVoice23.length);
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);

        // Hands over to Update, which starts the first round on its next frame.
        b_UpdateVoice = true;
    }
    /// <summary>
    /// Builds one round: plays the letter clip, chooses the slots that get the correct bubble and
    /// fills every slot in CreatPos, placing one bubble every 0.1 seconds.
    /// </summary>
    IEnumerator UpdateVoice()
    {
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, CuLetterClips[CurIndex], 1f, false);
        // Random.Range with int arguments excludes its upper bound, so 3, 4 or 5 correct slots are
        // requested.
        int[] rightSlots=elrivexGameManager.getInstance().GetRandoms(Random.Range(3, 6), 0, 8, true);
        // The round is won when this many correct taps have been made.
        CurNum = rightSlots.Length;
        int rightSlotIndex = 0;
        GameObject bubble = null;
        for (int i=0; i < CreatPos.Length; i++)
        {
            // rightSlotIndex moves forward only on a match and stays on the last entry once it
            // gets there, so slots after that point fall through to the decoy branches.
            if (i == rightSlots[rightSlotIndex])
            {
                bubble = GameObject.Instantiate(BubbleLetterPrefab[CurIndex]);
                if (rightSlotIndex < (rightSlots.Length-1))
                {
                    rightSlotIndex++;
                }
            }else if (CurIndex == 0 &&  (i % 2) == 0)
            {
                // Decoys alternate by slot parity between the two letters not being asked for. In
                // round 0, even slots get prefab 1 and odd slots get prefab 2, so slot 4 holds
                // prefab 1 unless it was chosen as correct.
                bubble = GameObject.Instantiate(BubbleLetterPrefab[1]);
            }else if (CurIndex == 0 &&  (i % 2) != 0)
            {
                bubble = GameObject.Instantiate(BubbleLetterPrefab[2]);
            }
            else if (CurIndex == 1 &&  (i % 2) == 0)
            {
                bubble = GameObject.Instantiate(BubbleLetterPrefab[0]);
            }
            else if (CurIndex == 1 &&  (i % 2) != 0)
            {
                bubble = GameObject.Instantiate(BubbleLetterPrefab[2]);
            }
            else if (CurIndex == 2 &&  (i % 2) == 0)
            {
                bubble = GameObject.Instantiate(BubbleLetterPrefab[1]);
            }
            else if (CurIndex == 2 &&  (i % 2) != 0)
            {
                bubble = GameObject.Instantiate(BubbleLetterPrefab[0]);
            }
            // Each bubble is centred inside its slot; the swap and clean-up code later find
            // bubbles by checking for childCount == 1.
            bubble.transform.SetParent(CreatPos[i]);
            MyExtension.SetLocalPositionXY(bubble.transform, 0f, 0f);
            yield return new WaitForSeconds(0.1f);
            // Input opens in the step that places the last bubble, so a wrong tap's swap cannot
            // move a bubble into a slot that is still to be filled.
            if (i == CreatPos.Length - 2)
            {
                b_input = true;
            }
        }
    }
    // Update is called once per frame
    void Update () {
	    // The flag is cleared before the round starts, so each request launches exactly one
	    // UpdateVoice, and input stays closed until UpdateVoice reopens it.
	    if (b_UpdateVoice)
        {
            b_UpdateVoice = false;
            this.b_input = false;
            
            StartCoroutine(UpdateVoice());
        }
        // Mouse-down takes the first object under the pointer from elrivex_RayCast and shrinks it
        // to 0.9 as press feedback; mouse-up restores its size and judges the tap.
        if (b_input && Input.GetMouseButtonDown(0))
        {
            Cur_obj = elrivex_RayCast._instance.Getfirst();
            if (Cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, selectaudio, 1f, false);
                MyExtension.SetLocalScaleXY(Cur_obj.transform, 0.9f, 0.9f);
            }
        }else if (b_input && Input.GetMouseButtonUp(0))
        {
            if (Cur_obj != null)
            {
                MyExtension.SetLocalScaleXY(Cur_obj.transform, 1f, 1f);
                // A correct tap removes the bubble and counts down. With 4 correct bubbles, the
                // fourth correct tap takes CurNum from 1 to 0 and starts the round's clean-up.
                if (Cur_obj.name.Contains(CurLetterName[CurIndex]))
                {
                    CurNum--;
					Destroy(Cur_obj);
					
                    if (CurNum == 0)
                    {
                        StartCoroutine(DeleteAllChild());
                    }
                }
                else
                {
                    // A wrong tap makes four random swaps between slots, playing the error sound
                    // on each pass.
                    for (int i = 0; i < 4; i++)
                    {
                        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, erroraudio, 1f, false);
                        int[] slots = elrivexGameManager.getInstance().GetRandoms(2, 0, CreatPos.Length, false);
                        // Both children are read before either is moved, because moving bubble1
                        // first would give slots[1] two children and GetChild(0) would then pick
                        // the wrong one.
                        Transform bubble1 = null, bubble2=null;
                        if (CreatPos[slots[0]].childCount == 1)
                        {
                           bubble1= CreatPos[slots[0]].GetChild(0);
                        }
                        if (CreatPos[slots[1]].childCount == 1)
                        {
                            bubble2 = CreatPos[slots[1]].GetChild(0);
                        }
                        // If only one slot holds a bubble, that bubble just moves across; a bubble
                        // in slot 3 with slot 5 empty ends up in slot 5 and leaves slot 3 empty.
                        if (bubble1 != null)
                        {
                            bubble1.SetParent(CreatPos[slots[1]]);
                            MyExtension.SetLocalPositionXY(bubble1, 0f, 0f);
                        }
                        if (bubble2 != null)
                        {
                            bubble2.SetParent(CreatPos[slots[0]]);
                            MyExtension.SetLocalPositionXY(bubble2, 0f, 0f);
                        }
                    }

                }
                
            }
            // Reset on every mouse-up so that a later release never acts on an object pressed
            // earlier.
            Cur_obj = null;
        }
    }

    /// <summary>
    /// Ends a round. It closes input, destroys the bubble left in each slot 0.1 seconds apart and
    /// then hides the round's dictionary objects 0.5 seconds apart. Rounds 0 and 1 request the next
    /// round through b_UpdateVoice; round 2 starts End instead.
    /// </summary>
    IEnumerator DeleteAllChild()
    {
        this.b_input = false;
        for (int i = 0; i < CreatPos.Length; i++)
        {
            if (CreatPos[i].childCount == 1)
            {
                Destroy(CreatPos[i].GetChild(0).gameObject);
                yield return new WaitForSeconds(0.1f);
            }
        }
        for (int i=0; i < GameObjectDictionary[CurLetterName[CurIndex]].Length; i++)
        {
            GameObjectDictionary[CurLetterName[CurIndex]][i].SetActive(false);
            yield return new WaitForSeconds(0.5F);
        }
       
        if (CurIndex < 2)
        {
            CurNum = 0;
            CurIndex++;
            this.b_UpdateVoice = true;
           
        }
        else if (CurIndex == 2)
        {
            StartCoroutine(End());
        }
    }

    IEnumerator End()
    {
        // On a first play Init did not offer skip, so skip is offered here for the closing
        // sequence.
        if (!elrivexGameManager.getInstance().PermanentData.LevelLock[Level.elrivex_Scene421])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.left));
        StartCoroutine(MyExtension.MoveTo(robot.transform, new Vector3(0.79f, -2.63f), robot.speed));
        yield return MyExtension.MoveTo(dog.transform, new Vector3(3.38f, -2.74f), dog.speed);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk2_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoice5, 1f, false);
        yield return new WaitForSeconds(dogVoice5.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.left));
        alien.PlayAnimation(Alien.Alien_st.turn, Direct.left);
        yield return new WaitForSeconds(1f);
        alien.PlayAnimation(Alien.Alien_st.sit_talk, Direct.left);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, alienVoice1, 1f, false);
        yield return new WaitForSeconds(alienVoice1.length);
        alien.PlayAnimation(Alien.Alien_st.sit2,Direct.left);
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoice7, 1f, false);
        yield return new WaitForSeconds(robotVoice7.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        alien.PlayAnimation(Alien.Alien_st.sit_talk, Direct.left);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, alienVoice2, 1f, false);
        yield return new WaitForSeconds(alienVoice2.length);
        alien.PlayAnimation(Alien.Alien_st.sit2, Direct.left);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk2_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoice6, 1f, false);
        yield return new WaitForSeconds(dogVoice6.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.left));
        robot.PlayAnimation(Robot.r_st.Talk_c, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoice8, 1f, false);
        yield return new WaitForSeconds(robotVoice8.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk2_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoice7, 1f, false);
        yield return new WaitForSeconds(dogVoice7.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.left));
        // Skip is withdrawn once the next button is shown, leaving that button to lead on to
        // elrivex_Scene422.
        ButtonSkip.RemoveAllListenerFun();
        nextButton.gameObject.SetActive(true);
        b_wait = true;
        // Polls once per frame until nextButtonClick clears b_wait.
        while (this.b_wait)
        {
            yield return null;
        }
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.right));
        robot.PlayAnimation(Robot.r_st.Walk_c, Direct.right);
        // Only the robot's walk is awaited before the next scene loads.
        StartCoroutine(MyExtension.MoveTo(dog.transform, new Vector3(9.8f, -2.74f), dog.speed));
        yield return MyExtension.MoveTo(robot.transform, new Vector3(7.72f, -2.63f), robot.speed);
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene422");
    }
}

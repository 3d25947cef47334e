/*
 * Runs the final level: six rounds, each with four bacteria that hop out of a boat to set spots,
 * and then a boat attack. UpdateGunVoice picks one of the round's four germs at random, loads it
 * into the gun and the voice button, and waits on b_wait. Update compares each tap with pyName and
 * hands the tap to IsRight or IsError. A correct tap kills that germ, sends the others back to the
 * boat and advances BacteriaPyPrefabListIndex, which both UpdateGunVoice and CreatBacteria use to
 * choose the current group. After the sixth group the boat becomes tappable, and
 * AttackBacteriaBoat saves progress and loads the selection scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_Scene361 : MonoBehaviour {


    [Header("BackButton")]
    public elrivexButtonBack buttonBack;


    [Header("VoiceButton")]
    public ElrivexButtonVoice buttonVoice;


    [Header("Game")]
    public GameObject game;
    [Header("Dog")]
    public Dog dog;
    [Header("Robot")]
    public Robot robot;


    [Header("BacteriaPrefab")]
    public GameObject bacteriaPrefab;

    [Header("BacteriaBoat")]
    public GameObject BacteriaBoat;
    [Header("BacteriaBoatSmoke")]
    public GameObject BacteriaBoatSmoke;
    [Header("BacteriaBoatCreatPos")]
    public Transform BacteriaBoatCreatPos;





    private bool b_win;
    private bool b_wait;



    /// <summary>
    /// Six groups of prefabs, one per round, added to BacteriaPyPrefabList in Start in this order.
    /// Each group needs at least four entries, because CreatBacteria reads four.
    /// </summary>
    public GameObject[] BacteriaPyPrefabs1;
    public GameObject[] BacteriaPyPrefabs2;
    public GameObject[] BacteriaPyPrefabs3;
    public GameObject[] BacteriaPyPrefabs4;
    public GameObject[] BacteriaPyPrefabs5;
    public GameObject[] BacteriaPyPrefabs6;


    private List<GameObject[]> BacteriaPyPrefabList = new List<GameObject[]>();
    private int BacteriaPyPrefabListIndex;





    [Header("Gun")]
    public ElrivexGunLetter361 Gun;



    /// <summary>
    /// Row r lists the names of round r's four germs. The entry at column pyNameHightIndex is the
    /// answer, and a tap is correct only when the tapped object's name equals that entry.
    /// </summary>
    private string[,] pyName = new string[,] {
        { "Bacteria_gai1","Bacteria_gai4","Bacteria_gei3","Bacteria_gai3" },
        { "Bacteria_hei1","Bacteria_kai3","Bacteria_kai1","Bacteria_kai4" },
        { "Bacteria_hai1","Bacteria_hai3","Bacteria_hai2","Bacteria_hai4" },
        { "Bacteria_gui1","Bacteria_gui4","Bacteria_gui3","Bacteria_gei3" },
        { "Bacteria_kui1","Bacteria_kui2","Bacteria_kui4","Bacteria_kui3" },
        { "Bacteria_hui4","Bacteria_hui1","Bacteria_hui3","Bacteria_hui2" }
    };
    /// <summary>
    /// Column of the current answer, chosen by Random.Range(0, 4). Its integer upper bound is
    /// exclusive, so the value is 0 to 3.
    /// </summary>
    private int pyNameHightIndex;




    [Header("AttackHint")]
    public GameObject Attackhint;


    [HideInInspector]
    public Transform[] BacterdestPoss = new Transform[4];

    /// <summary>
    /// The current round's germs in creation order. Germ i first walks to BacterdestPoss[i].
    /// </summary>
    private List<GameObject> Bacterias = new List<GameObject>();
    private GameObject Cur_Obj;


    [Header("ClickParticle")]
    public ParticleSystem clickparticle;
    [Header("Explode")]
    public GameObject Explode;
    [Header("FireMagic")]
    public GameObject FireMagic;


    [Header("ClickAudio")]
    public AudioClip clickaudio;

    [Header("DogVoice28")]
    public AudioClip DogVoice28;

    [Header("DogVoice29")]
    public AudioClip DogVoice29;

    [Header("DogVoice30")]
    public AudioClip DogVoice30;

    [Header("Dogvoice31")]
    public AudioClip DogVoice31;

    [Header("DogVoice32")]
    public AudioClip DogVoice32;

    [Header("BGM3")]
    public AudioClip BGM3;


    private bool b_input = true;



    // Use this for initialization
    void Start () {

        elrivexGameManager.getInstance().PlayMusic(AudioType.back, BGM3, 0.8f, true);



        BacteriaPyPrefabList.Add(BacteriaPyPrefabs1);
        BacteriaPyPrefabList.Add(BacteriaPyPrefabs2);
        BacteriaPyPrefabList.Add(BacteriaPyPrefabs3);
        BacteriaPyPrefabList.Add(BacteriaPyPrefabs4);
        BacteriaPyPrefabList.Add(BacteriaPyPrefabs5);
        BacteriaPyPrefabList.Add(BacteriaPyPrefabs6);
        StartCoroutine(Init());
    }
	
	// Update is called once per frame
	void Update () {
		if (b_input)
        {
            if (Input.GetMouseButtonDown(0)) //得到鼠标左键按下事件
            {

                Cur_Obj = elrivex_RayCast._instance.Getfirst();
                // Every press gives click feedback, even when nothing is hit.
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1, false);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (Cur_Obj != null)
                {

                    if (b_wait == true)
                    {



                        if (Cur_Obj.name.Equals(pyName[BacteriaPyPrefabListIndex, pyNameHightIndex]))
                        {
                            StartCoroutine(IsRight(Cur_Obj));

                        }
                        else
                        {
                            // A germ whose collider is already off is still being punished, so
                            // further wrong taps on it are ignored.
                            if (Cur_Obj.GetComponent<BoxCollider2D>().enabled) {
                                Cur_Obj.GetComponent<BoxCollider2D>().enabled = false;
                                StartCoroutine(IsError(Cur_Obj));
                            }
                           
                        }



                    }

                    // The boat tap is checked separately from the rounds. Its collider is switched
                    // on only after the last round.
                    if (Cur_Obj.name.Equals("BacteriaBoat"))
                    {

                        Attackhint.SetActive(false);
                        BacteriaBoat.GetComponent<BoxCollider2D>().enabled = false;
                        StartCoroutine(AttackBacteriaBoat());
                    }

                }
                Cur_Obj = null;
            }

        }
    }




    IEnumerator AttackBacteriaBoat()
    {
        // Gun rotation is paused during the attack and switched back on afterwards.
        Gun.b_roate = false;
        yield return Gun.AttackBoat(BacteriaBoat);

        Explode.SetActive(true);
        FireMagic.SetActive(true);
        BacteriaBoat.GetComponent<SpriteRenderer>().enabled = true;
        BacteriaBoatSmoke.SetActive(false);
        Gun.gameObject.SetActive(false);
        Gun.b_roate = true;


        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice31, 1, false);
        yield return new WaitForSeconds(DogVoice31.length);

        buttonBack.RemoveListenerFun();
        // Progress for key '3' now points to elrivex_Scene311, and it is saved before the closing
        // dialogue plays.
        elrivexGameManager.getInstance().PermanentData.LsceneName['3'] = "elrivex_Scene311";

        elrivexGameManager.getInstance().SavePermanentData();
        dog.SetActive(true);
        robot.SetActive(true);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.HappyTalk_z, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice32, 1, false);
        yield return new WaitForSeconds(DogVoice32.length);
        dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Happy_z, Direct.right));
        elrivexGameManager.getInstance().LoadScene("elrivex_Select");



    }


    IEnumerator CreatBacteria()
    {
        // Germs leave one at a time: each one is placed at the boat, finishes its Jump, and only
        // then is sent toward spot i. MoveToEnd is not waited on, so the next germ's jump overlaps
        // the previous germ's walk.
        for (int i = 0; i < 4; i++)
        {
            GameObject germ = Instantiate(bacteriaPrefab);
            MyExtension.ReName(germ, BacteriaPyPrefabList[BacteriaPyPrefabListIndex][i].name);
            germ.GetComponent<Bacteria>().CreatBacteriaPy(BacteriaPyPrefabList[BacteriaPyPrefabListIndex][i]);
            germ.transform.SetParent(game.transform);
            germ.transform.position = BacteriaBoatCreatPos.position;

            Bacterias.Add(germ);
            yield return germ.GetComponent<Bacteria>().Jump();
            germ.GetComponent<Bacteria>().MoveToEnd(BacterdestPoss[i].position, 6);

        }
    }



    IEnumerator Init()
    {
        // Germ creation runs at the same time as the two opening voice lines.
        Coroutine creat = StartCoroutine(CreatBacteria());
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice28, 1, false);
        yield return new WaitForSeconds(DogVoice28.length);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice29, 1, false);
        yield return new WaitForSeconds(DogVoice29.length);
        // The first question waits for all four germs, as the later rounds do.
        yield return creat;
        StartCoroutine(UpdateGunVoice());
    }




    private void PlayVoiceLoop()
    {
        // Replays the clip from the AudioSource of the current answer's prefab.
        buttonVoice.PlayCurVoice(BacteriaPyPrefabList[BacteriaPyPrefabListIndex][pyNameHightIndex].GetComponent<AudioSource>().clip);
    }


    IEnumerator IsRight(GameObject germ)
    {
        b_input = false;
        // IsError starts ChangePos by name, so it can be stopped by name here before the remaining
        // germs are moved.
        StopCoroutine("ChangePos");


        yield return Gun.attack(germ.transform.position);
        yield return germ.GetComponent<Bacteria>().Die();
        buttonVoice.RemoveAllListenerFun();
        Bacterias.Remove(germ);
        // The remaining germs return from last to first, 0.5 seconds apart. Only the move of the
        // germ at index 0 is waited on in full.
        for (int i = Bacterias.Count - 1; i >= 0; i--)
        {

            if (i != 0)
            {
                StartCoroutine(Bacterias[i].GetComponent<Bacteria>().MoveToBack(BacteriaBoatCreatPos.position));
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return Bacterias[i].GetComponent<Bacteria>().MoveToBack(BacteriaBoatCreatPos.position);
            }


        }
        Bacterias.Clear();
        // The index moves past the last group once it is answered; UpdateGunVoice then ends the rounds.
        if (BacteriaPyPrefabListIndex < BacteriaPyPrefabList.Count)
        {
            BacteriaPyPrefabListIndex++;
        }
        b_input = true;
        // Clearing b_wait releases UpdateGunVoice, which then creates the next group or ends the
        // rounds.
        b_wait = false;
    }



    IEnumerator IsError(GameObject germ)
    {
        // Input waits for the punishment, so no other tap turns the gun at the same time.
        b_input = false;
        yield return Gun.attack(germ.transform.position);
        // After the gun fires at the wrong germ, that germ plays its DuoBattack before the
        // positions are shuffled.
        yield return germ.GetComponent<Bacteria>().DuoBattack();
        StartCoroutine("ChangePos");
        germ.GetComponent<BoxCollider2D>().enabled = true;
        b_input = true;
    }


    IEnumerator ChangePos()
    {
        // Takes two indices from GetRandoms over the current germs. The first germ's position is
        // saved first, so the two can swap places with parabolic jumps while the second jump is
        // waited on.
        int[] _index = elrivexGameManager.getInstance().GetRandoms(2, 0, Bacterias.Count, false);
        Vector2 pos = Bacterias[_index[0]].transform.position;
        StartCoroutine(MyExtension._ParabolicTo(Bacterias[_index[0]].transform, Bacterias[_index[1]].transform.position, 1f, -10));
        yield return MyExtension._ParabolicTo(Bacterias[_index[1]].transform, pos, 1f, -20);


    }


    IEnumerator UpdateGunVoice()
    {
        while (b_win == false)
        {
            pyNameHightIndex = UnityEngine.Random.Range(0, 4);
            // The gun gets the answer's prefab, and the voice button replays its clip through
            // PlayVoiceLoop until IsRight removes the listener.
            Gun.CreatGunPy(BacteriaPyPrefabList[BacteriaPyPrefabListIndex][pyNameHightIndex]);
            buttonVoice.AddListenerFun(PlayVoiceLoop);
            b_wait = true;



            while (b_wait == true)
            {
                yield return null;
            }


            // Trace: after the sixth correct answer the index is 6, which equals the list count,
            // so no group is created and b_win ends the loop.
            if (BacteriaPyPrefabListIndex < BacteriaPyPrefabList.Count)
            {

                yield return CreatBacteria();
            }
            else if (BacteriaPyPrefabListIndex == BacteriaPyPrefabList.Count)
            {
                b_win = true;
            }


        }
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice30, 1, false);
        yield return new WaitForSeconds(DogVoice30.length);
        // The boat hint and the boat's collider are switched on only after the last voice line has
        // finished.
        Attackhint.SetActive(true);
        BacteriaBoat.GetComponent<BoxCollider2D>().enabled = true;

    }









}

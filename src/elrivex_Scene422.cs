/*
 * Runs a drag-and-hold game in which the player holds villains until the robot freezes them; the
 * scene ends after the third freeze. Init plays the opening dialogue, puts the hand hint on a
 * villain and opens input. Update handles presses and the three-second timer, and LateUpdate drags
 * the held villain and starts RobotAttack once the timer runs out on a villain still in a hold
 * state. RobotAttack freezes that villain and counts wins; on the third win it sends robot and dog
 * off through two walk coroutines, which share b_win so that the scene loads only after both have
 * arrived.
 */
using UnityEngine;
using System.Collections;
public class elrivex_Scene422 : MonoBehaviour
{
    public elrivexButtonBack ButtonBack;
    public ElrivexButtonSkip ButtonSkip;
    public Robot robot;
    public Dog dog;
    public GameObject robotbullet;
    private GameObject Cur_obj;
    /// <summary>
    /// Villain component of the held object. It is non-null only while a villain is pressed, and
    /// RoatRobotBullet aims at it.
    /// </summary>
    private Villain CurVillain;
    private bool b_input = false;
    /// <summary>
    /// World-space pointer position from the previous LateUpdate. Vector3.zero means no sample yet,
    /// so the first frame of a drag records the position without moving the villain.
    /// </summary>
    private Vector3 lastMousepos = Vector3.zero;
    /// <summary>
    /// True while a villain is held and can be dragged; it is cleared on release or when the attack
    /// starts.
    /// </summary>
    private bool ismove;
    public Villain[] allVillains;
    public GameObject Handpoint;

    public GameObject timer;
    public SpriteRenderer timerRenderer;
    public Sprite[] timerSprites;
    private bool b_time = false;
    /// <summary>
    /// Seconds left in the current hold; each press resets it to ftimeMax, and Update counts it
    /// down.
    /// </summary>
    private float ftime = 0;

    /// <summary>
    /// 3秒
    /// </summary>
    public const float ftimeMax = 3;
    /// <summary>
    /// Freezes counted before the last one; RobotAttack ends the scene when it finds the value 2.
    /// </summary>
    private int winNum = 0;

    /// <summary>
    /// 点击打出粒子效果
    /// </summary>
    public ParticleSystem clickparticle;

    /// <summary>
    /// 点击的声音
    /// </summary>
    public AudioClip clickaudio;

    public AudioClip RobotVoice9;
    public AudioClip RobotVoice10;
    public AudioClip DogVoice3;
    public AudioClip DogVoice8;
    public AudioClip DogVoice9;
    public AudioClip DogVoice10;
    /// <summary>
    /// Shared by the two walk-off coroutines: the first to finish clears it, and the second loads
    /// the next scene.
    /// </summary>
    private bool b_win = true;
    // Use this for initialization
    void Start()
    {

        StartCoroutine(Init());
        
    }
    /// <summary>
    /// Skip-button listener: it drops the button listeners and stops all audio before loading
    /// elrivex_Scene423.
    /// </summary>
    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene423");
    }
    // Update is called once per frame
    void Update()
    {
        // The bullet is re-aimed every frame while a villain is held.
        RoatRobotBullet();
        //定时器控制器
        if (b_time)
        {
            // Each second of the hold shows the next sprite. With ftimeMax at 3, ftime 2.6 shows
            // sprite 0, 1.5 shows sprite 1 and 0.5 shows sprite 2; below zero the sprite is left
            // as it is.
            ftime -= Time.deltaTime;
            if (ftime >= ftimeMax - 1)
            {
                timerRenderer.sprite = timerSprites[0];
            }else if (ftime >= ftimeMax - 2)
            {
                timerRenderer.sprite = timerSprites[1];
            }else if (ftime >= ftimeMax - 3)
            {
                timerRenderer.sprite = timerSprites[2];
            }
        }

        if(b_input && Input.GetMouseButtonDown(0))
        {
            Cur_obj = elrivex_RayCast._instance.Getfirst();//获取点击到的第一个物体
            if (Cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
                // The sign of the x scale is kept so that a mirrored object stays mirrored while
                // pressed; -1 becomes -0.9.
                if (Cur_obj.transform.localScale.x < 0)
                {
                    MyExtension.SetLocalScaleXY(Cur_obj.transform, -0.9f, 0.9f);
                }
                else
                {
                    MyExtension.SetLocalScaleXY(Cur_obj.transform, 0.9f, 0.9f);
                }


                // Pressing any villain hides the hand hint, which also ends SetHandPoint's follow
                // loop, and restarts the timer.
                if (Cur_obj.name.Contains("villain"))
                {
                    Handpoint.SetActive(false);
                    CurVillain = Cur_obj.GetComponent<Villain>();
                    this.ismove = true;

                    //开始计时
                    b_time = true;
                    ftime = ftimeMax;

                    // Standing villains go to holddown and side-facing ones to ce_holddown, and
                    // only these two cases show the timer. A villain in any other state, such as a
                    // frozen one, can still be dragged but keeps its state, so LateUpdate never
                    // attacks it.
                    if (CurVillain.GetCurSt() == Villain.VillainState.stand1 || 
                        CurVillain.GetCurSt() == Villain.VillainState.stand2 ||
                        CurVillain.GetCurSt() == Villain.VillainState.stand_angry)
                    {
                        CurVillain.SetCurSt(Villain.VillainState.holddown);
                        timer.SetActive(true);
                    }else if (CurVillain.GetCurSt() == Villain.VillainState.ce_walk|| 
                        CurVillain.GetCurSt() == Villain.VillainState.ce_stand_angry)
                    {
                        CurVillain.SetCurSt(Villain.VillainState.ce_holddown);
                        timer.SetActive(true);
                    }
                   
                }
                
            }
        }
        else if(b_input && Input.GetMouseButtonUp(0))
        {
            if (Cur_obj != null)
            {
                if (Cur_obj.transform.localScale.x < 0)
                {
                    MyExtension.SetLocalScaleXY(Cur_obj.transform, -1f, 1f);
                }else
                {
                    MyExtension.SetLocalScaleXY(Cur_obj.transform, 1f, 1f);
                }
                

                // Releasing before the timer runs out cancels the hold and leaves the villain
                // angry. After a timeout the attack has already taken over, so the state is left
                // alone.
                if (Cur_obj.name.Contains("villain")&&ftime > 0)//在计时器未结束时，手动松开
                {
                    timer.SetActive(false);
                    CurVillain = Cur_obj.GetComponent<Villain>();
                    if(CurVillain.GetCurSt() == Villain.VillainState.ce_holddown)
                    {
                        CurVillain.SetCurSt(Villain.VillainState.ce_stand_angry);
                    }
                    else if(CurVillain.GetCurSt() == Villain.VillainState.holddown)
                    {
                        CurVillain.SetCurSt(Villain.VillainState.stand_angry);
                    }
                }
                
            }
            // All drag state is reset on every release, whether or not a villain was held.
            CurVillain = null;
            this.ismove = false;
            lastMousepos = Vector3.zero;
            Cur_obj = null;
        }
    }
    /// <summary>
    /// Moves the held object by the pointer's world-space movement since the last frame; a pointer
    /// going from (1, 2) to (1.5, 2.3) shifts it by (0.5, 0.3). When ftime has run out on a villain
    /// still in a hold state, dragging stops and RobotAttack starts.
    /// </summary>
    void LateUpdate()
    {
       if (ismove)
        {
            if (ftime <= 0 && CurVillain != null)
            {
                if (CurVillain.GetCurSt() == Villain.VillainState.holddown ||
                    CurVillain.GetCurSt() == Villain.VillainState.ce_holddown )
                {
                    ismove = false;
                    timer.SetActive(false);
                    StartCoroutine(RobotAttack(Cur_obj));
                }
            }
            if (lastMousepos != Vector3.zero)
            {
                Vector3 dis = Camera.main.ScreenToWorldPoint(Input.mousePosition) - lastMousepos;
                if (Cur_obj != null)
                {
                    // The timer is placed 1.2 units above the villain's position before this
                    // frame's movement is added.
                    timer.transform.position = new Vector3(Cur_obj.transform.position.x, Cur_obj.transform.position.y + 1.2f, 0);
                    Cur_obj.transform.position += dis;
                }
            }
            // Recorded every frame while a villain is held, so each frame's offset is measured
            // from the frame before.
            lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
    }
    /// <summary>
    /// LookRotation with Vector3.forward as its forward axis turns the bullet in the screen plane,
    /// so the bullet's local up axis points at the held villain.
    /// </summary>
    void RoatRobotBullet()
    {
        if (CurVillain != null)
        {
            Vector3 dir = CurVillain.transform.position - robotbullet.transform.position;
            Quaternion quaternion = Quaternion.LookRotation(Vector3.forward, dir);
            robotbullet.transform.rotation = quaternion;
        }
        
    }
    /// <summary>
    /// Only the dog's walk is awaited. Skip is offered after the first line, but only if this level
    /// is already unlocked, and input opens last, once the bullet and the hand hint are shown.
    /// </summary>
    IEnumerator Init()
    {
        robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.left));
        StartCoroutine(MyExtension.MoveTo(robot.transform, new Vector3(-3.44f, -4.74f), robot.speed));
        yield return MyExtension.MoveTo(dog.transform, new Vector3(0.24f, -4.65f), dog.speed);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
        
        robot.PlayAnimation(Robot.r_st.Talk_bhead, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice9, 1f, false);
        yield return new WaitForSeconds(RobotVoice9.length);
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[Level.elrivex_Scene422])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk02_b, Direct.left));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8, 1f, false);
        yield return new WaitForSeconds(DogVoice8.length);
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.left));
        robot.PlayAnimation(Robot.r_st.Seek_c, Direct.right);
        yield return new WaitForSeconds(2f);
        robot.PlayAnimation(Robot.r_st.Talk_bhead, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice10, 1f, false);
        yield return new WaitForSeconds(RobotVoice10.length);
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        robotbullet.SetActive(true);
        StartCoroutine(SetHandPoint());
        b_input = true;
    }
    /// <summary>
    /// Freezes the villain 1.5 seconds into the robot's animation, then waits out the rest of
    /// GetAnimationToleTime() before returning the robot to standing.
    /// </summary>
    IEnumerator RobotAttack(GameObject villain)
    {
        robot.PlayAnimation(Robot.r_st.Talk_b, Direct.right);
        yield return new WaitForSeconds(1.5f);
        if(villain.GetComponent<Villain>().GetCurSt() == Villain.VillainState.ce_holddown)
        {
            villain.GetComponent<Villain>().SetCurSt(Villain.VillainState.ce_frozen);
        }
        else if(villain.GetComponent<Villain>().GetCurSt() == Villain.VillainState.holddown)
        {
            villain.GetComponent<Villain>().SetCurSt(Villain.VillainState.frozen);
        }
        
        yield return new WaitForSeconds(robot.GetAnimationToleTime() - 1.5f);
        robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
        // The first two freezes only play DogVoice9 and count up. The third, found with winNum
        // already at 2, plays the closing lines, shrinks both characters after their jump, unlocks
        // and saves the level on first completion and starts both walk-offs.
        if (winNum < 2)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.other, DogVoice9, 1f, false);
            winNum++;
        }else if (winNum == 2)
        {
            elrivexGameManager.getInstance().PlayMusic(AudioType.other, DogVoice10, 1f, false);
            yield return new WaitForSeconds(DogVoice10.length);
            elrivexGameManager.getInstance().PlayMusic(AudioType.other, DogVoice3, 1f, false);
            yield return new WaitForSeconds(DogVoice3.length);
            StartCoroutine(robot.transform._ParabolicTo(new Vector2(-1.97f, -2.41f), 0.5f, -20f));
            yield return dog.transform._ParabolicTo(new Vector2(0.12f, -2.63f), 0.5f, -20f);
            dog.SetAllLocalScale(0.5f, 0.5f);
            robot.SetLocalScale(0.5f, 0.5f);
            ButtonSkip.RemoveAllListenerFun();
            ButtonBack.RemoveListenerFun();
            if (!elrivexGameManager.getInstance().PermanentData.LevelLock[Level.elrivex_Scene422])
            {
                elrivexGameManager.getInstance().PermanentData.LevelLock[Level.elrivex_Scene422] = true;
                elrivexGameManager.getInstance().SavePermanentData();
            }
            StartCoroutine(RobotWalkToEnd());
            StartCoroutine(DogWalkToEnd());
        }
    }
    IEnumerator RobotWalkToEnd()
    {
        robot.PlayAnimation(Robot.r_st.Walk_c, Direct.right);
        yield return MyExtension.MoveTo(robot.transform, new Vector3(2.44f, -0.92f), robot.speed);
        robot.SetActive(false);
        // Whichever walk arrives second loads elrivex_Scene423. If the robot arrives first it only
        // clears b_win, and the dog's arrival then loads the scene.
        if (b_win)
        {
            b_win = false;
        }
        else
        {
            elrivexGameManager.getInstance().LoadScene("elrivex_Scene423");
        }
    }
    /// <summary>
    /// Same hand-off through b_win as RobotWalkToEnd, so this coroutine may be the one that loads
    /// the scene.
    /// </summary>
    IEnumerator DogWalkToEnd()
    {
        dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.right));
        yield return MyExtension.MoveTo(dog.transform, new Vector3(2.85f, -0.92f), dog.speed);
        dog.SetActive(false);
        if (b_win)
        {
            b_win = false;
        }
        else
        {
            elrivexGameManager.getInstance().LoadScene("elrivex_Scene423");
        }
    }
    /// <summary>
    /// 设置手势提示点
    /// </summary>
    IEnumerator SetHandPoint()
    {
        // Picks the first villain not in either frozen_stand state and keeps the hint on it each
        // frame until the hint is deactivated, which pressing a villain does; if every villain is
        // frozen, no hint is shown.
        for(int i=0; i < allVillains.Length; i++)
        {
            if(allVillains[i].GetCurSt()!= Villain.VillainState.ce_frozen_stand &&
                allVillains[i].GetCurSt() != Villain.VillainState.frozen_stand)
            {
                Handpoint.SetActive(true);
                while(Handpoint.activeSelf)
                {
                    Handpoint.transform.position = allVillains[i].transform.position;
                    yield return null;
                }
                break;
            }
        }
    }
}

/*
 * Runs a listening game in which correct answers move the ladder up. Init walks the dog and robot
 * to their start points, plays their dialogue, shows the ladder and starts the first round.
 * RandomVoice swaps the contents of two bubbles, shows every bubble, and moves the target
 * cyclically through i, u and yu. It then plays that clip and enables input. Releasing over a
 * bubble whose _Name matches the target runs IsRight; any other bubble runs IsError. Both hide the
 * remaining bubbles and update the ladder. Reaching ladder3 unlocks level 221, hands movement to
 * Animators and loads the next scene.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class elrivex_Scene221 : MonoBehaviour {
	/// <summary>
	/// False until a round's clip has started. IsRight and IsError clear it, so clicks during
	/// transitions are ignored.
	/// </summary>
	bool b_input;

	public elrivexButtonBack ButtonBack;
	public ElrivexButtonSkip ButtonSkip;
	
	public Dog dog;
	public Robot robot;
	
	public elrivexLadder Ladder;
	
	public lpybubbleLetter_i_u_yu[] Letters;
	Vector3 dogpos1, robotpos1;
	/// <summary>
	/// The target name and the clip share lettersClip_index, so lettersClip must follow the same i,
	/// u, yu order.
	/// </summary>
	string[] lettersClipName = new string[3];
	GameObject cur_obj;
	public AudioClip[] lettersClip;
    public AudioClip DogVoice7;
    public AudioClip DogVoice8;
    public AudioClip RobotVoice11;
    public AudioClip RobotVoice12;

	public ParticleSystem clickparticle;
    public AudioClip clickaudio;
    public AudioClip erroraudio;
    public AudioClip rightaudio;

	/// <summary>
	/// Starts at -1 so the first RandomVoice increments it to 0.
	/// </summary>
	int lettersClip_index = -1;
	void Start()
	{ 
		dogpos1 = new Vector3(-2.15f, -2.92f, 0f);
		robotpos1 = new Vector3(-4.28f, -2.78f, 0f);
		lettersClipName[0]="i";
		lettersClipName[1]="u";
		lettersClipName[2]="yu";
		StartCoroutine(Init());
    }
    void ButtonSkipFuc()
    {
        ButtonSkip.RemoveAllListenerFun();
        ButtonBack.RemoveListenerFun();
        b_input = false;
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene222");
    }
	void Update()
	{
		if (b_input && Input.GetMouseButtonDown(0))
		{
			cur_obj = elrivex_RayCast._instance.Getfirst();
            if (cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1.0f, false);
                elrivexGameManager.getInstance().PlayParticle(clickparticle);
            }
			
		}
		else if (b_input && Input.GetMouseButtonUp(0))
		{
			if (cur_obj != null)
			{
                // The bubble's name is compared with the name at the current target index.
                if (cur_obj.GetComponent<lpybubbleLetter_i_u_yu>()._Name.Equals(lettersClipName[lettersClip_index]))
				{
				 
                    elrivexGameManager.getInstance().PlayMusic(AudioType.other, rightaudio, 1.0f, false);
                    // The correct bubble vanishes at once. IsRight then hides the rest.
                    cur_obj.SetActive(false);
                    StartCoroutine(IsRight());
				}
				else
				{
                    elrivexGameManager.getInstance().PlayMusic(AudioType.other, erroraudio, 1.0f, false);
					StartCoroutine(IsError());
				}
			}
			cur_obj = null;
		}
	}
	IEnumerator Init()
	{
		dog.PlayAnimation(new DogState(D_Type.type_c,d_st.Walk_c,Direct.right));
		robot.PlayAnimation(Robot.r_st.Walk_c);
		/////趁着机器人走 狗走
		StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(dog.gameObject, dogpos1, dog.speed));
		/////机器人走到阶梯下
		yield return elrivexGameManager.getInstance().MoveToPositionOnLine(robot.gameObject, robotpos1, robot.speed);
		dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
		robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        // Skip is offered only if the level was completed before.
        if (elrivexGameManager.getInstance().PermanentData.LevelLock[221])
        {
            ButtonSkip.AddListenerFun(ButtonSkipFuc);
        }
		////狗说  咱们只需要按顺序逆序 点就可以上来了 
		dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice7);
        yield return new WaitForSeconds(DogVoice7.length);
		dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
		////机器人只累了  捂住耳朵
		robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice11);
		Ladder.SetActive(true);
        yield return new WaitForSeconds(RobotVoice11.length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        //狗汪汪汪叫 川川的说  顺着排好的字母点
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice8);
        yield return new WaitForSeconds(DogVoice8.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
        /////机器人呼呼 呼 说 组成的词又出现了 
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice12);
        yield return new WaitForSeconds(RobotVoice12.length);
        robot.PlayAnimation(Robot.r_st.Stand_c, Direct.right);
		StartCoroutine(RandomVoice());
	}
	IEnumerator IsRight()
	{
		b_input = false;
		for (int i = 0; i < Letters.Length; i++)
		{
			// Only bubbles still active are hidden, with 0.3 seconds between each.
			if (Letters[i].gameObject.activeSelf)
			{
				Letters[i].SetActive(false);
				yield return new WaitForSeconds(0.3f);
			}
		}
		yield return Ladder.UpdateLadder(true);
		// Every ladder state other than ladder3 starts another round.
		if (Ladder.cur_st != elrivexLadder.st.ladder3)
		{
			StartCoroutine(RandomVoice());
		}
		else
		{
			ButtonBack.RemoveListenerFun();
			ButtonSkip.RemoveAllListenerFun();
			if (!elrivexGameManager.getInstance().PermanentData.LevelLock[221])
			{
				elrivexGameManager.getInstance().PermanentData.LevelLock[221] = true;
				elrivexGameManager.getInstance().SavePermanentData();
			}
			dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.right));
			dog.GetComponent<Animator>().enabled = true;
			robot.PlayAnimation(Robot.r_st.Walk_c);
			robot.GetComponent<Animator>().enabled = true;
			// Waits for the length of the robot Animator's current layer-0 clip before standing
			// and loading.
			yield return new WaitForSeconds(robot.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
			robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
			elrivexGameManager.getInstance().LoadScene("elrivex_Scene222");
		}
	}
	IEnumerator IsError()
	{
		b_input = false;
		for (int i = 0; i < Letters.Length; i++)
		{
			if (Letters[i].gameObject.activeSelf)
			{
				Letters[i].SetActive(false);
				yield return new WaitForSeconds(0.3f);
			}
		}
		yield return Ladder.UpdateLadder(false);
		StartCoroutine(RandomVoice());
	}
	IEnumerator RandomVoice()
	{
		//既然有个正确的 就去随机交换其他的两个letter  出来  

		int[] randoms = elrivexGameManager.getInstance().GetRandoms(2, 0, 3);
		// Swaps the first children of the two chosen bubbles. A's child is detached, B's child
		// moves under A, and A's old child goes under B. Both are then re-centred.
		Transform tf_tmp = Letters[randoms[0]].transform.GetChild(0);
		tf_tmp.parent = null;
		Letters[randoms[1]].transform.GetChild(0).SetParent(Letters[randoms[0]].transform);
		tf_tmp.SetParent(Letters[randoms[1]].transform);
		Letters[randoms[0]].transform.GetChild(0).SetLocalPositionXY(0f, 0f);
		Letters[randoms[1]].transform.GetChild(0).SetLocalPositionXY(0f, 0f);
		for (int i = 0; i < Letters.Length; i++)
		{
            Letters[i].SetActive(true);
		    // UpdateName runs after the swap, on every bubble.
		    Letters[i].UpdateName();
			yield return new WaitForSeconds(0.3f);
		}
		// Cycles the target index 0, 1, 2, 0.
		if (lettersClip_index < 2)
		{ 
			lettersClip_index++;
		}
		else if (lettersClip_index == 2)
		{
		    lettersClip_index = 0;
		}
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice, lettersClip[lettersClip_index],1.0f,false);
		// Input is enabled one frame after the clip starts.
		yield return null;
		b_input = true;
	}
}

/*
 * Runs a listening round in which the player picks, among four enemy robots, the one that matches
 * a spoken sound. Init brings the robots in, plays the robot's and dog's lines, runs the dog along
 * dogRunPath, then starts PlayVoice_dtnl, which prompts with audioClipList[audioClipListIndex].
 * Update takes a press on one object and judges it on release by comparing the robot's IsrightName
 * with audioClipListName at the same index. IsRight and IsError shuffle the robots, then clear
 * b_wait and set b_input so the prompt loop and clicks resume. The fourth right answer unlocks
 * level 241 and loads elrivex_Scene242.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_Scene241 : MonoBehaviour
{
	bool b_input = false;
	public elrivexButtonBack buttonBack;
	public ElrivexButtonSkip ButtonSkip;
	public Robot robot;

	public Dog dog;
	public Transform[] dogRunPath;
	[SerializeField]
	public List<AudioClip> audioClipList = new List<AudioClip>();
	/// <summary>
	/// Matched by index against audioClipList, so clip 0 must be the "d" sound; with four names,
	/// audioClipListIndex stays in 0..3.
	/// </summary>
	private List<string> audioClipListName = new List<string>();
	int audioClipListIndex = 0;

	private GameObject cur_obj;
	public elrivexEnemyRobot[] EnemyRobot;

	public ParticleSystem clickparticle;
	public AudioClip clickaudio;
	public AudioClip errorAudio;
	public AudioClip rightAudio;
	public AudioClip RobotVoice19, DogVoice28, DogVoice29;

	bool b_playing = true;
	bool b_wait = true;
	float EnemySpeed = 4f;

	void Start()
	{
		// The order here must follow the order of audioClipList.
		audioClipListName.Add("d");
		audioClipListName.Add("t");
		audioClipListName.Add("n");
		audioClipListName.Add("l");
		StartCoroutine(Init());
	}

	void ButtonSkipFuc()
	{
		ButtonSkip.RemoveAllListenerFun();
		buttonBack.RemoveListenerFun();
		elrivexGameManager.getInstance().StopAllMusic();
		elrivexGameManager.getInstance().LoadScene("elrivex_Scene242");
	}

	void Update()
	{
		// The press only records the picked object and plays feedback; the answer is judged on
		// release, using the object picked on press.
		if (b_input && Input.GetMouseButtonDown(0))
		{
			cur_obj = elrivex_RayCast._instance.Getfirst();
			if (cur_obj != null)
			{
				elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);

				elrivexGameManager.getInstance().PlayParticle(clickparticle);
			}
		}
		else if (b_input && Input.GetMouseButtonUp(0))
		{
			// Releases on anything without "EnemyRobot" in its name do nothing but clear cur_obj.
			if (cur_obj != null && cur_obj.name.Contains("EnemyRobot"))
			{
				if (audioClipListName[audioClipListIndex].Equals(cur_obj.GetComponent<elrivexEnemyRobot>().IsrightName))
				{
					// Input is turned off before the coroutine starts, so further clicks are
					// ignored until IsRight or IsError sets b_input again.
					b_input = false;
					elrivexGameManager.getInstance().PlayMusic(AudioType.other, rightAudio, 1f, false);
					StartCoroutine(IsRight(cur_obj));
				}
				else
				{
					b_input = false;
					elrivexGameManager.getInstance().PlayMusic(AudioType.other, errorAudio, 1f, false);
					StartCoroutine(IsError(cur_obj));
				}
			}
			cur_obj = null;
		}
	}

	IEnumerator Init()
	{
		// EnemyRobotShow returns once EnemyRobot[3] arrives, so the robot's line starts then.
		yield return EnemyRobotShow();
		robot.PlayAnimation(Robot.r_st.Talk_b, Direct.right);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice19, 1f, false);
		yield return new WaitForSeconds(RobotVoice19.length);
		// The skip button is wired only when level 241 was already unlocked.
		if (elrivexGameManager.getInstance().PermanentData.LevelLock[241])
		{
			ButtonSkip.AddListenerFun(ButtonSkipFuc);
		}
		robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
		// The dog turns to face each waypoint by comparing x; when x is equal, the last animation
		// stays. At 3 units per second, a waypoint 6 units away takes about two seconds.
		for (int i = 0; i < dogRunPath.Length; i++)
		{
			if (dog.transform.position.x > dogRunPath[i].position.x)
			{
				dog.PlayAnimation(new DogState(D_Type.type_cRun, d_st.run_cRun, Direct.left));
			}
			else if (dog.transform.position.x < dogRunPath[i].position.x)
			{
				dog.PlayAnimation(new DogState(D_Type.type_cRun, d_st.run_cRun, Direct.right));
			}
			while (dog.transform.position != dogRunPath[i].position)
			{
				dog.transform.position = Vector3.MoveTowards(dog.transform.position, dogRunPath[i].position, 3f * Time.deltaTime);
				yield return 0;
			}
		}

		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk3_b, Direct.left));
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice28, 1f, false);
		yield return new WaitForSeconds(DogVoice28.length);
		// Not awaited, so input turns on as soon as the first prompt begins and answers made
		// during the prompt count.
		StartCoroutine(PlayVoice_dtnl());

		b_input = true;
	}
	IEnumerator PlayVoice_dtnl()
	{
		// Each pass plays the prompt, then waits for IsRight or IsError to clear b_wait before
		// repeating with the current index. b_wait is set before the prompt, so an answer that
		// finishes while the prompt still plays is not lost.
		while (b_playing)
		{
			b_wait = true;
			yield return IEdogTalk();
			while (b_wait)
			{
				yield return null;
			}
		}
	}
	IEnumerator IEdogTalk()
	{
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk3_b, Direct.left));
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice29, 1f, false);
		yield return new WaitForSeconds(DogVoice29.length);

		// The clip is chosen by the index at this moment, so after a right answer the next pass
		// plays the next sound.
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice, audioClipList[audioClipListIndex], 1f, false);
		yield return new WaitForSeconds(audioClipList[audioClipListIndex].length);
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
	}

	IEnumerator EnemyRobotShow()
	{
		// Three moves run in parallel and only EnemyRobot[3] is awaited, so the others may still
		// be moving when this returns.
		StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[0].gameObject, Vector3.zero, EnemySpeed, true));
		StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[2].gameObject, Vector3.zero, EnemySpeed, true));
		StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[1].gameObject, Vector3.zero, EnemySpeed, true));
		yield return elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[3].gameObject, Vector3.zero, EnemySpeed, true);
		yield return null;
	}
	IEnumerator EnemyRobotExit()
	{
		// Robots 0 and 2 head to one point and 1 and 3 to the other; only EnemyRobot[1] is awaited
		// before the scene loads.
		StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[0].gameObject, new Vector3(-5.52f, -2.65f, 0f), EnemySpeed, true));
		StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[2].gameObject, new Vector3(-5.52f, -2.65f, 0f), EnemySpeed, true));
		StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[3].gameObject, new Vector3(6.5f, -1.76f, 0f), EnemySpeed, true));
		yield return elrivexGameManager.getInstance().MoveToPositionOnLine(EnemyRobot[1].gameObject, new Vector3(6.5f, -1.76f, 0f), EnemySpeed, true);
	}

	IEnumerator IsRight(GameObject cur_go)
	{
		elrivexEnemyRobot curEnemy = cur_go.GetComponent<elrivexEnemyRobot>();
		yield return curEnemy.playClickAnimation(true);
		yield return curEnemy.CreatGunComponent();
		// Indices 0 to 2 advance to the next sound; the answer given at index 3 ends the round.
		if (audioClipListIndex < 3)
		{
			audioClipListIndex++;

			// order is read in pairs, order[0] with order[1] and order[2] with order[3], so it
			// needs at least four entries. Each pair swaps places along arcs, and the second pair
			// starts only after the first has landed.
			int[] order = elrivexGameManager.getInstance().GetRandoms(EnemyRobot.Length, 0, EnemyRobot.Length, false);
			for (int i = 0, j = 0; i < 2; i++)
			{
				Vector3 curV1 = EnemyRobot[order[j]].transform.position;
				Vector3 curV2 = EnemyRobot[order[j + 1]].transform.position;
				StartCoroutine(EnemyRobot[order[j]].transform._ParabolicTo(curV2, 0.5f, -10f));
				yield return EnemyRobot[order[j + 1]].transform._ParabolicTo(curV1, 0.5f, -10f);
				j += 2;
			}

			// Cleared only after the shuffle, so the next prompt starts once the robots have
			// settled.
			b_wait = false;
			b_input = true;
		}
		else if (audioClipListIndex == 3)
		{
			buttonBack.RemoveListenerFun();
			ButtonSkip.RemoveAllListenerFun();
			// Saved only on the first unlock.
			if (!elrivexGameManager.getInstance().PermanentData.LevelLock[241])
			{
				elrivexGameManager.getInstance().PermanentData.LevelLock[241] = true;
				elrivexGameManager.getInstance().SavePermanentData();
			}
			// The robots leave before the scene loads, and the prompt loop ends with the scene
			// because b_playing is never cleared.
			yield return EnemyRobotExit();
			elrivexGameManager.getInstance().LoadScene("elrivex_Scene242");
		}
	}
	IEnumerator IsError(GameObject cur_go)
	{
		// The index is not changed, so the prompt loop asks for the same sound again.
		yield return cur_go.GetComponent<elrivexEnemyRobot>().playClickAnimation(false);
		int[] order = elrivexGameManager.getInstance().GetRandoms(EnemyRobot.Length, 0, EnemyRobot.Length, false);
		for (int i = 0, j = 0; i < 2; i++)
		{
			Vector3 curV1 = EnemyRobot[order[j]].transform.position;
			Vector3 curV2 = EnemyRobot[order[j + 1]].transform.position;
			StartCoroutine(EnemyRobot[order[j]].transform._ParabolicTo(curV2, 0.5f, -10f));
			yield return EnemyRobot[order[j + 1]].transform._ParabolicTo(curV1, 0.5f, -10f);
			j += 2;
		}

		b_wait = false;
		b_input = true;
	}
}

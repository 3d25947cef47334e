/*
 * Plays an intro in which, after one second, the robot and dog take turns speaking. Each voice
 * clip is awaited for its full length so the talk and stand animations line up with it. The skip
 * button is live only between the robot's first line and the end of its second. Afterwards the
 * robot shows ScreenLight and a hint point appears. A mouse press raycasts and plays click
 * feedback; releasing over the object named "Robot" loads the next scene after 0.5 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
public class elrivex_Scene211 : MonoBehaviour {

	GameObject cur_obj;
    public Robot robot;
	public Dog dog;
	public GameObject hintpoint;
    public AudioClip clickaudio;
    public ParticleSystem clickparticel;
    public AudioClip[] robotVoice=new AudioClip[2];
    public AudioClip dogVoice;
    public ElrivexButtonSkip buttonSkip;

	void Start()
	{
		StartCoroutine(Init());
	}
    void ButtonSkipFuc()
    {
        // The listener is removed so repeated presses cannot start the load twice.
        buttonSkip.RemoveAllListenerFun();
        // Halts Init so no further dialogue or animation runs after skipping.
        StopAllCoroutines();
        elrivexGameManager.getInstance().StopAllMusic();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene212");
    }
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// The hit object is kept until the release, so press and release together form one
			// click.
			cur_obj = elrivex_RayCast._instance.Getfirst();
            if (cur_obj != null)
            {
                elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1.0f, false);
                elrivexGameManager.getInstance().PlayParticle(clickparticel);
            }
			
		}
		else if (Input.GetMouseButtonUp(0))
		{
			if (cur_obj != null)
			{
				if (cur_obj.name.Equals("Robot"))
				{
					elrivexGameManager.getInstance().StopMusic(AudioType.voice);
					// Disabling the collider keeps later clicks from hitting the robot and
					// starting the scene load again.
					cur_obj.GetComponent<BoxCollider2D>().enabled = false;
					hintpoint.SetActive(false);
					StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene212", 0.5f));
				}
			}
			// Cleared on every release so a release without a matching press does nothing.
			cur_obj = null;
		}

	}
    IEnumerator Init()
	{
		yield return new WaitForSeconds(1f);
        //出动机器人捂住耳朵盯着屏幕
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoice[0]);
        yield return new WaitForSeconds(robotVoice[0].length);
        robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
        buttonSkip.AddListenerFun(ButtonSkipFuc);
        /////狗跟播
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Talk_4fen3, Direct.right));
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, dogVoice);
        yield return new WaitForSeconds(dogVoice.length);
        dog.PlayAnimation(new DogState(D_Type.type_4fen3, d_st.Stand_4fen3, Direct.right));
        //机器人继续捂住耳朵盯着屏幕
        robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
        elrivexGameManager.getInstance().PlayMusic(AudioType.voice, robotVoice[1]);
        yield return new WaitForSeconds(robotVoice[1].length);
        robot.PlayAnimation(Robot.r_st.ScreenLight, Direct.right);
        buttonSkip.RemoveAllListenerFun();
        hintpoint.SetActive(true);
	}
}

/*
 * Runs the recording scene. Init plays the opening lines and sends robot and dog walking to one
 * spot at once; the later arrival starts Runview2, which plays the spaceship dialogue and opens
 * input. A tap on the object named Robot starts Runview3, which runs three rounds of show, prompt,
 * record and exit, then shows all letters and waits on b_wait. Replay resets i_bout to 0 and
 * releases the wait so the rounds repeat. Next clears b_view3, and BackToView2 boards alien, robot
 * and dog, unlocks level 431 and loads elrivex_Scene441.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class elrivex_Scene431 : MonoBehaviour {

	/// <summary> 输入对话检测 </summary>
	private bool b_input = false;
	/// <summary>
	/// 启用门
	/// </summary>
	private bool JoinDoor=true;
	/// <summary>
	/// True until Runview3 first runs; only that first run enables view2's Animator and waits one
	/// second.
	/// </summary>
	private bool b_first=true;

	/// <summary> 返回按钮 </summary>
	public elrivexButtonBack ButtonBack;
	/// <summary> 跳过按钮 </summary>
	public ElrivexButtonSkip ButtonSkip;
	/// <summary> 角色-机器人 </summary>
	public Robot robot;

	public Dog dog;
	public Alien alien;

	public elrivexMicroPhone microphone;

	/// <summary> 点击目标 </summary>
	private GameObject Cur_obj;

	/// <summary> 录音器 </summary>
	public GameObject view1;
	/// <summary> 指向点 </summary>
	public GameObject hintpoint;
	/// <summary> 飞船 </summary>
	public GameObject view2;
	/// <summary>
	/// Faded to full alpha as the last step of DogMoveToFighter, just before the scene loads.
	/// </summary>
	public SpriteRenderer fighterLid;
	/// <summary> 单字母 </summary>
	public GameObject view3;
	/// <summary> 字母实例 </summary>
	public ElrivexLetter431 CurLetter;
	/// <summary> 全字母 </summary>
	public GameObject ShowAllLetter;

	/// <summary> 以上结束 是否进行再读一次选择 </summary>
	public GameObject NextAndReplay;
	public Button NextButton;
	public Button ReplayButton;

	/// <summary> 点击_粒子 </summary>
	public ParticleSystem clickparticle;

	public AudioClip clickaudio;
	/// <summary> 重复或下一步 </summary>
	private bool b_wait=false;
	/// <summary> view3回合数 </summary>
	private int i_bout=0;

	/// <summary> view3 </summary>
	private bool b_view3=true;

	public AudioClip RobotVoice13;
	public AudioClip RobotVoice14;
	public AudioClip RobotVoice15;

	public AudioClip DogVoice14;
	public AudioClip DogVoice15;
	public AudioClip DogVoice16;
	public AudioClip DogVoice17;
	public AudioClip DogVoice20;
	public AudioClip AlienVoice3;
	public AudioClip AlienVoice4;
	public AudioClip AlienVoice5;

	void Start () {

		// Listeners are added once; NextAndReplay is shown by Runview3 after the all-letters round
		// and hidden again by either handler.
		NextButton.onClick.AddListener(NextButtonOnClick);
		ReplayButton.onClick.AddListener(ReplayButtonOnClick);

		StartCoroutine (Init());
	}

	/// <summary>
	/// 跳过按钮方法
	/// </summary>
	private void ButtonSkipFuc() {
		// Registered by Init only when level 431 is already unlocked, and removed in BackToView2
		// once boarding is under way.
		ButtonSkip.RemoveAllListenerFun();
		ButtonBack.RemoveListenerFun();
		elrivexGameManager.getInstance().StopAllMusic();

		elrivexGameManager.getInstance().LoadScene ("elrivex_Scene441");
	}

	/// <summary>
	/// 下一个
	/// </summary>
	private void NextButtonOnClick(){
		elrivexGameManager.getInstance().PlayParticle(clickparticle); //播放粒子
		elrivexGameManager.getInstance().PlayMusic (AudioType.sound, clickaudio, 1.0f, false);  //播放点击声音
		NextAndReplay.SetActive(false);
		// Clearing b_view3 before releasing b_wait makes Runview3's outer loop end when its wait
		// exits, instead of starting another round.
		b_view3=false;
		b_wait = false;
		//返回view2动画 进入下一个场景
		StartCoroutine(BackToView2());
	}

	private IEnumerator BackToView2(){
		// Waits one frame after the trigger before reading the current state's length, then waits
		// that long; alien and robot then board one after the other.
		view2.GetComponent<Animator>().SetTrigger("ToOne");
		yield return null;
		yield return new WaitForSeconds(view2.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
		yield return AlienMoveToFighter();
		yield return RobotMoveToFighter();
		ButtonSkip.RemoveAllListenerFun();
		// Started rather than awaited; DogMoveToFighter ends by loading the next scene.
		StartCoroutine(DogMoveToFighter());
	}

	private IEnumerator AlienMoveToFighter(){
		//AlienLa将自身抛出
		alien.PlayAnimation(Alien.Alien_st.jump,Direct.left);
		//阿利安出小队
		yield return null;
		// The arc lasts as long as the alien's armature animation; afterwards it draws at order 7,
		// below robot (8) and dog (9), at half scale.
		yield return alien.transform._ParabolicTo(new Vector2(-3.11f,0.53f),alien.GetAlienArmatureTolTime(),-10); //阿利安完成动画时间
		//设置渲染顺序
		alien.orderInLayer = 7;
		alien.SetLocalScale(0.5f, 0.5f);
		alien.PlayAnimation(Alien.Alien_st.stand2,Direct.left);
	}

	private IEnumerator DogMoveToFighter(){
		//关闭返回按键
		ButtonBack.RemoveListenerFun();

		//解锁结束
		if(!elrivexGameManager.getInstance().PermanentData.LevelLock[431]){
			elrivexGameManager.getInstance().PermanentData.LevelLock[431]=true;
			elrivexGameManager.getInstance().SavePermanentData();
		}

		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.left));
		yield return dog.transform.MoveTo(new Vector3(-0.16f,-1.92f,0.0f), dog.speed, true);
			
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
		yield return dog.transform._ParabolicTo(new Vector2(-2.68f,0.26f),1,-10); 

		dog.SetOrderInLayer(9);
		dog.SetAllLocalScale(0.5f,0.5f);
		yield return fighterLid.SetColorAlphaTo(1f,1);

		//播放完所有动画 进入下一场景
		elrivexGameManager.getInstance().LoadScene("elrivex_Scene441");
	}

	private IEnumerator RobotMoveToFighter(){
		robot.PlayAnimation(Robot.r_st.Walk_c, Direct.left);
		yield return robot.transform.MoveTo(new Vector3(-0.94f,-2.17f,0.0f), robot.speed, true);

		robot.PlayAnimation(Robot.r_st.Stand_c, Direct.left);
		yield return robot.transform._ParabolicTo(new Vector2(-2.94f,0.21f),1,-10);
		
		robot.SetOrderInLayer(8);
		robot.SetLocalScale(0.5f, 0.5f);
	}

	/// <summary>
	/// 再读一次
	/// </summary>
	private void ReplayButtonOnClick(){
		elrivexGameManager.getInstance().PlayParticle(clickparticle); //播放粒子
		elrivexGameManager.getInstance().PlayMusic (AudioType.sound, clickaudio, 1.0f, false);  //播放点击声音
		NextAndReplay.SetActive(false);
		//调用view3的再读一次方法
		StartCoroutine (ReplayView3());
	}

	private IEnumerator ReplayView3(){
		// Resetting i_bout to 0 sends Runview3 back to round 0 once b_wait is released after the
		// Exit animation's length.
		i_bout=0;
		ShowAllLetter.GetComponent<Animator>().SetTrigger("Exit");
		yield return new WaitForSeconds(ShowAllLetter.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
		b_wait = false;
	}

	private IEnumerator Init(){
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk02_b, Direct.left));
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,DogVoice14, 1.0f, false);
		yield return new WaitForSeconds(DogVoice14.length);
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.left));

		robot.PlayAnimation(Robot.r_st.Talk_bhead, Direct.right);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice13, 1.0f, false);
		yield return new WaitForSeconds(RobotVoice13.length);

		//初始化完成,激活跳过按钮
		if (elrivexGameManager.getInstance().PermanentData.LevelLock[431]) {
			ButtonSkip.AddListenerFun(ButtonSkipFuc);
		}

		// Both walks run in parallel; JoinDoor decides which one starts Runview2.
		StartCoroutine(RobotMoveToEnd());
		StartCoroutine(DogMoveToEnd());
	}

	private IEnumerator RobotMoveToEnd(){
		robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);
		yield return robot.transform.MoveTo(new Vector3(1.82f,-0.45f,0.0f), robot.speed, true);

		robot.PlayAnimation(Robot.r_st.Stand_b, Direct.right);
		robot.SetActive(false);
		//角色a完成
		if(JoinDoor){
			JoinDoor=false;
		}else{
			StartCoroutine(Runview2());
		}
	}

	private IEnumerator DogMoveToEnd(){
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Walk_b, Direct.left));
		yield return dog.transform.MoveTo(new Vector3(1.82f,-0.45f,0.0f), dog.speed, true);

		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
		dog.SetActive(false);
		//角色b完成
		if(JoinDoor){
			JoinDoor=false;
		}else{
			StartCoroutine(Runview2());
		}
	}

	/// <summary>
	/// 播放飞船动画
	/// </summary>
	/// <returns>The view2.</returns>
	private IEnumerator Runview2(){
		view1.GetComponent<Animator>().enabled=true;
		yield return new WaitForSeconds(1.0f);

		alien.PlayAnimation(Alien.Alien_st.stand1_talk1, Direct.left);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,AlienVoice3, 1.0f, false);
		yield return new WaitForSeconds(AlienVoice3.length);
		alien.PlayAnimation(Alien.Alien_st.stand1, Direct.left);
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk02_b, Direct.left));
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,DogVoice15, 1.0f, false);
		yield return new WaitForSeconds(DogVoice15.length);
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
		
		alien.PlayAnimation(Alien.Alien_st.stand1_talk1, Direct.left);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,AlienVoice4, 1.0f, false);
		yield return new WaitForSeconds(AlienVoice4.length);
		alien.PlayAnimation(Alien.Alien_st.stand1, Direct.left);
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk02_b, Direct.left));
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,DogVoice16, 1.0f, false);
		yield return new WaitForSeconds(DogVoice16.length);
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand1_b, Direct.left));
		
		alien.PlayAnimation(Alien.Alien_st.stand1_talk1, Direct.left);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,AlienVoice5, 1.0f, false);
		yield return new WaitForSeconds(AlienVoice5.length);
		alien.PlayAnimation(Alien.Alien_st.stand1, Direct.left);

		robot.PlayAnimation(Robot.r_st.Talk_b, Direct.right);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,RobotVoice14, 1.0f, false);
		yield return new WaitForSeconds(RobotVoice14.length);
		robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,RobotVoice15, 1.0f, false);
		yield return new WaitForSeconds(RobotVoice15.length);

		robot.PlayAnimation(Robot.r_st.ScreenLight, Direct.right);

		// Input opens only after all dialogue; Update then waits for a release on the object named
		// Robot.
		hintpoint.SetActive(true);
		b_input = true;
	}

	/// <summary>
	/// 播放字母动画
	/// </summary>
	/// <returns>The view3.</returns>
	private IEnumerator Runview3(){
		if(b_first){
			b_first=false;
			//巴特出现
			view2.GetComponent<Animator>().enabled=true;
			yield return new WaitForSeconds(1.0f);
		}
		while(b_view3){
			// Rounds 0, 1 and 2 show letter i_bout, prompt, record and hide it; round 3 shows all
			// letters. Example: after three rounds i_bout is 3; Replay sets it to 0, so the next
			// pass starts again at round 0.
			if(i_bout <= 2){ //字母次数
				yield return CurLetter.ShowLetter(i_bout);
				elrivexGameManager.getInstance().PlayMusic (AudioType.voice, DogVoice17, 1.0f, false);
				yield return new WaitForSeconds(DogVoice17.length);
				yield return microphone.StarRecoding(); //录音次数
				yield return CurLetter.ExitLetter();
				i_bout++;
			}else if(i_bout==3){ //全部字母显示次数

				// The first time, enabling the Animator starts it; passes after Replay use the
				// Show trigger instead.
				if(!ShowAllLetter.GetComponent<Animator>().enabled){
					ShowAllLetter.GetComponent<Animator>().enabled=true;
				}else{
					ShowAllLetter.GetComponent<Animator>().SetTrigger("Show");
				}

				elrivexGameManager.getInstance().PlayMusic (AudioType.voice, DogVoice20, 1.0f, false);
				yield return new WaitForSeconds(DogVoice20.length);
				
				NextAndReplay.SetActive (true);
				
				b_wait = true;
				// Holds the loop in round 3; only Next or Replay clears b_wait.
				while (b_wait) {  //等待按钮再次点回调状态
					yield return null;
				}
			}
		}
	}

	void Update () {

		if (b_input && Input.GetMouseButtonDown(0)) {
			//鼠标位置的物体
			Cur_obj = elrivex_RayCast._instance.Getfirst();
			//如果对象不为null 
			if (Cur_obj != null) {
				//播放粒子
				elrivexGameManager.getInstance().PlayParticle(clickparticle);
				//播放声音
				elrivexGameManager.getInstance().PlayMusic(AudioType.sound,clickaudio, 1.0f, false);
			}
			
		} else if (b_input && Input.GetMouseButtonUp(0)) {
			// Starts the letter rounds once: the Robot collider is destroyed and input turned off,
			// and b_input is set true only in Runview2.
			if (Cur_obj != null &&Cur_obj.name.Equals("Robot")) {
				Destroy (Cur_obj.GetComponent<BoxCollider2D> ());
				hintpoint.SetActive (false);
				b_input = false;
				StartCoroutine (Runview3 ());
			}
			Cur_obj = null;
		}
	}
}

/*
 * Runs a tone-ordering mini-game. Init plays the intro and starts CreatBubble, which polls bChioce
 * every frame; once Update records a tapped stone in CurName, CreatBubble fills four bubbles with
 * that stone's letter in tones 0 to 3. Update checks each bubble tap against CurLetterIndex: a
 * right tap advances it, a wrong tap runs Error, which swaps bubbles and replays hints, and the
 * fourth right tap runs Right. Right feeds the stone to the dog and sets its b_ao, b_ou or b_iu
 * flag. It then either reopens input for the next stone or, with all three set, unlocks the level
 * and loads elrivex_Scene431.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene where the child picks one of three vowel stones, taps its four tone bubbles in tone order
/// 0 to 3, and feeds the stone to the dog; all three stones must be fed before moving to
/// elrivex_Scene431.
/// </summary>
public class elrivex_Scene423 : MonoBehaviour {

	/// <summary> 输入对话检测 </summary>
	private bool b_input = false;

	/// <summary> 返回按钮 </summary>
	public elrivexButtonBack ButtonBack;
	/// <summary> 跳过按钮 </summary>
	public ElrivexButtonSkip ButtonSkip;

	/// <summary> 角色 </summary>
	public Robot robot;

	public Dog dog;

	/// <summary> 石头数组_预设 </summary>
	public GameObject[] LetterStones;

	/// <summary> 喂养气泡_预设 </summary>
	public GameObject[] BubblePoss;

	/// <summary> 字母a_预设 </summary>
	public GameObject prefab_ao;

	/// <summary> 字母ou_预设 </summary>
	public GameObject prefab_ou;

	/// <summary> 字母iu_预设 </summary>
	public GameObject prefab_iu;

	/// <summary> 字母遮罩 </summary>
	public GameObject Mask;

	/// <summary>
	/// Maps each stone name to the letter prefab CreatBubble instantiates; the keys must match the
	/// stone object names Update tests on selection.
	/// </summary>
	private Dictionary<string, GameObject> LetterPrefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Maps each stone name to the scene stone Right throws to the dog; Start fills it from
	/// LetterStones[0], [1] and [2], so that array needs three entries in ao, ou, iu order.
	/// </summary>
	private Dictionary<string, GameObject> LetterStonesDictionary = new Dictionary<string, GameObject>();

	/// <summary> 选择ao?ou?iu? </summary>
	private bool bChioce = false;

	/// <summary> 开启点击检测 </summary>
	private bool bClick = false;

	/// <summary>
	/// Set by Update when a stone is chosen and read by CreatBubble and Right; it keeps its value
	/// after feeding until the next selection.
	/// </summary>
	private string CurName = String.Empty;

	/// <summary> 出现字母下标 </summary>
	private int CurLetterIndex = 0;

	/// <summary> 随机字母顺序 </summary>
	private int[] LetterIndex = new int[] { 0, 1, 2, 3 };

	/// <summary> ao检测 </summary>
	private bool b_ao = false;
	/// <summary> ou检测 </summary>
	private bool b_ou = false;
	/// <summary> iu检测 </summary>
	private bool b_iu = false;

	/// <summary>
	/// Set by any tap on a bubble in state Up; Error clears it when it starts and ends its hint
	/// replay once it turns true, so a tap cuts the replay short.
	/// </summary>
	private bool b_isBreak=false;
	/// <summary> The running Error sequence; a new wrong tap stops it before starting its own. </summary>
	private Coroutine errorRoutine;
	/// <summary>
	/// Cleared when the first stone is completed and not set again in the shown code, so
	/// SetClickHandPoint shows no hand for later stones.
	/// </summary>
	private bool b_HandPoint = true;

	/// <summary> 当前拖动物体 </summary>
	private GameObject Cur_obj;

	/// <summary> 手_指向点 </summary>
	public GameObject hintpoint;

	/// <summary> 手_指向预设 </summary>
	public GameObject HandPoint;

	/// <summary> 点击_粒子 </summary>
	public ParticleSystem clickparticle;

	/// <summary> 点击声音 </summary>
	public AudioClip clickaudio;

	public AudioClip RobotVoice11;
	public AudioClip RobotVoice12;
	public AudioClip DogVoice11;
	public AudioClip DogVoice12;
	public AudioClip DogVoice13;
	public AudioClip DogVoice17;

	/// <summary>
	/// The dictionaries are filled before Init starts, since CreatBubble later indexes
	/// LetterPrefabs by CurName.
	/// </summary>
	void Start() {
		LetterPrefabs.Add("ao", prefab_ao);
		LetterPrefabs.Add("ou", prefab_ou);
		LetterPrefabs.Add("iu", prefab_iu);

		LetterStonesDictionary.Add("ao", LetterStones[0]);
		LetterStonesDictionary.Add("ou", LetterStones[1]);
		LetterStonesDictionary.Add("iu", LetterStones[2]);

		StartCoroutine(Init());
	}

	/// <summary>
	/// Only registered by Init when level 423 is already unlocked; both buttons are detached and
	/// audio stopped before the next scene loads.
	/// </summary>
	private void ButtonSkipFuc() {
		ButtonSkip.RemoveAllListenerFun();
		ButtonBack.RemoveListenerFun();
		elrivexGameManager.getInstance().StopAllMusic();
		elrivexGameManager.getInstance().LoadScene("elrivex_Scene431");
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

				//更改缩放大小
				if(!Cur_obj.name.Equals("mask")){
					// Press feedback shrinks the tapped object to 0.9 and the mouse-up branch
					// restores 1; the object named mask is left unscaled in both.
					Cur_obj.transform.SetLocalScaleXY(0.9f,0.9f);
				}
			}

		} else if (b_input && Input.GetMouseButtonUp(0)) {
			if (Cur_obj != null) {
				//还原缩放大小
				if(!Cur_obj.name.Equals("mask")){
					Cur_obj.transform.SetLocalScaleXY(1f,1f);
				}

				// A stone choice is only taken while none is pending; disabling its collider keeps
				// the active or fed stone from being picked again.
				if(!bChioce){
					if (Cur_obj.name.Equals("ao")) {
						hintpoint.SetActive(false);
						Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
						CurName = "ao";
						bChioce = true;
					} else if (Cur_obj.name.Equals("ou")) {
						hintpoint.SetActive(false);
						Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
						CurName = "ou";
						bChioce = true;
					} else if (Cur_obj.name.Equals("iu")) {
						hintpoint.SetActive(false);
						Cur_obj.GetComponent<BoxCollider2D>().enabled = false;
						CurName = "iu";
						bChioce = true;
					}
				}
				
				// Bubble taps only count after CreatBubble or Error sets bClick, and only on
				// bubbles in state Up; the tapped bubble becomes holdDown, so a second tap on it
				// is ignored.
				if(bClick){
					if (Cur_obj.name.Contains("letter_")) {
						if(Cur_obj.GetComponent<ElrivexLetter423>().GetCurSt()==ElrivexLetter423.st.Up){
							b_isBreak=true;
							Cur_obj.GetComponent<ElrivexLetter423>().SetCurSt(ElrivexLetter423.st.holdDown);
							// Example: with CurLetterIndex 1, tapping the tone-1 bubble plays it,
							// the index becomes 2 and the hand moves to the tone-2 bubble; tapping
							// tone 3 instead takes the else branch, resets the index to 0 and runs
							// Error.
							if(Cur_obj.GetComponent<ElrivexLetter423>().GetCurTone().Equals(CurLetterIndex)){
								Cur_obj.GetComponent<ElrivexLetter423>().PlayVoice();
								HandPoint.SetActive(false);
								if(CurLetterIndex<3){
									CurLetterIndex++;
									SetClickHandPoint();
								}else if(CurLetterIndex==3){
									b_HandPoint=false;
									CurLetterIndex=0;
									bClick=false;
									if(CurName.Equals("ao")){
										b_ao=true;
									}
									if(CurName.Equals("ou")){
										b_ou=true;
									}
									if(CurName.Equals("iu")){
										b_iu=true;
									}
									StartCoroutine(Right());
								}
							}else{
								HandPoint.SetActive(false);
								CurLetterIndex=0;
								bClick=false;
								// Error turns bClick back on before replaying hints, so another
								// wrong tap can arrive while it still runs; stopping the earlier
								// run first keeps one shuffle and replay going at a time.
								if(errorRoutine!=null){
									StopCoroutine(errorRoutine);
								}
								errorRoutine=StartCoroutine(Error(Cur_obj));
							}
						}
					}
				}
			}
			Cur_obj = null;
		}
	}

	/// <summary>
	/// Each voice clip is waited out by its length before the next animation, and input opens only
	/// at the end, once CreatBubble is running.
	/// </summary>
	private IEnumerator Init() {
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Talk02_b, Direct.right));
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,DogVoice11, 1.0f, false);
		yield return new WaitForSeconds(DogVoice11.length);
		dog.PlayAnimation(new DogState(D_Type.type_b, d_st.Stand2_b, Direct.right));

		robot.PlayAnimation(Robot.r_st.Walk_b, Direct.right);
		yield return robot.transform.MoveTo(new Vector3(2.87f, -4.02f, 0.0f), robot.speed, true);

		//初始化完成,激活跳过按钮
		if (elrivexGameManager.getInstance().PermanentData.LevelLock[423]) {
			ButtonSkip.AddListenerFun(ButtonSkipFuc);
		}

		robot.PlayAnimation(Robot.r_st.Talk_c, Direct.left);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,RobotVoice11, 1.0f, false);
		yield return new WaitForSeconds(RobotVoice11.length);
		robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
		dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.right));

		// CreatBubble keeps running for the rest of the scene and reacts to every stone choice.
		StartCoroutine(CreatBubble());

		SethintPoint();

		b_input = true;
	}

	/// <summary>
	/// 设置指向点
	/// </summary>
	private void SethintPoint(){
		// Points the hint at the first stone, in array order, whose collider is still on. Example:
		// once ao is fed its collider is off, so the hint moves to LetterStones[1]. With no such
		// stone the hint is left as it was.
		for (int i = 0; i < LetterStones.Length; i++) {
			if(LetterStones[i].GetComponent<BoxCollider2D>().enabled){ //第一个碰撞体开启的物体显示指向器
				hintpoint.transform.position=LetterStones[i].transform.position;
				hintpoint.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Reparents HandPoint onto the letter whose tone equals CurLetterIndex, searching by tone
	/// because Error may have moved letters between bubbles; if no letter matches, nothing is
	/// shown.
	/// </summary>
	private void SetClickHandPoint(){
		if(!b_HandPoint){
			return;
		}
		for (int i = 0; i < BubblePoss.Length; i++) {
			if(BubblePoss[i].transform.GetChild(0).GetComponent<ElrivexLetter423>().GetCurTone().Equals(CurLetterIndex)){
				HandPoint.transform.SetParent(BubblePoss[i].transform.GetChild(0));
				HandPoint.transform.SetLocalPositionXY(0,0);
				HandPoint.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// 创建气泡
	/// </summary>
	/// <returns>The bubble.</returns>
	private IEnumerator CreatBubble(){
		// bChioce is cleared as soon as it is seen, so each selection builds the bubbles once.
		while(true){
			if(bChioce)
			{
				bChioce=false;
				//气泡归位
				elrivexGameManager.getInstance().OutoforderTransform(BubblePoss,false);
				Mask.SetActive(true);
				for (int i = 0; i < BubblePoss.Length; i++) {
					// Letter i gets tone i, so bubbles start with tones 0 to 3 in order; Update
					// only completes a stone at tone 3, so at least four bubbles are needed.
					GameObject letter = Instantiate(LetterPrefabs[CurName]);
					letter.GetComponent<ElrivexLetter423>().SetCurTone(i);

					letter.transform.SetParent(BubblePoss[i].transform);
					letter.transform.SetLocalPositionXY(0,0);
					letter.transform.SetLocalPositionZ(-0.5f);
					letter.transform.SetLocalScaleXY(1.0f,1.0f);
					yield return new WaitForSeconds(0.2f);
				}

				for (int i = 0; i < BubblePoss.Length; i++) {
					// Hints play one after another in bubble order, and clicks are enabled only
					// after all have finished.
					yield return BubblePoss[i].transform.GetChild(0).GetComponent<ElrivexLetter423>().PlayVoiceHint(LetterIndex[i]);
				}
				SetClickHandPoint();
				bClick=true;
			}
			yield return null;
		}
	}

	/// <summary>
	/// 错误序列
	/// </summary>
	/// <returns>The error.</returns>
	private IEnumerator Error(GameObject letter){

		// Cleared first so the hint loop below breaks only on a tap made during this run.
		b_isBreak=false;
		//巴特提示音
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,DogVoice17, 1.0f, false);
		yield return new WaitForSeconds(DogVoice17.length);

		//播放当前的声音
		letter.GetComponent<ElrivexLetter423>().PlayVoice();
		yield return new WaitForSeconds(1);

		//乱序
		for (int j = 0; j < BubblePoss.Length-1; j++) {
			//随机生成两个数 表示序列下标
			int[] _index=elrivexGameManager.getInstance().GetRandoms(2,0,BubblePoss.Length,false);
			//关闭循环
			BubblePoss[_index[0]].GetComponent<elrivexLoopMoveSelf>().enabled=false;
			BubblePoss[_index[1]].GetComponent<elrivexLoopMoveSelf>().enabled=false;
			//交换位置
			Transform tf0=BubblePoss[_index[0]].transform.GetChild(0);
			Transform tf1=BubblePoss[_index[1]].transform.GetChild(0);
			// The two letters trade parents, then get the same local position, scale and depth
			// CreatBubble gave them, so each sits centred in its new bubble.
			tf0.SetParent(null);
			tf1.SetParent(null);
			tf0.SetParent(BubblePoss[_index[1]].transform);
			tf1.SetParent(BubblePoss[_index[0]].transform);
			tf0.SetLocalPositionXY(0,0);
			tf0.SetLocalScaleXY(1.0f,1.0f);
			tf0.SetLocalPositionZ(-0.5f);
			tf1.SetLocalPositionXY(0,0);
			tf1.SetLocalScaleXY(1.0f,1.0f);
			tf1.SetLocalPositionZ(-0.5f);
			//开启循环
			BubblePoss[_index[0]].GetComponent<elrivexLoopMoveSelf>().enabled=true;
			BubblePoss[_index[1]].GetComponent<elrivexLoopMoveSelf>().enabled=true;
			yield return new WaitForSeconds(0.2f);
		}

		//状态为Up才允许点击气泡中的物体
		for (int i = 0; i < BubblePoss.Length; i++) {
			// Every bubble returns to Up, including ones tapped correctly before the mistake,
			// because the order restarts from tone 0.
			BubblePoss[i].transform.GetChild(0).GetComponent<ElrivexLetter423>().SetCurSt(ElrivexLetter423.st.Up);
		}

		//播放指向点
		SetClickHandPoint();
		//允许点击
		bClick=true;

		// Hints replay with clicks already on; once a tap sets b_isBreak the voice channel is
		// stopped and the loop ends.
		for (int i = 0; i < BubblePoss.Length; i++) {
			if(!b_isBreak){
				yield return BubblePoss[i].transform.GetChild(0).GetComponent<ElrivexLetter423>().PlayVoiceHint(LetterIndex[i]);
				BubblePoss[i].transform.GetChild(0).GetComponent<ElrivexLetter423>().SetCurSt(ElrivexLetter423.st.Up);
			}else{
				elrivexGameManager.getInstance().StopMusic(AudioType.voice);
				break;
			}
		}
	}

	/// <summary>
	/// 正确序列
	/// </summary>
	/// <returns>The right.</returns>
	private IEnumerator Right(){
		// Input stays off until the stone is fed, so no other stone can take CurName meanwhile.
		b_input=false;
		yield return new WaitForSeconds(1.0f);
		// HandPoint may be a child of a bubble letter; detaching it first keeps it from being
		// destroyed with the letters below.
		if(HandPoint.transform.parent!=null){
			HandPoint.transform.SetParent(null);
		}
		//字母下落
		for (int i = 0; i < BubblePoss.Length; i++) {
			Destroy(BubblePoss[i].transform.GetChild(0).gameObject);
			yield return new WaitForSeconds(0.1f);
		}
		Mask.SetActive(false);

		//drop石头
		LetterStonesDictionary [CurName].transform.GetChild(0).gameObject.SetActive (false);
		LetterStonesDictionary [CurName].GetComponent<SpriteRenderer>().sortingOrder = dog.orderInLayer + 1;
		yield return LetterStonesDictionary[CurName].transform._ParabolicTo(dog.CenterPos, 1, -20);
		//放入石头窝
		LetterStonesDictionary [CurName].transform.SetParent(dog.transform);
		LetterStonesDictionary [CurName].transform.SetLocalScaleXY (0.5f, 0.5f);
		StartCoroutine(LetterStonesDictionary [CurName].GetComponent<SpriteRenderer> ().SetColorAlphaTo (0.0f, 0.4f));
			
		// Completion needs all three stone flags; LevelLock[423] is saved only the first time, and
		// it is the flag Init checks to offer the skip button.
		if(b_ao&&b_ou&&b_iu){
			ButtonBack.RemoveListenerFun();
			if(!elrivexGameManager.getInstance().PermanentData.LevelLock[423]){
				elrivexGameManager.getInstance().PermanentData.LevelLock[423]=true;
				elrivexGameManager.getInstance().SavePermanentData();
			}
			dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Happy_z, Direct.right));
			yield return new WaitForSeconds(2.0f);
			dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_Talk_z, Direct.right));
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice,DogVoice12, 1.0f, false);
			yield return new WaitForSeconds(DogVoice12.length);
			dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_z, Direct.right));

			robot.PlayAnimation(Robot.r_st.Talk_z, Direct.right);
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice,RobotVoice12, 1.0f, false);
			yield return new WaitForSeconds(RobotVoice12.length);
			robot.PlayAnimation(Robot.r_st.Stand_z, Direct.right);
			dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_Talk_z, Direct.right));
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice,DogVoice13, 1.0f, false);
			yield return new WaitForSeconds(DogVoice13.length);
			ButtonSkip.RemoveAllListenerFun();
			dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_z, Direct.right));
			elrivexGameManager.getInstance().LoadScene("elrivex_Scene431");
		}else{
			dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Smile_z, Direct.right));
			yield return new WaitForSeconds(1.0f);
			dog.PlayAnimation(new DogState(D_Type.type_z, d_st.Stand_z, Direct.right));
			// Not finished yet: the hint moves to the next unfed stone and input returns, so
			// Update can take the next choice.
			SethintPoint();
			b_input=true;
		}
		
	}
}

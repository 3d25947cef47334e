/*
 * Runs a two-part drag-and-drop scene: the player first fits four gun parts into slots, then drags
 * stones onto the gun to answer spoken letters. Update starts a drag on press, LateUpdate moves
 * the dragged object by the pointer's movement each frame, and the release judges where it landed.
 * Gun parts are checked against the slot with the same name; when the fourth is in,
 * UpdateEnergybar plays the intro lines and then loops, prompting with GunPyVoice and
 * ShowLetterSprite at GunPyVoiceIndex. IsRight and IsError clear b_wait to hand control back to
 * that loop; a right answer fills the energy bar by one fifth. After the fifth right answer, level
 * 242 is unlocked and NextButton appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class elrivex_Scene242 : MonoBehaviour
{
	bool b_input = false;
	public elrivexButtonBack buttonBack;
	public ElrivexButtonSkip ButtonSkip;
	public ElrivexButtonVoice ButtonVoice;
	private GameObject cur_obj;
	private bool ismove = false;

	public Transform Gun;
	public GameObject[] gunComponent;
	public Transform[] gunComponentPos;
	/// <summary>
	/// Keyed by slot name, so each gun part must share its slot's name; a missing name makes the
	/// indexer throw KeyNotFoundException on release, and duplicate slot names make Add throw in
	/// Start.
	/// </summary>
	private Dictionary<string, Transform> gunComponentDictionary = new Dictionary<string, Transform>();
	private int WinNum = 0;

	public GameObject[] stones;
	public SpriteRenderer ShowLetter;
	public Sprite[] ShowLetterSprite;
	public AudioClip[] GunPyVoice = new AudioClip[5];
	/// <summary>
	/// Two sprites are shown per right answer, with ShowRightLetterIndex stepping by 2, so five
	/// prompts use entries 0 to 9.
	/// </summary>
	public SpriteRenderer[] ShowRightLetter = new SpriteRenderer[10];

	/// <summary>
	/// Expected letter for each prompt, indexed by GunPyVoiceIndex in step with GunPyVoice and
	/// ShowLetterSprite.
	/// </summary>
	private char[] ShowLetterName = { 'i', 'u', 'i', 'i', 'u' };
	private int ShowRightLetterIndex = 0;

	private int GunPyVoiceIndex = 0;
	private int CurEnergybar = 0;
	private bool b_wait = false;

	/// <summary>
	/// Zero marks that no pointer position has been taken yet in the current drag.
	/// </summary>
	Vector3 lastMousepos = Vector3.zero;
	bool b_first = true;
	bool b_playing = true;
	public elrivex_Energybar Energybar;
	public Button NextButton;

	public AudioClip clickaudio;
	public AudioClip Effect_logo;
	public AudioClip errorAudio;
	public ParticleSystem clickparticle;
	public AudioClip DogVoice33, DogVoice34, DogVoice35, DogVoice36;
	public AudioClip RobotVoice20;
	void Start()
	{
		NextButton.onClick.AddListener(NextButtonClickFun);
		for (int i = 0; i < gunComponentPos.Length; i++)
		{
			gunComponentDictionary.Add(gunComponentPos[i].name, gunComponentPos[i]);
		}
		StartCoroutine(Init());
	}
	void ButtonSkipFuc()
	{
		ButtonSkip.RemoveAllListenerFun();
		buttonBack.RemoveListenerFun();
		elrivexGameManager.getInstance().StopAllMusic();
		elrivexGameManager.getInstance().LoadScene("elrivex_Scene243");
	}

	void Update()
	{
		if (b_input && Input.GetMouseButtonDown(0))
		{
			cur_obj = elrivex_RayCast._instance.Getfirst();
			if (cur_obj != null)
			{
				elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
				elrivexGameManager.getInstance().PlayParticle(clickparticle);
				// The picked object is shrunk to 0.9 and drawn 10 orders higher while held; the
				// release undoes both.
				cur_obj.transform.SetLocalScaleXY(0.9f,0.9f);
				SpriteRenderer sr_tmp = cur_obj.GetComponent<SpriteRenderer>();
				sr_tmp.sortingOrder += 10;
				ismove = true;
			}
		}
		else if (b_input && Input.GetMouseButtonUp(0))
		{
			if (cur_obj != null)
			{
				cur_obj.transform.SetLocalScaleXY(1, 1);
				SpriteRenderer sr_tmp = cur_obj.GetComponent<SpriteRenderer>();
				sr_tmp.sortingOrder -= 10;
				if (cur_obj.name.Contains("gun"))
				{
					elrivexGameManager.getInstance().StopMusic(AudioType.voice);
					// Both are squared distances: slotDistance under 2 means within about 1.41
					// units of the slot, and dragDistance over 1 means the part is more than 1
					// unit from its local origin. A part dropped 1.2 units from its start (1.44)
					// and 1 unit from the slot (1) snaps in.
					float slotDistance = elrivexGameManager.getInstance().
						GetSqrMagnitude(gunComponentDictionary[cur_obj.name].position, cur_obj.transform.position);
					float dragDistance = elrivexGameManager.getInstance().GetSqrMagnitude(cur_obj.transform.localPosition, Vector3.zero);
					
					// A part moved 1 unit or less matches neither branch and stays where it was
					// dropped.
					if (dragDistance > 1f && slotDistance < 2f)
					{
						elrivexGameManager.getInstance().PlayMusic(AudioType.other, Effect_logo, 1f, false);
						// Parenting to the slot and zeroing the local position snaps the part in;
						// its collider is turned off so it cannot be picked again.
						cur_obj.transform.SetParent(gunComponentDictionary[cur_obj.name]);
						cur_obj.transform.SetLocalPositionXY(0,0);
						cur_obj.GetComponent<BoxCollider2D>().enabled = false;
						WinNum++;
						if (WinNum == 4)
						{
							Gun.transform.GetChild(0).gameObject.SetActive(false);
							StartCoroutine(UpdateEnergybar());
							b_input = false;
						}
					}
					else if (dragDistance > 1f && slotDistance > 2f)
					{
						cur_obj.transform.SetLocalPositionXY(0, 0);
						elrivexGameManager.getInstance().PlayMusic(AudioType.other, errorAudio, 1f, false);
					}
				}
				else if (cur_obj.name.Contains("stone_"))
				{
					// The stone counts only when dropped within 1 unit of the gun (squared
					// distance under 1); otherwise it returns to its local origin.
					float dis_tmp = elrivexGameManager.getInstance().GetSqrMagnitude(Gun.position,cur_obj.transform.position);
					if ( dis_tmp < 1f )
					{
						// Input stays off while the answer plays out, until the next prompt turns it
						// back on, so a second stone cannot start a second answer.
						b_input = false;
						// Compares what GetLastIndexofStr gives for the stone's name with the
						// letter expected by the current prompt.
						if (cur_obj.name.GetLastIndexofStr().Equals(ShowLetterName[GunPyVoiceIndex]))
						{
							StartCoroutine(IsRight(cur_obj));
						}
						else
						{
							StartCoroutine(IsError(cur_obj));
						}
					}
					else
					{
						cur_obj.transform.SetLocalPositionXY(0, 0);
					}
				}
			}
			// Every release ends the drag and resets the pointer marker, even when the press hit
			// nothing.
			ismove = false;
			lastMousepos = Vector3.zero;
			cur_obj = null;
		}
	}

	void LateUpdate()
	{
		if (ismove)
		{
			// The first frame of a drag only records the pointer; later frames add the pointer's
			// movement, so the object keeps its offset instead of jumping. A pointer moving from
			// (1, 0) to (1.5, 0.2) moves the object by (0.5, 0.2).
			if (lastMousepos != Vector3.zero)
			{
				Vector3 inputPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				inputPos = inputPos - lastMousepos;
				if (cur_obj != null)
				{
					cur_obj.transform.position = cur_obj.transform.position + inputPos;
				}
			}
			lastMousepos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	void VoicePlayer()
	{
		// Reads the index at click time, so the voice button replays whichever prompt is current.
		ButtonVoice.PlayCurVoice(GunPyVoice[GunPyVoiceIndex]);
	}

	IEnumerator Init() 
	{
		// The parts move in without being awaited, and input is on at once, so parts can be picked
		// while still moving.
		for (int i = 0; i < gunComponent.Length; i++)
		{
			StartCoroutine(elrivexGameManager.getInstance().
				MoveToPositionOnLine(gunComponent[i], Vector3.zero, 10.0f, true));
		}
		b_input = true;
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice33, 1f, false);
		yield return new WaitForSeconds(DogVoice33.length);
		// The skip button is wired only when level 242 was already unlocked.
		if (elrivexGameManager.getInstance().PermanentData.LevelLock[242])
		{
			ButtonSkip.AddListenerFun(ButtonSkipFuc);
		}
	}
	IEnumerator UpdateEnergybar()
	{
		// The intro lines and voice-button wiring run only on the first call.
		if (b_first)
		{
			StartCoroutine(stones[0].transform.MoveTo(Vector3.zero, 5f, true));
			StartCoroutine(stones[1].transform.MoveTo(Vector3.zero, 5f, true));
			Energybar.SetActive(true);
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice34, 1f, false);
			yield return new WaitForSeconds(DogVoice34.length);
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice35, 1f, false);
			yield return new WaitForSeconds(DogVoice35.length);
			ButtonVoice.AddListenerFun(VoicePlayer);
			b_first = false;
		}
		while (b_playing)
		{
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice, GunPyVoice[GunPyVoiceIndex], 1f, false);
			ShowLetter.sprite = ShowLetterSprite[GunPyVoiceIndex];
			// The letter fades in fully before input is on, so a stone's fade-out cannot fight it.
			yield return ShowLetter.SetColorAlphaTo(1.0f, 1.0f);
			b_wait = true;
			// Input is turned back on for each prompt, undoing the b_input = false set when the
			// gun was completed or a stone was answered.
			b_input = true;
			while (b_wait)
			{
				yield return null;
			}
		}

	}

	IEnumerator IsRight(GameObject stone)
	{
		elrivexGameManager.getInstance().PlayMusic(AudioType.other, Effect_logo, 1f, false);
		// The stone and the shown letter fade out together; only the letter's fade is awaited.
		StartCoroutine(stone.GetComponent<SpriteRenderer>().SetColorAlphaTo(0.0f, 1.0f));
		yield return StartCoroutine(ShowLetter.SetColorAlphaTo(0.0f, 1.0f));
		StartCoroutine(ShowRightLetter[ShowRightLetterIndex].SetColorAlphaTo(1.0f, 1.0f));
		yield return ShowRightLetter[ShowRightLetterIndex + 1].SetColorAlphaTo(1.0f, 1.0f);

		// The fill value is the count over five: 0.2 after the first right answer, 1.0 after the
		// fifth.
		CurEnergybar++;
		yield return Energybar.AddFillAmount(CurEnergybar / 5f);

		StartCoroutine(ShowRightLetter[ShowRightLetterIndex].SetColorAlphaTo(0.0f, 1.0f));
		StartCoroutine(ShowRightLetter[ShowRightLetterIndex + 1].SetColorAlphaTo(0.0f, 1.0f));
		// The stone returns to its local origin and fades back in, so it can be used again for
		// later prompts.
		stone.transform.SetLocalPositionXY(0, 0);
		StartCoroutine(stone.GetComponent<SpriteRenderer>().SetColorAlphaTo(1.0f, 1.0f));
		yield return null;
		
		// Indices 0 to 3 advance to the next prompt; the answer given at index 4 ends the round.
		if (GunPyVoiceIndex < 4)
		{
			GunPyVoiceIndex++;
			ShowRightLetterIndex = ShowRightLetterIndex + 2;
			b_wait = false;
		}
		else if (GunPyVoiceIndex == 4)
		{
			ButtonVoice.RemoveAllListenerFun();
			// b_playing is cleared with b_wait, so the loop ends after its wait instead of
			// starting a sixth prompt.
			b_wait = false;
			b_playing = false;
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice, DogVoice36, 1f, false);
			yield return new WaitForSeconds(DogVoice36.length);
			elrivexGameManager.getInstance().PlayMusic(AudioType.voice, RobotVoice20, 1f, false);
			yield return new WaitForSeconds(RobotVoice20.length);
			// The skip button is removed once the round is finished; NextButton then leads on.
			ButtonSkip.RemoveAllListenerFun();
			if (!elrivexGameManager.getInstance().PermanentData.LevelLock[242])
			{
				elrivexGameManager.getInstance().PermanentData.LevelLock[242] = true;
				elrivexGameManager.getInstance().SavePermanentData();
			}
			NextButton.gameObject.SetActive(true);
		}
	}
	IEnumerator IsError(GameObject stone)
	{
		// A wrong stone fades out, returns to its origin and fades back in; the index is
		// unchanged, so the same letter is asked again.
		yield return stone.GetComponent<SpriteRenderer>().SetColorAlphaTo(0.0f, 1.0f);
		stone.transform.SetLocalPositionXY(0, 0);
		StartCoroutine(stone.GetComponent<SpriteRenderer>().SetColorAlphaTo(1.0f, 1.0f));
		elrivexGameManager.getInstance().PlayMusic(AudioType.other, errorAudio, 1f, false);
		yield return new WaitForSeconds(errorAudio.length);
		// The next prompt turns input on, so the stone is first back in full, out of reach of a
		// second fade-out.
		while (stone.GetComponent<SpriteRenderer>().color.a < 1f)
		{
			yield return null;
		}
		b_wait = false;
	}
	private void NextButtonClickFun()
	{
		buttonBack.RemoveListenerFun();
		elrivexGameManager.getInstance().PlayMusic(AudioType.sound, clickaudio, 1f, false);
		elrivexGameManager.getInstance().PlayParticle(clickparticle);
		// This LoadScene overload takes a delay and is run as a coroutine.
		StartCoroutine(elrivexGameManager.getInstance().LoadScene("elrivex_Scene243", 0.5f));
	}
}

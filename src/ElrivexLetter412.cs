/*
 * Animates one letter in, then plays a robot voice while DrowLineAI traces the letter with pens.
 * Every 0.04 s a pen gets the next CurPath point. At each index listed in GuaidianIndexs, drawing
 * passes to the next pen. When the path ends, the right letter is shown and all pen lines are
 * cleared. The path, pen and break counters are fields, so their values persist between calls.
 */
using UnityEngine;
using System.Collections;

public class ElrivexLetter412 : MonoBehaviour
{
	Animator CurAnimator;
	public GameObject CurTexture;
	public Sprite CurTextureSpite;
	public SpriteRenderer CurText;
	public Sprite CurTextSprites;
	public GameObject CurRightLetter;
	public GameObject orderNum;
	public Transform[] CurPath;
	public int curpath_index;
	public elrivex_Pen[] Pens;
	int PensIndex;
	public int[] GuaidianIndexs;
	int GuaidianIndex;
	public AudioClip robotLetterVoice;

	void Start()
	{
		CurAnimator = GetComponent<Animator>();
	}
	public IEnumerator ShowCurLeeter()
	{
		CurTexture.GetComponent<SpriteRenderer>().sprite = CurTextureSpite;
		CurText.sprite = CurTextSprites;
		// The first show enables the Animator, which starts its default state; later shows replay
		// it with the ToOne trigger.
		if (!CurAnimator.enabled) {
			CurAnimator.enabled = true;
		}
		CurAnimator.SetTrigger("ToOne");
		if (!CurTexture.GetComponent<Animator>().enabled) {
			CurTexture.GetComponent<Animator>().enabled = true;
		}else{
			CurTexture.GetComponent<Animator>().SetTrigger("ToOne");
		}
		// A one-frame wait so the new state is current before its length is read.
		yield return null;
		yield return new WaitForSeconds(CurAnimator.GetCurrentAnimatorStateInfo(0).length);
		orderNum.SetActive(true);
		elrivexGameManager.getInstance().PlayMusic(AudioType.voice,robotLetterVoice,1f,false);
		// Drawing runs on its own, and this coroutine ends after the voice length whether or not
		// drawing has finished.
		StartCoroutine(DrowLineAI());
		yield return new WaitForSeconds(robotLetterVoice.length);
	}
	public IEnumerator ExitCurLetter()
	{
		CurAnimator.SetTrigger("ToZero");
		CurTexture.GetComponent<Animator>().SetTrigger("ToZero");
		yield return null;
		yield return new WaitForSeconds(CurAnimator.GetCurrentAnimatorStateInfo(0).length);
	}
	IEnumerator DrowLineAI()
	{
		Pens[PensIndex].SetpenTextureState(true);
		while (true) {
			Pens[PensIndex].AddLinePosition(CurPath[curpath_index].position);
			Pens [PensIndex].transform.position = CurPath [curpath_index].position;
			Pens[PensIndex].UpdtatePentexture();
			yield return new WaitForSeconds (0.04f);
			// Example: with GuaidianIndexs {5, 12} and two pens, pen 0 draws points 0 to 5 and pen
			// 1 draws from 6 on. At 12 the break index stays on the last entry, and no pen switch
			// happens because no later pen exists.
			if (curpath_index == GuaidianIndexs [GuaidianIndex]) {
				if (GuaidianIndex < GuaidianIndexs.Length - 1) {
					GuaidianIndex++;
				}
				if (PensIndex < Pens.Length - 1) {
					PensIndex++;
					// The new pen first sits at the position Getmouspos returns and moves to the
					// path on the next step.
					Pens[PensIndex].transform.position = elrivexGameManager.getInstance().Getmouspos();
					Pens[PensIndex].SetMoveStarState(true);
					Pens[PensIndex].SetpenTextureState(true);
				}
			}
			curpath_index++;
			// Stops after the last point has been drawn, so no index past the end of CurPath is
			// read.
			if (curpath_index == CurPath.Length) {
				break;
			}
		}
		orderNum.SetActive(false);
		yield return new WaitForSeconds (1f);
		CurRightLetter.SetActive (true);
		// Every pen's line is cleared, but only the last used pen has its texture state turned
		// off.
		for (int i = 0; i < Pens.Length; i++) {
			Pens[i].ClearPositionCount();
		}
		Pens[PensIndex].SetpenTextureState(false);
	}
}

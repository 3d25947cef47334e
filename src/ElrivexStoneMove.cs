/*
 * Drops a stone from the top of the screen to one side of the bottom, one pass per StoneMoveLoop
 * call. isMove keeps a second call from starting while a pass is running.
 */
using UnityEngine;
using System.Collections;

public class ElrivexStoneMove : MonoBehaviour
{
	public bool isMove = true;
	float Speed = 3f;
	Vector3 destpos = Vector3.zero;
	public void StoneMoveLoop()
	{
		if (!isMove) {
			return;
		}
		isMove = false;
		this.transform.position = new Vector3(Random.Range(-6f,6f),6f,0f);
		this.GetComponent<elrivexRoationSelf>().r_speed = Random.Range(1f,3f);
		// Spawn x lies in -6 to 6 at y 6. A stone from the left half, including x = 0, lands at x
		// -7 to -5 and y -6, otherwise at x 5 to 7. Example: x = -2 gives a target like (-6, -6).
		if(this.transform.position.x<=0){
			destpos = new Vector3(Random.Range(-7f,-5f),-6f,0f);
		}else{
			destpos = new Vector3(Random.Range(5f,7f),-6f,0f);
		}
		StartCoroutine(MoveIng());
	}
	IEnumerator MoveIng()
	{
		while (this.transform.position != destpos) {
			this.transform.position = Vector3.MoveTowards(this.transform.position,destpos,Speed * Time.deltaTime);
			yield return 0;
		}
		isMove = true;
	}
}

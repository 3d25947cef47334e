/*
 * Runs two coroutines at once. StoneMove loops for as long as the component lives: every cycle it
 * waits two seconds, then puts each randomly picked stone back at its start position and sends it
 * toward its matching destination at a random speed, one stone per second. At the same time, Init
 * flies the airship to a fixed point and then loads elrivex_Scene113. The skip button stops Init
 * and loads the same scene straight away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivex_Scene112 : MonoBehaviour {
    public GameObject[] Stones;
    public Transform[] destpos;
    public GameObject airship;
    public elrivexButtonBack buttonBack;
    public ElrivexButtonSkip buttonSkip;

    /// <summary>
    /// Has five slots and Start fills one per stone, so Stones may hold at most five entries, and
    /// destpos must match them index for index.
    /// </summary>
    private Vector3[] creatPos = new Vector3[5];
    float timeMax = 2; private float time;

    void Start() {
        for (int i = 0; i < Stones.Length; i++) {
            creatPos[i] = Stones[i].transform.position;
        }
        StartCoroutine(StoneMove());
        // Started by name so that StopCoroutine("Init") in ButtonSkipFuc can find it; StoneMove is
        // started by reference and is never stopped here.
        StartCoroutine("Init");
    }

    void ButtonSkipFuc() {
        StopCoroutine("Init");
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene113");
    }

    IEnumerator StoneMove() {
        while (true) {
            time = timeMax;
            while (time > 0) {
                yield return 0;
                time -= Time.deltaTime;
            }
            int[] index = elrivexGameManager.getInstance().GetRandoms(3, 0, Stones.Length, false);
            for (int i = 0; i < index.Length; i++) {
                Stones[index[i]].transform.position = creatPos[index[i]];
                StartCoroutine(elrivexGameManager.getInstance().MoveToPositionOnLine(Stones[index[i]], destpos[index[i]].position, Random.Range(2f, 7f), true));
                // The stones are launched one second apart; each move runs as its own coroutine,
                // so a stone may still be moving when it is picked again and reset.
                yield return new WaitForSeconds(1);
            }
            time = timeMax;
        }
    }

    IEnumerator Init() {

        buttonSkip.AddListenerFun(ButtonSkipFuc);
        // Yielding the move's IEnumerator makes Init wait until the airship arrives before
        // changing scene.
        yield return elrivexGameManager.getInstance().MoveToPositionOnLine(airship, new Vector3(9.5f, -4f, 0), 5, true);
        buttonBack.RemoveListenerFun();
        buttonSkip.RemoveAllListenerFun();
        elrivexGameManager.getInstance().LoadScene("elrivex_Scene113");
    }



}

/*
 * Coroutine that moves this object through the path transforms in order at 3 units per second,
 * reaching each point exactly before heading to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class elrivexBallMove : MonoBehaviour {
    public Transform[] path;

    public IEnumerator MoveToPath()
    {
        for(int i=0;i<path.Length;i++)
        {
            while(transform.position!=path[i].position)
            {
                transform.position = Vector3.MoveTowards(transform.position, path[i].position, 3 * Time.deltaTime);
                yield return 0;
            }
        }
    }
}

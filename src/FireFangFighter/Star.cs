/*
 * Moves the star from a random x along y 6 down to y -6, just past the edge on the same side, at
 * one unit per second. The coroutine ends on arrival, so a caller can yield on it to chain
 * flights.
 */
using UnityEngine;
using System.Collections;
namespace FireFangFighter
{
    public class Star : MonoBehaviour
    {
        private Vector3 destpos = Vector3.zero;
        private float Speed = 1;
        public IEnumerator StarMoveLoop()
        {
            transform.position = new Vector3(Random.Range(-6f, 6f), 6, 0);
            // Stars starting at x 0 or less exit between -7 and -6, the others between 6 and 7.
            if (transform.position.x <= 0)
            {
                destpos = new Vector3(Random.Range(-7f, -6f), -6, 0);
            }
            else
            {
                destpos = new Vector3(Random.Range(6f, 7f), -6, 0);
            }
            // MoveTowards lands exactly on the target, so this inequality does end.
            while (transform.position != destpos)
            {
                transform.position = Vector3.MoveTowards(transform.position, destpos, Speed * Time.deltaTime);
                yield return 0;
            }
        }
    }
}

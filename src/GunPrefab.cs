/*
 * Flies this object from a start point to just above a dog at 6 units per second, then hides it
 * and destroys it.
 */
using UnityEngine;
using System.Collections;

public class GunPrefab : MonoBehaviour
{
    private float moveSpeed=6.0f;
    public void Moveto(Dog luck_dog,Vector3 curPos)
    {
        transform.position = curPos;
        StartCoroutine(MoveToDog(luck_dog));
    }
    IEnumerator MoveToDog(Dog _dog)
    {
        // The target is fixed when the coroutine starts and does not follow the dog; MoveTowards
        // lands exactly on it, which ends the equality loop.
        Vector3 destpos = new Vector3(_dog.transform.position.x, _dog.transform.position.y + 1, 0);
        while (transform.position != destpos)
        {
            transform.position = Vector3.MoveTowards(transform.position,destpos, moveSpeed * Time.deltaTime);
            yield return 0;
        }
        GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Destroy(this.gameObject);
    }
}

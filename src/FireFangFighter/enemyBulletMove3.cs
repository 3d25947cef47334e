/*
 * Plays a beam attack: attack() turns the hitbox on, starts or retriggers the animation, waits the
 * length of the state layer 0 reports right then, then turns the hitbox off and detaches the beam
 * from its mount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FireFangFighter
{
    public class enemyBulletMove3: BulletBase
    {
        public IEnumerator attack()
        {
            GetComponent<PolygonCollider2D>().enabled = true;
            if (!GetComponent<Animator>().enabled)
                GetComponent<Animator>().enabled = true;
            else
                GetComponent<Animator>().SetTrigger("playing"); ;

            yield return new WaitForSeconds(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
            GetComponent<PolygonCollider2D>().enabled = false;
            transform.parent = null;

        }
    }
}

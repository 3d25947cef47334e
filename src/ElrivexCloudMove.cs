/*
 * Moves a cloud along x toward an end point and, once it is within one unit of that point, puts it
 * back at the start point with a new random speed of 0.1 to 0.3. This makes it loop across the
 * screen; the first pass starts from its scene position at 0.1.
 */
using UnityEngine;

public class ElrivexCloudMove : MonoBehaviour {
    [Header("CurMoveDirect")]

    public MoveDirect Curdirect;

    [Header("StarPosX")]
    public float starX=10;
    [Header("EndPosX")]
    public float endX=-10;



    private Vector3 star;
    private Vector3 end;


    private Vector3 toEnd = Vector3.zero;
    private float move_speed = 0.1f;
    // Use this for initialization
    void Start () {

        // Right-moving clouds mirror both ends, so the defaults 10 and -10 become -10 and 10.
        if (Curdirect == MoveDirect.right)
        {
            starX = -starX;
            endX = -endX;
        }
        star = new Vector3(starX, gameObject.transform.position.y, 0);
        end = new Vector3(endX, gameObject.transform.position.y, 0);

    }
	
	// Update is called once per frame
	void Update () {
        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, end, move_speed * Time.deltaTime);
        toEnd = gameObject.transform.position - end;
        if (toEnd.magnitude <= 1f)
        {
            move_speed = Random.Range(0.1f, 0.3f);
            gameObject.transform.position = star;
        }
    }

    public enum MoveDirect
    {
        left, right
    }
}

/*
 * Caches the first child's name as _Name at Start, rereads it when UpdateName is called, and lets
 * SetActive toggle the whole object.
 */
using UnityEngine;

public class lpybubbleLetter_i_u_yu : MonoBehaviour {

    private string _name;
    public string _Name
    {
        get
        {
            return _name;
        }
    }
	// Use this for initialization
	void Start () {
        _name = transform.GetChild(0).name;
	}

    public void UpdateName()
    {
        _name = transform.GetChild(0).name;
    }
    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }
}

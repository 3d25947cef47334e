using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Keeps one inactive object per name for reuse; Get creates a new instance when the name is
/// absent.
/// </summary>
public class GameObjectPool : Object
{
	private List<GameObject> m_pinyinPrefabs;
	private Dictionary<string, GameObject> m_pool = new Dictionary<string, GameObject>();
	public GameObjectPool(ref GameObject[] CurpinyinPrefabs)
	{
		m_pinyinPrefabs = new List<GameObject>();
		for (int i = 0; i < CurpinyinPrefabs.Length; i++)
		{
			m_pinyinPrefabs.Add(CurpinyinPrefabs[i]);
		}
	}
	public GameObject Get(string _name, int _Creatpinyin_index, int tone_id)
	{
		GameObject returnPinyin = null;
		// A pooled object leaves the dictionary on Get, so asking twice for the same name before
		// it is Set back makes a second object instead of handing out the same one.
		if (m_pool.ContainsKey(_name))
		{
			returnPinyin = m_pool[_name];
			m_pool.Remove(_name);
			returnPinyin.SetActive(true);
		}
		else
		{
			returnPinyin = Instantiate(m_pinyinPrefabs[_Creatpinyin_index]);
			// The tone id is appended to the prefab name, so pooling is by prefab plus tone.
			returnPinyin.name = m_pinyinPrefabs[_Creatpinyin_index].name + tone_id;
		}
		return returnPinyin;
	}
	public void Set(GameObject _obj)
	{
		_obj.transform.parent = null;
		_obj.SetActive(false);
		_obj.transform.SetLocalPositionX(10f);
		// Only the first object with a given name is kept; later ones with that name are
		// deactivated but not stored.
		if (!m_pool.ContainsKey(_obj.name))
		{
			m_pool.Add(_obj.name, _obj);
		}
	}
	public void Clear()
	{
		m_pool.Clear();
	}
}

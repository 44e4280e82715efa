/*
 * Holds inactive GameObjects under the pool object and hands them out by name. Add stores an
 * object and deactivates it. GetDisenable activates the first inactive object with a matching
 * name. SetDisenable deactivates the object and reparents it back under the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour
{
	protected class Work
	{
		public GameObject m_object;
		public Work( GameObject gobj )
		{
			m_object = gobj;
		}
	}

	protected List<Work> m_list;
	
	void Awake()
	{
		m_list = new List<Work>();
	}

	public void Add( string name, GameObject gobj )
	{
		gobj.name = name;
		m_list.Add(new Work(gobj));
		gobj.transform.parent = transform;
		gobj.SetActive( false );
	}

	public GameObject GetDisenable( string name )
	{
		// Returns null when every pooled object of that name is active, so the caller gets nothing
		// and must supply one.
		Work work = m_list.Find( ( Work e)=> { return e.m_object.activeSelf==false && e.m_object.name == name; } );
		if( work != null ){
			work.m_object.SetActive(true);
			return work.m_object;
		}
		return null;
	}

	public void SetDisenable( GameObject gobj )
	{
		Work work = m_list.Find( ( Work e)=> { return e.m_object == gobj; } );
		if( work != null ){
			work.m_object.SetActive(false);
			// Objects that were never passed to Add are left untouched.
			gobj.transform.parent = transform;
		}
	}



	public static GameObjectPool Create() {
		GameObject gobj = new GameObject();
		gobj.name = "GameObjectPool";
		return gobj.AddComponent<GameObjectPool>();
	}
}

/*
 * Record list with a dictionary from each CustomKey to its list position. Add replaces or appends
 * by CustomKey and rebuilds the whole index each time.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordLine{
	public virtual int CustomKey{
		get{
			return 0;
		}
	}
}

public class DB_Line<T,Type>:SingletonMonoBehaviour<T> where T : MonoBehaviour where Type : RecordLine{
	public List<Type> m_Record = new List<Type>();
	private Dictionary<int,int> m_index = new Dictionary<int,int>();

	public virtual void Add(Type recodeAdd){
		int index = m_Record.FindIndex(delegate(Type data){
			return data.CustomKey==recodeAdd	.CustomKey;
		});
		if(index!=-1){
			m_Record[index]=recodeAdd;
		}else{
			m_Record.Add(recodeAdd);
		}
		UpdateIndex();
	}
	
	public virtual void Add(Dictionary<string,object> recodeAdd){
	}
	
	public virtual void AddList(List<Dictionary<string,object>> recordList)
	{
		foreach(Dictionary<string,object> b in recordList){
			Add(b);
		}
	}

	public virtual Type Get(int id){
		// Keys missing from the index fall back to a scan, which also rebuilds the index. An
		// absent key returns null.
		if(m_index.ContainsKey(id)){
			return m_Record[m_index[id]];
		}else{
			foreach(Type type in m_Record){
				if(id==type.CustomKey){
					UpdateIndex();
					return type;
				}
			}			
		}
		return null;
	}

	public virtual void AllRemove(){
		m_Record.Clear();
		ClearIndex();
	}

	public void UpdateIndex(){
		ClearIndex();

		for(int i=0;i<m_Record.Count;i++){
			// Dictionary.Add throws if two records share a CustomKey. Add's replace step prevents
			// that, but direct edits to the public list do not.
			m_index.Add(m_Record[i].CustomKey,i);
		}
	}

	public void ClearIndex(){
		m_index.Clear();
	}
}

/*
 * In-memory record table grouped by groupID and then by ID, used as a base for singleton tables.
 * Add replaces a record with the same group and ID or appends it. The dictionary-based Add does
 * nothing here, so AddList stores records only through an override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecordGroup{
	public virtual int ID{
		get{
			return 0;
		}
	}
	public virtual int groupID{
		get{
			return 0;
		}
	}
}

public class DB_Group<T>:SingletonMonoBehaviour<T> where T : MonoBehaviour{
	public Dictionary<int,List<RecordGroup>> m_Record = new Dictionary<int, List<RecordGroup>>();

	public virtual void Add(RecordGroup recode){
		if(!m_Record.ContainsKey(recode.groupID)){
			m_Record.Add(recode.groupID,new List<RecordGroup>());
		}
		int index = m_Record[recode.groupID].FindIndex(delegate(RecordGroup data){
			return data.ID==recode.ID;
		});
		if(index!=-1){
			m_Record[recode.groupID][index]=recode;
		}else{
			m_Record[recode.groupID].Add(recode);
		}
	}
	
	public virtual void Add(Dictionary<string,object> recodeAdd){
	}

	public virtual void AddList(List<Dictionary<string,object>> recordList)
	{
		foreach(Dictionary<string,object> b in recordList){
			Add(b);
		}
	}

	public virtual void AddList(IList recordList)
	{
		// Each element must be a string-keyed dictionary, or the foreach cast throws.
		foreach(Dictionary<string,object> b in recordList){
			Add(b);
		}
	}

	public virtual int GetGroupCount(int group)
	{
		if(!m_Record.ContainsKey(group)){
			return 0;
		}
		return m_Record[group].Count;
	}

	public virtual Type Get<Type>(int group,int index)where Type : RecordGroup
	{
		// Throws for a missing group or an out-of-range index, and casts the record to the
		// requested type.
		return (Type)m_Record[group][index];
	}

	public virtual void AllRemove(){
		m_Record.Clear();
	}

	public virtual void Sub(int groupId, int id){
		// Removes every record with that ID; a group that was never added throws.
		m_Record[groupId].RemoveAll (delegate (RecordGroup data) {
			return id==data.ID;			
		});
	}
}

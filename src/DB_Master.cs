/*
 * Keeps a list of records with integer IDs in a singleton component. It loads the list from an
 * encrypted XML file under the persistent data path when Awake runs, and SaveSerialize writes it
 * back. Lookups by ID go through a dictionary from ID to list position, which UpdateIndex
 * rebuilds. Subclasses choose the file name by overriding GetXmlFileName.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System;


public class RecordMaster{
	public virtual int ID{
		get{
			return 0;
		}
	}

}

public class DB_Master<T,Type>:SingletonMonoBehaviour<T> where T : MonoBehaviour where Type : RecordMaster {
	public List<Type> m_Record = new List<Type>();
	/// <summary>
	/// Holds the list positions as of the last UpdateIndex call.
	/// </summary>
	private Dictionary<int,int> m_index = new Dictionary<int,int>();

	public void Awake(){
		LoadDeserialize();
	}

	public virtual string GetXmlFileName(){
		return "SerializeTest";
	}

	public string GetXmlFilePath(){
		// With the default name this gives persistentDataPath/master/SerializeTest.dat.
		return Path.Combine( Application.persistentDataPath , "master/"+GetXmlFileName()+".dat" );		
	}

	public virtual void Add(Type recodeAdd){
		// A record with the same ID is replaced in place; otherwise the new record is appended.
		int index = m_Record.FindIndex(delegate(Type data){
			return data.ID==recodeAdd	.ID;
		});
		if(index!=-1){
			m_Record[index]=recodeAdd;
		}else{
			m_Record.Add(recodeAdd);
		}
	}
	public virtual void AddList(List<Type> recordList)
	{
		foreach(Type b in recordList){
			m_Record.Add(b);
		}
	}
	public virtual Type Get(int id){
		if(m_index.ContainsKey(id)){
			return m_Record[m_index[id]];
		}else{
			// An ID missing from the index is found by a linear scan, which then rebuilds the
			// index. An absent ID returns null.
			foreach(Type type in m_Record){
				if(id==type.ID){
					UpdateIndex();
					return type;
				}
			}			
		}
		return null;
	}
	public virtual List<Type> GetAll(){
		return m_Record;
	}
	public virtual void AllRemove(){
		m_Record.Clear();
		ClearIndex();
	}

	public void SaveSerialize(){
		String path = GetXmlFilePath();

		var serializer = new XmlSerializer(typeof(List<Type>));		
		var xml=new StringWriter();
		serializer.Serialize(xml, m_Record);
		var stream=new StreamWriter(path,false,new UTF8Encoding(false));
		stream.Write(Encrypt.EncryptRJ256(GameDefine.ENC_KEY,GameDefine.ENC_IV,xml.ToString()));
		stream.Close();
	}

	public void LoadDeserialize(){
		String path = GetXmlFilePath();

		try{
			Debug.Log("start:"+GetXmlFileName());
			var serializer = new XmlSerializer(typeof(List<Type>));		
			var stream=new StreamReader(path,new UTF8Encoding(false));		
			var settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			m_Record = (List<Type>)serializer.Deserialize(XmlReader.Create(Encrypt.DecryptRJ256Stream(GameDefine.ENC_KEY,GameDefine.ENC_IV,stream.ReadToEnd()),settings));
			stream.Close();
		}catch(Exception e){
			Debug.Log("error:"+e);
		}

		UpdateIndex();
	}

	public void UpdateIndex(){
		ClearIndex();
		
		for(int i=0;i<m_Record.Count;i++){
			// Dictionary.Add throws if two records share an ID.
			m_index.Add(m_Record[i].ID,i);
		}
	}
	
	public void ClearIndex(){
		m_index.Clear();
	}
}

/*
 * Fetches the server's list of master data files with their MD5 sums and version, and downloads
 * each file whose local checksum differs. After each download, the matching DB_ singleton is found
 * by reflection and its LoadDeserialize is called. The new master version is then saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System;
using System.IO;


public class WWW_MasterUpdate : SingletonMonoBehaviour<WWW_MasterUpdate>
{
	private WWW_DLFile m_wwwDLFile;
	private WWW_Array m_wwwArray;

	// Use this for initialization
	void Awake()
	{
		// Both request components live on this GameObject and are awaited one at a time.
		m_wwwDLFile = gameObject.AddComponent<WWW_DLFile>();
		m_wwwArray = gameObject.AddComponent<WWW_Array>();
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public System.Collections.IEnumerator CheckUpdate()
	{
		string dirName = "master";
		yield return StartCoroutine(m_wwwArray.Access(GameDefine.URL_DOMAIN_API + "update/GetMasterList",true) );
		
		// This relies on the preceding request having filled m_Dict with "dl_list" and "ver".
		IList dl_list = (IList)m_wwwArray.m_Dict["dl_list"];
		string version = m_wwwArray.m_Dict["ver"].ToString();
		if( dl_list != null )
		{
			if( !Directory.Exists( GameDefine.STRAGE_ROOT_ASSETS + dirName ) )
			{
				Directory.CreateDirectory( GameDefine.STRAGE_ROOT_ASSETS + dirName ); 
			}
			
			for(int i = 0;i < dl_list.Count;i++)
			{
				Dictionary<string ,object> dict = (Dictionary<string ,object> )dl_list[i];
				CultureInfo ci = CultureInfo.CurrentCulture;
				TextInfo ti = ci.TextInfo;
				string dbName = string.Empty;
				
				
				string filename = dict["name"] + ".dat";
				
				//CheckSumをとる
				string checkSum;
				// A missing local file gives an empty checksum, so it is downloaded whenever the
				// server sum is non-empty.
				if( File.Exists( Path.Combine( Application.persistentDataPath, dirName + "/" + filename ) ) )
				{
					FileStream BinaryFile = new FileStream(Path.Combine( Application.persistentDataPath, dirName + "/" + filename ), FileMode.Open, FileAccess.Read);
					BinaryReader Reader = new BinaryReader(BinaryFile);
					checkSum = ComFunc.GetMDCheckSum( Reader.ReadBytes((int)BinaryFile.Length) );
					BinaryFile.Close();
				}
				else{
					checkSum = string.Empty ;
				}

				if( dict["md5sum"].ToString() != checkSum )
				{
					//DLしに行く
					yield return StartCoroutine(m_wwwDLFile.Access( GameDefine.URL_DOMAIN_RES + "../../" + dirName + "/", Path.Combine( Application.persistentDataPath, dirName + "" ), filename, dict["md5sum"].ToString() ) );
					
					
					// Builds the type name from the file name: "m_item_data" becomes "M", then
					// "M_", "M_Item" and "M_ItemData". The underscore is kept only after a
					// one-letter first part, giving "DB_M_ItemData".
					if(dbName == string.Empty){
						string[] strList = dict["name"].ToString().Split('_');
						foreach(string _item in strList){
							dbName += ti.ToTitleCase(_item);
							if(dbName.Length == 1){
								dbName += '_';
							}
						}
					}
					// Type.GetType with a bare name searches only the calling assembly and
					// mscorlib, and gives null when nothing matches.
					Type t = Type.GetType( "DB_" + dbName );
					
					// FlattenHierarchy lets a static Instance declared on a base class be found.
					PropertyInfo info = t.GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy);
					object db_master = info.GetValue(null, null);
					
					// With no arguments, this calls the parameterless LoadDeserialize on the
					// singleton so it rereads the file just written.
					t.InvokeMember("LoadDeserialize", 
					               BindingFlags.InvokeMethod, 
					               null, 
					               db_master, 
					               null
					               );
				}
				
				
			}
			
			// The version is saved only when a download list was present.
			GameWork.AppVersion.m_versionMaster = version;
			GameWork.Save();
			Debug.Log("MasterData Update ver" + version);
		}
		
		yield return null;
	}



}

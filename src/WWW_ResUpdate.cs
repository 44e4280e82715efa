/*
 * Updates asset bundle files. CheckUpdate compares the server's resource version with the saved
 * one and remembers a newer one. DownLoad fetches the file list master, then deletes disabled
 * files and downloads changed ones while counting progress, and finally saves the remembered
 * version. When asset bundles are disabled, every coroutine finishes at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;




/// <summary>アセット更新 </summary>
public class WWW_ResUpdate : MonoBehaviour {
	private WWW_DLFile m_wwwDLFile;
	private WWW_Array m_wwwArray;
	private int m_loadedCount;
	private int m_loadCountMax;
	private bool m_isLoading;
	private string m_updateVersion;


	// Use this for initialization
	void Awake()
	{
		m_wwwDLFile = gameObject.AddComponent<WWW_DLFile>();
		m_wwwArray = gameObject.AddComponent<WWW_Array>();
		m_isLoading = false;
		m_loadCountMax = 0;
		m_updateVersion = string.Empty;

	}


	// Update is called once per frame
	void Update(){
	
	}

	/// <summary> コーチンで更新確認処理を実行する </summary>
	public IEnumerator CheckUpdate(){
		bool ret = false;
		if(GameDefine.IS_USE_ASSET_BUNDLE){
			yield return StartCoroutine(m_wwwArray.Access(GameDefine.URL_DOMAIN_API + "update/GetCurrentVersion") );

			// Requires the response to contain "resouse"; a differing value is kept for DownLoad
			// to save later.
			if( m_wwwArray.m_Dict["resouse"].ToString() != GameWork.AppVersion.m_versionResource )
			{
				m_updateVersion = m_wwwArray.m_Dict["resouse"].ToString();
				ret = true;
			}
		}

		// The result is yielded as the enumerator's last value, so a caller must step the
		// enumerator itself to read it.
		yield return ret;
	}	




	/// <summary> コーチンでDL処理を実行する </summary>
	public IEnumerator DownLoad(bool isTuto = false){
		if(GameDefine.IS_USE_ASSET_BUNDLE){
			m_isLoading = true;

			m_loadCountMax = 0;

			// The list file is fetched with the pending version as its cache token before
			// DB_M_DlFileList is queried.
			yield return StartCoroutine(m_wwwDLFile.Access(GameDefine.URL_DOMAIN_RES,Application.persistentDataPath + "/master/","m_dl_file_list.dat",m_updateVersion) );

			List<M_DlFileListRecord> listRecord = DB_M_DlFileList.Instance.GetList( isTuto );
		
			m_loadedCount = 0;
			// GetDownloadMax and GetLoadedCount give progress as m_loadedCount out of this total.
			m_loadCountMax = listRecord.Count;

			if(listRecord.Count > 0)
			{
				float time = 0;
				foreach(M_DlFileListRecord record in listRecord)
				{
					string filePath = GameDefine.STRAGE_ROOT_ASSETS + record.file_name;

					// A record with enable 0 means the local copy is removed. It still counts
					// toward m_loadedCount.
					if(record.enable == 0)
					{
						if(File.Exists(filePath))
						{
							//ファイルの削除
							File.Delete(filePath);
						}
					}
					else
					{
						//CheckSumをとる
						string checkSum;
						if( File.Exists( filePath) )
						{
							FileStream BinaryFile = new FileStream(filePath, FileMode.Open, FileAccess.Read);
							BinaryReader Reader = new BinaryReader(BinaryFile);
							checkSum = ComFunc.GetMDCheckSum( Reader.ReadBytes( (int)BinaryFile.Length ) );
							BinaryFile.Close();
						}
						else{
							checkSum = string.Empty;
						}

						if(checkSum != record.md5sum)
						{
							yield return StartCoroutine(m_wwwDLFile.Access(GameDefine.URL_DOMAIN_RES,Application.persistentDataPath, "dat/"+ record.file_name,record.md5sum) );
						}
						
						// Time.deltaTime is constant within a frame, so time grows by one frame
						// delta per enabled record. At about 0.0167 s per frame, every second
						// record passes 0.03 and a frame is yielded.
						time += Time.deltaTime;
						if( time > 0.03f )
						{
							//あまりにも1フレ立ち上がりのローカル処理(File.Copy)終わる事が多いと次のフレーム立ち上がらないと描画がされない為
							yield return 0;
							time = 0;
						}				
					}




				
					m_loadedCount++;
				}
				// The version is saved only when one is pending and the list was non-empty.
				if(m_updateVersion != string.Empty){

					Debug.Log("new_version:" + m_updateVersion);
					
					GameWork.AppVersion.m_versionResource = m_updateVersion ;
					GameWork.Save();
				}
			}
			m_isLoading = false;
		}
		yield return null;
	}

	/// <summary> チュートリアル用DL処理を実行する </summary>
	public System.Collections.IEnumerator DownLoadTutorial()
	{
		if(GameDefine.IS_USE_ASSET_BUNDLE){
			// Runs only on a first install, with no saved resource version. It uses "0.0.0" so
			// that a version is saved afterwards.
			if(GameWork.AppVersion.m_versionResource == string.Empty)
			{
				m_isLoading = true;
				m_updateVersion = "0.0.0";
				// DownLoad also sets and clears m_isLoading itself.
				yield return StartCoroutine( DownLoad(true) );
				
				m_isLoading = false;
			}
		}
		yield return null;
	}	

	/// <summary> DL全件数取得 </summary>
	public int GetDownloadMax()
	{
		// Stays 0 until a file list has been read.
		return m_loadCountMax;
	}

	/// <summary> DL済カウント数取得 </summary>
	public int GetLoadedCount()
	{
		return m_loadedCount;
	}

	/// <summary> 現在DL中のファイルの進捗状況取得 </summary>
	public float GetDownloadProgress(){
		// Progress of the file currently downloading.
		return m_wwwDLFile.GetProgress();
	}

	/// <summary> ダウンロード終了しているか </summary>
	public bool IsDLComp(){
		return !m_isLoading;
	}

}

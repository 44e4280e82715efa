/*
 * Downloads one file and writes its bytes to the local directory. If the write fails because the
 * directory is missing, the directory is created and the write retried. A downloaded .zip is
 * extracted into its own folder and then deleted.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class WWW_DLFile : WWW_Wrapper 
{
	private string m_UrlPath;
	private string m_localPath;
	private string m_FileName;

	public IEnumerator Access(string url, string local, string name, string token) 
	{
		m_UrlPath = url;
		m_localPath = local;
		m_FileName = name;

		// The token is appended as a query so each version gets a distinct URL; for example "a/",
		// "b.dat" and "x" give "a/b.dat?v=x". No loading icon is shown.
		yield return StartCoroutine(Access(m_UrlPath + name + "?v=" + token, false));
	}

	protected override bool Success() 
	{
		string localfilename = Path.Combine(m_localPath, m_FileName);
		Debug.Log(Path.GetDirectoryName(localfilename));
		do{
			try{
				FileStream BinaryFile = new FileStream(localfilename,FileMode.Create, FileAccess.Write);
				BinaryWriter Writer = new BinaryWriter(BinaryFile);
				Writer.Write(m_www.bytes );
				BinaryFile.Close();
			}
			catch(System.Exception){
				string path = Path.GetDirectoryName(localfilename);
				Debug.Log("Directory:" + path);
				// If the directory already exists, the failure has another cause, so the method
				// gives up instead of retrying forever.
				if( Directory.Exists(path) ){
					return false;
				}
				Directory.CreateDirectory(path);
				continue;
			}
			break;
		}while(true);


		if( Path.GetExtension( m_FileName ) == ".zip" ){
			ZipUtil.Unzip(Path.Combine(m_localPath, m_FileName),Path.GetDirectoryName(Path.Combine(m_localPath, m_FileName)));

			File.Delete(Path.Combine(m_localPath, m_FileName));
		}

		return true;
	}

	protected override void ResponseError() 
	{
	}
	protected override void Faild() 
	{
	}
	protected override void TimeOut() 
	{
	}

}

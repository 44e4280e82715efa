/*
 * Saves one object of type Type as JSON under persistentDataPath/save/<name>, written through a
 * BinaryWriter either encrypted or plain. The constructor registers LitJson converters so float
 * fields travel as double. Save creates the folder when it is missing and retries by recursion.
 * Load reads the file back, strips characters outside a fixed set, and on failure writes the
 * passed-in data out as a new file. Both return a SAVE_RET_CODE and keep it for GetReturnCode.
 */
using UnityEngine;
using LitJson;
using System.IO;
using System.Text.RegularExpressions;
using System;

public class SaveDataCtroler<Type> where Type : class {

	private readonly bool m_isUseEncrypt = true;// 暗号化使用フラグ

	//ファイル名。一階層のファイル名のみを指定する事
	private string m_fileName;
	//保管するフォルダ名。一階層のフォルダ名のみを指定する事
	private string m_folderNmae;
	//Saveエラーコード
	private SAVE_RET_CODE m_returnCode;
	//Save試行フラグ。保存できない条件の場合、Saveをリトライするので無限ループ防止
	private int m_tryFlag;

	public SaveDataCtroler( string name ) {
		m_fileName = name;
		m_folderNmae = "save";
		m_tryFlag = 0;
		// Registered on the shared JsonMapper each time a controller is constructed; floats widen
		// to double on export and narrow back on import.
		JsonMapper.RegisterExporter<float>((float obj, JsonWriter writer) =>
		{
			writer.Write(Convert.ToDouble(obj));
		});
		
		JsonMapper.RegisterImporter<double, float>((double input) =>
		{
			return Convert.ToSingle(input);
		});
	}

	//データがセーブ出来ていない原因の取得。ロード時はこのエラーを取得する事。
	public SAVE_RET_CODE GetReturnCode()
	{
		return m_returnCode;
	}
	
	public string GetPathDir()
	{
		return Application.persistentDataPath+"/"+m_folderNmae;
	}
	
	public string GetPathFile()
	{
		return Application.persistentDataPath+"/"+m_folderNmae+"/"+m_fileName;
	}

	public SAVE_RET_CODE Save( Type saveData )
	{
		FileStream aFileStream;
		BinaryWriter aBinaryWriter;
		m_returnCode = SAVE_RET_CODE.SUCCESS;	// エラー有無を成功で初期化

		try{
			// Every call counts, including the recursive one after creating the folder. Once the
			// count passes 2, the method returns ERR_DONT_SAVE instead of recursing further.
			++m_tryFlag;
			if(m_tryFlag > 2){
				//@@セーブエラーはセーブ失敗とする（ファイルを開けなかった場合や、空き容量が足りない場合など）
				// リトライオーバーの場合は遊び続ける事が出来なくなるので、諦めてSaveリトライの無限ループを止める
				Debug.LogError("Save Dont Save!");
				return SAVE_RET_CODE.ERR_DONT_SAVE;
			}
			//@保存先フォルダがなかったら、作る
			if (!Directory.Exists(GetPathDir())) {
				Directory.CreateDirectory(GetPathDir());
				// The nested call shares m_tryFlag and overwrites m_returnCode, and its result is
				// returned directly.
				return Save(saveData);
			}
			
			// FileMode.Create truncates any existing file before the new content is written.
			aFileStream = new FileStream(GetPathFile(),FileMode.Create,FileAccess.ReadWrite);
			aBinaryWriter = new BinaryWriter(aFileStream);
			
			//@json化して、暗号化して、Writerに渡す
			String jsonStr = JsonMapper.ToJson(saveData);
			
			//暗号化フラグ見てどうするか
			if(m_isUseEncrypt)
			{
				// Load reads the file back with one ReadString, so exactly one length-prefixed
				// string must be written here.
				aBinaryWriter.Write(Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, jsonStr));
			}
			else
			{
				aBinaryWriter.Write(jsonStr);
			}
			//@ファイルストリームを閉めて終了
			aFileStream.Close();
			Debug.Log("Save Compleate!:"+GetPathFile());
			
		}catch(DirectoryNotFoundException){
			Debug.Log("Save:Create Dir");
			Directory.CreateDirectory(GetPathDir());
			// The nested Save writes m_returnCode itself, so its outcome is what this call returns
			// below.
			Save(saveData);

		}catch(Exception){
			//errorフラグを立てて、ローカルセーブエラーの原因としておく。
			m_returnCode = SAVE_RET_CODE.ERR_DONT_SAVE;
		}
				
		return m_returnCode;
	}
	
	public SAVE_RET_CODE Load( ref Type saveData )
	{
		m_returnCode = SAVE_RET_CODE.SUCCESS;	// エラー有無を成功で初期化

		try{
			//@セーブデータに関する初期化
			FileStream aFileStream = new FileStream(GetPathFile(),FileMode.Open,FileAccess.Read);
			BinaryReader aBinaryReader = new BinaryReader(aFileStream);
			
			//@ロードしてjson.Parseデータ
			aFileStream.Seek(0, SeekOrigin.Begin);

			String jsonStr;

			if(m_isUseEncrypt)
			{
				jsonStr = Encrypt.DecryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, aBinaryReader.ReadString());
			}
			else
			{
				jsonStr = aBinaryReader.ReadString();
			}
			//@ここ経由でencypt使わなければ、拡張子に関わらずjsonロードデータになる 
			//タブ、改行コードを消す
			jsonStr = Regex.Replace(jsonStr, @"[^\w\.@-{}:\"",]", "");
			saveData = JsonMapper.ToObject<Type>(jsonStr);
			Debug.Log("Load Compleate!:"+GetPathFile());

			//@ファイルストリームを閉める
			aFileStream.Close();
			
			//@ファイルが無い場合はセーブファイルを作る。（Saveにtryフラグが有るので無限ループはしない）
		}catch(FileNotFoundException){
			// Writes the caller's saveData out as the new file; Save's code ends up in
			// m_returnCode and is returned.
			Save(saveData);
			
		}catch(DirectoryNotFoundException){
			Debug.Log("Load:Create Dir");
			Directory.CreateDirectory(GetPathDir());
			Save(saveData);

		// @@ロードで問題が出た場合は強制終了する、という前提になっています
		}catch(Exception e){
			// フォーマットの書き換え等、セーブデータがクラスと非互換だとエラー吐いてSAVE_RET_CODEは変わらないので新規で作る。
			Debug.LogError("error:"+e);
			Save(saveData);
			// Assigned after Save so ERR_BREAK overrides Save's own code; if parsing threw,
			// saveData still holds what the caller passed in.
			m_returnCode = SAVE_RET_CODE.ERR_BREAK;
		}
	
		return m_returnCode;
	}

}

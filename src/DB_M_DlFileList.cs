/*
テーブル：ダウンロードファイル一覧[M_DlFileList]
*/
using System.Collections.Generic;

// 管理テーブルレコード
public class M_DlFileListRecord : RecordMaster
{
	public int id;
	public string file_name;					//dat/以下のファイル名
	public string md5sum;						//ファイルのチェックサム
	public int is_tuto;							//1:チュートリアルで落とすファイル
	public int enable;							//0:削除するファイル

	// Construct
	public M_DlFileListRecord(){}

	public override int ID{
		get { return id; }
	}
}

// 管理テーブルクラス
public class DB_M_DlFileList : DB_Master<DB_M_DlFileList, M_DlFileListRecord>
{
	public DB_M_DlFileList()
	{
	}

	public override string	GetXmlFileName()
	{
		return "m_dl_file_list";
	}

	/// <summary>
	/// ダウンロードするファイルの一覧を取得する. With isTuto only the tutorial's files, otherwise
	/// every file.
	/// </summary>
	public List<M_DlFileListRecord> GetList(bool isTuto)
	{
		// WWW_ResUpdate downloads the list file just before asking for it, so it is read again here.
		LoadDeserialize();

		List<M_DlFileListRecord> list = new List<M_DlFileListRecord>();
		foreach (M_DlFileListRecord rec in this.m_Record) {
			if (isTuto && rec.is_tuto != 1) {
				continue;
			}
			list.Add(rec);
		}
		return list;
	}
}

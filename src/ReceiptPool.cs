using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
/// <summary>
/// 課金時のReceiptデータを保存し、管理するクラス.
/// </summary>
public class ReceiptPool : Singleton<ReceiptPool> {
	/// <summary>
	/// ファイルパスのリスト.
	/// </summary>
	private List<string> m_pathList;
	/// <summary>
	/// フォルダ名.
	/// </summary>
	private string m_foldarName = "ReceiptPool";
	/// <summary>
	/// ディレクトリパスを返す.
	/// </summary>
	/// <returns>The path dir.</returns>
	public string GetPathDir(){
		// Each file is named by a storeSpecificId and holds either "start" or that product's
		// receipt.
		return  Application.persistentDataPath + "/" + m_foldarName;
	}
	/// <summary>
	/// ファイルパスを返す.
	/// </summary>
	/// <returns>The path file.</returns>
	/// <param name="fileName">File name.</param>
	public string GetPathFile(string fileName){
		return  Application.persistentDataPath + "/" + m_foldarName + "/" + fileName;
	}
	/// <summary>
	/// Save the specified fileName and data.
	/// </summary>
	/// <param name="fileName">File name.</param>
	/// <param name="data">Data.</param>
	public bool Save(string fileName, string data) {
		// Created outside the try, so a failure here throws instead of returning false.
		if(!Directory.Exists(GetPathDir())) {
			Directory.CreateDirectory (GetPathDir ());
		}
		try {
			string path = this.GetPathFile(fileName);
			// FileMode.Create overwrites, so a receipt replaces an earlier "start" marker for the
			// same product.
			var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			var binaryWriter = new BinaryWriter(fileStream);
			// BinaryWriter writes a length-prefixed string; Load reads it back with ReadString.
			binaryWriter.Write(data);
			binaryWriter.Close();
			fileStream.Close();
			Debug.Log("FilePool Compleate!:"+path);
		} catch (Exception) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// 保存したデータを返す.
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="fileName">File name.</param>
	public string Load(string fileName) {
		string res;
		try {
			string path = GetPathFile (fileName);
			var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
			var binaryReader = new BinaryReader(fileStream);
			fileStream.Seek(0, SeekOrigin.Begin);
			//ファイルを読み込む。
			res = binaryReader.ReadString ();
			binaryReader.Close();
			fileStream.Close();
			Debug.Log("FilePool Load!:"+path);
		} catch(FileNotFoundException) {
			// A missing or unreadable file gives an empty string instead of throwing.
			res = string.Empty;
			Debug.Log("FilePool Load faild:FileNotFoundException");
		} catch (Exception e) {
			res = string.Empty;
			Debug.Log("FilePool Load faild:"+e);
		}
		return res;
	}
	/// <summary>
	/// 指定のファイルを削除する.
	/// </summary>
	/// <param name="fileName">File name.</param>
	public void Delete(string fileName, bool isPath = false) {
		Debug.Log ("ReceiptPool::Delete: " + fileName + ", " + isPath);
		string path = string.Empty;
		// isPath true takes fileName as a full path, as returned by GetOne or Directory.GetFiles.
		if (isPath == true) {
			path = fileName;
		} else {
			path = GetPathFile (fileName);
		}
		if (File.Exists (path) == true) {
			File.Delete (path);
			// m_pathList is refreshed only when a file was actually removed.
			UpdateState ();
		}
	}
	/// <summary>
	/// 保留中のファイルパスを更新し、内部に保持する.
	/// </summary>
	public void UpdateState() {
		if(!Directory.Exists(GetPathDir())) {
			Directory.CreateDirectory (GetPathDir ());
		}
		m_pathList = new List<string> (Directory.GetFiles (GetPathDir ()));
		Debug.Log ("ReceiptPool::UpdateState" + m_pathList.Count);
	}
	/// <summary>
	/// 保留中のファイル数を返す.
	/// </summary>
	/// <returns>The count.</returns>
	public int Count(){
		if (m_pathList != null) {
			return m_pathList.Count;
		}
		// Stays 0 until UpdateState has run at least once.
		return 0;
	}
	/// <summary>
	/// 全てのデータを削除する.
	/// </summary>
	public void AllDelete() {
		UpdateState ();
		// Each Delete replaces m_pathList, but this loop keeps the earlier list, so it walks the
		// original snapshot.
		List<string> pathList = m_pathList;
		for (int i = 0; i < pathList.Count; i++) {
			Delete(pathList[i], true);
		}
		m_pathList = null;
	}
	/// <summary>
	/// 一つデータを返す
	/// </summary>
	/// <returns>The one.</returns>
	public string GetOne(){
		if (m_pathList != null && m_pathList.Count > 0) {
			// Returns a full path, not a bare file name, so pass isPath true when deleting it.
			return m_pathList [0];
		}
		return string.Empty;
	}
}

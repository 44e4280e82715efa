/*
 * Gathers every Button and Toggle under the object named "Canvas" and keeps one record per
 * control, whose UI callbacks set a clicked flag. Each frame, UpdateState scans the records,
 * stores the index of a flagged one and clears all flags. GetClickID and GetClickName then report
 * that control until the next scan. Toggle records also keep their on state for GetOnListName.
 * RefLesh must run before any click can be seen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEventCtr : SingletonMonoBehaviour<UIEventCtr>
{
	public enum ON
	{
		CLICK = 0,
		TOGGLE_OFF,
		TOGGLE_ON
	}
	public class CtrData
	{
		public string m_name;
		public int m_instID;
		public bool m_OnClick;
		public bool m_ToggleIs;
		public CtrData (string name, int id)
		{
			m_name = name;
			m_instID = id;
			m_OnClick = false;
			m_ToggleIs = false;
		}
		public void CallBack_OnClick ()
		{
			m_OnClick = true;
			Debug.Log ("btn click:" + m_instID);
		}
		public void CallBack_OnChanged (bool value)
		{
			m_OnClick = true;
			m_ToggleIs = value;
			Debug.Log ("tgl click:" + m_instID);
		}
	}

	protected int m_indexOnClick = 0;
	protected List<CtrData> m_list = new List<CtrData> ();

	public void RefLesh ()
	{
		GameObject canvas = GameObject.Find ("Canvas");
		Button[] btns = canvas.GetComponentsInChildren<Button> ();
		foreach (Button btn in btns) {
			CtrData tmp = new CtrData (btn.gameObject.name, btn.gameObject.GetInstanceID ());
			m_list.Add (tmp);
			// The listener is bound to the record just added, so each control flags only its own
			// record.
			btn.onClick.AddListener (m_list [m_list.Count - 1].CallBack_OnClick);
		}
		Toggle[] tgls = canvas.GetComponentsInChildren<Toggle> ();
		foreach (Toggle tgl in tgls) {
			CtrData tmp = new CtrData (tgl.gameObject.name, tgl.gameObject.GetInstanceID ());
			// Seeds the state from the toggle's current value, because onValueChanged reports only
			// later changes.
			tmp.m_ToggleIs = tgl.isOn;
			m_list.Add (tmp);
			tgl.onValueChanged.AddListener (m_list [m_list.Count - 1].CallBack_OnChanged);
		}
	}
	public void Clear ()
	{
		foreach (CtrData tmp in m_list) {
			tmp.m_OnClick = false;
		}
	}

	public void UpdateState ()
	{
		int index = 0;
		// -1 means nothing was flagged. If several records were flagged, the one latest in list
		// order wins: flags at indexes 1 and 3 give 3.
		m_indexOnClick = -1;
		foreach (CtrData tmp in m_list) {
			if (tmp.m_OnClick) {
				m_indexOnClick = index;
			}
			index++;
		}
		// Clearing after the scan means each click is reported by one UpdateState only.
		foreach (CtrData tmp in m_list) {
			tmp.m_OnClick = false;
		}
	}
	//押されたボタンIDを取得
	public int GetClickID ()
	{
		if (m_indexOnClick != -1) {
			return m_list [m_indexOnClick].m_instID;
		}
		return -1;
	}
	//押されたボタン名を取得
	public string GetClickName ()
	{
		if (m_indexOnClick != -1) {
			return m_list [m_indexOnClick].m_name;
		}
		return null;
	}
	//ONになっているトグルのみ取得
	public List<string> GetOnListName ()
	{
		List<string> ret = new List<string> ();
		foreach (CtrData tmp in m_list) {
			if (tmp.m_ToggleIs) {
				ret.Add (tmp.m_name);
			}
		}
		return ret;
	}
	void Update ()
	{
		UpdateState ();
	}
}

/*
 * Builds a two-column help screen from a list fetched from the help API. The first column has one
 * button per category, the second has the subjects of the selected category, and tapping a subject
 * opens a dialog with its text. SceaneStart loads the data, then CreateList fills both columns and
 * pre-selects category id 1. The selected category button is disabled and greyed, and
 * selectTopListId remembers it so the next selection can restore it. Every lookup reads the same
 * response list, where each entry carries a category dictionary and a list of help items.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class HelpScene : MainSceneBase
{
	public Transform List1Root;
	public GameObject List1Node;

	public Transform List2Root;
	public GameObject List2Node;

    /// <summary>
    /// 選択されてるヘルプリストのid
    /// </summary>
    public int selectTopListId;

	protected override void SceaneAwake()
	{
		www = gameObject.AddComponent<WWW_Array>();
	}

	protected override IEnumerator SceaneStart()
	{
		// -1 means no category is selected yet, so the first SetList2 call has no previous button
		// to restore.
		this.selectTopListId = -1;

		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "help/get_list/", true));

		CreateList (www.m_List);

		// Found by hierarchy path after the lists are built; onList1Click needs it to reset the
		// scroll position of the subject column.
		list2 = GameObject.Find ("GUI/Canvas/BackScreen/Wrap/DoubleArea/List2/Scrollarea").GetComponent<ScrollRect>();

        //ヘッダを設定する
        GetHeader().SetBackButtonScene(SCENE_INDEX.MenuScene);

		yield return null;
	}

	protected override void SceaneOnDestroy()
	{
	}

	private WWW_Array www = null;

	private IList HelpData;
	private ScrollRect list2;

	private void CreateList(IList data)
	{
		HelpData = data;
		SetList1 ();
		SetList2 (1);
	}

	public void SetList1()
	{
		GameObject item = null;

		for(int i=0;i<HelpData.Count;i++){
			Dictionary<string,object> node = (Dictionary<string,object>)www.m_List [i];

			Dictionary<string,object> category = (Dictionary<string,object>)node ["category"];

			item = Instantiate (List1Node);
			// The name suffix is the category id. SetList2 finds the button by "List1Node_" plus
			// the category id.
			item.name = "List1Node_"+Convert.ToInt32(category["id"]);
			item.transform.SetParent (List1Root, false);
			item.transform.GetChild (0).GetChild (0).GetComponent<Text> ().text = Convert.ToString (category ["name"]);
			item.GetComponent<FuncButton> ().param  = Convert.ToInt32(category["id"]);
			item.GetComponent<FuncButton> ().callback = onList1Click;
		}
	}


	public void SetList2(int categoryID){
		
		Transform click;

		// Re-enable the previously selected category and restore its full brightness before
		// greying out the new one.
		if (selectTopListId != -1) {
			click = GameObject.Find ("List1").transform.FindChild ("Scrollarea").FindChild ("Content").FindChild ("List1Node_" + selectTopListId);
			if (click != null) {
				click.GetComponent<Button> ().enabled = true;
				click.GetComponent<Button> ().image.color = new Color (1.0f,1.0f,1.0f,1.0f);
			}
		}

		click = GameObject.Find ("List1").transform.FindChild ("Scrollarea").FindChild ("Content").FindChild ("List1Node_" + categoryID);
		if (click != null) {
			click.GetComponent<Button> ().enabled = false;
			click.GetComponent<Button> ().image.color = new Color (0.5f,0.5f,0.5f,1.0f);
		}
		selectTopListId = categoryID;

		GameObject item = null;

		Dictionary<string,object> node;
		Dictionary<string,object> category;

		// Destroy takes effect at the end of the frame, so the old subject rows vanish then, after
		// the new rows have been added.
		foreach (Transform child in List2Root) {
			GameObject.Destroy(child.gameObject);
		}

        System.Collections.Generic.List<object> helpList = null;
        for(int i=0;i<HelpData.Count;i++){
			node = (Dictionary<string,object>)www.m_List [i];
			category = (Dictionary<string,object>)node ["category"];

            // If several categories share this id, the list of the last one wins.
            if (categoryID == Convert.ToInt32(category["id"]))
            {
                helpList = (System.Collections.Generic.List<object>)node["list"];
            }
        }

        // An id with no matching category leaves the subject column empty, even though its button,
        // if found above, is already marked as selected.
        if (helpList == null) {
			return;
		}

        for (int i = 0; i < helpList.Count; i++)
        {
            Dictionary<string, object> help = (Dictionary<string, object>)helpList[i];

            item = Instantiate(List2Node);
            item.transform.SetParent(List2Root, false);
            item.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Convert.ToString(help["subject"]);
            item.GetComponent<FuncButton>().param = Convert.ToInt32(help["id"]);
            item.GetComponent<FuncButton>().callback = onList2Click;
        }
    }

	public void onList1Click(int id)
	{
		SetList2 (id);
		// Setting the scrollbar to 1 keeps the new subject list from opening at the previous
		// list's scroll offset.
		list2.verticalScrollbar.value = 1;
        // サウンド
        SoundManager.Instance.PlaySE("0207", false, 0f);
    }

	public void onList2Click(int id)
	{
		Dictionary<string,object> node;
		IList helplist = null;
		// Searches every category for the subject id, and each match opens its own dialog.
		for (int i = 0; i < HelpData.Count; i++) {
		    node = (Dictionary<string,object>)www.m_List [i];
			helplist = (List<object>)node ["list"];
			for (int j = 0; j < helplist.Count; j++) {
                Dictionary<string, object> help = (Dictionary<string, object>)helplist[j];
                if (id == Convert.ToInt32(help["id"]))
                {
                    // The subject becomes a centred size-27 heading placed before the message
                    // body.
                    string message_title = "<al=\"center\"><size=27>" + Convert.ToString(help["subject"]) + "</size></al>";
                    string message = Convert.ToString(help["message"]);
                    DialogManager.Instance.HelpImage (GameObject.Find("OverUI"), message_title + message, () => { });
                }
			}
		}
	}
}

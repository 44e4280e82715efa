/*
 * FAQ screen: it fetches the list from the server, adds one child under ListRoot per entry,
 * appends a button that opens the FAQ web page, and points the header back button at the menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// @class QAScene
/// @brief QAScene Class
public class QAScene : MainSceneBase
{
	private WWW_Array www;

	public Transform ListRoot;
	public GameObject QAPanelPrefab;
	public GameObject QASeparatorPrefab;
	public GameObject QAOtherPrefab;

	protected override void SceaneAwake()
	{
		www = this.gameObject.AddComponent<WWW_Array>();
	}

	protected override IEnumerator SceaneStart()
	{
		//Server側
        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "qa/get_list/"));
		SetList(www.m_List);

		SetOtherButton();

		GetHeader().SetBackButtonScene(SCENE_INDEX.MenuScene);

		yield return null;
	}

	protected override void SceaneOnDestroy(){}

	public void SetList(IList data)
	{
		GameObject obj;
		Dictionary<string, object> dict;

		RectTransform parent = ListRoot.GetComponent<RectTransform>();
		VerticalLayoutGroup group = ListRoot.GetComponent<VerticalLayoutGroup>();
		// Entries wrap to the list's inner width; e.g. a 640 wide root with 20 padding on each
		// side gives 600.
		float width = parent.rect.width - group.padding.left - group.padding.right;

		for(int i = 0; i < data.Count; i++)
		{
			dict = data[i] as Dictionary<string, object>;
			// Type 1 is a heading-style entry, type 2 a Q and A pair and type 3 a separator; any
			// other type adds nothing.
			switch(Convert.ToInt32(dict["type"]))
			{
				case 1:
				{
					obj = Instantiate(QAPanelPrefab);
					obj.transform.SetParent(ListRoot, false);
					obj.GetComponent<QAPanel>().Set(dict["question"].ToString(), dict["answer"].ToString(), width);
					break;
				}
				case 2:
				{
					obj = Instantiate(QAPanelPrefab);
					obj.transform.SetParent(ListRoot, false);
					obj.GetComponent<QAPanel>().SetQA(dict["question"].ToString(), dict["answer"].ToString(), width);
					break;
				}
				case 3:
				{
					obj = Instantiate(QASeparatorPrefab);
					obj.transform.SetParent(ListRoot, false);
					break;
				}
			}
		}
	}

	public void SetOtherButton()
	{
		// Called after SetList, so this button ends up last in the list.
		GameObject obj = Instantiate(QAOtherPrefab);
		obj.transform.SetParent(ListRoot, false);
		obj.transform.FindChild("Button").GetComponent<FuncButton>().callback = onOtherButton;
	}

	/// <summary>
	/// The int parameter only matches the FuncButton callback signature and is not used.
	/// </summary>
	public void onOtherButton(int dummy)
	{
		Application.OpenURL(GameDefine.URL_QA);
	}
}

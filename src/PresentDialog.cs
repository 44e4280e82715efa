/*
 * Shows presents as one instantiated node each under container and keeps their number in
 * presentCount. The count is displayed as n/200, along with the help text and the state of the
 * receive-all button. A receive tap on a node is passed on through receiveCallback. DeleteNode
 * removes a node by present id and returns its child index, so the caller can remove the same
 * entry from its own list.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
/// <summary>
/// プレゼントダイアログ
/// </summary>
public class PresentDialog : DialogBase
{
    public GameObject nodePrefab; // ノードのプレハブ
    public GameObject separaterPrefab; // 区切り線のプレハブ
    public GameObject container; // ノードインスタンスの親オブジェクト
    public GameObject helpText;

    // 受け取り決定コールバック
    public Action<int> receiveCallback;
    public Action allReceiveCallback;

    // 終了コールバック
    public Action closeCallback;

    /// <summary>
    /// Set from the list length in SetData and lowered by one for each deleted node, not recounted
    /// from the container's children.
    /// </summary>
    public int presentCount;

    public void onOpen()
    {
        Open();
    }

    public void onClose()
    {
        // The dialog is closed before closeCallback runs, so the callback sees it already closed.
        Close();
        if (closeCallback != null)
        {
            closeCallback();
        }
    }


	public void SetData(List<T_UserPresentRecord> dataList)
    {
		presentCount = dataList.Count;
		for(int i = 0; i < presentCount; i++)
		{
			AddNode(dataList[i]);
			
		}

		UpdateDlgInfo();
    }
	
	void AddNode( T_UserPresentRecord data )
	{
		GameObject nodeObject = Instantiate<GameObject>(nodePrefab);
		
		nodeObject.transform.SetParent(container.transform, false);

		PresentNode node = nodeObject.GetComponent<PresentNode>();
		if (node != null)
		{
			node.SetPresentData(data);
			node.receiveCallback = onReceiveButton;
		}
		else
		{
			Debug.LogError("PresentNode is NotFound");
		}
	}
    public void onReceiveButton( int id )
    {
        if (receiveCallback != null)
        {
            receiveCallback(id);
        }
    }

    public void onAllReceiveButton()
    {
		if (allReceiveCallback != null)
		{
			allReceiveCallback();
		}
    }
	public void DeleteNode(string presentIDstr)
	{
		// Takes a comma-separated list. For example, "3,7" deletes the nodes for presents 3 and 7
		// and then refreshes the count once more.
		string[] idStrList = presentIDstr.Split(","[0]);
		for( int i = 0; i < idStrList.Length; i++ )
		{
			DeleteNode(int.Parse(idStrList[i]));
		}
		
		UpdateDlgInfo();
	}
	/// <summary>
	/// ノード削除
	/// </summary>
	/// <param name="presentID">Present I.</param>
	public int DeleteNode(int presentID)
    {
        // A linear search through the container's children. The first node whose presentID matches
        // is destroyed, and its position at the time of the search is returned.
        for (int i = 0; i < container.transform.childCount; i++)
        {
            GameObject node = container.transform.GetChild(i).gameObject;
            PresentNode nodeScript = node.GetComponent<PresentNode>();
            if ( nodeScript.presentID == presentID)
            {
				presentCount--;
				UpdateDlgInfo();
				Destroy(node);
				return i;
            }
        }
		return -1;
    }

    public void UpdateDlgInfo()
    {
        bool existFlag = (presentCount > 0);
        // With no presents left, the receive-all image is greyed out, its Button is disabled and
        // the help text is shown.
        if (!existFlag)
        {
            Image allReceiveBtn = window.transform.Find("allreceive/Image").GetComponent<Image>();
            allReceiveBtn.color = new Color(0.5f, 0.5f, 0.5f, 1);
            transform.FindChild("Window").FindChild("allreceive").GetComponent<Button>().enabled = false;

            helpText.SetActive(true);
        }
        else
        {
            helpText.SetActive(false);
        }

        Text textNum = window.transform.Find("NumFrame/Num").GetComponent<Text>();
        // For example, with 37 presents this shows "37/200".
        textNum.text = presentCount.ToString() + "/200";
    }


}

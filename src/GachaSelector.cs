/*
 * Shows gacha panels in a looping horizontal scroll of three reused nodes, or in a single fixed
 * node when there is at most one panel. SetData fills the nodes and keeps panelData, so UpdateDisp
 * and the arrow sprites can index into it while scrolling. The free-point flag and friend points
 * are pushed to every node.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GachaSelector : InfiniteScrollView<GachaNode>
{
	public Sprite rareLeftArrowSprite;
	public Sprite rareRightArrowSprite;
	public Sprite eventLeftArrowSprite;
	public Sprite eventRightArrowSprite;
	public GameObject nodePrefab;

	GachaPanelData[] panelData;

	#region MonoBehaviour functions

	protected override void Awake()
	{
		base.Awake();
		nodeRoot = transform.Find("Content");
	}
	#endregion

	/// <summary>
	/// With more than one panel, the left node shows the last panel, the middle node the first and
	/// the right node the second, so scrolling wraps. With two panels, both side nodes show panel
	/// 1.
	/// </summary>
	public IEnumerator SetData(GachaPanelData[] panelData, System.Action<int> btnClickAction, bool isPointFree, System.Action<string> infoClickAction = null)
	{
		if(panelData.Length > 1){
			InitLoop(3, panelData.Length, nodePrefab, InfiniteScrollView<GachaNode>.ScrollState.HORIZONTAL);
			yield return StartCoroutine(nodeList[0].SetData(btnClickAction, panelData[panelData.Length-1], infoClickAction));
			yield return StartCoroutine(nodeList[1].SetData(btnClickAction, panelData[0], infoClickAction));
			yield return StartCoroutine(nodeList[2].SetData(btnClickAction, panelData[1], infoClickAction));
		}else{
			InitLoop(1, panelData.Length, nodePrefab, InfiniteScrollView<GachaNode>.ScrollState.NONE);
			yield return StartCoroutine(nodeList[0].SetData(btnClickAction, panelData[0], infoClickAction));
		}
		this.panelData = panelData;

		SetPointGacha(isPointFree);
		
		UpdateArrowBtn();
	}

	public void SetPointGacha(bool isFree)
	{
		for (int i = 0; i < nodeList.Length; i++) {
			nodeList[i].SetPointButton(isFree);
		}
	}

	public void UpdateFriendPt(int friendPt)
	{
		for (int i = 0; i < nodeList.Length; i++) {
			nodeList[i].SetFriendPoint(friendPt);
		}
	}

	protected override void UpdateArrowBtn()
	{
		// Skipped while a page tween plays.
		if (isPlayTween) {	//ページ切り替えアニメ以外のイベント更新
			return;
		}
		base.UpdateArrowBtn();
		if(nodeList[selectIndex].gachaData != null){
			int dataIndex = GetUpdateDataIndex(true);
			// Arrow sprites are named from the neighbouring panels' panelType; for example, type 3
			// gives arrow_r_03.
			rightArrowBtn.image.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("", string.Format("arrow_r_{0:D2}", panelData[dataIndex].panelType));
			dataIndex = GetUpdateDataIndex(false);
			leftArrowBtn.image.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("", string.Format("arrow_l_{0:D2}", panelData[dataIndex].panelType));
		
		}
	}


	/// <summary>
	/// Refills a recycled node with the panel at its new data index.
	/// </summary>
	protected override void UpdateDisp(GachaNode updateNode, int nodeDataIndex)
	{
		base.UpdateDisp(updateNode, nodeDataIndex);
	
		StartCoroutine(updateNode.SetData(panelData[nodeDataIndex]));
	}
}

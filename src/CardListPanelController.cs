/*
 * A Unity UI panel that shows a user's cards as a scrollable list of icons, with filtering,
 * sorting and a card-info dialog. ListFlash builds the RectCardIcon nodes once, one per record in
 * userCardOrginalList. Each later refresh moves every node into the cardPool holder, then moves
 * back under CardListRoot, in order, only the nodes whose ids appear in CardSort's result.
 * CardSort sets cardListMax, and ListFlash stores the sorted list in userCardList, which the
 * long-press dialog pages through. Update then shows or hides each icon by its vertical position
 * relative to the scrolled list. The Set*Callback methods only reach nodes that already exist, so
 * they must run after the first ListFlash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardListPanelController : MonoBehaviour
{
	/// <summary>
	/// Each instance must carry a RectCardIcon whose m_cardIon is set, because ListFlash reads both
	/// right after Instantiate.
	/// </summary>
	public GameObject CardNodePrefab;
	public Action<int> cardPressCallback;
	public Action<int> cardClickCallback;
	public Action<int> cardLongPressCallback;

	//! Local parameter
	public int cardListMax = 0;
	// 使っていないカードを入れておく場所
	public GameObject cardPool;
	/// <summary>
	/// オリジナルの取得したユーザーカード
	/// </summary>
	public List<T_UserCardRecord> userCardOrginalList;
	/// <summary>
	/// ユーザーが今持っているカードリスト
	/// </summary>
	public List<T_UserCardRecord> userCardList;
	/// <summary>
	/// 使ってるRectCardIconリスト。
	/// 最大値で作って　表示、非表示だけを切り替えることで　破棄、作成を減らす
	/// </summary>
	public List<RectCardIcon> rectCardIconList;
	public RectTransform rectCardListRoot;
	public RectTransform rectScrollarea;

	/// <summary>
	/// カードが入っているペインルート
	/// </summary>
	public GameObject CardListRoot
	{
		get;
		private set;
	}

	/// <summary>
	/// ListFlash and Update use the references found here, so Awake must run before them. cardPool
	/// is a new scene-root object that holds the nodes left out of the current list.
	/// </summary>
	private void Awake()
	{
		CardListRoot = transform.FindChild("Scrollarea/CardList").gameObject;
		cardPool = new GameObject();
		cardPool.name = "CardListPanelController::cardPool";
		rectCardListRoot = CardListRoot.GetComponent<RectTransform>();
		rectScrollarea = transform.FindChild("Scrollarea").GetComponent<RectTransform>();
	}
	private void Update()
	{
		// The visible band moves with the scroll offset. For example, with anchoredPosition.y =
		// 300, up = -245 and down = -820, so an icon at local y -600 is shown and one at -100 is
		// hidden.
		float up = 55f - rectCardListRoot.anchoredPosition.y;
		float down = -520f - rectCardListRoot.anchoredPosition.y;

		foreach(RectCardIcon iconRoot in rectCardIconList)
		{
			// 範囲内のものを表示する
			if(down <= iconRoot.m_Rect.localPosition.y && iconRoot.m_Rect.localPosition.y <= up)
			{
				// activeSelf is checked first so SetActive is called only when the state actually
				// changes, not on every frame for every icon.
				if(!iconRoot.m_cardIon.gameObject.activeSelf)
				{
					iconRoot.m_cardIon.gameObject.SetActive(true);
				}
				continue;
			}

			if(iconRoot.m_cardIon.gameObject.activeSelf)
			{
				iconRoot.m_cardIon.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// This excludes the records of excludedCardList that CardSort puts first, because cardListMax
	/// counts only the filtered and sorted part.
	/// </summary>
	public int GetCardNum()
	{
		return cardListMax;
	}

	/// <summary>
	/// Both fields start as the same list. ListFlash later replaces userCardList with the sorted
	/// list. This call does not wait for the refresh; SetUserCardCoroutine does.
	/// </summary>
	public void SetUserCard(List<T_UserCardRecord> userCard, List<T_UserCardRecord> excludedCardList = null,bool showLoadIcon = false)
	{
		userCardOrginalList = userCard;
		userCardList = userCard;
		
		StartCoroutine(this.ListFlash(showLoadIcon, excludedCardList));
	}

	public IEnumerator SetUserCardCoroutine(List<T_UserCardRecord> userCard, List<T_UserCardRecord> excludedCardList = null, bool showLoadIcon = false)
	{
		userCardOrginalList = userCard;
		userCardList = userCard;
		
		yield return StartCoroutine (this.ListFlash(showLoadIcon, excludedCardList));
	}

	public IEnumerator ListFlash(bool showLoadIcon, List<T_UserCardRecord> excludedCardList = null)
	{
		if(showLoadIcon)
		{
			SingletonMonoBehaviour<LoadingIcon>.Instance.Open();
		}

		CardIconObject[] nodes = null;
		
		//! 読み込みキュー作成
		SingletonMonoBehaviour<SpriteMng>.Instance.ClearQueueLoadAsync();

		// Nodes are built only while the list is empty, so later refreshes reuse them. A record
		// with no matching node is simply passed over by the matching loop below.
		if(rectCardIconList.Count == 0)
		{
			rectCardIconList = new List<RectCardIcon>();
			
			List<T_UserCardRecord> list;
			int i;

			list = userCardOrginalList;
			nodes = new CardIconObject[list.Count];
			for(i = 0; i < list.Count; i++)
			{
				GameObject node = Instantiate(CardNodePrefab) as GameObject;
				RectCardIcon nodeRoot = node.GetComponent<RectCardIcon>();
				nodeRoot.m_cardIon.SetUserData(list[i]);
				nodeRoot.m_cardIon.SetDispEditState(GetViewParam(list[i]));
				nodes[i] = nodeRoot.m_cardIon;
				nodes[i].btn.param = list[i].id;
				// This sets OnLongPress as the default long-press handler; SetLongPressCallback
				// overwrites it.
				nodeRoot.CardIcon.btn.longPressCallback = OnLongPress;
				rectCardIconList.Add(nodeRoot);
			}
		}
		
		{
			List<T_UserCardRecord> list;
			int i;
			int j;
			
			// 一度全部破棄
			list = CardSort(userCardOrginalList, excludedCardList);
			// Every node is detached first, so the re-parenting below sees a clean list. Because
			// each matched node is then appended with SetAsLastSibling, sibling order equals the
			// sorted list order.
			for(i = 0; i < rectCardIconList.Count; i++)
			{
				rectCardIconList[i].transform.SetParent(cardPool.transform, false);
			}
			
			//! ユーザデータの順番に記載
			for(i = 0; i < list.Count; i++)
			{
				// Only the first node with the same id is used, because of the break.
				for(j = 0; j < rectCardIconList.Count; j++)
				{
					// 一緒のデータだったら
					if(list[i].id == rectCardIconList[j].m_cardIon.m_userData.id)
					{
						rectCardIconList[j].transform.SetParent(CardListRoot.transform, false);
						rectCardIconList[j].transform.SetAsLastSibling();

						// With sort type 1 (rarity) the icon switches to its rarity display. Every
						// other type shows GetViewParam's value, which is -1 for types without a
						// numeric stat.
						if(GameWork.CardSort.GetSortType() != 1) {
							rectCardIconList[j].m_cardIon.SetDispEditState(GetViewParam(list[i]));
							rectCardIconList[j].m_cardIon.SetDispEditStateRarlity(false);
						}
						else {
							rectCardIconList[j].m_cardIon.SetDispEditStateRarlity(true);
						}

						StartCoroutine(rectCardIconList[j].m_cardIon.UpdateDisp(true));
						break;
					}
				}
			}
			
			// 「親要素の状態が変化すると、子要素のGraphicのDirty(再描画)が実施される」らしい
			((Image)CardListRoot.transform.parent.GetComponent<Image>()).enabled = false;
			((Image)CardListRoot.transform.parent.GetComponent<Image>()).enabled = true;
			
			if(showLoadIcon)
			{
				SingletonMonoBehaviour<LoadingIcon>.Instance.Close(true);
			}

			//! ユーザーカードの情報を保存しておく
			userCardList = list;

			// userCardList now holds the sorted list, with excluded entries first. OnLongPress and
			// SwitchInfoPage take their page indices from it.
			yield return 0;
		}
	}
	
	//// ------------------ Callback ------------------
	///
	public void SetPressCallback(Action<int> func)
	{
		// Icons built by a later ListFlash will not have this callback.
		for (int i = 0; i < rectCardIconList.Count; i++)
		{
			rectCardIconList[i].CardIcon.btn.pressCallback = func;
		}
	}
	
	public void SetClickCallback(Action<int> func)
	{
		for (int i = 0; i < rectCardIconList.Count; i++)
		{
			rectCardIconList[i].CardIcon.btn.clickCallback = func;
		}
	}

	/// <summary>
	/// ロングプレス処理
	/// </summary>
	public void SetLongPressCallback(Action<int> func)
	{
		for(int i = 0; i < rectCardIconList.Count; i++)
		{
			rectCardIconList[i].CardIcon.btn.longPressCallback = func;
		}
	}

	//! カードの売却価格
	public void SetCardObjSellMoney(int userCardID, int money)
	{
		// Only the first node with this id is updated; if no node matches, nothing happens.
		for (int i = 0; i < rectCardIconList.Count; i++)
		{
			CardIconObject card = rectCardIconList[i].CardIcon;
			if (card.m_userData.id == userCardID)
			{
				card.m_cardMoney = money;
				break;
			}
		}
	}
	
	public int GetCardObjSellMoney(int userCardID)
	{
		for (int i = 0; i < rectCardIconList.Count; i++)
		{
			CardIconObject card = rectCardIconList[i].CardIcon;
			if (card.m_userData.id == userCardID)
			{
				return card.m_cardMoney;
			}
		}
		
		// A missing id gives 0, the same result as a stored price of zero.
		return 0;
	}
	
	//// ------------------ Get ------------------
	public CardIconObject GetCardObjByIdx(int idx)
	{
		// idx follows creation order, which is the original list order. ListFlash never reorders
		// rectCardIconList, so this is not the displayed order.
		return rectCardIconList[idx].CardIcon;
	}
	
	public CardIconObject GetCardObjByUserCardID(int userCardID)
	{
		for (int i = 0; i < rectCardIconList.Count; i++)
		{
			CardIconObject card = rectCardIconList[i].CardIcon;
			if (card.m_userData.id == userCardID)
			{
				return card;
			}
		}
		
		return null;
	}
	
	public GameObject GetCardObjRootByUserCardID(int userCardID)
	{
		for (int i = 0; i < rectCardIconList.Count; i++)
		{
			CardIconObject card = rectCardIconList[i].CardIcon;
			if (card.m_userData.id == userCardID)
			{
				return card.transform.parent.gameObject;
			}
		}
		
		return null;
	}
	
	// ソートされた(引数の配列は変更しないので注意)
	/// <summary>
	/// カードのソート
	/// </summary>
	public List<T_UserCardRecord> CardSort(List<T_UserCardRecord> list, List<T_UserCardRecord> excludedList) {
		// The input list is only read. Records are kept if they pass the type, aura and tribe
		// filters of their master record and are not in excludedList. They are sorted by the
		// current sort type, then added after excludedList, which stays in its own order and is
		// not filtered.
		List<T_UserCardRecord> soadList = new List<T_UserCardRecord>();
		List<T_UserCardRecord> list2 = new List<T_UserCardRecord>();
		
		// 条件にあったデータを入れとく
		for (int i = 0; i < list.Count; ++i)
		{
			M_CardRecord mCardRecord = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(list[i].card_id);
			
			// 型
			if (!GameWork.CardSort.GetTypeFilter(mCardRecord.action_type_id)) continue;
			
			// カースト
			if (!GameWork.CardSort.GetAuraFilter(mCardRecord.aura_id)) continue;
			
			// 種族
			if (!GameWork.CardSort.GetTribeFilter(mCardRecord.tribe_id)) continue;

			// Contains uses the record type's equality to decide exclusion.
			if (excludedList == null || !excludedList.Contains(list[i]))
			{
				list2.Add(list[i]);
			}
		}

		// ソートする単位
		switch(GameWork.CardSort.GetSortType()) {
			//レアリティ
		case 1:
			// Higher rarity comes first. For example, rarity 3 against 5 gives 5 - 3 = 2, so b
			// sorts ahead. Ties fall back to BaseSort.
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(a.card_id).rarity;
				int bb = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(b.card_id).rarity;
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
			//カースト
		case 2:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(a.card_id).aura_id;
				int bb = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(b.card_id).aura_id;
				if (aa == bb)
					return BaseSort(a, b);
				// Unlike the other numeric keys, aura_id sorts ascending.
				return (aa - bb);
			});
			break;
			//C/C
		case 3:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(a.card_id).cost;
				int bb = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(b.card_id).cost;
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
			//五十音
		case 4:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				string aa = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(a.card_id).name;
				string bb = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(b.card_id).name;
				if (aa == bb)
					return BaseSort(a, b);
				// string.Compare uses the current culture's ordering.
				return string.Compare(aa, bb);
			});
			
			break;
			//入手順
		case 5:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				// A larger insert_date comes first.
				int aa = a.insert_date;
				int bb = b.insert_date;
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
			//ＬＶ順
		case 6:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = a.level;
				int bb = b.level;
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
			//ＨＰ順
		case 7:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = a.GetHp();
				int bb = b.GetHp();
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
			//ＡＴＫ順
		case 8:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = a.GetAtk();
				int bb = b.GetAtk();
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
			//ＭＰ順
		case 9:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = a.GetMp();
				int bb = b.GetMp();
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
			//ＩＮＴ順
		case 10:
			list2.Sort((T_UserCardRecord a, T_UserCardRecord b)=> {
				int aa = a.GetInt();
				int bb = b.GetInt();
				if (aa == bb)
					return BaseSort(a, b);
				return (bb - aa);
			});
			break;
		// Unknown sort types keep the filtered records in input order.
		default:
			break;
		}


		// 強制リストを追加しておく
		if (excludedList != null)
		{
			// Excluded records always lead the result and are not counted in cardListMax.
			soadList.AddRange(excludedList);
		}
		
		// ソートしたリストを追加しておく
		soadList.AddRange(list2);
		
		// 今のリスト数を保存
		cardListMax = list2.Count;
		return soadList;
	}
	
	// 基本のソート
	private int BaseSort(T_UserCardRecord a, T_UserCardRecord b)
	{
		// Ties are ordered by ascending library sort_id, then by ascending level. For example,
		// equal sort_id with levels 5 and 3 gives 5 - 3 = 2, so the level-3 card comes first.
		int sortId_a = SingletonMonoBehaviour<DB_M_CardLibrary>.Instance.Get(a.card_id).sort_id;
		int sortId_b = SingletonMonoBehaviour<DB_M_CardLibrary>.Instance.Get(b.card_id).sort_id;
		if (sortId_b == sortId_a) {
			sortId_a = a.level;
			sortId_b = b.level;
		}
		
		return sortId_a - sortId_b;
	}

	

	// 表示するやつ
	private int GetViewParam(T_UserCardRecord userCard)
	{
		// Returns the stat matching the current sort type for display on the icon, or -1 for types
		// 2 to 5 and any unknown type.
		int val = 0;
		M_CardRecord mCardRecord = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(userCard.card_id);
		
		switch(GameWork.CardSort.GetSortType()) {
		//! レアリティ
		case 1:
			val = mCardRecord.rarity;
			break;
		//! レベル
		case 6:
			val= userCard.level;
			break;
		//! HP
		case 7:
			val = userCard.GetHp();
			break;
		//! ATK
		case 8:
			val = userCard.GetAtk();
			break;
		//! MP
		case 9:
			val = userCard.GetMp();
			break;
		//! INT
		case 10:
			val = userCard.GetInt();
			break;
		default:
			val = -1;
			break;
		}

		return val;
	}
	#region callback
	/// <summary>
	/// カードのロングプレス
	/// </summary>
	private void OnLongPress(int userCardId)
	{
		// Long presses are ignored while a card info dialog is already shown.
		if(CardInfo.isDisp) {return;}
		
		for(int i = 0; i < rectCardIconList.Count; i++)
		{
			if(rectCardIconList[i].CardIcon.m_userData.id == userCardId)
			{
				// カード情報の表示
				CardInfo cardInfo = SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), rectCardIconList[i].CardIcon.m_userData, rectCardIconList[i].CardIcon, null);
				// The page is the card's position in userCardList, the displayed sorted order.
				cardInfo.SetSwitchInfo(userCardList.IndexOf(rectCardIconList[i].CardIcon.m_userData), SwitchInfoPage);
			}
		}
	}
	
	/// <summary>
	/// カード情報のページ変更
	/// </summary>
	private void SwitchInfoPage(CardInfo info)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207", false, 0f);
		// The page number goes through MathSup.Repeat with the list size before it indexes
		// userCardList. The dialog is then filled from the node with the same id; if none matches,
		// it is left unchanged.
		int new_idx = MathSup.Repeat(info.pageNum, userCardList.Count);
		
		for(int i = 0; i < rectCardIconList.Count; i++)
		{
			if(rectCardIconList[i].CardIcon.m_userData.id == userCardList[new_idx].id)
			{
				info.SetData(userCardList[new_idx], null, rectCardIconList[i].CardIcon, new_idx);
				return;
			}
		}
	}

	public int GetCardIconCount() {
		// This counts every built node, pooled ones included, unlike GetCardNum.
		return rectCardIconList.Count;
	}
	#endregion
}

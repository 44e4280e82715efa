/*
 * Lets the player pick up to GameWork.CardSelect.m_multiMax cards from their card list and returns
 * the picks, in order, through GameWork.CardSelect to the scene named in m_returnScene.
 * SceaneStart first waits for the player's own record. It fills the local deck and card tables
 * from the server when they hold no cards, locks unpickable cards in "free_only" mode, and
 * restores earlier picks. onCardClick, onCastButton and UpdateSort keep userCardIDs packed at the
 * front, with selectNum as its count and each icon numbered by its slot plus one. When a base card
 * is set, the cat preview asks the server for cost and level change, and grays those values out
 * once the picks change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class CardSelectMultiScene : MainSceneBase
{
	/// <summary>
	/// Server access helper added in SceaneAwake; SceaneStart and catPreviewCoroutine read its
	/// m_Dict after each Access coroutine finishes.
	/// </summary>
	WWW_Array		www;

	List<T_UserCardRecord>	rec_UserCard;
	List<T_UserDeckRecord>	rec_Deck;
	T_UserDataRecord		rec_UserData;

	/// <summary>
	/// Picked user card IDs in pick order, packed at the front with 0 in every unused slot; _Enter
	/// copies all 20 entries into GameWork.CardSelect.m_multiID.
	/// </summary>
	int[]					userCardIDs = new int[20];

	CardListPanelController	cardListPanel;
	/// <summary>
	/// Count of non-zero entries in userCardIDs, so it is also the index of the first empty slot.
	/// </summary>
	int						selectNum;
	/// <summary>
	/// Icon count read from the panel after each list build; onCardClick renumbers only icons whose
	/// index is below it.
	/// </summary>
	int						userCardNumStart;
	int						cardNumMax;
	int						cardNum;

	GameObject				catPreviewObject;
	int						previewNeedMoney;
	int						previewFromLevel;
	int						previewToLevel;
	/// <summary>
	/// Set after a successful preview; from then on previewGrayout dims the shown values whenever
	/// the picks change, since they no longer match the server's answer.
	/// </summary>
	bool					isPreviewd;


	protected override void SceaneAwake()
	{
		www = gameObject.AddComponent<WWW_Array>();
	}

	protected override IEnumerator SceaneStart()
	{
		// Polls once per frame until the player's own record is present in the local table.
		do
		{
			rec_UserData = DB_T_UserData.Instance.Get( DB_T_UserData.Instance.m_indexMine );
			yield return 1;
		} while(rec_UserData == null);

		cardNumMax = rec_UserData.card_num_max;

		// カードの情報とデッキを取る
		if(DB_T_UserCard.Instance.GetGroupCount(rec_UserData.id) == 0)
		{
			// The local table holds no cards for this player, so both the deck and card tables are
			// cleared and refilled from the server's response.
			yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/get_user_deck/"));
			DB_T_UserDeck.Instance.AllRemove();
			DB_T_UserCard.Instance.AllRemove();
			DB_T_UserDeck.Instance.AddList((IList)www.m_Dict["deck"]);
			DB_T_UserCard.Instance.AddList((IList)www.m_Dict["card"]);
		}

		rec_UserCard = DB_T_UserCard.Instance.GetByGroup(rec_UserData.id);
		rec_Deck = DB_T_UserDeck.Instance.GetByGroup(rec_UserData.id);

		cardNum = rec_UserCard.Count;

		cardListPanel = GameObject.Find("CardListPanel").GetComponent<CardListPanelController>();
		cardListPanel.SetUserCard(rec_UserCard);
		cardListPanel.SetClickCallback(onCardClick);

		userCardNumStart = cardListPanel.GetCardNum();

		if(GameWork.CardSelect.m_multiMode == "default")
		{
			// 特に何もない
		}
		else if(GameWork.CardSelect.m_multiMode == "free_only")
		{
			// デッキ所属のカードはチェック選択できない

			for(int i = 0; i < rec_Deck.Count; i++)
			{
				// Gathers the deck's 20 slots; 0 marks an empty slot and is skipped below.
				int[]	dck = new int[]
				{
					rec_Deck[i].user_card_id_1,	rec_Deck[i].user_card_id_2,	rec_Deck[i].user_card_id_3,	rec_Deck[i].user_card_id_4,	rec_Deck[i].user_card_id_5,
					rec_Deck[i].user_card_id_6,	rec_Deck[i].user_card_id_7,	rec_Deck[i].user_card_id_8,	rec_Deck[i].user_card_id_9,	rec_Deck[i].user_card_id_10,
					rec_Deck[i].user_card_id_11,rec_Deck[i].user_card_id_12,rec_Deck[i].user_card_id_13,rec_Deck[i].user_card_id_14,rec_Deck[i].user_card_id_15,
					rec_Deck[i].user_card_id_16,rec_Deck[i].user_card_id_17,rec_Deck[i].user_card_id_18,rec_Deck[i].user_card_id_19,rec_Deck[i].user_card_id_20
				};

				for(int j = 0; j < dck.Length; j++)
				{
					if(dck[j] == 0)					{ continue; }

					CardIconObject	ico = cardListPanel.GetCardObjByUserCardID(dck[j]);
					if((null == ico))				{ continue; }

					// Deck cards are locked and labelled, so onCardClick ignores them.
					ico.Lock(true, false);
					ico.SetHelpText("デッキ\n編成中", 25);
				}
			}

			if(GameWork.CardSelect.m_oneID != 0)
			{
				// 合成カードをあらかじめ選んであるならロック
				CardIconObject	ico = cardListPanel.GetCardObjByUserCardID(GameWork.CardSelect.m_oneID);
				if((null != ico))
				{
					ico.Lock(true, false);
				}
			}

			// free have only
			for(int i = 0; i < rec_UserCard.Count; i++)
			{
				if(rec_UserCard[i].is_lock != 0)
				{
					// Cards whose is_lock is not 0 are locked too, leaving only free cards
					// selectable.
					cardListPanel.GetCardObjByUserCardID(rec_UserCard[i].id).Lock(true, false);
				}
			}
		}


		// Keeps an icon's lock state in step when its favorite flag is switched through CardInfo.
		CardInfo.onChangeFaveOn		= icon => { icon.Lock(true, false); };
		CardInfo.onChangeFaveOff	= icon => { icon.Lock(false, false); };


		// 配列を初期化
		for(int i = 0; i < GameWork.CardSelect.m_multiMax; i++)			{ userCardIDs[i] = 0; }

		// 情報を引き継ぐ
		for(int i = 0; i < GameWork.CardSelect.m_multiMax; i++)
		{
			// Carried-over IDs whose icon is missing are dropped. The rest are packed at the front
			// of the array in their original order.
			if(GameWork.CardSelect.m_multiID[i] != 0)
			{
				CardIconObject	card = cardListPanel.GetCardObjByUserCardID(GameWork.CardSelect.m_multiID[i]);
				if(card != null)
				{
					// Kept picks get numbers 1, 2, 3 in order; e.g. m_multiID {5,0,9} with 9's
					// icon absent leaves userCardIDs {5,0,...} and selectNum 1.
					userCardIDs[selectNum] = GameWork.CardSelect.m_multiID[i];
					card.Select(selectNum + 1);
					selectNum++;
				}
			}
		}

		// カード枚数テキストセット
		Text	subText = GameObject.Find("SubWindow").transform.GetChild(0).GetComponent<Text>();
		// Shows the player's card count against the card_num_max limit.
		if(subText)		{ subText.text = ComFunc.GetCardNumText(cardNum, cardNumMax); }

		UpdateInfo();

		// 猫プレビューパネルオブジェクト取得
		catPreviewObject = GameObject.Find("CatPreviewPanel");
		// The cat preview panel is shown only when GameWork.CardSelect.m_isCardCatMode is set.
		if(GameWork.CardSelect.m_isCardCatMode)
		{
			catPreviewObject.SetActive(true);
		}
		else
		{
			catPreviewObject.SetActive(false);
		}

		// selのロード開始
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync("0212"));

		UpdateSortText();

		GetHeader().SetBackButtonScene(GameWork.CardSelect.m_returnScene);

		yield return null;
	}

	protected override void SceaneUpdate()
	{
	}

	protected override void SceaneOnDestroy()
	{
	}

	protected override void SceaneOnGUI()
	{
	}

	/// <summary>
	/// Toggles a card in or out of the picks. Locked cards return at once; a full pick list plays
	/// the error sound and shows the limit dialog; every other click ends with UpdateInfo.
	/// </summary>
	public void onCardClick(int userCardID)
	{
		Debug.Log("Card Press: " + userCardID);

		CardIconObject	card = cardListPanel.GetCardObjByUserCardID(userCardID);
		if(card.IsLock())		{ return; }

		if(card.IsSelect())
		{
			for(int i = 0; i < GameWork.CardSelect.m_multiMax; i++)
			{
				if(userCardIDs[i] == card.m_userData.id)
				{
					userCardIDs[i] = 0;
					card.Select(0);

					selectNum--;

					// 猫プレビューをおいておく
					previewGrayout();

					// 空き位置を詰める
					for(int j = i; j < GameWork.CardSelect.m_multiMax - 1; j++)
					{
						// Shifts later picks down one slot; e.g. picks {7,8,9} with 8 removed at
						// slot 1 become {7,9,0}.
						userCardIDs[j] = userCardIDs[j + 1];
					}
					userCardIDs[GameWork.CardSelect.m_multiMax - 1] = 0;

					// 表示をちゃんと直す
					for(int j = 0; j < userCardNumStart; j++)
					{
						int	num = cardListPanel.GetCardObjByIdx(j).GetSelect();
						// Icons numbered above the removed slot move down one: with numbers 1,2,3
						// and slot 1 removed, 3 becomes 2, while the removed icon already shows 0.
						if(num > i)
						{
							cardListPanel.GetCardObjByIdx(j).Select(num - 1);
						}
					}

					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207");
					break;
				}
			}
		}
		else
		{
			if(selectNum < GameWork.CardSelect.m_multiMax)
			{
				for(int i = 0; i < GameWork.CardSelect.m_multiMax; i++)
				{
					// Because picks stay packed, the first empty slot found is slot selectNum, so
					// a new pick always goes to the end.
					if(userCardIDs[i] == 0)
					{
						userCardIDs[i] = card.m_userData.id;
						card.Select(i + 1);
						selectNum++;

						// 猫プレビューをおいておく
						previewGrayout();

						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207");
						break;
					}
				}
			}
			else
			{
				// The list is full: error sound plus the "cannot select more" dialog.
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0212");
				OverSelectCount();
			}
		}

		UpdateInfo();
	}

	public void onCardLongPress(int userCardID)
	{
	}




	//---------------------------------


	// 決定ボタン
	public void onEnterButton()
	{
		StartCoroutine("_Enter");
	}
	private IEnumerator _Enter()
	{
		// Too few picks only logs and stays in the scene, and only in "default" mode; other modes
		// accept any count, including zero.
		if(selectNum < GameWork.CardSelect.m_multiMin && GameWork.CardSelect.m_multiMode == "default")
		{
			Debug.Log("カード足りなすぎ");
		}
		else if(selectNum > GameWork.CardSelect.m_multiMax)
		{
			OverSelectCount();
		}
		else
		{
			for(int i = 0; i < userCardIDs.Length; i++)
			{
				// All 20 slots are copied, so the trailing zeros also clear IDs left over in
				// m_multiID.
				GameWork.CardSelect.m_multiID[i] = userCardIDs[i];
			}
			GameWork.CardSelect.m_multiCount = selectNum;

			ChangeScene(GameWork.CardSelect.m_returnScene);
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
		}

		yield return 1;
	}


	// キャンセルボタン
	public void onCastButton()
	{
		// Only the first selectNum slots can be non-zero because picks stay packed.
		for(int i = 0; i < selectNum; i++)
		{
			CardIconObject	card = cardListPanel.GetCardObjByUserCardID(userCardIDs[i]);
			if(card != null)	{ card.Select(0); }
			userCardIDs[i] = 0;
		}
		selectNum = 0;

		UpdateInfo();
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");
	}



	// ソートボタン
	public void onSortButton()
	{
		SingletonMonoBehaviour<DialogManager>.Instance.CardSort(GameObject.Find("OverUI"), onSortEnter);
	}

	public void onSortEnter()
	{
		StartCoroutine("UpdateSort");
	}

	/// <summary>
	/// Runs after the sort dialog: waits for the list rebuild, re-registers the click handler, then
	/// renumbers the picks in slot order.
	/// </summary>
	private IEnumerator UpdateSort()
	{
		yield return StartCoroutine(cardListPanel.ListFlash(true));
		cardListPanel.SetClickCallback(onCardClick);

		userCardNumStart = cardListPanel.GetCardNum();

		selectNum = 0;
		for(int i = 0; i < GameWork.CardSelect.m_multiMax; i++)
		{
			if(userCardIDs[i] != 0)
			{
				CardIconObject	card = cardListPanel.GetCardObjByUserCardID(userCardIDs[i]);
				if(card != null)
				{
					card.Select(selectNum + 1);
				}
				// A pick counts even when its icon is absent from the rebuilt list, so its slot
				// and ID are kept.
				selectNum++;

				previewGrayout();
			}
		}
		UpdateSortText();
	}

	public void UpdateSortText()
	{
		Text	txt = GameObject.Find("SortType").transform.FindChild("Text").GetComponent<Text>();
		txt.text = GameWork.CardSort.GetSortTypeText();
	}



	// 決定ボタンの有効化
	public void UpdateInfo()
	{
		// Enter is enabled when any of the 20 slots holds a card; with none it is disabled and
		// dimmed only in "default" mode, and other modes leave it unchanged.
		bool flag = false;

		for(int i = 0; i < 20; i++)
		{
			if(userCardIDs[i] != 0)	{ flag = true; }
		}
		if(flag == true)
		{
			GameObject.Find("Enter").GetComponent<Button>().enabled = true;
			GameObject.Find("Enter/Image").GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f);
		}
		else if(GameWork.CardSelect.m_multiMode == "default")
		{
			GameObject.Find("Enter").GetComponent<Button>().enabled = false;
			GameObject.Find("Enter/Image").GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
		}
	}

	private void OverSelectCount()
	{
		Debug.Log("カード選びすぎ");
		SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "これ以上選択できません");
	}



	// 猫プレビューアイコンが押された
	public void onCatPreviewButton()
	{
		// A preview needs both a base card in m_oneID and at least one pick.
		if(GameWork.CardSelect.m_oneID == 0)		{ return; }
		if(selectNum <= 0)							{ return; }

		// 育成情報を取ってくる
		StartCoroutine(catPreviewCoroutine());
	}

	private IEnumerator catPreviewCoroutine()
	{
		Transform	trans = catPreviewObject.transform;

		string	txt = "";
		string	apiParam = "";

		for(int i = 0; i < GameWork.CardSelect.m_multiMax; i++)
		{
			if(userCardIDs[i] == 0)		{ continue; }
			// Joins the picked IDs with underscores; e.g. slots {12,0,34} give "12_34".
			if(apiParam != "")			{ apiParam += "_"; }
			apiParam += userCardIDs[i].ToString();
		}
		yield return StartCoroutine(www.Access( GameDefine.URL_DOMAIN_API + "card/pre_card_cat/" + GameWork.CardSelect.m_oneID + "/" + apiParam ));
		Dictionary<string, object>	res = www.m_Dict;
		if(System.Convert.ToString(res["status"]) == "OK")
		{
			previewNeedMoney	= System.Convert.ToInt32(res["need_money"]);
			previewFromLevel	= System.Convert.ToInt32(res["before_level"]);
			previewToLevel		= System.Convert.ToInt32(res["after_level"]);

			// 値をセットする	
			if(previewNeedMoney <= rec_UserData.money)
			{
				// The cost is white when the player's money covers it and red when it does not.
				txt = "<color=#FFFFFF>" + previewNeedMoney + "</color>";
			}
			else
			{
				txt = "<color=#FF0000>" + previewNeedMoney + "</color>";
			}
			trans.FindChild("Money").GetChild(0).GetComponent<Text>().text = txt;

			trans.FindChild("Level").FindChild("From").GetComponent<Text>().text = previewFromLevel.ToString();
			// The target level is highlighted only when it is above the current level.
			if(previewFromLevel < previewToLevel)	{ txt = "<color=#FFF000>" + previewToLevel + "</color>"; }
			else									{ txt = "<color=#FFFFFF>" + previewToLevel + "</color>"; }
			trans.FindChild("Level").FindChild("To").GetComponent<Text>().text = txt;

			isPreviewd		= true;
		}


		yield return 0;
	}

	private void previewGrayout()
	{
		// Nothing is dimmed until a preview has been shown.
		if(!isPreviewd)		{ return; }

		// プレビューがある時はグレーアウトさせる
		Transform	trans	= catPreviewObject.transform;
		string		txt		= "";

		txt = "<color=#808080>" + previewNeedMoney + "</color>";
		trans.FindChild("Money").GetChild(0).GetComponent<Text>().text = txt;

		txt = "<color=#808080>" + previewToLevel + "</color>";
		trans.FindChild("Level").FindChild("To").GetComponent<Text>().text = txt;
	}
}

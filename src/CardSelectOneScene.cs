/*
 * Lets the player choose one card, acts according to GameWork.CardSelect.m_oneMode, and then
 * returns to the scene in m_returnScene. In "deck_edit" the choice is sent to the server as the
 * card for slot m_deckCardIndex of deck m_deckID, and onCastButton sends 0 for that slot. In other
 * modes the choice is stored in m_oneID and removed from m_multiID. SceaneStart loads the player's
 * data and cards, refilling the tables from the server when they are empty. It then marks,
 * numbers, grays or locks icons for the mode, and onCardClick uses those flags to refuse picks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class CardSelectOneScene : MainSceneBase
{
	WWW_Array		www;

	List<T_UserCardRecord>	rec_UserCard;
	List<T_UserDeckRecord>	rec_Deck;
	T_UserDataRecord		rec_UserData;

	/// <summary>
	/// Index in rec_Deck of the deck being edited; stays 0 when no deck matches m_deckID.
	/// </summary>
	int						deckIndex;
	/// <summary>
	/// The edited deck's 20 slot IDs, filled only in "deck_edit" mode; 0 marks an empty slot.
	/// </summary>
	int[]					deckCardId;

	CardListPanelController	cardListPanel;

	protected override void SceaneAwake()
	{
		www = gameObject.AddComponent<WWW_Array>();
	}

	protected override IEnumerator SceaneStart()
	{
		// Scratch holder for up to 20 deck-slot icons, overwritten for each deck.
		CardIconObject[]	iconCtrl = new CardIconObject[20];

		do
		{
			// Polls once per frame until the player's own record is present in the local table.
			rec_UserData = DB_T_UserData.Instance.Get( DB_T_UserData.Instance.m_indexMine );
			yield return 1;
		} while(rec_UserData == null);

		// カードの情報とデッキを取る
		if(DB_T_UserCard.Instance.GetGroupCount(rec_UserData.id) == 0)
		{
			yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/get_user_deck/"));
			DB_T_UserDeck.Instance.AllRemove();
			DB_T_UserCard.Instance.AllRemove();
			DB_T_UserDeck.Instance.AddList((IList)www.m_Dict["deck"]);
			DB_T_UserCard.Instance.AddList((IList)www.m_Dict["card"]);
		}

		rec_UserCard = DB_T_UserCard.Instance.GetByGroup(rec_UserData.id);
		rec_Deck = DB_T_UserDeck.Instance.GetByGroup(rec_UserData.id);

		// カード枚数テキストセット
		Text	subText = GameObject.Find("SubWindow").transform.Find("Text").GetComponent<Text>();
		subText.text = ComFunc.GetCardNumText(rec_UserCard.Count, DB_T_UserData.Instance.GetMine().card_num_max);

		cardListPanel = GameObject.Find("CardListPanel").GetComponent<CardListPanelController>();

		if(GameWork.CardSelect.m_oneMode == "default")
		{
			GameObject	cst = GameObject.Find("Cast");
			// The Cast button is hidden in "default" mode.
			cst.SetActive(false);

			cardListPanel.SetUserCard(rec_UserCard);

			// 合成モード入りそうな時は選択枚数を表示してあげる	
			for(int i = 0; i < rec_UserCard.Count; i++)
			{
				// Marks the current base card with a count of 1.
				if(GameWork.CardSelect.m_oneID == rec_UserCard[i].id)
				{
					cardListPanel.GetCardObjByUserCardID(rec_UserCard[i].id).SetDispCountIcon(1);
				}
			}
		}
		else if(GameWork.CardSelect.m_oneMode == "deck_edit")
		{
			for(int i = 0; i < rec_Deck.Count; i++)
			{
				if(rec_Deck[i].deck_id == GameWork.CardSelect.m_deckID)
				{
					deckIndex = i;
					break;
				}
			}

			deckCardId = new int[]
			{
				rec_Deck[deckIndex].user_card_id_1, rec_Deck[deckIndex].user_card_id_2,	rec_Deck[deckIndex].user_card_id_3,	rec_Deck[deckIndex].user_card_id_4,	rec_Deck[deckIndex].user_card_id_5,
				rec_Deck[deckIndex].user_card_id_6,	rec_Deck[deckIndex].user_card_id_7,	rec_Deck[deckIndex].user_card_id_8,	rec_Deck[deckIndex].user_card_id_9,	rec_Deck[deckIndex].user_card_id_10,
				rec_Deck[deckIndex].user_card_id_11,rec_Deck[deckIndex].user_card_id_12,rec_Deck[deckIndex].user_card_id_13,rec_Deck[deckIndex].user_card_id_14,rec_Deck[deckIndex].user_card_id_15,
				rec_Deck[deckIndex].user_card_id_16,rec_Deck[deckIndex].user_card_id_17,rec_Deck[deckIndex].user_card_id_18,rec_Deck[deckIndex].user_card_id_19,rec_Deck[deckIndex].user_card_id_20
			};

			// The list is built from the player's cards together with this deck's records, which
			// onSortEnter passes again on every rebuild.
			cardListPanel.SetUserCard(rec_UserCard, GetDeckCardRecordList());

			for(int i = 0; i < deckCardId.Length; i++)
			{
				iconCtrl[i] = (deckCardId[i] != 0) ? cardListPanel.GetCardObjByUserCardID(deckCardId[i]) : null;
				if(iconCtrl[i])
				{
					// Deck cards are numbered by slot position, so slot 0 shows 1 and empty slots
					// are skipped.
					iconCtrl[i].Select(i + 1);
				}
			}

			// リーダーの変更はこの時だけできる
			if(GameWork.CardSelect.m_deckCardIndex == 0)
			{
				// With the first slot, Cast is hidden, so onCastButton cannot empty that slot.
				GameObject	cst = GameObject.Find("Cast");
				cst.SetActive(false);
			}

			// リアクションは駄目
			for(int i = 0; i < rec_UserCard.Count; i++)
			{
				M_CardRecord	cardMst = DB_M_Card.Instance.Get(rec_UserCard[i].card_id);
				// Cards whose master action_type_id is 5 are grayed out, and onCardClick ignores
				// grayed icons.
				if(cardMst.action_type_id == 5)
				{
					cardListPanel.GetCardObjByUserCardID(rec_UserCard[i].id).SetGrayOut(true);
					continue;
				}
			}
		}
		else
		{
			// 表示先カードリストにリストをセット

			cardListPanel.SetUserCard(rec_UserCard);

			// ロックカードを取得してくる
			for(int i = 0; i < rec_Deck.Count; i++)
			{
				// Every card in every deck is locked, so onCardClick refuses them in this mode.
				iconCtrl[0] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_1);
				iconCtrl[1] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_2);
				iconCtrl[2] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_3);
				iconCtrl[3] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_4);
				iconCtrl[4] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_5);
				iconCtrl[5] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_6);
				iconCtrl[6] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_7);
				iconCtrl[7] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_8);
				iconCtrl[8] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_9);
				iconCtrl[9] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_10);
				iconCtrl[10] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_11);
				iconCtrl[11] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_12);
				iconCtrl[12] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_13);
				iconCtrl[13] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_14);
				iconCtrl[14] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_15);
				iconCtrl[15] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_16);
				iconCtrl[16] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_17);
				iconCtrl[17] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_18);
				iconCtrl[18] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_19);
				iconCtrl[19] = cardListPanel.GetCardObjByUserCardID(rec_Deck[i].user_card_id_20);

				for(int j = 0; j < iconCtrl.Length; j++)
				{
					if(iconCtrl[j] != null)
					{
						iconCtrl[j].Lock(true, false);
					}
				}
			}

			// free have only
			for(int i = 0; i < rec_UserCard.Count; i++)
			{
				if(rec_UserCard[i].is_lock != 0)
				{
					// Cards whose is_lock is not 0 are locked as well.
					cardListPanel.GetCardObjByUserCardID(rec_UserCard[i].id).Lock(true, false);
				}
			}


			GameObject	cst = GameObject.Find("Cast");
			cst.SetActive(false);
		}


		// カードに処理登録
		cardListPanel.SetClickCallback(onCardClick);


		// ヘッダ内戻るボタンの戻り先処理
		GetHeader().SetBackButtonScene(GameWork.CardSelect.m_returnScene);


		UpdateSortText();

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


	// カード用ボタン
	public void onCardClick(int userCardID)
	{
		Debug.Log("Card Press: " + userCardID);

		int				i;
		CardIconObject	card = cardListPanel.GetCardObjByUserCardID(userCardID);

		// Grayed cards are refused in every mode; locked cards are refused only outside
		// "deck_edit".
		if(card.IsGrayOut())	{ return; }

		T_UserCardRecord	userCard = DB_T_UserCard.Instance.GetByID(rec_UserData.id, userCardID);
		M_CardRecord		mcard    = DB_M_Card.Instance.Get(userCard.card_id);

		if(GameWork.CardSelect.m_oneMode == "deck_edit")
		{
			// デッキに入っているカードと同じカードを入れない
			bool	sameFlg = false;
			// Refuses the card when another slot holds a card with the same master ID. The slot
			// holding this exact user card is skipped, so re-picking a card already in the deck
			// passes, and the dialog opens once per match.
			for(int j = 0; j < deckCardId.Length; j++)
			{
				if(deckCardId[j] == 0)			{ continue; }
				if(deckCardId[j] == userCardID)	{ continue; }

				T_UserCardRecord	dckCard = DB_T_UserCard.Instance.GetByID(rec_UserData.id, deckCardId[j]);
				M_CardRecord		dckMst  = DB_M_Card.Instance.Get(dckCard.card_id);
				if(mcard.id == dckMst.id)
				{
					string	text = "デッキに同じカードを複数枚入れることは出来ません。";
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), text);
					sameFlg = true;
				}
			}
			if(sameFlg == false)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
				// Only a card that passed the check is sent to the server.
				StartCoroutine(DeckEditCoroutine(userCardID));
			}
		}
		else
		{
			if(card.IsLock())		{ return; }

			// Tapping the current base card clears m_oneID instead of setting it.
			if(GameWork.CardSelect.m_oneID == userCardID)
			{
				// 同じものをタップしたら解除
				GameWork.CardSelect.m_oneID = 0;
			}
			else
			{
				GameWork.CardSelect.m_oneID = userCardID;

				// 他選択カードの中から候補を探し、登録を解除
				for(i = 0; i < 20; i++)
				{
					// Removes the new base card from the multi-pick list and shifts later IDs down
					// to keep it packed; e.g. {4,7,9} with 7 chosen becomes {4,9,0}.
					if(GameWork.CardSelect.m_multiID[i] == GameWork.CardSelect.m_oneID)
					{
						GameWork.CardSelect.m_multiID[i] = 0;
						for(int j = i; j < 19; j++)
						{
							GameWork.CardSelect.m_multiID[j] = GameWork.CardSelect.m_multiID[j + 1];
						}
						GameWork.CardSelect.m_multiID[19] = 0;
						break;
					}
				}
			}
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");

			// Both the set and the cleared case return to the calling scene.
			ChangeScene(GameWork.CardSelect.m_returnScene);
		}
	}

	private IEnumerator DeckEditCoroutine(int userCardID)
	{
		// Asks the server to put userCardID into slot m_deckCardIndex of deck m_deckID;
		// onCastButton passes 0 here.
		yield return StartCoroutine(www.Access( GameDefine.URL_DOMAIN_API + "user/set_deck_one/" + GameWork.CardSelect.m_deckID + "/" + GameWork.CardSelect.m_deckCardIndex + "/" + userCardID + "/" ));
		if(System.Convert.ToString(www.m_Dict["status"]) == "NG")
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "カードを設定できませんでした", () =>
			{
			});
		}
		else
		{
			// On success the returned deck record, and user data when present, are added to the
			// local tables.
			Dictionary<string, object>	dict = (Dictionary<string, object>)www.m_Dict["data"];

			// ユーザデータのデッキを更新
			DB_T_UserDeck.Instance.Add( (Dictionary<string, object>)dict["user_deck"] );

			// エナジー変化が行われていたらそれも更新
			if(dict.ContainsKey("user_data") == true)
			{
				DB_T_UserData.Instance.Add((Dictionary<string, object>)dict["user_data"]);
			}
		}

		// The scene changes whether or not the server accepted the card.
		ChangeScene(GameWork.CardSelect.m_returnScene);
	}

	// カード長押し
	public void onCardLongPress(int userCardID)
	{
	}

	//---------------------------------

	// 決定ボタン
	public void onEnterButton()
	{
		StartCoroutine("SellCard");
	}
	private IEnumerator SellCard()
	{
		yield return 1;
	}		


	// キャンセルボタン
	public void onCastButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");
		// Sends 0 as the card for the edited slot.
		StartCoroutine(DeckEditCoroutine(0));
	}



	// ソートボタン
	public void onSortButton()
	{
		SingletonMonoBehaviour<DialogManager>.Instance.CardSort(GameObject.Find("OverUI"), onSortEnter);
	}

	public void onSortEnter()
	{
		if(GameWork.CardSelect.m_oneMode == "deck_edit")
		{
			// In deck editing the deck's records are passed again, so the rebuilt list is built
			// the same way as in SceaneStart.
			StartCoroutine(cardListPanel.ListFlash(true, GetDeckCardRecordList()));
		}
		else
		{
			StartCoroutine(cardListPanel.ListFlash(true));
		}
		cardListPanel.SetClickCallback(onCardClick);
		UpdateSortText();
	}

	public void UpdateSortText()
	{
		Text	txt = GameObject.Find("SortType").transform.FindChild("Text").GetComponent<Text>();
		txt.text = GameWork.CardSort.GetSortTypeText();
	}

	/// <summary>
	/// Builds the user card records for the non-empty deck slots in slot order; e.g. slots
	/// {11,0,13} give the records for 11 and 13.
	/// </summary>
	List<T_UserCardRecord> GetDeckCardRecordList()
	{
		List<T_UserCardRecord>	listDeck = new List<T_UserCardRecord>();
		for(int i = 0; i < deckCardId.Length; i++)
		{
			if(deckCardId[i] == 0)						{ continue; }
			listDeck.Add(DB_T_UserCard.Instance.GetByID(rec_UserData.id, deckCardId[i]));
		}

		return listDeck;
	}
}

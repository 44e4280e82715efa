/*
 * Runs a deck-editing tutorial scene. It waits for the player's own user record, reloads decks and
 * cards from the server, shows only the first deck with empty slots, and adds one fixed card icon
 * to the card selection list. Player taps then move the tutorial from DECK_01 to DECK_02 to
 * DECK_03. Each step happens behind a fade-out, and the fade's completion callback opens the next
 * tutorial page. SceaneUpdate pulses the help text, and it moves to the quest scene once the
 * tutorial is idle and the user's tutorial state is QUEST_01.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class DeckTutoScene : MainSceneBase
{
	public GameObject deckNodeRoot = null;
	public GameObject deckNodeObject = null;
	public GameObject leaderCardNodeObject = null;
	public GameObject memberCardNodeObject = null;
	public DeckSelector deckSelectorObject = null;

	private WWW_Array www;
	private List<T_UserCardRecord> rec_UserCard;
	private List<T_UserDeckRecord> rec_Deck;
	private T_UserDataRecord rec_UserData;

	private GameObject cardSelectScene = null;
	private RectTransform leaderCardArea = null;
	private Vector2 leaderCardOrgPos;

	private BattleTutorial m_tutorial = null;
	private bool cardHelpDisp = false;
	private UnityEngine.UI.Text helpText = null;

	/// <summary>
	/// The tween in SceaneStart animates this property by the name "alpha"; SceaneUpdate copies it
	/// into the help text colour while cardHelpDisp is true.
	/// </summary>
	public float alpha { get; set; }

	/**
	 * シーンのAwake事前準備
	 * @param void
	 * @return void
	 */
	protected override void SceaneAwake()
	{
		// Added here so SceaneStart can run its Access coroutine and then read the response from
		// m_Dict.
		this.www = gameObject.AddComponent<WWW_Array>();
	}

	/**
	 * シーンのStart
	 * @param void
	 * @return IEnumerator
	 */
	protected override IEnumerator SceaneStart()
	{
		// Checks once per frame until the player's own record exists, because its id is needed to
		// pick out decks and cards below.
		while ( true )
		{
			rec_UserData = DB_T_UserData.Instance.Get(DB_T_UserData.Instance.m_indexMine);

			yield return 1;

			// データが受け取れたら
			if ( rec_UserData != null )	{
				break;
			}
		}

		yield return StartCoroutine(this.www.Access(GameDefine.URL_DOMAIN_API + "user/get_user_deck/",true));
	
		// Both tables are emptied before the "deck" and "card" lists from the response are added,
		// so only server data remains.
		DB_T_UserDeck.Instance.AllRemove();
		DB_T_UserCard.Instance.AllRemove();
		DB_T_UserDeck.Instance.AddList((System.Collections.IList)this.www.m_Dict["deck"]);
		DB_T_UserCard.Instance.AddList((System.Collections.IList)this.www.m_Dict["card"]);
		
		rec_UserCard = DB_T_UserCard.Instance.GetByGroup(this.rec_UserData.id);
		rec_Deck = DB_T_UserDeck.Instance.GetByGroup(this.rec_UserData.id);

		{
			// デッキを1つにする
			int recCount = rec_Deck.Count;
			// Removing index 1 repeatedly keeps only the first deck: with 3 records, two passes
			// each drop the second entry, leaving one. The rec_Deck[0] access below needs at least
			// one deck.
			for (int i = 1; i < recCount; ++i) {
				rec_Deck.RemoveAt(1);
			}

			// 表示するのは1つなのでリーダーカードのデータだけ残して後は空っぽにして表示
			T_UserDeckRecord firstDeck = rec_Deck[0];
			// SetDeckData is given an empty record so the deck is drawn with no cards; the real
			// first deck is put back afterwards so onCardClick can redraw it.
			rec_Deck[0] = new T_UserDeckRecord();		// 空っぽのデッキデータ
			this.deckSelectorObject.SetDeckData(rec_Deck, 0);

			deckSelectorObject.cardClickCallback = onCardClick;
			deckSelectorObject.cardForceBlank(0, 0);

			rec_Deck[0] = firstDeck;	// データは戻しておく

			// 、、、ちょっと画面を見るように促す
			helpText = deckSelectorObject.transform.Find("HelpText").GetComponent<UnityEngine.UI.Text>();
			this.alpha = 1.0f;
			// Moves alpha between 1.0 and 0.25 every half second, back and forth with no end,
			// until onCardClick kills the tweens.
			Go.to(this, 0.5f, new GoTweenConfig().floatProp("alpha", 0.25f).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineIn));


			// 追加中のカード選択シーンの最後の１枚をここだけで使う
			this.cardSelectScene = GameObject.Find("CardSelectOneScene");
			//	カードアイコン作成（チェック無し）
			var cardIcon = (GameObject.Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/RectCardIcon", -1)) as GameObject).GetComponent<RectCardIcon>();
			// SetParent with false keeps the icon's local layout values instead of its world
			// position.
			cardIcon.transform.SetParent(this.cardSelectScene.transform.FindChild("UIRoot/Wrap/CardListPanel/Scrollarea/CardList"), false);

			LongPressButton btn = cardIcon.CardIcon.btn;

			int carID = 13;

			// The icon uses the player's own copy of the card when one matches; otherwise it falls
			// back to the master card data below.
			for(int i = 0; i < rec_UserCard.Count; ++i)
			{
				if (rec_UserCard[i].card_id == carID)
				{
					// ユーザーが持っているカードデータと一致したら
					cardIcon.m_cardIon.SetUserData(rec_UserCard[i]);
					// The key is the user card record id, not card_id; the button passes it back
					// to the click callback.
					btn.param = rec_UserCard[i].id;			//キーセット
					break;
				}
			}

			if (cardIcon.m_cardIon.m_userData == null)
			{
				// ユーザー持ち無し
				cardIcon.m_cardIon.SetMasterData(DB_M_Card.Instance.Get(carID));
			}

			yield return StartCoroutine(cardIcon.m_cardIon.UpdateDisp(true));

			btn.clickCallback = onCardIconClick;
			// Only a plain click is handled on this icon.
			btn.longPressCallback = null;

		}
		
		// リーダーを選ぶボタンは操作不可能にしておく
		Transform leaderCard = GameObject.Find("LeaderCardArea").transform.Find("Card(Clone)");
		helpText.transform.parent.SetParent(leaderCard);
		{
			Transform buttonTrans = leaderCard.Find("Button");
			// Placing the button last draws it above the help text just moved into the card;
			// disabling its LongPressButton stops leader selection.
			buttonTrans.SetAsLastSibling();
			buttonTrans.GetComponent<LongPressButton>().enabled = false;
		}


		// とりあえずメニューは使わないので閉じる
		this.cardSelectScene.SetActive(false);

		// とりあえずカード選択シーンの効果音
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync("0212"));


		//	BGM再生	MD21
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync("MD21"));

		// チュートリアル開始
		m_tutorial = GameObject.Find("Tutorial").GetComponent<BattleTutorial>();
		m_tutorial.Close();

		// デッキタップするように、、、
		{
			T_UserDataRecord ud = DB_T_UserData.Instance.GetMine();
			// The state is set on the in-memory record; SceaneUpdate reads this same field to
			// detect QUEST_01.
			ud.tuto_state = (int)TUTO_STATE.DECK_01;

			cardHelpDisp = true;
			// Scrolling is turned off, so the card list stays still during the tutorial.
			this.cardSelectScene.transform.FindChild("UIRoot/Wrap/CardListPanel/Scrollarea").GetComponent<UnityEngine.UI.ScrollRect>().enabled = false;
			m_tutorial.Open(TUTO_STATE.DECK_01, 1.0f);
			yield return null;
		}
	}
	
	/**
	 * シーンのUpdate
	 * @param void
	 * @return void
	 */
	protected override void SceaneUpdate()
	{
		if (cardHelpDisp)
		{
			helpText.color = new Color(1.0f, 1.0f, 1.0f, this.alpha);
		}

		// Leave for the quest screen only when the tutorial is idle and the state has reached
		// QUEST_01.
		if (!m_tutorial.IsUpdate())
		{
			T_UserDataRecord ud = DB_T_UserData.Instance.GetMine();
			if (ud.tuto_state == (int)TUTO_STATE.QUEST_01)
			{
				ChangeScene(SCENE_INDEX.QuestScene);
			}

		}

	}

	/**
	 * シーンのOnDestroy事後処理
	 * @param void
	 * @return void
	 */
	protected override void SceaneOnDestroy()
	{
	}

	/**
	 * シーンのOnGUI
	 * @param void
	 * @return void
	 */
	protected override void SceaneOnGUI()
	{
	}

	/* ----------------------------------------- */
	// プロフィールボタンクリック
	public void callProfileButton()
	{
		ChangeScene(SCENE_INDEX.ProfileScene);
	}

	/* ----------------------------------------- */
	// カード一覧へ戻るボタンをクリック
	public void callBackButton()
	{
		ChangeScene(SCENE_INDEX.CardScene);
	}

	public void onDeckEditButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0212");
	}

	/* ----------------------------------------- */
	// メインを変更する
	public void callChangeMainDeck(int deckId)
	{
	}

	/* ----------------------------------------- */
	// 自動生成の決定ボタンを押したとき
	public void callMakeAutoButton(int deckId)
	{
	}

	// カードがクリックされた
	public void onCardClick(int userDeckId, int cardIndex, T_UserCardRecord userCard)
	{
		// Only a tap on slot 0 advances the tutorial; taps on other slots just play a sound.
		if (cardIndex == 0)
		{
			cardHelpDisp = false;
			// Stops the looping alpha tween before the help text is hidden.
			Go.killAllTweensWithTarget(this);
			helpText.gameObject.SetActive(false);
			m_fade.FadeOut();

			// Runs after the fade-out completes: it opens the DECK_02 page, shows the card list
			// again, redraws the restored first deck and fades back in.
			m_fade.SetOnComp(()
				=>
				{
					m_tutorial.Open(TUTO_STATE.DECK_02, 0.0f);
					cardSelectScene.SetActive(true);
					deckSelectorObject.SetDeckData(rec_Deck, 0);
					m_fade.FadeIn();
				});

			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0212");
		}

	}

	public void onCardIconClick(int param)
	{
		// The arrow is hidden at once, before the fade starts.
		m_tutorial.SetArrowEnable(false);
		m_fade.FadeOut();
		m_fade.SetOnComp(() 
			=> 
			{
				cardSelectScene.SetActive(false);
				// Unblanks the leader card after the card list closes, then the DECK_03 page
				// opens.
				GameObject.Find("LeaderCardArea").transform.FindChild("Card(Clone)").GetComponent<CardObject>().SetBlank(false);
				cardHelpDisp = false;
				m_fade.FadeIn();
				m_tutorial.Open(TUTO_STATE.DECK_03, 1.0f);
			}
		);

	}
}

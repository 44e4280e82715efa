/*
 * Runs the card sell screen. SceaneStart loads the player's cards and decks, fetching both from
 * the server when the local cache has no cards for this user. It then fills the card list, asks
 * the server for each card's sell price, and locks cards that sit in a deck or are flagged locked.
 * Clicks go to onCardClick, which keeps up to ten selections in two parallel slot arrays and shows
 * each slot's 1-based number on its icon. onEnterButton asks for confirmation, SellCard posts the
 * slots to the server, and UpdateSort renumbers the kept selection after a re-sort.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardSellScene : MainSceneBase
{
	/// <summary>
	/// Parallel selection slots. userCardIDs holds each selected card's m_userData.id, with 0 for
	/// empty. userCardIdxs holds the ID passed to onCardClick, with -1 for empty. The add and
	/// remove steps keep filled slots packed from index 0.
	/// </summary>
	int[]								userCardIDs = new int[ 10 ];
	int[]								userCardIdxs = new int[ 10 ];
	const int							SELL_SELECT_MAX	= 10;
	/// <summary>
	/// Any selected card at or above this rarity adds the rare-card warning to the sell
	/// confirmation.
	/// </summary>
	const int							SELL_ANNOUNCE_RARITY = 3;

	WWW_Array							www;
	List< T_UserCardRecord >			rec_UserCard;
	List< T_UserDeckRecord >			rec_Deck;
	T_UserDataRecord					rec_UserData;

	CardListPanelController	cardListPanel;

	/// <summary>
	/// selectNum counts the filled slots. userCardNum is the owned count shown against userCardMax.
	/// userCardNumStart is how many icons the renumbering loop in onCardClick walks; it is set at
	/// start and after each sort.
	/// </summary>
	int							selectNum;
	int							userCardNum;
	int							userCardNumStart;
	int							userCardMax;

	// Overrides -------------------------------------
	protected override void SceaneAwake()
	{
		www = gameObject.AddComponent< WWW_Array >();

		//お気に入り切り替え時のコールバックを設定
		CardInfo.onChangeFaveOn = (icon) =>
		{
			// Favouriting locks the icon, and onCardClick ignores locked icons, so favourited
			// cards cannot be picked for sale.
			icon.Lock( true, false );
		};
		CardInfo.onChangeFaveOff = (icon) =>
		{
			icon.Lock( false, false );
		};
	}

	protected override IEnumerator SceaneStart()
	{
		// Polls once per frame until the player's own user data record exists; everything below
		// reads from it.
		do
		{
			rec_UserData = DB_T_UserData.Instance.Get( DB_T_UserData.Instance.m_indexMine );
			yield return 1;
		}while( rec_UserData == null );

		//通信に行く
		if( DB_T_UserCard.Instance.GetGroupCount( rec_UserData.id ) == 0 ){
			// Runs only when no cards are cached for this user. The deck and card caches are both
			// cleared and refilled from the same response.
			yield return StartCoroutine( www.Access( GameDefine.URL_DOMAIN_API + "user/get_user_deck/" ) );

			//デッキは最大4つしかないので直接詰める
			DB_T_UserDeck.Instance.AllRemove();
			DB_T_UserCard.Instance.AllRemove();
			DB_T_UserDeck.Instance.AddList( (IList)www.m_Dict[ "deck" ] );
			DB_T_UserCard.Instance.AddList( (IList)www.m_Dict[ "card" ] );
		}

		rec_UserCard = DB_T_UserCard.Instance.GetByGroup( rec_UserData.id );
		rec_Deck = DB_T_UserDeck.Instance.GetByGroup( rec_UserData.id );

		userCardNum = rec_UserCard.Count;
		// Fixes how many icons the renumbering loop in onCardClick scans.
		userCardNumStart = userCardNum;
		userCardMax = DB_T_UserData.Instance.GetMine().card_num_max;

		UpdateInfo();

		cardListPanel = GameObject.Find( "CardListPanel" ).GetComponent< CardListPanelController >();
		cardListPanel.SetUserCard( rec_UserCard, null, false );
		cardListPanel.SetClickCallback( onCardClick );

		// Joins the user card IDs in list order with underscores, so IDs 12, 40, 7 give "12_40_7".
		// The returned money values are matched back by position: the i-th value goes to the i-th
		// icon.
		string				param = string.Empty;
		int i;
		for( i = 0; i < userCardNum; i++ ){

			if( i > 0 ){ param += "_"; }
			param += cardListPanel.GetCardObjByIdx( i ).m_userData.id;
		}
		yield return StartCoroutine( www.Access( GameDefine.URL_DOMAIN_API + "user/get_card_sell_money/" + param ) );

		var	list = (IList)www.m_Dict[ "money" ];
		for( i = 0; i < list.Count; i++ ){
			cardListPanel.SetCardObjSellMoney( cardListPanel.GetCardObjByIdx( i ).m_userData.id, int.Parse( list[ i ].ToString() ) );
		}

		//デッキ編成中、ロック中のアイコンにチェック
		CardIconObject[]	iconCtl= new CardIconObject[ 4 * 5 ];
		// Each deck has twenty member slots. A lookup that returns null is skipped, and every icon
		// found is locked and labelled as in a deck. The iconCtl buffer is overwritten for each
		// deck.
		for( i = 0; i < rec_Deck.Count; i++ ){

			iconCtl[  0 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_1 );
			iconCtl[  1 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_2 );
			iconCtl[  2 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_3 );
			iconCtl[  3 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_4 );
			iconCtl[  4 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_5 );
			iconCtl[  5 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_6 );
			iconCtl[  6 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_7 );
			iconCtl[  7 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_8 );
			iconCtl[  8 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_9 );
			iconCtl[  9 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_10 );
			iconCtl[ 10 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_11 );
			iconCtl[ 11 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_12 );
			iconCtl[ 12 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_13 );
			iconCtl[ 13 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_14 );
			iconCtl[ 14 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_15 );
			iconCtl[ 15 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_16 );
			iconCtl[ 16 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_17 );
			iconCtl[ 17 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_18 );
			iconCtl[ 18 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_19 );
			iconCtl[ 19 ] = cardListPanel.GetCardObjByUserCardID( rec_Deck[ i ].user_card_id_20 );

			for( int j = 0; j < iconCtl.Length; j++ ){
				if( iconCtl[ j ] != null ){
					iconCtl[ j ].Lock( true, false );
					iconCtl[ j ].SetHelpText( "デッキ\n編成中", 25 );
				}
			}
		}
		for( i = 0; i < rec_UserCard.Count; i++ ){
			// Server-flagged locked cards are locked too. The lookup result is used without a null
			// check, so each record in rec_UserCard needs an icon in the list.
			if( rec_UserCard[ i ].is_lock != 0 ){
				cardListPanel.GetCardObjByUserCardID( rec_UserCard[ i ].id ).Lock( true, false );
			}
		}

		// Empties all ten slots before any selection is made.
		for( i = 0; i < 10; i++ ){
			userCardIDs[ i ] = 0;
			userCardIdxs[ i ] = -1;
		}
		// Preloads the sound played when the ten-card limit is hit.
		yield return StartCoroutine( SoundManager.Instance.LoadSEAsync( "0212", -1 ) );

		UpdateSortText();

		GetHeader().SetBackButtonScene( SCENE_INDEX.CardScene );
		yield return null;
	}

	public int GetSellMoney()
	{
		// Sums the sell price of the filled slots, looking each one up by the ID stored in
		// userCardIdxs; with nothing selected it returns 0.
		int				ret = 0;
		for( int i = 0; i < selectNum; i++ ){
			ret += cardListPanel.GetCardObjSellMoney( userCardIdxs[ i ] );
		}
		return( ret );
	}

	//画面情報更新(連続なら未選択番号を1つ位置移動するのが手間なので、ここでは更新しない)
	public void UpdateInfo()
	{
		// Refreshes money, the owned/max card count, the selection's total price and the Enter
		// button. Enter is enabled at full colour only while at least one card is selected;
		// otherwise it is disabled and greyed to half brightness.
		GameObject.Find( "HaveMoney" ).transform.GetChild( 0 ).GetComponent< Text >().text =rec_UserData.money.ToString();
		GameObject.Find( "SubWindow" ).transform.GetChild( 0 ).GetComponent< Text >().text = ComFunc.GetCardNumText( userCardNum, userCardMax );
		GameObject.Find( "Info" ).transform.GetChild( 0 ).GetComponent< Text >().text = GetSellMoney().ToString();
		if( selectNum > 0 ){
			GameObject.Find( "Enter" ).GetComponent< Button >().enabled = true;
			GameObject.Find( "Enter/Image" ).GetComponent< Image >().color = new Color( 1, 1, 1 );
		}
		else{
			GameObject.Find( "Enter" ).GetComponent< Button >().enabled = false;
			GameObject.Find( "Enter/Image" ).GetComponent< Image >().color = new Color( 0.5f, 0.5f, 0.5f );
		}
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

	public void onCardClick( int userCardID )
	{
		// Toggles the clicked card in or out of the selection. Locked icons (deck members, locked
		// or favourited cards) are ignored. Every other path ends by refreshing the info panel.
		Debug.Log( "Card Press: " + userCardID );

		CardIconObject	card = cardListPanel.GetCardObjByUserCardID( userCardID );

		if( card.IsLock() ){ return; }

		if( card.IsSelect() ){

			//消す
			for( int i = 0; i < SELL_SELECT_MAX; i++ ){
				if( userCardIDs[ i ] == card.m_userData.id ){

					// Removal clears the slot, shifts later slots down one and empties the last
					// slot. Example: slots [A,B,C] showing 1,2,3; removing B (i = 1) leaves [A,C],
					// and C's number 3 is greater than 1, so it becomes 2. B already shows 0 and
					// is skipped.
					userCardIDs[ i ] = 0;
					userCardIdxs[ i ] = -1;
					card.Select( 0 );
					selectNum--;

					//空白うめる(他に空白を詰めながら一つずつ前に移動する方式にしたので、書き方がこれだけでよくなった)
					for( int j = i; j < SELL_SELECT_MAX - 1; j++ ){
						userCardIDs[ j ] = userCardIDs[ j + 1 ];
						userCardIdxs[ j ] = userCardIdxs[ j + 1 ];
					}
					userCardIDs[ SELL_SELECT_MAX - 1 ] = 0;
					userCardIdxs[ SELL_SELECT_MAX - 1 ] = -1;

					//繰り上げた数字の表示をさせる(数字を-1する)
					for( int j = 0; j < userCardNumStart; j++ ){
						// Only the first userCardNumStart icons are scanned, so that count must
						// match the list's current size.
						int icon_select =  cardListPanel.GetCardObjByIdx( j ).GetSelect();
						if( icon_select > i ){
							cardListPanel.GetCardObjByIdx( j ).Select( icon_select - 1 );
						}
					}

					SoundManager.Instance.PlaySE( "0207" );
					break;
				}
			}
		}
		else if( selectNum < SELL_SELECT_MAX ){	//足りないときだけ挿入

			//付け足す
			for( int i = 0; i < SELL_SELECT_MAX; i++ ){
				// Because slots are packed, the first empty slot is at index selectNum, and the
				// icon shows that slot's 1-based position.
				if( userCardIDs[ i ] == 0 ){
					userCardIDs[ i ] = card.m_userData.id;
					userCardIdxs[ i ] = userCardID;
					card.Select( i + 1 );
					selectNum++;
					SoundManager.Instance.PlaySE( "0207" );

					break;
				}
			}
		}
		else{
			// The selection is full, so only a warning sound and a dialog appear; nothing else
			// changes.
			SoundManager.Instance.PlaySE( "0212" );
			DialogManager.Instance.Normal( GameObject.Find( "OverUI" ), "これ以上選択できません" );
		}
		//ロックしちゃうと、色はそのままできるんで、ここで色つけはしない…ほしいときは、▼のときと同じで1回はずす

		UpdateInfo();
	}

	//リセットボタン
	public void onUnsetAll()
	{
		//これだけ入ってるのです…どう書こうか…
		for( int i = 0; i < selectNum; i++ ){
			// Clears the first selectNum slots and their icon marks, stopping at the first slot
			// whose stored ID is not positive. selectNum is then set to 0 however far the loop
			// got.
			if( userCardIdxs[ i ] > 0 ){
				CardIconObject	card = cardListPanel.GetCardObjByUserCardID( userCardIdxs[ i ] );
				card.Select( 0 );

				userCardIDs[ i ] = 0;
				userCardIdxs[ i ] = -1;
			}else{
				break;
			}
		}
		selectNum = 0;
		UpdateInfo();
	}

	public void onEnterButton()
	{
		// Checks the selection for rarity at or above SELL_ANNOUNCE_RARITY and for cards with
		// experience or a level above 1. Each case adds one warning line to the confirmation
		// dialog, and Yes starts SellCard.
		string				msg = "選択した" + selectNum + "枚のカードを売却します。\nよろしいですか？";
		string				attention = string.Empty;
		bool				isWarn1 = false;
		bool				isWarn2 = false;
		int					i;

		for( i = 0; i < selectNum; i++ ){
			CardIconObject	card = cardListPanel.GetCardObjByUserCardID( userCardIdxs[ i ] );

			if( card.GetMasterData().rarity >= SELL_ANNOUNCE_RARITY ){
				isWarn1 = true;
			}
			if( card.m_userData.exp > 0 || card.m_userData.level > 1 ){
				isWarn2 = true;
			}
		}
		if( isWarn1 ){ attention += "★３以上のレアカードが含まれています。\n"; }
		if( isWarn2 ){ attention += "強化済カードが含まれています。"; }

		DialogManager.Instance.YesNo(
			GameObject.Find( "OverUI" ),
			msg,
			() =>{
				// Started by name, so the coroutine is found as the SellCard method on this
				// component.
				StartCoroutine( "SellCard" );
			},
			null,
			string.Empty,
			string.Empty,
			string.Empty,
			attention );
	}

	IEnumerator SellCard()
	{
		string				param = string.Empty;

		if( selectNum > 0 ){
			// All ten slots are sent, empty ones as 0. Two selected cards 5 and 9 give
			// "5_9_0_0_0_0_0_0_0_0".
			for( int i = 0; i < userCardIDs.Length; i++ ){
				if( i > 0 ){ param += "_"; }
				param += userCardIDs[ i ];
			}
			yield return StartCoroutine( www.Access( GameDefine.URL_DOMAIN_API + "user/card_sell/" + param ) );

			//売却できなかった場合
			if( www.m_Dict[ "status" ].ToString() == "NG" ){
				// On NG the error is logged and a failure dialog is shown; the selection and local
				// data are left as they were.
				Debug.Log( "カード売却エラー: " + www.m_Dict[ "error_text" ] );
				DialogManager.Instance.Normal( GameObject.Find( "OverUI" ), "売却に失敗しました。", () =>{ } );
			}
			else{	//ユーザーデータを更新して終わり
				DB_T_UserData.Instance.Add( (Dictionary< string, object >)www.m_Dict[ "user_data" ] );
				// The record is fetched again because Add stores a new one, and the owned count
				// now comes from the server's card_num.
				rec_UserData = DB_T_UserData.Instance.GetMine();//ポインタの指先が変わるのでもう一度つかむ

				//通常こっち
				userCardNum = rec_UserData.card_num;

				for( int i = 0; i < selectNum; i++ ){
					// Each sold card is cleared from GameWork.CardSelect's single ID and from all
					// 20 multi slots. Its icon root is hidden and its record is removed from the
					// local card cache.
					if( GameWork.CardSelect.m_oneID == userCardIdxs[ i ] ){
						GameWork.CardSelect.m_oneID = 0;
					}
					for( int j = 0; j < 20; j++ ){
						if( GameWork.CardSelect.m_multiID[ j ] == userCardIdxs[ i ] ){
							GameWork.CardSelect.m_multiID[ j ] = 0;
						}
					}
					cardListPanel.GetCardObjRootByUserCardID( userCardIdxs[ i ] ).SetActive( false );
					DB_T_UserCard.Instance.Sub( rec_UserData.id, userCardIDs[ i ] );

					userCardIDs[ i ] = 0;
				}

				selectNum = 0;
				UpdateInfo();
				DialogManager.Instance.Normal( GameObject.Find( "OverUI" ), "売却しました。", () =>{ } );
			}
		}
		else{
			// With nothing selected, the coroutine only logs and ends.
			Debug.Log( "カード足りなすぎ" );
		}

		yield return null;
	}

	public void onSortButton()
	{
		DialogManager.Instance.CardSort( GameObject.Find( "OverUI" ), onSortEnter );
	}

	public void onSortEnter()
	{
		StartCoroutine( "UpdateSort" );
	}
	IEnumerator UpdateSort()
	{
		// Reloads the list after a sort, reattaches the click callback and recounts the icons. It
		// then re-marks the kept selection from userCardIDs in slot order. A selected card without
		// an icon still counts, so the numbers stay aligned with the slots.
		yield return StartCoroutine( cardListPanel.ListFlash( true ) );

		cardListPanel.SetClickCallback( onCardClick );

		//ここ以下は、ここでないとだめだt
		userCardNumStart = cardListPanel.GetCardNum();
		selectNum = 0;
		// The loop runs over the SELL_SELECT_MAX entries of userCardIDs (m_multiMax may be 20).
		for( int i = 0; i < SELL_SELECT_MAX; i++ ){

			//変更前に選ばれていたIDを使用(並びが変わったら、当然IDに対応するまでに目的のカードが画面にない可能性があるので、ここで録った画面上のインスタンスから直接操作できない)
			if( userCardIDs[ i ] != 0 ){
				CardIconObject	card = cardListPanel.GetCardObjByUserCardID( userCardIDs[ i ] );
				if( card != null ){ card.Select( selectNum + 1 ); }	//ソート変えてloadでSTACK覆っちゃうから
				selectNum++;
				continue;
			}
		}
		UpdateSortText();
	}
	public void UpdateSortText()
	{
		// Shows the current sort type's label on the sort button.
		GameObject.Find( "SortType" ).transform.FindChild( "Text" ).GetComponent< Text >().text = GameWork.CardSort.GetSortTypeText();
	}

}

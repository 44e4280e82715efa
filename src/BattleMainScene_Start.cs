/*
 * Sets up a card battle scene as a coroutine. It asks the server to continue the current quest or
 * colosseum battle and reads the game, both players and the enemy deck from the reply. If a saved
 * log for the same battle passes its check, it restores that log. It then reloads the user's decks
 * and builds two PlayerState objects: index 0 is the local player and index 1 is the opponent.
 * Next it finds the UI objects and loads sounds, sprites, animations, particles and models one
 * after another, lays out the 7x3 board with traps and deals the opening hands. It ends in
 * GAME_START, or in the error scene when the reply holds no game data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public partial class BattleMainScene : MainSceneBase {
	/// <summary>
	/// Every load below is awaited before the next step, because later steps read the index each
	/// load leaves in coroutine.Current; the error path leaves with yield break before any
	/// PlayerState exists.
	/// </summary>
	protected override IEnumerator SceaneStart () {

		// Friend data is cleared first so that a reply without "FriendCard" adds no friend card
		// from an earlier battle to the deck or the model pool.
		m_friendCard = null;
		m_isFriend = false;

		// Both flags start false; m_isContinue turns true below only when a saved log for the same
		// battle id passes CheckLog(0).
		GameWork.BattleWork.m_isContinue = false;
		GameWork.BattleWork.m_isRetire = false;

		// These locals stay null unless a reply is parsed, and dictGame == null later decides
		// whether the scene goes to the error screen.
		Dictionary<string, object>	dictGame = null;
		Dictionary<string, object>	dictPlayerA = null;
		Dictionary<string, object>	dictPlayerB = null;
		List<T_UserCardRecord>		listEnemyCard = null;

		// When m_isEnable is false, dictGame, dictPlayerA, dictPlayerB and listEnemyCard all stay
		// null, and the scene changes to the error scene further down.
		if( GameWork.BattleWork.m_isEnable ){

			// Battle type 1 calls battle/conti with the quest type appended, type 2 calls
			// colosseum/conti, and any other value requests the error scene.
			switch( GameWork.BattleWork.m_battleType ){

			case 1:
				yield return StartCoroutine( m_www.Access( GameDefine.URL_DOMAIN_API + "battle/conti/" + GameWork.BattleWork.m_questType, true ) );
				break;
			case 2:
				yield return StartCoroutine( m_www.Access( GameDefine.URL_DOMAIN_API + "colosseum/conti", true ) );
				break;
			default:
				ChangeScene( SCENE_INDEX.ErrorScene, true );
				break;
			}

			if( m_www.m_Dict != null ){

				// These three dictionaries and the enemy list are taken out of m_Dict now, because
				// the deck request further down replaces the contents of m_www.m_Dict.
				dictGame = (Dictionary<string, object>)m_www.m_Dict["Game"];
				dictPlayerA = (Dictionary<string, object>)m_www.m_Dict["PlayerA"];
				dictPlayerB = (Dictionary<string, object>)m_www.m_Dict["PlayerB"];

				// The enemy deck is registered in the user card table, and the returned list
				// becomes player 1's deck and the source of the enemy's "_r" models.
				listEnemyCard = SingletonMonoBehaviour<DB_T_UserCard>.Instance.AddEnemyCardLIst( (IList)m_www.m_Dict["EnemyDeck"] );

				// The friend card is added to the card table and then read back by user_data_id
				// and id, so m_friendCard holds the table record that is later appended to player
				// 0's deck.
				if(m_www.m_Dict["FriendCard"]!=null){
					Dictionary<string,object> dictFriendCard = (Dictionary<string,object>)m_www.m_Dict["FriendCard"];
					SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add( dictFriendCard );
					m_friendCard = SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByID( System.Convert.ToInt32(dictFriendCard["user_data_id"]), System.Convert.ToInt32(dictFriendCard["id"]) );
					m_isFriend = System.Convert.ToBoolean(dictFriendCard["is_friend"]);
				}

				// The saved log is consulted only when the server's battle id equals the one in
				// GameWork. The loaded log must carry the same id and pass CheckLog(0) before
				// SetLogWork(0) restores it and the automatic fade-in is turned off.
				if( System.Convert.ToUInt32( dictGame["battle_id"] ) == GameWork.BattleWork.m_battleID  ){
					SingletonMonoBehaviour<SaveBattleLog>.Instance.Load( GameWork.BattleWork.m_battleID );

					if( SaveBattleLog.BattleLog.m_battleID == GameWork.BattleWork.m_battleID ){
						if( SingletonMonoBehaviour<SaveBattleLog>.Instance.CheckLog(0) ){
							GameWork.BattleWork.m_isContinue = true;
							SingletonMonoBehaviour<SaveBattleLog>.Instance.SetLogWork( 0 );
							//自動フェードインしない
							m_autoFadeIn = false;
						}
					}

					Debug.Log( "Load Battle id=" + SaveBattleLog.BattleLog.m_battleID);
				}
			}
		}

		// A null dictGame means the battle was not enabled or the reply could not be read, so
		// nothing below runs.
		if( dictGame == null ){
			ChangeScene( SCENE_INDEX.ErrorScene, true );
			yield break;
		}

		// The stage record later supplies the opponent's CPU type, the map and base models and the
		// BGM id.
		m_stageRecord = SingletonMonoBehaviour<DB_M_QuestStage>.Instance.Get( System.Convert.ToInt32( dictGame["quest_stage_id"] ) );
		// deck_id is 1-based and is used as deck[m_useDeckID-1]; for example, deck_id 1 selects
		// the first deck of the user's group.
		m_useDeckID = System.Convert.ToInt32( dictGame["deck_id"] );

		//マイの交換後のカードをGET
		yield return StartCoroutine( m_www.Access( GameDefine.URL_DOMAIN_API + "user/get_user_deck/", true ) );
		// The fresh deck and card lists are merged into the tables before the deck is read, so
		// player 0 gets the cards as they are now on the server.
		SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AddList( (IList)m_www.m_Dict["deck"] );
		SingletonMonoBehaviour<DB_T_UserCard>.Instance.AddList( (IList)m_www.m_Dict["card"] );

		// Slot 0 is always the local player and slot 1 the opponent; the header UI below maps them
		// to Left and Right.
		m_PlayerState = new PlayerState[2];

		// Only decks whose group is the local user's index are returned, and deck[m_useDeckID-1]
		// is picked from them.
		List<T_UserDeckRecord> deck = SingletonMonoBehaviour<DB_T_UserDeck>.Instance.GetByGroup( SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine );

		m_PlayerState[0] = new PlayerState( deck[m_useDeckID-1].GetCardList() );

		// The friend card is appended after the PlayerState is built, so it sits at the end of the
		// deck and is drawn like any other card.
		if(m_friendCard!=null){
			m_PlayerState[0].m_deck.Add(m_friendCard);
		}

		// Life, mana, defence and the two recover values come from the PlayerA section; the
		// opponent's come from PlayerB.
		m_PlayerState[0].InitLife( System.Convert.ToInt32( dictPlayerA["life"] ) );
		m_PlayerState[0].m_mana = System.Convert.ToInt32( dictPlayerA["mana"] );
		m_PlayerState[0].m_defence = System.Convert.ToInt32( dictPlayerA["def"] );
		// The local player always gets CPU type 2, while the opponent takes the stage's cpu_type.
		m_PlayerState[0].m_cpuType = 2;//Mine
		// Both sides start with a pass count of 30, and the right-hand pass text shows the local
		// player's value.
		m_PlayerState[0].m_passCount = 30;
		m_PlayerState[0].m_recaverMana = System.Convert.ToInt32( dictPlayerA["recaverMana"] );
		m_PlayerState[0].m_recoverDeck = System.Convert.ToInt32( dictPlayerA["recoverDeck"] );

		// The opponent is built from the enemy list registered earlier, not from the user deck
		// table.
		m_PlayerState[1] = new PlayerState( listEnemyCard );

		m_PlayerState[1].InitLife( System.Convert.ToInt32( dictPlayerB["life"] ) );
		m_PlayerState[1].m_mana = System.Convert.ToInt32( dictPlayerB["mana"] );
		m_PlayerState[1].m_defence = System.Convert.ToInt32( dictPlayerB["def"] );
		m_PlayerState[1].m_cpuType = m_stageRecord.cpu_type;
		m_PlayerState[1].m_passCount = 30;
		m_PlayerState[1].m_recaverMana = System.Convert.ToInt32( dictPlayerB["recaverMana"] );
		m_PlayerState[1].m_recoverDeck = System.Convert.ToInt32( dictPlayerB["recoverDeck"] );

		m_specialMode = SPECIAL_MODE.NORMAL;
		// first_player 0 selects effect0004 and coin particle A below; any other value selects
		// effect0005 and coin particle B.
		m_firstPlayer = System.Convert.ToInt32( dictGame["first_player"] );

		// Sound effects are loaded one at a time, each awaited before the next starts.
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0001", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0209", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0211", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0003", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0002", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0005", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0004", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0006", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0007", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0015", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0012", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0011", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0013", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0017", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0036", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0038", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0044", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0045", -1 ) );
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.LoadSEAsync( "0212", -1 ) );

		//--background
		var gobjMainConsole = GameObject.Find( "MainConsole" );

		// All console children below are found by path under this object, and the chained
		// GetComponent calls throw if a path is missing.
		m_gobjMainConsole = gobjMainConsole;		//メインコンソール
		m_tranHeader = m_gobjMainConsole.transform.Find("Header");

		//Left

		m_tranMainConsoleLeft = m_gobjMainConsole.transform.Find( "Left" );//メインコンソールのプレイヤー情報

		//Right
		m_tranMainConsoleRight = m_gobjMainConsole.transform.Find( "Right" );//メインコンソールの相手情報

		//HaveSpace
		m_tranMainConsoleHaveSpace = m_gobjMainConsole.transform.Find( "HaveSpace" );//メインコンソールの手持ちカード

		//Square
		m_tranMainConsoleSquare = m_gobjMainConsole.transform.Find( "Square" );//メインコンソールマス目

		m_CardInfoSelect = m_gobjMainConsole.transform.Find( "CardInfoSelect" ).GetComponent<CardInfoSelect>();
		// The card detail panel starts closed.
		m_CardInfoSelect.Close();

		// The cut-in manager is added to this scene object at runtime instead of being found in
		// the hierarchy.
		m_BattleCutInMng = gameObject.AddComponent<BattleCutInMng>();

		m_gobjSSAView = GameObject.Find( "View" );//コンソールのSSAview

		m_PopupRoot = GameObject.Find("PopupRoot");

		m_gobjImageTouch = GameObject.Find("ImageTouch");
		// GameObject.Find only sees active objects, so ImageTouch is found first and hidden
		// afterwards; PurchaseDialog below follows the same order.
		m_gobjImageTouch.SetActive( false );

        //セクション使うところまで作っておこう
		m_gobj3DUnit = GameObject.Find( "3D/Unit" );
		m_gobj3DMap = GameObject.Find( "3D/Map" );

		m_purchaseDialog = GameObject.Find("PurchaseDialog").GetComponent<PurchaseDialog>();
		m_purchaseDialog.gameObject.SetActive( false );

		// The width of this content rect is set later from the number of hand cards, so the scroll
		// view fits the hand.
		m_rtranHaveCard = (RectTransform)gobjMainConsole.transform.Find( "HaveSpace/ScrollView/Content" );
		m_scrollHaveCard = gobjMainConsole.transform.Find( "HaveSpace/ScrollView" ).GetComponent<ScrollRect>();

		m_gobjEffectMana2 = GameObject.Find( "EffectMana2" );
		m_battleCamera = GameObject.Find( "Main Camera" ).GetComponent<BattleCamera>();


		/////////////////////////////////////////////////////////
		//ステータス

		m_numStateLife = new ImageNumber[2];
		// Element 0 of each two-element array is the Left header (local player) and element 1 is
		// the Right header (opponent).
		m_numStateMaxLife = new ImageNumber[2];
		m_numStateLife[0] = m_gobjMainConsole.transform.Find("Header/Left/LifeNum").GetComponent<ImageNumber>();
		m_numStateLife[0].Setvalue( m_PlayerState[0].GetLife() );
		m_numStateMaxLife[0] = m_gobjMainConsole.transform.Find("Header/Left/LifeNumMax").GetComponent<ImageNumber>();
		m_numStateMaxLife[0].Setvalue(m_PlayerState[0].GetLifeMac());
		m_numStateLife[1] = m_gobjMainConsole.transform.Find("Header/Right/LifeNum").GetComponent<ImageNumber>();
		m_numStateLife[1].Setvalue( m_PlayerState[1].GetLife() );
		m_numStateMaxLife[1] = m_gobjMainConsole.transform.Find("Header/Right/LifeNumMax").GetComponent<ImageNumber>();
		m_numStateMaxLife[1].Setvalue(m_PlayerState[1].GetLifeMac());

		m_numStateMana = new ImageNumber[2];
		m_numStateMana[0] = m_gobjMainConsole.transform.Find("Header/Left/ManaNum").GetComponent<ImageNumber>();
		m_numStateMana[0].Setvalue( m_PlayerState[0].m_mana );
		m_numStateMana[1] = m_gobjMainConsole.transform.Find("Header/Right/ManaNum").GetComponent<ImageNumber>();
		m_numStateMana[1].Setvalue( m_PlayerState[1].m_mana );

		// Deck and discard counters are only found here, and the deck counters are filled by
		// SetDeckNum after the opening draws.
		m_deckWarning = new bool[2];
		m_numStateDeck = new ImageNumber[2];
		m_numStateDeck[0] = m_gobjMainConsole.transform.Find("Header/MainWindow/DeckNum_L").GetComponent<ImageNumber>();
		m_numStateDeck[1] = m_gobjMainConsole.transform.Find("Header/MainWindow/DeckNum_R").GetComponent<ImageNumber>();

		m_numStateDust = new ImageNumber[2];
		m_numStateDust[0] = m_gobjMainConsole.transform.Find("Header/MainWindow/DustNum_L").GetComponent<ImageNumber>();
		m_numStateDust[1] = m_gobjMainConsole.transform.Find("Header/MainWindow/DustNum_R").GetComponent<ImageNumber>();

		m_gaugeLife = new ImageGauge[2];
		m_gaugeLife[0] = m_gobjMainConsole.transform.Find("Header/Left/LifeGauge_L").GetComponent<ImageGauge>();
		// The gauge takes the maximum life first and the current life second.
		m_gaugeLife[0].Init( m_PlayerState[0].GetLifeMac(), m_PlayerState[0].GetLife());
		m_gaugeLife[1] = m_gobjMainConsole.transform.Find("Header/Right/LifeGauge_R").GetComponent<ImageGauge>();
		m_gaugeLife[1].Init( m_PlayerState[1].GetLifeMac(), m_PlayerState[1].GetLife());

		/////////////////////////////////////////////////////////
		//右側の手持ちカード枚数
		m_numRightHave = gobjMainConsole.transform.Find( "Right/HandCard/num0" ).GetComponent<ImageNumber>();
		// The count is read before the opening draws further down, so it shows the opponent's hand
		// as PlayerState starts it.
		m_numRightHave.Setvalue( m_PlayerState[1].m_have.Count );

		//スクエア
	    m_SquareFrame = GameObject.Find("SquareFrame").GetComponent<SquareFrame>();
		m_SquareFrame.SetActive( false );

		m_textTurnNum = m_gobjMainConsole.transform.Find("Header/MainWindow/TextTurnNum").GetComponent<ImageNumber>();
		m_textTurnNum.Setvalue( 0 );

		m_textPassCount = m_gobjMainConsole.transform.Find("Right/TextPassCount").GetComponent<Text>();
		// The pass text shows the pass count of the player at m_minePlayer.
		m_textPassCount.text = ( m_PlayerState[ m_minePlayer ].m_passCount ).ToString();

		//ボタンの画像
		m_imgBtnAuto = m_gobjMainConsole.transform.Find("ExBotton/BtnAuto").GetComponent<Image>();
		m_imgBtnSkip = m_gobjMainConsole.transform.Find("ExBotton/BtnSkip").GetComponent<Image>();
		// LoadPack returns sprite indices, which are kept so the auto and skip buttons can switch
		// between their on and off images later.
		m_sprIndexBtnAutoOn = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle2", "auto_on" );
		m_sprIndexBtnAutoOff = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle2", "auto_off" );
		m_sprIndexBtnSkipOn = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle2", "skip_on" );
		m_sprIndexBtnSkipOff = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle2", "skip_off" );
		m_imgBtnReload = m_tranMainConsoleLeft.transform.Find( "BtnReload/Image" ).GetComponent<Image>();
		m_sprIndexComFrameB = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Common/CommonLayout1", "CommonLayout1_29" );
		m_sprIndexComFrameR = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Common/CommonLayout1", "CommonLayout1_31" );

		//リロード権無いならボタン無効化する
		//色は無理だから、グレーに変更
		if( m_PlayerState[0].m_recoverDeck == -1 ){
			// A recoverDeck of -1 means no reload is allowed: the Button component is disabled so
			// it takes no clicks, and its image is greyed out.
			Button btnReload = m_tranMainConsoleLeft.transform.Find( "BtnReload" ).GetComponent<Button>();
			btnReload.enabled = false;
			m_imgBtnReload.color = Color.gray;
		}

		//属性カットイン
		m_sprIndexCutinColor = new int[5];

		// The five belt sprites get two-digit names; for example, i = 3 loads skill_cutin_belt_03,
		// and the finished coroutine's Current is kept as that sprite's index.
		for( int i = 0; i < 5; i++ ){
			var coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync( string.Format( "Sprite/Battle/skill_cutin_belt_{0:D2}", i ), null );
			yield return StartCoroutine( coroutine );
			m_sprIndexCutinColor[i] = (int)coroutine.Current;
		}

		m_GameObjPool = GameObjectPool.Create ();

		Camera UICamera = GameObject.Find( "Camera2D Pixel (720p)" ).GetComponent<Camera>();

		// The UI camera copies the main camera's viewport rect, so both draw into the same screen
		// area.
		UICamera.rect = GameCamera<MainCamera>.GetCamera().rect;

		//ssaロード
		var coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/effect0000", null, 1100 );
		// coroutine2 is reused for each animation, and its Current is read only after the yield
		// has finished the load; each instance is parented under the SSA view.
		yield return StartCoroutine( coroutine2 );
		m_ssaTurnStart = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( (int)coroutine2.Current, m_gobjSSAView.transform );

		coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/effect0001", null, 1100 );
		yield return StartCoroutine( coroutine2 );
		m_ssaPass = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( (int)coroutine2.Current, m_gobjSSAView.transform );

		coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/effect0002", null, 1100 );
		yield return StartCoroutine( coroutine2 );
		m_ssaWin = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( (int)coroutine2.Current, m_gobjSSAView.transform );

		coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/effect0003", null, 1100 );
		yield return StartCoroutine( coroutine2 );
		m_ssaLose = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( (int)coroutine2.Current, m_gobjSSAView.transform );

		if( m_firstPlayer == 0 ){
			coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/effect0004", null, 1100 );
		}else{
			coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/effect0005", null, 1100 );
		}

		yield return StartCoroutine( coroutine2 );
		m_ssaFirstPlayer = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( (int)coroutine2.Current, m_gobjSSAView.transform );

		coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/effect0007", null, 1100 );
		yield return StartCoroutine( coroutine2 );
		m_ssaManaRecover = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( (int)coroutine2.Current, m_gobjSSAView.transform );

		coroutine2 = SingletonMonoBehaviour<SSAnimeMng>.Instance.LoadAsync( "SpriteAnime/skill_cutin_00", null, 1100 );
		yield return StartCoroutine( coroutine2 );
		// The skill cut-in is instantiated without a parent transform, unlike the other
		// animations.
		m_ssaSkillCutin = SingletonMonoBehaviour<SSAnimeMng>.Instance.Instantiate( (int)coroutine2.Current );

		//モデルロード

		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_SYOUKAN ) );
		// Particle effects load one at a time; only one coin effect is loaded, chosen by
		// m_firstPlayer.
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_BASE_RECOVER ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_BASE_DAMAGE_S ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_BASE_DAMAGE_L ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_DAMAGE ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_RECOVER ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_DEAD ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_SKILL ) );		
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_PARAM_DN ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_HEALER ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_BOOSTER ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_RECEIVE ) );
		yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_UNIT_GO_DUST ) );

		if ( m_firstPlayer == 0 ) {
			yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_COIN_JUGE_A ) );
		} else {
			yield return StartCoroutine ( SingletonMonoBehaviour<PtclAControlerMng>.Instance.LoadAsync( BattleDefine.PTCL_ANIME_COIN_JUGE_B ) );
		}//if

		//マスロード
		Vector3 pos = new Vector3( 0.0f, 0.0f, 0.0f );
		// The board is 7 columns by 3 rows. x starts at -3 squares and z at +1 square, so with
		// size s square [0,0] is at (-3s, 0, s) and [6,2] is at (3s, 0, -s). Each square is bound
		// to the child named from its indices, for example "Square/62".
		m_Square = new GameSquare[7,3];
		pos.x = -GAME_SQUARE_SIZE * 3;
		for( int i = 0; i < 7; i++ ){
			pos.z = GAME_SQUARE_SIZE;
			for( int j = 0; j < 3; j++ ){
				m_Square[i,j] = new GameSquare( pos, gobjMainConsole.transform.Find( "Square/" + i + j ) );
				pos.z -= GAME_SQUARE_SIZE;
			}
			pos.x += GAME_SQUARE_SIZE;
		}


		//マスに罠セット
		Dictionary<string, string> GimmickParam = JsonMapper.ToObject<Dictionary<string, string>> ((string)dictGame["gimmick_param"]);
		// gimmick_param is JSON mapped to string pairs. For "RandTrap", keys "0" to count-1 each
		// hold "x,y,v"; for example, "2,1,5" puts Trap(5, true) on square [2,1]. An x of 7 or
		// more, or a y of 3 or more, is outside the board.
		if( GimmickParam != null ){
			if( GimmickParam["type"] == "RandTrap" ){
				for( int i = 0; i < System.Convert.ToInt32( GimmickParam["count"] ); i++ ) {
					string[] strWork = GimmickParam[i.ToString()].Split(new char[] {','});
					int xx = System.Convert.ToInt32(strWork[0]);
					int yy = System.Convert.ToInt32(strWork[1]);
					m_Square[xx,yy].SetTrap(new Trap(System.Convert.ToInt32(strWork[2]), true));
				}
			}//if
		}//if


		//Unitロード

		m_unitModelIndex = new int[8][];
		// Eight tribes each load two prefabs: [i][0] from "Model/Char/ch00N_000" and [i][1] from
		// the same name plus "_r". Tribe ids are used as tribe_id-1, so tribe 1 maps to ch001_000.
		for(int i=0;i<8;i++){
			m_unitModelIndex[i] = new int[2];

			//プレファブ持たせてるのをロード、生成する
			string prefabName = string.Format( "Model/Char/ch{0:D3}_000", i + 1);
			coroutine2 = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync( prefabName, null, 1100 );
			yield return StartCoroutine( coroutine2 );
			m_unitModelIndex[i][0] = (int)coroutine2.Current;

			string prefabNameR = prefabName + "_r";
			coroutine2 = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync( prefabNameR, null, 1100 );
			yield return StartCoroutine( coroutine2 );
			m_unitModelIndex[i][1] = (int)coroutine2.Current;
		}

		// Each card of the chosen deck adds one model instance to the pool under its tribe key
		// (tribe 3 gives "CharModel03") and loads its icon sprite. The list is read again from the
		// deck, so it does not include the friend card.
		List<T_UserCardRecord> listUserCard = deck[m_useDeckID-1].GetCardList();
		foreach( var p in listUserCard ) {
			M_CardRecord	cardRecord = SingletonMonoBehaviour<DB_M_Card>.Instance.Get( p.card_id );
			m_GameObjPool.Add( string.Format("CharModel{0:D2}", cardRecord.tribe_id) , GameObject.Instantiate( SingletonMonoBehaviour<GameObjMng>.Instance.GetData( m_unitModelIndex[cardRecord.tribe_id-1][0]) ) );
			yield return SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Icon/Icon"+cardRecord.GetImageName(), null, 0);
		}

		//BattleCardGetでの2枚目がフレンドの判定　＋　モデル読み込み忘れていた
		if(m_friendCard!=null){
			// The friend card is added to the pool and its icon loaded separately, because it is
			// not part of the deck list above.
			M_CardRecord	cardRecord = SingletonMonoBehaviour<DB_M_Card>.Instance.Get( m_friendCard.card_id );
			m_GameObjPool.Add( string.Format("CharModel{0:D2}", cardRecord.tribe_id) , GameObject.Instantiate( SingletonMonoBehaviour<GameObjMng>.Instance.GetData(m_unitModelIndex[cardRecord.tribe_id-1][0])));
			yield return SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Icon/Icon"+cardRecord.GetImageName(), null, 0);
		}//if

		// Enemy cards use the "_r" model variant and a key ending in "_r", so the two sides'
		// models are kept apart in the pool.
		foreach( var p in listEnemyCard ) {
			M_CardRecord	cardRecord = SingletonMonoBehaviour<DB_M_Card>.Instance.Get( p.card_id );
			m_GameObjPool.Add( string.Format("CharModel{0:D2}_r", cardRecord.tribe_id) , GameObject.Instantiate( SingletonMonoBehaviour<GameObjMng>.Instance.GetData(m_unitModelIndex[cardRecord.tribe_id-1][1])));
			yield return SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Icon/Icon"+cardRecord.GetImageName(), null, 0);
		}

		//マス目の選択状況のスプライト
		m_sprIndexMasuR = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle", "battle_39" );
		m_sprIndexMasuG = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle", "battle_44" );
		m_sprIndexMasuB = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle", "battle_30" );
		m_sprIndexMasuPA = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle2", "masu_blue" );
		m_sprIndexMasuPB = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/battle2", "masu_red" );

		//背景
		coroutine2 = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync( string.Format("Model/Map/"+m_stageRecord.map_model), null );
		// The map model is placed at the origin under 3D/Map. Base A is placed at x -5.62 turned
		// 90 degrees and base B at x +5.62 turned 270 degrees, so the two bases face each other
		// along the x axis, with A on the side of column 0.
		yield return StartCoroutine( coroutine2 );
		{
			GameObject work = GameObject.Instantiate( SingletonMonoBehaviour<GameObjMng>.Instance.GetData(  (int)coroutine2.Current ) );
			work.transform.parent = m_gobj3DMap.transform;
			work.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );

			//拠点ロード
			//残る限りは、出したままにしておいて大丈夫
			coroutine2 = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync( string.Format("Model/Base/"+m_stageRecord.base_model_A), null );
			yield return StartCoroutine( coroutine2 );
			work = GameObject.Instantiate( SingletonMonoBehaviour<GameObjMng>.Instance.GetData(  (int)coroutine2.Current ) );
			work.transform.parent = m_gobj3DMap.transform;
			work.transform.localPosition = new Vector3( -5.62f, 0.0f, 0.0f );
			work.transform.localRotation = Quaternion.Euler( 0.0f, 90.0f, 0.0f );

			coroutine2 = SingletonMonoBehaviour<GameObjMng>.Instance.LoadAsync( string.Format("Model/Base/"+m_stageRecord.base_model_B), null );
			yield return StartCoroutine( coroutine2 );
			work = GameObject.Instantiate( SingletonMonoBehaviour<GameObjMng>.Instance.GetData(  (int)coroutine2.Current ) );
			work.transform.parent = m_gobj3DMap.transform;
			work.transform.localPosition = new Vector3( 5.62f, 0.0f, 0.0f );
			work.transform.localRotation = Quaternion.Euler( 0.0f, 270.0f, 0.0f );
		}

		// The card icon prefab index is used by InitCard when the hand cards are made below.
		m_cardPrefabIndex = SingletonMonoBehaviour<GameObjMng>.Instance.Load("Sprite/Card/CardIcon", -1);

		m_SkillUseDialogPref = SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Battle/BattleSkillUseDialog", -1);

		//デッキとハンドの配置

		//--デッキ

		for( int i = 0; i < 2; i++ ){
			// Each side draws four cards, and the deck counter is then set from the cards left in
			// that deck.
			for( int j = 0; j < 4; j++ ){
				m_PlayerState[i].Draw();
			}
			SetDeckNum( i, m_PlayerState[i].m_deck.Count );
		}

		m_listHaveCard = new List<CardIconObject>();
		{
			float cardW = 140.0f;
			int index = 0;
			// Hand cards are 140 units apart, each centred in its slot; for example, index 2 sits
			// at x = 70 + 2*140 = 350. btn.param is 1-based, and the content width becomes
			// count*140.
			foreach( T_UserCardRecord p in m_PlayerState[0].m_have ){
				CardIconObject	o;
				o = InitCard( p, m_minePlayer );
				o.transform.parent = m_rtranHaveCard;
				o.transform.transform.localPosition = new Vector3( (cardW / 2) + (index * cardW), 0.0f, -50.0f );
				o.transform.transform.localScale = new Vector3( CARD_SCALE_HAVE, CARD_SCALE_HAVE, CARD_SCALE_HAVE );
				o.gameObject.layer = m_rtranHaveCard.gameObject.layer;
				o.btn.param = index+1;
				o.btn.longPressCallback = this.OnHaveCardLongPress;
				m_listHaveCard.Add( o );
				index++;
			}
			m_rtranHaveCard.sizeDelta = new Vector2( index * cardW, m_rtranHaveCard.sizeDelta.y );
		}//

		// The BGM name is "MD" plus the stage bgm_id as two digits; for example, 7 gives "MD07".
		yield return StartCoroutine( SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync( string.Format("MD{0:D2}", m_stageRecord.bgm_id),false ) );

		// A fresh battle closes all UI; a continued battle sets Unity's timeScale to 10 and closes
		// only the console and the squares.
		if( !GameWork.BattleWork.m_isContinue ){
			CloseAllUI( TIME_MIN );
		}else{
			UnityEngine.Time.timeScale = 10;
			CloseMainConsole( TIME_MIN, CONSOLE_ANIME_TIME );
			CloseSquare( TIME_MIN );
		}

		m_tutorial = GameObject.Find("Tutorial").GetComponent<BattleTutorial>();
		// The tutorial overlay is found while active and closed, for the same reason as
		// ImageTouch.
		m_tutorial.Close ();

		T_UserDataRecord ud = DB_T_UserData.Instance.GetMine();

		// Any tuto_state other than 255 is treated as the tutorial case: the state is set to 26
		// and the retire button is hidden.
		if (ud.tuto_state != 255) {//チュートリアルのときだけ
			ud.tuto_state = 26;//!!
			GameObject.Find("BtnRetire").SetActive(false);
		}

		// Only in debug mode: if the no-damage switch is on, the local player is flagged as taking
		// no damage.
		GameWork.DebugWork.ExecDebugFunc( () => {
			if( GameWork.DebugWork.m_battleNoDame ){
				m_PlayerState[0].m_isNoDame = true;
			}
		});

		// The scene state machine starts at GAME_START with phase 0, and the final yield waits one
		// frame before the coroutine ends.
		m_state = SCENE_STATE.GAME_START;
		m_startPhase = 0;
		yield return null;
	}
}

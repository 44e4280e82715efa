/*
 * Plays a scripted tutorial battle on top of BattleMainScene. SceaneStart loads the battle setup
 * from the battle/tuto API, builds both PlayerState objects, preloads sounds, effects and models,
 * lays out the 7 by 3 board and the hand, and fills fixed per-turn draw and mana tables.
 * SceaneUpdate then runs GAME_START, GAME_MAIN and GAME_END, and in GAME_MAIN UpdateTurn
 * dispatches on m_turn to the step methods. Entry methods such as SetTurnMove set m_turn and reset
 * m_turnPhase, and the matching Update method advances m_turnPhase across frames, waiting on
 * m_Timer, the cut-in manager or the camera. Tutorial panels opened through m_tutorial halt all
 * updates while they report IsUpdate, and they switch the pass and reload buttons on and off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

/// <summary>
/// Subclass of BattleMainScene for the tutorial battle: it overrides scene start, update and
/// destroy. Draws follow fixed tables, the CPU places cards on fixed squares, and the player can
/// drop a card on only one enabled square at a time.
/// </summary>
public class BattleMainTutoScene : BattleMainScene
{
	/// <summary>
	/// Card to draw for each player and turn column, filled in SceaneStart for columns 0 to 7. The
	/// live player reads column m_turnCount / 2, while the CPU and replay paths read (m_turnCount -
	/// 1) / 2. So with m_turnCount 4 the player reads column 2 and the CPU reads column 1. A column
	/// above 7 is outside the array.
	/// </summary>
	private int[,] m_playerDrawCardID;// [player][turn+1]
	/// <summary>
	/// Mana added at the start of SetTurnMainConsole, read for both players at column (m_turnCount
	/// - 1) / 2; with m_turnCount 5 that is column 2, which gives each side 1.
	/// </summary>
	private int[,] m_playerRecoverMana;// [player][turn+1]
	/// <summary>
	/// Pass button. It is switched off when the turn explanations start, and switched back on when
	/// the BATTLE_TURN_04_01, BATTLE_TURN_07_02 or BATTLE_TURN_02_02 panel opens.
	/// </summary>
	private Button m_PassBtn;

	//--------------------------------------------------------------
	// 初期化/解放/アップデート
	//--------------------------------------------------------------
	protected override IEnumerator SceaneStart()
	{
		// Filled from the server response below. dictGame supplies the stage and the first player,
		// and dictPlayerA and dictPlayerB supply the starting values for players 0 and 1.
		Dictionary<string, object> dictGame = null;
		Dictionary<string, object> dictPlayerA = null;
		Dictionary<string, object> dictPlayerB = null;
		List<T_UserCardRecord> listEnemyCard = null;
		List<T_UserCardRecord> listPlayerCard = null;
		// Clears leftovers before the request: no friend card, no continuing of a saved battle, no
		// retiring. The user card table is emptied so that it holds only the cards added from this
		// response.
		m_friendCard = null;
		GameWork.BattleWork.m_isContinue = false;
		GameWork.BattleWork.m_isRetire = false;
		DB_T_UserCard.Instance.AllRemove();

		// 通信
		yield return StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "battle/tuto", true));
		if (m_www.m_Dict != null)
		{
			dictGame	   = (Dictionary<string, object>)m_www.m_Dict["Game"];
			dictPlayerA	   = (Dictionary<string, object>)m_www.m_Dict["PlayerA"];
			dictPlayerB	   = (Dictionary<string, object>)m_www.m_Dict["PlayerB"];
			// The enemy deck is added through AddEnemyCardLIst, which returns the records
			// directly. The player deck is added and then read back by the local user's group
			// index.
			listEnemyCard = DB_T_UserCard.Instance.AddEnemyCardLIst(	 (IList)m_www.m_Dict["EnemyDeck"]		 );
			DB_T_UserCard.Instance.AddList(	 (IList)m_www.m_Dict["PlayerDeck"]		 );
			listPlayerCard = DB_T_UserCard.Instance.GetByGroup(	 DB_T_UserData.Instance.m_indexMine		 );
			// The friend card is optional. When present, it is stored and then fetched back by its
			// owner id and card id, so m_friendCard is the stored record. It is later added to
			// player 0's deck and pooled with a player-side model.
			if (m_www.m_Dict["FriendCard"] != null)
			{
				var dict = (Dictionary<string, object>)m_www.m_Dict["FriendCard"];
				DB_T_UserCard.Instance.Add(dict);
				m_friendCard = DB_T_UserCard.Instance.GetByID(Convert.ToInt32(dict["user_data_id"]), Convert.ToInt32(dict["id"]));
			}
		}

		// ステージ情報
		m_stageRecord = DB_M_QuestStage.Instance.Get(Convert.ToInt32(dictGame["quest_stage_id"]));

		// Registers a deck record for the local user with a 20-slot int array for this battle;
		// SetStateGameEnd clears DB_T_UserDeck again with AllRemove.
		DB_T_UserDeck.Instance.Add(new T_UserDeckRecord(0,DB_T_UserData.Instance.m_indexMine,1,string.Empty,new int[20]));

		// バトル初期化
		m_useDeckID = 1;

		// Index 0 is built from the player's deck and index 1 from the enemy deck. Both sides
		// start with 30 passes, and SetTurnStart ends the game when the local player's count
		// reaches 0.
		m_PlayerState = new PlayerState[2];
		m_PlayerState[0] = new PlayerState(listPlayerCard);
		if (m_friendCard != null)
		{
			m_PlayerState[0].m_deck.Add(m_friendCard);
		}
		m_PlayerState[0].InitLife(Convert.ToInt32(dictPlayerA["life"]));
		m_PlayerState[0].m_mana		 = Convert.ToInt32(dictPlayerA["mana"]);
		m_PlayerState[0].m_defence	 = Convert.ToInt32(dictPlayerA["def"]);
		m_PlayerState[0].m_cpuType	 = 1;
		m_PlayerState[0].m_passCount = 30;
		m_PlayerState[0].m_recaverMana = Convert.ToInt32(dictPlayerA["recaverMana"]);
		m_PlayerState[0].m_recoverDeck = Convert.ToInt32(dictPlayerA["recoverDeck"]);
		m_PlayerState[1] = new PlayerState(listEnemyCard);
		m_PlayerState[1].InitLife(Convert.ToInt32(dictPlayerB["life"]));
		m_PlayerState[1].m_mana		 = Convert.ToInt32(dictPlayerB["mana"]);
		// Player 1 also takes player A's defence, so UpdateBaseAttack subtracts the same defence
		// value whichever base is hit.
		m_PlayerState[1].m_defence = Convert.ToInt32(dictPlayerA["def"]);	// A→Bに変更しない
		m_PlayerState[1].m_cpuType	 = m_stageRecord.cpu_type;
		m_PlayerState[1].m_passCount = 30;
		m_PlayerState[1].m_recaverMana = Convert.ToInt32(dictPlayerB["recaverMana"]);
		m_PlayerState[1].m_recoverDeck = Convert.ToInt32(dictPlayerB["recoverDeck"]);

		// NORMAL makes UpdateGameStart go from phase 0 straight to phase 10 without the mana
		// banner.
		m_specialMode = SPECIAL_MODE.NORMAL;
		// UpdateGameStart and SetTurnStart compare this against the player index to decide which
		// side takes the first turn.
		m_firstPlayer = Convert.ToInt32(dictGame["first_player"]);

		// デッキ枚数警告
		m_deckWarning    = new bool[2];

		//-----------------------------
		// 必要なSE先読み
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0003"));
		// These loads run one at a time, each awaited before the next starts, so the sounds are
		// ready before the battle plays them.
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0001"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0002"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0005"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0045"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0007"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0015"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0004"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0011"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0017"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0038"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0044"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0212"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0209"));
		yield return StartCoroutine(SoundManager.Instance.LoadSEAsync("0211"));

		// 情報
		m_gobjMainConsole	= GameObject.Find("MainConsole");
		// Finds scene objects by name and by paths under MainConsole. These paths must match the
		// scene hierarchy, because Transform.Find returns null for a missing path.
		m_tranHeader            = m_gobjMainConsole.transform.Find("Header");
		m_tranMainConsoleLeft	= m_gobjMainConsole.transform.Find("Left");
		m_tranMainConsoleRight	= m_gobjMainConsole.transform.Find("Right");
		m_tranMainConsoleHaveSpace = m_gobjMainConsole.transform.Find("HaveSpace");
		m_tranMainConsoleSquare = m_gobjMainConsole.transform.Find("Square");
		m_CardInfoSelect		= m_gobjMainConsole.transform.Find("CardInfoSelect").GetComponent<CardInfoSelect>();
		// The card info panel starts closed; UpdateTurnMainConsole shows card details only while
		// it is active.
		m_CardInfoSelect.Close();
		// The cut-in manager is added to this object at runtime; UpdateTurnCardSetUp and
		// UpdateTurnAttack wait on its IsLoading and IsUpdate.
		m_BattleCutInMng		= gameObject.AddComponent<BattleCutInMng>();
		m_gobjSSAView = GameObject.Find("View");
		m_PopupRoot = GameObject.Find("PopupRoot");
		m_gobj3DUnit = GameObject.Find("3D/Unit");
		m_gobj3DMap = GameObject.Find("3D/Map");
		// Content of the hand scroll view. Hand card objects are parented here, and its width is
		// set to the card count times 140.
		m_rtranHaveCard = (RectTransform)m_gobjMainConsole.transform.Find("HaveSpace/ScrollView/Content");
		m_scrollHaveCard = m_gobjMainConsole.transform.Find("HaveSpace/ScrollView").GetComponent<ScrollRect>();
		m_gobjEffectMana2 = GameObject.Find("EffectMana2");
		m_battleCamera		= GameObject.Find("Main Camera").GetComponent<BattleCamera>();

		// 数値表示
		m_numStateLife		= new ImageNumber[2];
		m_numStateMaxLife	= new ImageNumber[2];
		// Index 0 is player 0's left header and index 1 is player 1's right header; the mana,
		// deck, dust and life gauge arrays below follow the same pairing.
		m_numStateLife[0]		= m_gobjMainConsole.transform.Find("Header/Left/LifeNum").GetComponent<ImageNumber>();
		m_numStateLife[0].Setvalue(m_PlayerState[0].GetLife());
		m_numStateMaxLife[0]	= m_gobjMainConsole.transform.Find("Header/Left/LifeNumMax").GetComponent<ImageNumber>();
		m_numStateMaxLife[0].Setvalue(m_PlayerState[0].GetLifeMac());
		m_numStateLife[1]		= m_gobjMainConsole.transform.Find("Header/Right/LifeNum").GetComponent<ImageNumber>();
		m_numStateLife[1].Setvalue(m_PlayerState[1].GetLife());
		m_numStateMaxLife[1]	= m_gobjMainConsole.transform.Find("Header/Right/LifeNumMax").GetComponent<ImageNumber>();
		m_numStateMaxLife[1].Setvalue(m_PlayerState[1].GetLifeMac());
		m_numStateMana		= new ImageNumber[2];
		m_numStateMana[0]		= m_gobjMainConsole.transform.Find("Header/Left/ManaNum").GetComponent<ImageNumber>();
		m_numStateMana[0].Setvalue(m_PlayerState[0].m_mana);
		m_numStateMana[1]		= m_gobjMainConsole.transform.Find("Header/Right/ManaNum").GetComponent<ImageNumber>();
		m_numStateMana[1].Setvalue(m_PlayerState[1].m_mana);
		m_numStateDeck = new ImageNumber[2];
		m_numStateDeck[0] = m_gobjMainConsole.transform.Find("Header/MainWindow/DeckNum_L").GetComponent<ImageNumber>();
		m_numStateDeck[0].Setvalue(m_PlayerState[0].m_deck.Count);
		m_numStateDeck[1] = m_gobjMainConsole.transform.Find("Header/MainWindow/DeckNum_R").GetComponent<ImageNumber>();
		m_numStateDeck[1].Setvalue(m_PlayerState[1].m_deck.Count);
		m_numStateDust = new ImageNumber[2];
		m_numStateDust[0] = m_gobjMainConsole.transform.Find("Header/MainWindow/DustNum_L").GetComponent<ImageNumber>();
		// Dust counts start at 0; player 0's count is set again after the deck is trimmed near the
		// end of this method.
		m_numStateDust[0].Setvalue(0);
		m_numStateDust[1] = m_gobjMainConsole.transform.Find("Header/MainWindow/DustNum_R").GetComponent<ImageNumber>();
		m_numStateDust[1].Setvalue(0);

		m_gaugeLife = new ImageGauge[2];
		m_gaugeLife[0] = m_gobjMainConsole.transform.Find("Header/Left/LifeGauge_L").GetComponent<ImageGauge>();
		// Both gauges start full, with the current life passed as both values; UpdateTurn moves
		// them while the header is open.
		m_gaugeLife[0].Init(m_PlayerState[0].GetLife(), m_PlayerState[0].GetLife());
		m_gaugeLife[1] = m_gobjMainConsole.transform.Find("Header/Right/LifeGauge_R").GetComponent<ImageGauge>();
		m_gaugeLife[1].Init(m_PlayerState[1].GetLife(), m_PlayerState[1].GetLife());

		// Only the enemy's hand is shown as a number; the local hand is shown as card objects
		// under m_rtranHaveCard.
		m_numRightHave			= m_gobjMainConsole.transform.Find("Right/HandCard/num0").GetComponent<ImageNumber>();
		m_numRightHave.Setvalue(m_PlayerState[1].m_have.Count);

		// 枠
		m_SquareFrame = GameObject.Find("SquareFrame").GetComponent<SquareFrame>();
		// The drop-target frame stays hidden until a card is dragged over a square.
		m_SquareFrame.SetActive(false);

		// ターン数
		m_textTurnNum = m_gobjMainConsole.transform.Find("Header/MainWindow/TextTurnNum").GetComponent<ImageNumber>();
		// UpdateTurn later shows m_turnCount / 2 + 1 here.
		m_textTurnNum.Setvalue(0);
		m_textPassCount = m_gobjMainConsole.transform.Find("Right/TextPassCount").GetComponent<UnityEngine.UI.Text>();
		// Shows the local player's remaining passes; SetTurnStart refreshes it every turn.
		m_textPassCount.text	= m_PlayerState[m_minePlayer].m_passCount.ToString();

		// ボタン
		m_imgBtnAuto	= m_gobjMainConsole.transform.Find("ExBotton/BtnAuto").GetComponent<Image>();
		m_imgBtnSkip	= m_gobjMainConsole.transform.Find("ExBotton/BtnSkip").GetComponent<Image>();
		m_imgBtnReload	= m_tranMainConsoleLeft.transform.Find("BtnReload").GetComponent<Image>();

		// ゲーム用のテクスチャ
		m_sprIndexComFrameB = SpriteMng.Instance.LoadPack("Sprite/Common/CommonLayout1","CommonLayout1_29");
		m_sprIndexComFrameR = SpriteMng.Instance.LoadPack("Sprite/Common/CommonLayout1","CommonLayout1_31");

		// プールマネージャー初期化
		m_GameObjPool = GameObjectPool.Create();

		// SSAnim
		{
			// The last value yielded by LoadAsync, read from Current after the coroutine finishes,
			// is the index passed to Instantiate. The same pattern loads the pass and mana
			// recovery effects below.
			IEnumerator  coroutine = SSAnimeMng.Instance.LoadAsync("SpriteAnime/effect0000", null, 1100);
			yield return StartCoroutine(coroutine);
			m_ssaTurnStart = SSAnimeMng.Instance.Instantiate((int)coroutine.Current, m_gobjSSAView.transform);
		}
		{
			IEnumerator  coroutine = SSAnimeMng.Instance.LoadAsync("SpriteAnime/effect0001", null, 1100);
			yield return StartCoroutine(coroutine);
			m_ssaPass = SSAnimeMng.Instance.Instantiate((int)coroutine.Current, m_gobjSSAView.transform);
		}
		{
			IEnumerator  coroutine = SSAnimeMng.Instance.LoadAsync("SpriteAnime/effect0007", null, 1100);
			yield return StartCoroutine(coroutine);
			m_ssaManaRecover = SSAnimeMng.Instance.Instantiate((int)coroutine.Current, m_gobjSSAView.transform);
		}

		// 3Dを先生成
		// パーティクル
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_SYOUKAN, null, -1));

		// マップ3D
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_BASE_RECOVER, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_BASE_DAMAGE_S, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_BASE_DAMAGE_L, null, -1));

		// ユニット3D
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_DAMAGE, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_RECOVER, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_DEAD, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_SKILL, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_PARAM_DN, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_HEALER, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_BOOSTER, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_RECEIVE, null, -1));
		yield return StartCoroutine(PtclAControlerMng.Instance.LoadAsync(BattleDefine.PTCL_ANIME_UNIT_GO_DUST, null, -1));

		// 座標情報
		Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
		// The board has 7 columns and 3 rows. Column h sits at x = (h - 3) * GAME_SQUARE_SIZE, so
		// column 3 is at x 0. Row v sits at z = (1 - v) * GAME_SQUARE_SIZE, running from +size
		// down to -size.
		m_Square = new GameSquare[7, 3];
		pos.x = -GAME_SQUARE_SIZE * 3;
		for (var h = 0; h < 7; ++h)
		{
			pos.z = GAME_SQUARE_SIZE;
			for (var v = 0; v < 3; ++v)
			{
				// Each square is tied to the UI child named by its column and then its row, so
				// column 2 row 1 uses "Square/21". UpdateTurnMainConsole matches the same
				// two-digit name on the object under the pointer.
				m_Square[h, v] = new GameSquare(pos, m_gobjMainConsole.transform.Find("Square/" + h + v));

				pos.z -= GAME_SQUARE_SIZE;
			}
			pos.x += GAME_SQUARE_SIZE;
		}

		// モデルを先生成
		m_unitModelIndex = new int[8][];
		for (int i = 0; i < 8; i++)
		{
			m_unitModelIndex[i] = new int[2];
			string path = string.Format("Model/Char/ch{0:D3}_000", i + 1);
			IEnumerator coroutine2 = GameObjMng.Instance.LoadAsync(path, null, 1100);
			yield return StartCoroutine(coroutine2);
			m_unitModelIndex[i][0] = (int)coroutine2.Current;
			path += "_r";
			coroutine2 = GameObjMng.Instance.LoadAsync(path, null, 1100);
			yield return StartCoroutine(coroutine2);
			m_unitModelIndex[i][1] = (int)coroutine2.Current;
		}
		// One model instance is pooled per card under CharModel plus the two-digit tribe, such as
		// CharModel03 for tribe 3. Player and friend cards use the plain model and enemy cards the
		// _r model. tribe_id must lie in 1 to 8 to index m_unitModelIndex.
		foreach (var d in listPlayerCard)
		{
			M_CardRecord rec = DB_M_Card.Instance.Get(d.card_id);
			m_GameObjPool.Add(string.Format("CharModel{0:D2}", rec.tribe_id), GameObject.Instantiate(GameObjMng.Instance.GetData(m_unitModelIndex[rec.tribe_id - 1][0])));
		}
		if(m_friendCard != null)
		{
			M_CardRecord rec = DB_M_Card.Instance.Get(m_friendCard.card_id);
			m_GameObjPool.Add(string.Format("CharModel{0:D2}", rec.tribe_id), GameObject.Instantiate(GameObjMng.Instance.GetData(m_unitModelIndex[rec.tribe_id - 1][0])));
		}
		foreach (var e in listEnemyCard)
		{
			M_CardRecord rec = DB_M_Card.Instance.Get(e.card_id);
			m_GameObjPool.Add(string.Format("CharModel{0:D2}", rec.tribe_id), GameObject.Instantiate(GameObjMng.Instance.GetData(m_unitModelIndex[rec.tribe_id - 1][1])));
		}

		// テクスチャ取得
		m_sprIndexMasuR  = SpriteMng.Instance.LoadPack("Sprite/Battle/battle","battle_39");
		m_sprIndexMasuG	 = SpriteMng.Instance.LoadPack("Sprite/Battle/battle","battle_44");
		m_sprIndexMasuB	 = SpriteMng.Instance.LoadPack("Sprite/Battle/battle","battle_30");
		m_sprIndexMasuPA = SpriteMng.Instance.LoadPack("Sprite/Battle/battle2","masu_blue");
		m_sprIndexMasuPB = SpriteMng.Instance.LoadPack("Sprite/Battle/battle2","masu_red");

		// マップ生成
		IEnumerator coroutine3 = GameObjMng.Instance.LoadAsync(string.Format("Model/Map/01_002"));
		yield return StartCoroutine(coroutine3);
		GameObject work = GameObject.Instantiate(GameObjMng.Instance.GetData((int)coroutine3.Current));
		work.transform.parent = m_gobj3DMap.transform;
		work.transform.localPosition = new Vector3(0,0,0);

		// 本拠点生成
		coroutine3 = GameObjMng.Instance.LoadAsync(string.Format("Model/Base/01_001"));
		yield return StartCoroutine(coroutine3);
		work = GameObject.Instantiate(GameObjMng.Instance.GetData((int)coroutine3.Current));
		work.transform.parent = m_gobj3DMap.transform;
		work.transform.localPosition = new Vector3(-5.62f,0,0);
		work.transform.localRotation = Quaternion.Euler(0, 90, 0);

		coroutine3 = GameObjMng.Instance.LoadAsync(string.Format("Model/Base/01_002"));
		yield return StartCoroutine(coroutine3);
		work = GameObject.Instantiate(GameObjMng.Instance.GetData((int)coroutine3.Current));
		work.transform.parent = m_gobj3DMap.transform;
		work.transform.localPosition = new Vector3(5.62f,0,0);
		work.transform.localRotation = Quaternion.Euler(0, -90, 0);

		// カードプレハブ取得
		m_cardPrefabIndex = GameObjMng.Instance.Load("Sprite/Card/CardIcon");

		m_SkillUseDialogPref = GameObjMng.Instance.GetLoad("Sprite/Battle/BattleSkillUseDialog");

		m_numStateDeck[0].Setvalue(m_PlayerState[0].m_deck.Count);
		m_numStateDeck[1].Setvalue(m_PlayerState[1].m_deck.Count);

		// デッキ情報
		m_listHaveCard = new List<CardIconObject>();

		// Lays the starting hand out left to right at x = 70 + i * 140, then sizes the content to
		// fit. With 3 cards the centres are 70, 210 and 350 and the width is 420.
		int i2		 = 0;
		float cardW = 140.0f;
		foreach (T_UserCardRecord rec in m_PlayerState[0].m_have)
		{
			CardIconObject obj = InitCard(rec,m_minePlayer);
			obj.transform.parent = m_rtranHaveCard;
			obj.transform.transform.localPosition = new Vector3(cardW/2 + i2 * cardW, 0, -50);
			obj.transform.transform.localScale	  = new Vector3(CARD_SCALE_HAVE, CARD_SCALE_HAVE, CARD_SCALE_HAVE);
			obj.gameObject.layer = m_rtranHaveCard.gameObject.layer;
			m_listHaveCard.Add(obj);
			i2++;
		}
		m_rtranHaveCard.sizeDelta = new Vector2(i2*cardW, m_rtranHaveCard.sizeDelta.y);

		// The BGM name is MD plus the stage's two-digit bgm_id, such as MD05 for bgm_id 5.
		yield return StartCoroutine(SoundManager.Instance.PlayBGMAsync(string.Format("MD{0:D2}", m_stageRecord.bgm_id)));
		CloseAllUI(TIME_MIN);

		// UpdateGameStart begins at phase 0 on the next update.
		m_state	   = SCENE_STATE.GAME_START;
		m_startPhase = 0;

		// チュートリアルパネル
		m_tutorial = GameObject.Find("Tutorial").GetComponent<BattleTutorial>();
		// The tutorial panel starts closed; each later Open call passes the TUTO_STATE for that
		// point in the battle.
		m_tutorial.Close();

		// ★チュートリアル中フラグ折る
		var userdata = DB_T_UserData.Instance.GetMine();
		// Set on the local user record through DB_T_UserData.Add; SetResult later sends
		// TUTO_STATE.DECK_01 through UpdateTutoState.
		userdata.tuto_state = 6;
		DB_T_UserData.Instance.Add(userdata);

		// 固定の動きをさせるため
		m_imgBtnSkip.gameObject.SetActive(false);
		m_imgBtnAuto.gameObject.SetActive(false);

		// 初回動きパターン作成
		m_playerDrawCardID = new int[2,8];
		m_playerRecoverMana = new int[2, 8];

		// 1P
		// 0ターン目
		m_playerDrawCardID[0,0]	= 1;
		m_playerRecoverMana[0,0]	= 1;

		// 1ターン目
		m_playerDrawCardID[0,1]	= 0;
		m_playerRecoverMana[0,1]	= 0;

		// 2ターン目
		m_playerDrawCardID[0,2]	= 117; // 手札に鯖缶1
		m_playerRecoverMana[0,2]	= 1;

		// 3ターン目
		m_playerDrawCardID[0,3]	= 71; // 手札に耐性ポーション
		m_playerRecoverMana[0,3]	= 0;

		// 4ターン目
		m_playerDrawCardID[0,4]	= 0;
		m_playerRecoverMana[0,4]	= 1;

		// 5ターン目
		m_playerDrawCardID[0,5]	= 34; // 手札に隠密のタゲカン
		m_playerRecoverMana[0,5]	= 1;

		// 6ターン目
		m_playerDrawCardID[0,6]	= 0;
		m_playerRecoverMana[0,6]	= 1;

		// 7ターン目
		m_playerDrawCardID[0,7]	= 0;
		m_playerRecoverMana[0,7]	= 0;

		// 2P
		// 0ターン目
		m_playerDrawCardID[1,0]	= 1;
		m_playerRecoverMana[1,0]	= 1;

		// 1ターン目
		m_playerDrawCardID[1,1]	= 0;
		m_playerRecoverMana[1,1]	= 0;

		// 2ターン目
		m_playerDrawCardID[1,2]	= 50; // 手札に速攻のヤママユ
		m_playerRecoverMana[1,2]	= 1;

		// 3ターン目
		m_playerDrawCardID[1,3]	= 0;
		m_playerRecoverMana[1,3]	= 0;

		// 4ターン目
		m_playerDrawCardID[1,4]	= 0;
		m_playerRecoverMana[1,4]	= 0;

		// 5ターン目
		m_playerDrawCardID[1,5]	= 101; // 手札にガン・ピラルク・リザード
		m_playerRecoverMana[1,5]	= 1;

		// 6ターン目
		m_playerDrawCardID[1,6]	= 0;
		m_playerRecoverMana[1,6]	= 0;

		// 7ターン目
		m_playerDrawCardID[1,7]	= 0;
		m_playerRecoverMana[1,7]	= 0;

		// 最初のデッキを廃棄に送る
		for (int i = m_PlayerState[0].m_deck.Count - 1; i >= 0; i--)
		{
			// Walks the deck backwards so that removing an entry does not shift the ones still to
			// be checked. Every card whose card_id is not 1 moves into the dust, so player 0's
			// deck keeps only card_id 1 cards.
			if (m_PlayerState[0].m_deck[i].card_id != 1)
			{
				m_PlayerState[0].m_dust.Add(m_PlayerState[0].m_deck[i]);
				m_PlayerState[0].m_deck.Remove(m_PlayerState[0].m_deck[i]);
			}
		}
		m_numStateDust[0].Setvalue(m_PlayerState[0].m_dust.Count);

		// バトル開始時の行動解除対象のEffect
		m_PassBtn = GameObject.Find("PassBtn").GetComponent<Button>();

		CardInfo.isAllCtrFavDisenable = true;
		// Waits one frame before the coroutine ends.
		yield return null;
	}

	// 更新処理
	protected override void SceaneUpdate()
	{
		// While a tutorial panel reports IsUpdate, no state update runs, so no WaitUpdate or turn
		// step is called until the panel is done.
		if(m_tutorial.IsUpdate())
		{
			// チュートリアルを進めてください画面が出てきたら何もしない
			return;
		}

		// SCENE_STATE.RESULT, set by SetResult, has no case here, so nothing more runs once the
		// result is being sent.
		switch( m_state )
		{
		case SCENE_STATE.GAME_START:	UpdateGameStart();	break;
		case SCENE_STATE.GAME_MAIN:		UpdateTurn();		break;
		case SCENE_STATE.GAME_END:		UpdateGameEnd();	break;
		}
	}

	//
	protected override void SceaneOnDestroy()
	{
		// Restores normal speed so a changed Time.timeScale does not carry past this scene.
		Time.timeScale = 1.0f;
	}

	// 描画処理
	protected override void SceaneOnGUI()
	{
	}

	//--------------------------------------
	// ゲーム開始処理
	//--------------------------------------
	private void UpdateGameStart()
	{
		// Phases chain within one call. In NORMAL mode, phase 0 sets 10, and phase 10 runs the
		// game-start leader skills and sets 31. Phase 31 opens the first tutorial panel once
		// m_Timer.WaitUpdate reports done, and then 99 starts the first turn.
		if(m_startPhase == 0)
		{
			if(!GameWork.BattleWork.m_isContinue)
			{
				switch (m_specialMode)
				{
				case SPECIAL_MODE.NORMAL:
					m_startPhase = 10;

					// 表示などは不要
					break;
				case SPECIAL_MODE.MANA_X_2:
					// MANA_X_2 slides the banner in from x -300 to 0, holds it for 0.2 s, then
					// slides it out to +300. Phase 1 then waits 1.5 s.
					m_gobjEffectMana2.transform.position = new Vector3(-300.0f, 0, 0);
					GoTween tween = new GoTween(m_gobjEffectMana2.transform, 0.5f,
						new GoTweenConfig().position(new Vector3(0.0f, 0, 0), false));
					tween.easeType = GoEaseType.ElasticOut;

					GoTween tween2 = new GoTween(m_gobjEffectMana2.transform, 0.5f,
						new GoTweenConfig().position(new Vector3(300.0f, 0, 0), false));

					tween2.easeType = GoEaseType.ElasticOut;

					var tweenC = new GoTweenChain();
					tweenC.append(tween).appendDelay(0.2f).append(tween2);
					tweenC.play();

					m_startPhase++;

					m_Timer.SetTime(1.5f);
					break;
				}
			}
			else
			{
				// 継続時にはスキップ
				m_startPhase = 10;
			}
		}

		if(m_startPhase == 1 && m_Timer.WaitUpdate())
		{
			m_startPhase = 10;
		}

		if(m_startPhase == 10)
		{
			ExecLeaderSkillGameStartALL();
			m_startPhase = 31;
		}

		if(m_startPhase == 20)
		{
			if(!GameWork.BattleWork.m_isContinue)
			{
				// Phases 20 to 30 raise the camera and play the coin effect for the side going
				// first. They then drop the camera, play the first-player effect unless
				// continuing, and return the camera to its default.
				m_battleCamera.Move(new Vector3(0,11,0), new Vector3(0,0,0), 0.5f);

				// コイン演出
				if(m_firstPlayer == 0)
				{
					PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_COIN_JUGE_A, null, new Vector3(0, CONSOLE_ANIME_TIME, 0), 0);
				}else{
					PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_COIN_JUGE_B, null, new Vector3(0, CONSOLE_ANIME_TIME, 0), 0);
				}

				m_Timer.SetTime(2.8f);
				m_startPhase++;
			}
			else
			{
				m_startPhase = 99;
			}
		}

		if(m_startPhase == 21 && m_Timer.WaitUpdate())
		{
			m_startPhase++;
			m_battleCamera.Move(new Vector3(0,2,0), new Vector3(0,0,0), 0.2f);
			m_Timer.SetTime(0.3f);
		}

		// 生成
		if(m_startPhase == 22 && m_Timer.WaitUpdate())
		{
			m_startPhase = 30;
			if(!GameWork.BattleWork.m_isContinue)
			{
				m_ssaFirstPlayer.Play(0);
			}
			m_Timer.SetTime(1.5f);
		}

		if (m_startPhase == 30 && m_Timer.WaitUpdate())
		{
			m_battleCamera.MoveToDefault(0.5f);
			m_Timer.SetTime(0.5f);
			m_startPhase++;
		}

		if (m_startPhase == 31 && m_Timer.WaitUpdate())
		{
			m_startPhase = 99;
			// ★バトル開始時説明★
			if(m_tutorial.Open(TUTO_STATE.BATTLE_START_01 ,1.0f))
			{
				// デッキの補充は使えない
				m_imgBtnReload.GetComponent<Button>().enabled = false;
			}
		}

		//
		if(m_startPhase == 99)
		{
			// SetTurnStart flips the turn player before anything else, so the side that does not
			// go first is set here. With m_firstPlayer 0, SetPlayer(1) becomes player 0 after
			// ChangePlayer.
			if (m_firstPlayer == 0)
			{
				// 1P先行
				SetPlayer(1);
			}
			else
			{
				// 2P先行
				SetPlayer(0);
			}
			OpenExButton(CONSOLE_ANIME_TIME);
			SetTurnStart();
			m_state = SCENE_STATE.GAME_MAIN;
		}
	}

	//--------------------------------------
	// プレイヤー設定
	//--------------------------------------
	protected void SetPlayer(int player)
	{
		// Player 0 advances toward column 6 (direction +1) and player 1 toward column 0 (direction
		// -1); CheckLineMoveTo uses m_turnDir for the step.
		m_turnPlayer = player;
		if(m_turnPlayer== 0)
		{
			m_turnDir = 1;
		}else{
			m_turnDir = -1;
		}
	}

	//--------------------------------------
	// プレイヤー変更
	//--------------------------------------
	protected void ChangePlayer()
	{
		// Values other than 0 and 1 leave the turn player unchanged.
		switch(m_turnPlayer)
		{
		   case 0: SetPlayer(1);break;
		   case 1: SetPlayer(0);break;
		}
	}

	//--------------------------------------
	// ターン動作
	//--------------------------------------
	protected void UpdateTurn()
	{
		// These are plain ifs rather than else-ifs. When a step changes m_turn to a state checked
		// further down, that step also runs in the same frame. So CHACK_DECK hands over to
		// MAIN_CONSOLE, and the TURN_START set by SetTurnStart is processed without a frame's gap.
		if( m_turn == TURN_STATE.CHACK_DECK )		UpdateTurnCheckDeck();
		if( m_turn == TURN_STATE.MAIN_CONSOLE )		UpdateTurnMainConsole();
		if( m_turn == TURN_STATE.SKILL_CONSOLE )	UpdateTurnSkillConsole();
		if( m_turn == TURN_STATE.CARD_SET_UP )		UpdateTurnCardSetUp();
		if( m_turn == TURN_STATE.ACT_START )		UpdateTurnActStart();
		if( m_turn == TURN_STATE.UNIT_MOVE )		UpdateTurnMove();
		if (m_turn == TURN_STATE.BOOST)				UpdateTurnBoost();
		if(m_turn == TURN_STATE.RECAVERY ) 			UpdateTurnRecovery();
		if( m_turn == TURN_STATE.BASE_ATTACK )		UpdateBaseAttack();
		if( m_turn == TURN_STATE.UNIT_ATTACK)		UpdateTurnAttack();
		if(m_turn == TURN_STATE.UNIT_COUNTER_ATTACK)	UpdateTurnCounterAttack();
		if( m_turn == TURN_STATE.TURN_END )			UpdateTurnEnd();
		if( m_turn == TURN_STATE.TURN_START )		UpdateTurnStart();

		// Header numbers are refreshed every frame from the player states. The turn shown is
		// m_turnCount / 2 + 1, so half-turns 1, 2, 3 and 4 show 1, 2, 2 and 3.
		m_numStateMana[0].Setvalue(m_PlayerState[0].m_mana);
		m_numStateMana[1].Setvalue(m_PlayerState[1].m_mana);
		m_textTurnNum.Setvalue(m_turnCount/2+1);
		m_numRightHave.Setvalue(m_PlayerState[1].m_have.Count);

		// Life gauges are refreshed only while the header is open.
		if(IsOpenHeader())
		{
			m_gaugeLife[0].SetNum(m_PlayerState[0].GetLife(), 0.0f, !GameWork.BattleWork.m_isContinue);
			m_gaugeLife[1].SetNum(m_PlayerState[1].GetLife(), 0.0f, !GameWork.BattleWork.m_isContinue);
		}
	}

	//--------------------------------------
	// ターン開始
	//--------------------------------------
	protected void SetTurnStart()
	{
		// Hand card spacing, matching the 140 used by SetTurnMainConsole and
		// UpdateTurnMainConsole.
		const float CARD_W = 140.0f;

		// 枠表示消し
		for(int i = 0;i < 7;i++)
		{
			for(int k = 0;k < 3;k++)
			{
				m_Square[i,k].m_imgMark.enabled = false;
			}
		}

		// プレイヤー交代
		ChangePlayer();
		// 初期シーケンスへ
		if(m_turnPlayer == m_firstPlayer)
		{
			// 先行時は演出なし
			m_turnPhase = 0;
			m_Timer.SetTime(0);
			m_turn = TURN_STATE.TURN_START;
		}
		else
		{
			SetTurnCheckDeck();
		}

		// ターン加算チェック
		if( 999 > m_turnCount )
		{
			m_turnCount++;
		}
		else
		{
			SetStateGameEnd();
		}

		// パスカウントを表示
		m_textPassCount.text	= m_PlayerState[m_minePlayer].m_passCount.ToString();

		// When the local player runs out of passes, the game ends after the turn state above has
		// already been set.
		if(m_PlayerState[m_minePlayer].m_passCount == 0)
		{
			SetStateGameEnd();
		}

		// 継続時のログ設定
		if(GameWork.BattleWork.m_isContinue)
		{
			if(!SaveBattleLog.Instance.CheckLog(m_turnCount))
			{
				// ログが尽きたので通常進行に戻す
				GameWork.BattleWork.m_isContinue = false;
				Time.timeScale = 1.0f;
				for(int i = 0;i < m_PlayerState[m_minePlayer].m_have.Count;i++)
				{
					if(m_PlayerState[m_minePlayer].m_have.Count > m_listHaveCard.Count)
					{
						m_listHaveCard.Insert(i, InitCard(m_PlayerState[m_minePlayer].m_have[i], m_minePlayer));
						m_listHaveCard[i].transform.parent = m_rtranHaveCard;
						m_listHaveCard[i].transform.localPosition	= new Vector3(CARD_W/2, 0, 0);
						m_listHaveCard[i].transform.localScale		= new Vector3(CARD_SCALE_HAVE, CARD_SCALE_HAVE, CARD_SCALE_HAVE);
					}
				}
				for(int i = 0;i < m_listHaveCard.Count;i++)
				{
					m_listHaveCard[i].transform.localPosition	= new Vector3(CARD_W/2 + i * CARD_W, 0, 0);
				}
				m_fade.FadeIn(0.5f, 0.0f);
			}
			// During replay the log is read for the current count, while live play passes -1.
			SaveBattleLog.Instance.SetLogWork(m_turnCount);
		}
		else
		{
			SaveBattleLog.Instance.SetLogWork(-1);
		}

		// ユニット移動可能にする
		for(int p = 0; p<2;p++)
		{
			// ResetTurn is called on every unit of both sides, not only on the turn player's
			// units.
			foreach (GameUnitObject unit in m_listUnit[p])
			{
				unit.ResetTurn();
			}
		}

		// カードスキル解放チェック
		UpdateCardDisp();

		m_Timer.SetTime(0.5f);
	}

	private void UpdateTurnStart()
	{
		// Phase 0 waits for m_Timer. Phase 1 plays the turn-start effect and SE and hands over to
		// SetTurnCheckDeck when the effect completes, while phase 2 idles until then. When
		// continuing, the effect is skipped.
		if( m_turnPhase == 0 && m_Timer.WaitUpdate() )
		{
			// ターンエフェクト
			m_turnPhase++;
		}

		if( m_turnPhase == 1 )
		{
			if(!GameWork.BattleWork.m_isContinue)
			{
				BattleDefine.PlaySE("0017");
				m_ssaTurnStart.Play(0);
				m_ssaTurnStart.SetOnCompletate(SetTurnCheckDeck);
				m_turnPhase++;
			}
			else
			{
				SetTurnCheckDeck();
			}
		}
	}


	//--------------------------------------
	// ディール
	//--------------------------------------
	private void SetTurnCheckDeck()
	{
		// Only switches state; UpdateTurnCheckDeck does the rest.
		m_turn = TURN_STATE.CHACK_DECK;
		m_turnPhase = 0;
	}



	//--------------------------------------
	// デッキ処理する
	//--------------------------------------
	private void UpdateTurnCheckDeck()
	{
		// ドロー
		if( m_turnPhase == 0 )
		{
			// Phase 0 falls through to phase 1 in the same call, so this step lasts a single frame
			// before SetTurnMainConsole runs.
			m_turnPhase++;
		}

		if( m_turnPhase == 1 )
		{
			SetTurnMainConsole();
		}
	}


	//--------------------------------------
	// メインコンソール操作
	//--------------------------------------
	private void SetTurnMainConsole()
	{
		const float CARD_W = 140.0f;

		// Clears any drag left over from an earlier turn.
		m_gobjDragObject = null;
		// マナ回復チェック

		m_PlayerState[m_turnPlayer].m_mana += m_playerRecoverMana[m_turnPlayer,(m_turnCount - 1) / 2];
		// The recovery effect and SE play only on the local player's turn, with a positive gain
		// and outside replay. The effect sits on the left for player 0 and on the right for player
		// 1.
		if(m_turnPlayer == m_minePlayer && m_playerRecoverMana[m_turnPlayer, (m_turnCount - 1) / 2] > 0 && !GameWork.BattleWork.m_isContinue)
		{
			if(m_turnPlayer==0)
			{
				m_ssaManaRecover.transform.position = new Vector3(-258.0f, 290.0f, 0.0f);
			}else{
				m_ssaManaRecover.transform.position = new Vector3(258.0f, 290.0f, 0.0f);
			}
			m_ssaManaRecover.Play(0);
			BattleDefine.PlaySE("0011");
		}

		// 表示物初期化
		SetMainConsoleMasu();

		// マスにセットするセットできない判定
		for(int h = 0;h < 7;h++)
		{
			for(int v = 0;v < 3;v++)
			{
				// タッチ用 Collider
				if (m_turnCount >= 11 && h == 1 && v == 1)
				{
					m_Square[h, v].m_collider.enabled = true;
				}
				else if (m_turnCount <= 9 && h == 2 && v == 1)
				{
					m_Square[h, v].m_collider.enabled = true;
				}
				else
				{
					m_Square[h, v].m_collider.enabled = false;
				}
			}
		}

		// 継続時のデータ取得
		if(GameWork.BattleWork.m_isContinue)
		{
			// ドロー
			m_PlayerState[m_turnPlayer].DrawTuto( m_playerDrawCardID[m_turnPlayer,(m_turnCount - 1) / 2] );
			m_numStateDeck[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].m_deck.Count);

			// リロード実行
			string[] evt = SaveBattleLog.LogWork.GetConsoleEvent();
			if( evt != null )
			{
				foreach (string str in evt)
				{
					// "relo" replays a deck reload and "cnti" a continue that also spends one
					// coin. Any other entry is two numbers joined by an underscore, such as "3_1",
					// which gives ExecSkillConsole(3, 1).
					switch( str )
					{
					case "relo":		ExecDeckRecover();		break;
					case "cnti":
						{
							ExecContinue(m_minePlayer);
							var record = DB_T_UserData.Instance.Get(DB_T_UserData.Instance.m_indexMine);
							record.UseCoin(1);
							break;
						}
					default:
						{
							string[] work = str.Split('_');
							ExecSkillConsole(Convert.ToInt32(work[0]),Convert.ToInt32(work[1]));
							break;
						}
					}
				}
			}
			// スキル枠マーク反映
			string[] skill = SaveBattleLog.LogWork.GetSkill();
			if( skill != null )
			{
				foreach (string str in skill)
				{
					string[] work = str.Split('_');
					// Each logged mark is column_row, so "2_1" turns on the mark of m_Square[2,
					// 1].
					m_Square[Convert.ToInt32(work[0]),Convert.ToInt32(work[1])].m_imgMark.enabled = true;
				}
			}

			// カード置くチェック
			if(SaveBattleLog.LogWork.GetInt("pass") == 1)
			{
				// パスの場合
				SetTurnActStart();
				// パス消費
				m_PlayerState[m_turnPlayer].m_passCount--;
			}
			else
			{
				// Otherwise the logged square and card id are used. For the local player, the
				// existing hand card object is moved to the square. When none is found, such as on
				// the CPU's turn, a new object is created from the hand record.
				m_selectSquareX = SaveBattleLog.LogWork.GetInt("x");
				m_selectSquareY = SaveBattleLog.LogWork.GetInt("y");

				int cardID = SaveBattleLog.LogWork.GetInt("c");
				T_UserCardRecord rec = m_PlayerState[m_turnPlayer].m_have.Find( card=>{ return (card.id == cardID); });
				if(m_turnPlayer == m_minePlayer)
				{
					// 自分のカードの場合
					for(int a = 0;a < m_listHaveCard.Count;a++)
					{
						if(m_listHaveCard[a].m_userData.id == cardID)
						{
							m_Square[m_selectSquareX,m_selectSquareY].m_cardObject = m_listHaveCard[a];
							m_listHaveCard.RemoveAt(a);
							break;
						}
					}
				}
				if(m_Square[m_selectSquareX,m_selectSquareY].m_cardObject == null)
				{
					// 見つからない時は
					m_Square[m_selectSquareX,m_selectSquareY].m_cardObject = InitCard(rec,m_turnPlayer);
				}
				m_Square[m_selectSquareX,m_selectSquareY].m_cardObject.transform.parent = m_Square[m_selectSquareX,m_selectSquareY].m_tranUI;

				// 使ったのでリストから削除
				m_PlayerState[m_turnPlayer].m_have.Remove(rec);
				SetTurnCardSetUpInit();
			}

		}
		else if (m_turnPlayer == m_minePlayer)
		{
			// ドロー
			// プレイヤーのみ
			if(!m_PlayerState[m_turnPlayer].DrawTuto( m_playerDrawCardID[m_turnPlayer,m_turnCount / 2] ))
			{
				// When DrawTuto returns false, the hand is laid out as it is. Starting at phase 2
				// skips the draw animation in phases 0 and 1 of UpdateTurnMainConsole.
				for(int i = 0;i < m_listHaveCard.Count;i++)
				{
					m_listHaveCard[i].transform.localPosition	= new Vector3(CARD_W/2 + i * CARD_W, 0, 0);
				}
				// 手札にカードがなかった
				m_turnPhase = 2;
			}
			else
			{
				// 手札が追加された時
				m_rtranHaveCard.anchoredPosition = new Vector3(1, 0, 0);
				// The new card is built from hand record 0 and placed above the strip at y 512 in
				// slot 0. The other cards are set one slot left of their final place. Phase 0 of
				// UpdateTurnMainConsole then tweens card i to 70 + i * 140 and drops the new card
				// into slot 0.
				m_listHaveCard.Insert(0, InitCard(m_PlayerState[m_turnPlayer].m_have[0],m_turnPlayer) );
				m_listHaveCard[0].transform.parent = m_rtranHaveCard;
				m_listHaveCard[0].transform.localPosition	= new Vector3(CARD_W/2, 512, 0);
				m_listHaveCard[0].transform.localScale		= new Vector3(CARD_SCALE_HAVE, CARD_SCALE_HAVE, CARD_SCALE_HAVE);
				for(int i = 1;i < m_listHaveCard.Count;i++)
				{
					m_listHaveCard[i].transform.localPosition	= new Vector3(CARD_W/2 + (i-1) * CARD_W, 0, 0);
				}
				m_turnPhase = 0;
			}
			// マナチェック
			HaveCardManaCheck();

			// CPUかリアル
			if(!BattleMainScene.m_IsAutoMode)
			{
				OpenMainConsole(CONSOLE_ANIME_TIME);
				OpenSquare(CONSOLE_ANIME_TIME);
				ScalResetSquare(TIME_MIN);

				m_turn = TURN_STATE.MAIN_CONSOLE;
			}
			else
			{
				// カード全自動
				ExecCpu();
				m_numStateDeck[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].m_deck.Count);
			}
		}
		else
		{
			// CPUの場合
			m_PlayerState[m_turnPlayer].DrawTuto( m_playerDrawCardID[m_turnPlayer, (m_turnCount - 1) / 2]);
			m_numStateDeck[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].m_deck.Count);

			if(m_PlayerState[m_turnPlayer].m_have.Count > 0)
			{
				int no = 0;
				// 置く場所は固定
				if(m_turnCount >= 6)
				{
					m_selectSquareX = 5;
				}
				else
				{
					m_selectSquareX = 4;
				}
				m_selectSquareY = 1;

				m_Square[m_selectSquareX, m_selectSquareY].m_cardObject = InitCard(m_PlayerState[m_turnPlayer].m_have[no],m_turnPlayer );
				m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.transform.parent = m_Square[m_selectSquareX,m_selectSquareY].m_tranUI;

				// 使ったのでリストから削除
				m_PlayerState[m_turnPlayer].m_have.RemoveAt(no);
				SetTurnCardSetUpInit();
			}
			else
			{
				// With an empty hand, the CPU spends a pass and skips placement.
				m_PlayerState[m_turnPlayer].m_passCount --;
				// ディールもできない
				SetTurnActStart();
			}
		}
	}


	//--------------------------------------
	// メインコンソール操作
	//--------------------------------------
	private void UpdateTurnMainConsole()
	{
		const float CARD_W = 140.0f;

		// Button
		string name = UIEventCtr.Instance.GetClickName();

		// メインコンソールが出てて触られてたらなにもしない
		if (m_turnPhase == 0)
		{
			if(IsOpenMainConsole())
			{
				m_listHaveCard[0].transform.parent = m_gobjMainConsole.transform;
				Go.to(m_listHaveCard[0].transform.transform,  CONSOLE_ANIME_TIME, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(m_listHaveCard[0].transform.localPosition.x, -160,0 ), false));
				int i = 1;
				for(;i < m_listHaveCard.Count;i++)
				{
					Go.to(m_listHaveCard[i].transform.transform,  CONSOLE_ANIME_TIME, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(CARD_W/2 + i * CARD_W, 0, 0 ), false));
				}
				m_rtranHaveCard.sizeDelta = new Vector2(i*CARD_W, m_rtranHaveCard.sizeDelta.y);
				BattleDefine.PlaySE("0001");
				m_turnPhase++;
			}
			else
			{
				return;
			}
		}

		if(m_turnPhase == 1)
		{
			// Phase 1 polls until the drawn card reaches y -160, then puts it back into the hand
			// at slot 0 and shows the new deck count. Both early phases return, so no input is
			// read during the draw animation.
			if(m_listHaveCard[0].transform.localPosition.y <= -160)
			{
				m_listHaveCard[0].transform.parent 		 = m_rtranHaveCard;
				m_listHaveCard[0].transform.localPosition	= new Vector3(CARD_W/2, 0, 0);
				m_numStateDeck[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].m_deck.Count);

				m_turnPhase++;
			}
			else
			{
				return;
			}
		}

		if( m_turnPhase == 2 )
		{
			// Phase 2 runs the turn explanations in order. Passing stays off until
			// BATTLE_TURN_04_01 opens, and reload is switched on when BATTLE_TURN_02_01 opens;
			// each of these switches happens only when the matching Open returns true.
			m_PassBtn.enabled = false;
			m_tutorial.Open(TUTO_STATE.BATTLE_TURN_01_01, 1.0f);
			if(m_tutorial.Open(TUTO_STATE.BATTLE_TURN_02_01, 1.0f))
			{
				m_imgBtnReload.GetComponent<Button>().enabled = true;
			}
			m_tutorial.Open(TUTO_STATE.BATTLE_TURN_03_01, 1.0f);
			if(m_tutorial.Open(TUTO_STATE.BATTLE_TURN_04_01, 1.0f))
			{
				m_PassBtn.enabled = true;
			}
			m_tutorial.Open(TUTO_STATE.BATTLE_TURN_05_01, 1.0f);
			m_tutorial.Open(TUTO_STATE.BATTLE_TURN_06_01, 1.0f);
			m_tutorial.Open(TUTO_STATE.BATTLE_TURN_07_01, 1.0f);
			m_turnPhase++;
		}

		// カード配置操作中
		if (name != null && name  == "PassBtn")
		{
			// Passing closes the console and board, plays the pass effect, and enters the action
			// step when the effect completes, with m_wait held true until then. The pass is logged
			// only outside replay, and one pass is spent.
			BattleDefine.PlaySE("0038");
			CloseMainConsole(0.05f, CONSOLE_ANIME_TIME);
			CloseSquare(CONSOLE_ANIME_TIME);
			// エフェクト
			m_ssaPass.Play(0);
			m_ssaPass.SetOnCompletate(()=>{
				SetTurnActStart();
				m_wait = false;
			});
			m_wait = true;

			// リプレイ
			if(!GameWork.BattleWork.m_isContinue)
			{
				SaveBattleLog.LogWork.Add("pass", 1);
			}

			// パス減らす
			m_PlayerState[m_turnPlayer].m_passCount --;
			m_tutorial.SetArrowEnable(false);
			return;
		}

		// 選択
		GameObject tempObject = GameInput.GetHitObject();
		if (m_gobjDragObject == null)
		{
			// 初回
			int dragID = UIEventCtr.Instance.GetClickID();
			if (GameInput.GetOnDown() && tempObject != null)
			{
				foreach (CardIconObject card in m_listHaveCard)
				{
					// 選択カードの確認
					if (tempObject == card.gameObject && !m_CardInfoSelect.IsActive())
					{
						m_gobjDragObject = tempObject;
						m_posDragOriginal = tempObject.transform.localPosition;
						m_gobjDragObject.transform.parent = m_gobjMainConsole.transform;
						m_gobjDragObject.transform.parent = m_gobjMainConsole.transform;
						card.SetActiveCol(false);
						BattleDefine.PlaySE("0209");
						m_tutorial.SetArrowEnable(false);
					}
				}
			}

			// 所持カードの詳細確認
			if (dragID != -1)
			{
				int i;
				for (i = 0; i < m_listHaveCard.Count; i++)
				{
					if (dragID == m_listHaveCard[i].btn.gameObject.GetInstanceID() && m_CardInfoSelect.IsActive() && !CardInfo.isDisp)
					{
						SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), m_listHaveCard[i].m_userData, m_listHaveCard[i], null);
					}
				}
			}

			// フィールドのカードの詳細確認
			if (dragID != -1)
			{
				for (int w = 0; w < 7; w++)
				{
					for (int v = 0; v < 3; v++)
					{
						if (m_Square[w, v].m_cardObject != null && dragID == m_Square[w, v].m_cardObject.btn.gameObject.GetInstanceID())
						{
							m_selectSquareX = w;
							m_selectSquareY = v;

							if (m_CardInfoSelect.IsActive())
							{
								if (m_Square[w, v].m_cardObject.m_unit.GetPlayer() == m_minePlayer)
								{
									SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.m_userData, m_Square[m_selectSquareX, m_selectSquareY].m_cardObject, m_Square[m_selectSquareX, m_selectSquareY].m_unit);
								}
								else
								{
									SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0212");
								}
							}
							else
							if (m_Square[w, v].m_unit.GetPlayer() == m_turnPlayer && m_Square[w, v].m_unit.GetSkillId() != 0)
							{
								M_SkillRecord rec = m_Square[w, v].m_unit.GetSkillRecord();

								if (!m_Square[w, v].m_imgMark.enabled)
								{
									// スキルが使える条件
									if (m_PlayerState[m_turnPlayer].m_mana >= rec.cost)
									{
										// ポップアップ
										GameObject gobj = GameObject.Instantiate<GameObject>(m_SkillUseDialogPref);

										gobj.transform.SetParent(m_PopupRoot.transform, false);

										BattleSkillUseDialog obj = gobj.GetComponent<BattleSkillUseDialog>();
										// Confirming marks the square, pays the cost and rechecks
										// the hand; UpdateTurnActStart later runs the marked
										// skills. The callback reads m_selectSquareX and
										// m_selectSquareY at the moment it runs. Cancelling only
										// brings the tutorial arrow back.
										obj.Init(rec, ()=>
											{
												m_Square[m_selectSquareX, m_selectSquareY].CheckMark();
												m_PlayerState[m_turnPlayer].m_mana -= rec.cost;
												HaveCardManaCheck();
												if(m_tutorial.Open(TUTO_STATE.BATTLE_TURN_07_02, 1.0f))
												{
													m_PassBtn.enabled = true;
												}
											}
											,()=>{ m_tutorial.SetArrowEnable(true); }
										);
										obj.Open();
										m_tutorial.SetArrowEnable(false);
									}else
									{
										SingletonMonoBehaviour<DialogManager>.Instance.Normal(m_PopupRoot, "マナが不足しています", null);
										BattleDefine.PlaySE("0212");
									}
								}
							}
						}
					}
				}
			}
		}
		else
		{
			// ドラッグ中
			if (GameInput.GetOnUp())
			{
				m_SquareFrame.SetActive(false);
				bool flag = false;	// 端っこ用
				GameObject tempObj = GameInput.GetHitObject();
				if (tempObj != null)
				{
					for (int w = 0; w < 7; w++)
					{
						for (int v = 0; v < 3; v++)
						{
							if (tempObj.name == string.Empty + w + v)
							{
								if (m_Square[w, v].m_unit == null)
								{
									m_selectSquareX = w;
									m_selectSquareY = v;

									// 手札情報消し
									CardIconObject obj = m_gobjDragObject.GetComponent<CardIconObject>();
									m_listHaveCard.Remove(obj);
									m_PlayerState[m_turnPlayer].m_have.Remove(obj.m_userData);
									// マップにカード設定
									m_Square[w, v].m_cardObject = obj;
									m_gobjDragObject.transform.parent = m_Square[w, v].m_tranUI;
									// リプレイログ保存
									if(!GameWork.BattleWork.m_isContinue)
									{
										SaveBattleLog.LogWork.Add("x", m_selectSquareX);
										SaveBattleLog.LogWork.Add("y", m_selectSquareY);
										SaveBattleLog.LogWork.Add("c", obj.m_userData.id);
									}

									SetTurnCardSetUpInit();
									flag = true;
									BattleDefine.PlaySE("0211");
									break;
								}else
								{
									break;
								}
							}
						}
					}
				}
				// A drop that placed nothing returns the card to its hand position and reopens the
				// console. Either way, the card's collider is turned back on and the drag ends.
				if (!flag)
				{
					m_gobjDragObject.transform.parent = m_rtranHaveCard.transform;
					m_gobjDragObject.transform.localPosition = m_posDragOriginal;
					OpenMainConsole(CONSOLE_ANIME_TIME);
					ScalResetSquare(CONSOLE_ANIME_TIME);
					m_tutorial.SetArrowEnable(true);
				}
				m_gobjDragObject.GetComponent<BoxCollider2D>().enabled = true;
				m_gobjDragObject = null;
				m_scrollHaveCard.enabled = true;
			}
			else
			{
				// 枠
				GameObject tempObj = GameInput.GetHitObject();
				// While dragging, hovering over a square closes the console and enlarges the board
				// the first time, and the frame follows the hovered square. The card follows the
				// pointer at local z -10.
				if (tempObj != null)
				{
					for (int w = 0; w < 7; w++)
					{
						for (int v = 0; v < 3; v++)
						{
							if (tempObj.name == string.Empty + w + v)
							{
								if(IsOpenMainConsole())
								{
									CloseMainConsole(0.05f, CONSOLE_ANIME_TIME);
									ScalUpSquare(CONSOLE_ANIME_TIME);
								}

								m_SquareFrame.SetActive(true, tempObj.transform);
							}
						}
					}
				}
				else
				{
					m_SquareFrame.SetActive(false);
				}

				// ドラッグ中
				m_gobjDragObject.transform.position	  = ScreenToWorldPoint(GameInput.GetPos());
				Vector3 pos = m_gobjDragObject.transform.localPosition;
				pos.z = -10;
				m_gobjDragObject.transform.localPosition = pos;
			}
		}
	}


	//--------------------------------------
	// ユニットをマップに設置した後
	//--------------------------------------
	private void UpdateTurnCardSetUp()
	{
		// Phase 0 waits for m_Timer. Phase 1 waits until the cut-in is loaded, then plays it with
		// the summon particle (skipped in replay) and the SEs. Phase 2 waits for the cut-in to
		// finish before the unit is created.
		if( m_turnPhase == 0 && m_Timer.WaitUpdate())
		{
			m_turnPhase++;
		}

		if( m_turnPhase == 1 && !m_BattleCutInMng.IsLoading())
		{
			m_BattleCutInMng.Play();

			// 設置パーティクル
			if (!GameWork.BattleWork.m_isContinue)
			{
				PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_SYOUKAN,
					null, m_Square[m_selectSquareX, m_selectSquareY].m_posWold + new Vector3(0, CONSOLE_ANIME_TIME, 0));
			}

			// ユニット配置
			BattleDefine.PlaySE("0007");
			BattleDefine.PlaySE("0015",0.75f);

			m_turnPhase++;
		}

		if( m_turnPhase == 2 && !m_BattleCutInMng.IsUpdate())
		{
			m_turnPhase = 10;
		}

		if( m_turnPhase == 10 )
		{
			// Player 0's units face 90 degrees and player 1's face 270. The model is taken from
			// the pool by the card's tribe, so a free CharModel instance for that tribe is needed;
			// SceaneStart pools one per card.
			int[] dirY = new int[]{90,270};
			GameObject work = m_GameObjPool.GetDisenable(string.Format("CharModel{0:D2}",m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.m_masterData.tribe_id));
			work.transform.parent = m_gobj3DUnit.transform;
			work.transform.position = m_Square[m_selectSquareX, m_selectSquareY].m_posWold;
			work.transform.rotation = Quaternion.Euler(0, dirY[m_turnPlayer], 0);
			GameUnitObject obj 		= work.AddComponent<GameUnitObject>();
			obj.Init(m_turnPlayer, m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.m_userData);
			m_listUnit[m_turnPlayer].Add(obj);
			// The unit is registered in both the turn player's unit list and the square, and the
			// card object is shrunk onto the square.
			m_Square[m_selectSquareX,m_selectSquareY].m_unit = obj;

			// カードを強制的に見えないようにする
			m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.SetUnit(obj);
			m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.transform.localPosition = new Vector3(0, 0, -50);
			m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.transform.localScale	= new Vector3(CARD_SCALE_MASU,CARD_SCALE_MASU,CARD_SCALE_MASU);

			// ヘッダーを出す
			OpenHeader(0.3f);
			m_Timer.SetTime(1.0f);

			m_turnPhase++;
		}

		// After 1 s the placement explanation may open; phase 12 then moves on to the action step.
		if( m_turnPhase == 11 && m_Timer.WaitUpdate())
		{
			m_tutorial.Open(TUTO_STATE.BATTLE_TURN_01_02 ,1.0f);
			m_turnPhase++;
		}

		if( m_turnPhase == 12 )
		{
			// スキル選択タイム
			SetTurnActStart();
		}

	}

	//--------------------------------------
	// 自動スキル実行を行う場合
	//--------------------------------------
	protected void UpdateTurnActStart()
	{
		int i,k;

		// このフェイズは1回のみ
		if (m_turnPhase == 0)
		{
			// 起動するものがあるか
			bool flag = false;
			// Phase 0 looks for the turn player's marked units whose ExecSkill succeeds and clears
			// their marks. Outside replay, setting i and k past their limits stops the scan after
			// the first success, so skills run one per pass with their animation. In replay the
			// scan carries on, every marked skill runs at once, and m_actUnit ends up as the last
			// of them.
			for(i = 0;i < 7;i++)
			{
				for(k = 0;k < 3;k++)
				{
					// プレイヤーの操作
					if (m_Square[i, k].m_unit != null &&
						 m_Square[i, k].m_unit.GetPlayer() == m_turnPlayer)
					{
						if( m_Square[i,k].m_imgMark.enabled &&
							ExecSkill(i,k) )
						{
							flag = true;
							m_actUnit = m_Square[i,k].m_unit;

							// スキル枠OFF
							m_Square[i,k].CheckMark();
							if(!GameWork.BattleWork.m_isContinue)
							{
								i = 7;
								k = 3;
								BattleDefine.PlaySE("0012");
							}
						}
					}
				}
			}

			// With no skill left, the phase becomes 99 and the move step follows. Otherwise the
			// unit plays Win and phase 1 waits 0.5 s.
			if (!flag)
			{
				// 初回でスキルないから抜け
				m_turnPhase = 99;
			}else
			{
				m_actUnit.PlayAnime("Win");
				m_Timer.SetTime(0.5f);
				m_turnPhase++;
			}
		}

		if(m_turnPhase == 1 && m_Timer.WaitUpdate())
		{
			// パーティクル
			PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_SKILL, m_actUnit.transform,new Vector3(0, CONSOLE_ANIME_TIME, 0));
			m_Timer.SetTime(BattleDefine.PTCL_ANIME_TIME_SKILL);
			m_turnPhase++;
		}

		// After the skill effect, dead units are removed and the phase returns to 0, so the next
		// marked skill, if any, is found on a later pass.
		if( m_turnPhase == 2 && m_Timer.WaitUpdate())
		{
			// 戦死確認
			bool flag = false;
			for(i = 0;i < 7;i++)
			{
				for(k = 0;k < 3;k++)
				{
					if (m_Square[i, k].m_unit != null &&	// ユニットがいるときのみ
						0 >= m_Square[i,k].m_unit.GetHp() )
					{
						// ユニット死亡したので、
						DellUnit(i,k);
						flag = true;
					}
				}
			}

			if(flag)
			{
				BattleDefine.PlaySE("0045");
			}

			m_actUnit.PlayAnime("Wait");
			m_turnPhase = 0;

			if(m_tutorial.Open(TUTO_STATE.BATTLE_TURN_08_01, 1.0f))
			{
				// 画面内のものは止まる
				return;
			}
		}

		if( m_turnPhase == 99)
		{
			SetTurnMove();
		}

	}

	//--------------------------------------
	// ユニットを移動させる
	//--------------------------------------
	protected void SetTurnMove()
	{
		// Player 0 scans columns 5 down to 0 and player 1 scans columns 1 up to 6, so the front is
		// handled first. A unit moves only into an empty square, so this order lets a unit behind
		// follow into a square that was just vacated. The attack column, 6 or 0, is not scanned.
		int i;
		bool one = false;
		bool zero;

		if (m_turnPlayer == 0)
		{
			for (i = 5; i >= 0; i--)
			{
				zero = CheckLineMoveTo(i);
				if (!one)
				{
					one = zero;
				}
			}
		}
		else if (m_turnPlayer == 1)
		{
			for (i = 1; i < 7; i++)
			{
				zero = CheckLineMoveTo(i);
				if (!one)
				{
					one = zero;
				}
			}
		}


		m_turn		 = TURN_STATE.UNIT_MOVE;
		m_turnPhase = 0;

		// If anything moved, the move step waits 0.5 s with SE 0004; otherwise it continues
		// without waiting.
		if(one)
		{
			m_Timer.SetTime(0.5f);
			BattleDefine.PlaySE("0004");
		}
		else
		{
			m_Timer.SetTime(0.0f);
		}
	}


	// 行動後チェック
	protected override bool CheckLineMoveTo(int line)
	{
		int k,work;

		bool ret = false;

		for (k = 0; k < 3; k++)
		{
			// Only the turn player's units in this column are considered. Abilities with MOVE
			// timing are applied first: FAST_RUN sets moveEnable, and other types are logged as
			// errors.
			if(m_Square[line,k].m_unit != null &&
				m_Square[line,k].m_unit.GetPlayer() == m_turnPlayer)
			{

				// アビリティで移動可能になるか　アビリティ検索
				List<int> abiIDList =  m_Square[line, k].m_unit.GetAbillity(ABILITY_TIMING.MOVE);
				foreach(int abiID in abiIDList)
				{
					ABILLITY_TYPE abiType = (ABILLITY_TYPE)DB_M_Ability.Instance.Get(abiID).effect_type_id;
					switch(abiType)
					{
					case ABILLITY_TYPE.FAST_RUN:
						m_Square[line, k].m_unit.moveEnable = true;
						break;
					default:
						Debug.LogError(" Abillity");
						break;
					}
				}


				// 移動後を判定
				if(m_turnCount >= 13)
				{
					// From half-turn 13, units jump 3 columns. The target is kept within
					// 0..6: from column 5 with direction +1 it lands on column 6.
					work = Mathf.Clamp(line + m_turnDir * 3, 0, 6);
				}
				else
				{
					// Before half-turn 13 a unit steps one column. With the scan ranges of
					// SetTurnMove this stays within 0 to 6, since player 0 starts from at most
					// column 5 and player 1 from at least column 1.
					work = line + m_turnDir;
				}

				// Only the landing square has to be empty, and moveEnable must be set; squares
				// jumped over are not checked. MoveSquareUnit is called before the next row or
				// column is checked, so later checks see the new layout.
				if (m_Square[work, k].m_unit == null &&
					m_Square[line,k].m_unit.moveEnable )
				{
					// 移動開始
					m_Square[line,k].m_unit.MoveTo(m_Square[work,k].m_posWold);
					m_Square[work,k].MoveSquareUnit(m_Square[line,k]);
					ret = true;
				}
			}
		}

		// True when at least one unit in this column moved.
		return ret;
	}


	//--------------------------------------
	// ユニットが移動する手はずが完了した
	//--------------------------------------
	private void UpdateTurnMove()
	{
		int i , k;

		// Runs once the move timer ends. It turns moveEnable back on for the turn player's units,
		// then does the trap check and calls SetTurnBoost.
		if(m_Timer.WaitUpdate())
		{
			// 移動おわり
			foreach (GameUnitObject unit in m_listUnit[m_turnPlayer])
			{
				unit.moveEnable = true;
			}

			// トラップチェック
			for(i = 0;i < 7;i++)
			{
				for(k = 0;k < 3;k++)
				{
					if (m_Square[i, k].m_unit != null &&
						m_Square[i, k].m_unit.GetPlayer() == m_turnPlayer &&
						m_Square[i,k].m_trap != null &&
						m_Square[i, k].m_unit.moveEnable)	// 移動したものだけが対象
					{
						m_Square[i,k].m_unit.SetBadState(m_Square[i,k].m_trap.m_badstateID);
					}
				}
			}

			// ブースタのみの場合
			SetTurnBoost();
		}
	}


	//--------------------------------------
	// アタック
	//--------------------------------------
	private void UpdateTurnAttack()
	{
		int i, k;

		// flag starts true on each call, so phase 10 retries every frame until every unit on both
		// sides is in its wait state.
		bool flag = true;

		if (m_turnPhase == 0 )
		{
			m_turnPhase++;
		}

		// Once the cut-in is done, the units on every square are unpaused.
		if (m_turnPhase == 1 && !m_BattleCutInMng.IsUpdate())
		{
			// 演出終了時
			// ユニットを復帰ポーズにする
			for(i = 0;i < 7;i++)
			{
				for(k = 0;k < 3;k++)
				{
					if(m_Square[i, k].m_unit != null)
					{
						m_Square[i, k].m_unit.SetPause(false);
					}
				}
			}

			m_turnPhase = 10;
		}

		if( m_turnPhase == 10)
		{
			// When all units have settled, SE 0005 plays if any unit is at 0 HP or below, and
			// UpdateCardDisp refreshes the cards.
			bool EneImpDamage = false;

			// 攻撃の手はずが完了した
			for (int p = 0; p < 2; p++)
			{
				foreach (GameUnitObject unit in m_listUnit[p])
				{
					if (!unit.IsStateWaite())
					{
						flag = false;
					}
					if(!EneImpDamage && unit.GetHp() <= 0)
					{
						EneImpDamage = true;
					}
				}
			}

			if (flag)
			{
				// チェック用カード更新
				if(EneImpDamage)
				{
					// ダメージがある場合
					BattleDefine.PlaySE("0005");
				}

				UpdateCardDisp();
				m_turnPhase++;
			}

		}

		if(m_turnPhase == 11 )
		{
			// 戦死確認
			flag = false;
			// Dead units are removed, and a 1 s pause follows if any died.
			for(i = 0;i < 7;i++)
			{
				for(k = 0;k < 3;k++)
				{
					if(m_Square[i,k].m_unit != null &&	// ユニットがいるときのみ
						0 >= m_Square[i,k].m_unit.GetHp() )
					{
						// ユニット死亡したので、
						DellUnit(i,k);
						flag = true;
					}
				}
			}

			if(flag)
			{
				m_Timer.SetTime(1.0f);
				BattleDefine.PlaySE("0045");
			}
			else
			{
				m_Timer.SetTime(0.0f);
			}

			m_turnPhase++;
		}

		if( m_turnPhase == 12 && m_Timer.WaitUpdate())
		{
			m_turnPhase = 99;
			// Attack-step explanations; BATTLE_TURN_03_02 is offered only on player 1's turn.
			m_tutorial.Open(TUTO_STATE.BATTLE_TURN_02_03, 1.0f);
			if(m_turnPlayer==1)
			{

				m_tutorial.Open(TUTO_STATE.BATTLE_TURN_03_02, 1.0f);
			}
		}

		if( m_turnPhase == 99)
		{
			SetTurnCounterAttack();
		}
	}

	//--------------------------------------
	// ゲーム終了
	//--------------------------------------
	protected void SetStateGameEnd()
	{
		// Switches to GAME_END and clears DB_T_UserDeck, including the record added in
		// SceaneStart. If the end panel opens, SceaneUpdate waits for it before UpdateGameEnd
		// runs.
		CloseAllUI(CONSOLE_ANIME_TIME);

		m_turnPhase = 0;
		m_state = SCENE_STATE.GAME_END;

		// リザルト消しとく
		DB_T_UserDeck.Instance.AllRemove();

		// ★★★リザルトダイアログ
		m_tutorial.Open(TUTO_STATE.BATTLE_END_01, 1.0f);
	}

	protected void UpdateGameEnd()
	{
		// SetResult switches to RESULT, which SceaneUpdate does not handle, so this runs once.
		SetResult();
	}


	//--------------------------------------
	// 拠点攻撃
	//--------------------------------------
	protected void SetBaseAttack()
	{
		m_turn = TURN_STATE.BASE_ATTACK;
		m_turnPhase = 0;
	}

	//--------------------------------------
	// 拠点攻撃
	//--------------------------------------
	protected void UpdateBaseAttack()
	{
		// Camera z for each row of the attacking unit, indexed by k.
		float[] pos = new float[]{
			CARD_SCALE_MASU ,
			0.25f ,
			-0.6f
		};
		int i,k,attack;
		bool flag;

		// カメラ動作
		if(m_turnPhase == 0)
		{
			// Phase 0 waits for the camera to stop. It then looks in the enemy's end column (6 for
			// player 0, 0 for player 1) for the first of the turn player's units, rows 0 to 2.
			// Outside replay, the camera moves to that unit and the UI closes.
			if (m_battleCamera.IsUpdate())
			{
				return;
			}

			// 攻撃の拠点をズームする
			i = 0;

			if(m_turnPlayer == 0)
			{
				i = 6;
			}else if(m_turnPlayer == 1)
			{
				i = 0;
			}

			flag = false;
			for(k = 0;k < 3;k++)
			{
				if(m_Square[i,k].m_unit != null &&			// ユニットがいて
					m_Square[i,k].m_unit.GetPlayer() == m_turnPlayer)	// ユニットが自分のもの
				{
					m_actUnit = m_Square[i,k].m_unit;

					if(!GameWork.BattleWork.m_isContinue)
					{
						// カメラ
						Vector3 cpos = m_battleCamera.GetDefaultPos();
						cpos.z = pos[k];
						m_battleCamera.Move(cpos, m_actUnit.transform.position,1.0f);

						// 表示消す
						CloseAllUI(CONSOLE_ANIME_TIME);
					}
					flag = true;
					// 拠点攻撃ユニット
					break;
				}
			}

			if(flag)
			{
				m_turnPhase = 95;
			}else
			{
				// 攻撃側拠点にユニットがいない
				m_turnPhase = 90;
			}
		}

		// Phase 95 becomes 1 in the same call; phase 1 then waits for the camera move to end.
		if(m_turnPhase == 95)
		{
			m_turnPhase = 1;
		}

		// Phase 1 plays the attack animation and particles; phase 2 then waits for the unit's wait
		// state and for 0.3 s.
		if(m_turnPhase == 1 && !m_battleCamera.IsUpdate())
		{
			// 攻撃
			m_actUnit.BaseAttack();
			// ダメージエフェクト
			PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_BASE_DAMAGE_L, null, m_actUnit.transform.position + new Vector3(0,0.5f,0),0.3f);
			PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_GO_DUST, null, m_actUnit.transform.position + new Vector3(0,1.0f,0),1.0f);
			// ディレイ入れる
			m_Timer.SetTime(0.3f);
			m_turnPhase++;
		}

		if(m_turnPhase == 2 && m_actUnit.IsStateWaite() && m_Timer.WaitUpdate())
		{
			// The defender is the other player. The attacker is removed, then damage is its attack
			// minus the defender's defence, floored at 0: attack 5 against defence 2 deals 3, and
			// attack 1 deals 0. Damage is dealt only while the defender's life is above 0.
			int baseTriger;
			if(m_turnPlayer == 0)
			{
				baseTriger = 1;
			}else
			{
				baseTriger = 0;
			}

			m_Timer.SetTime(1.0f);

			// 攻撃職の確認
			DellUnit(m_actUnit);

			if(m_PlayerState[baseTriger].GetLife() > 0)
			{
				attack = m_actUnit.GetAtk() - m_PlayerState[baseTriger].m_defence;

				if(0 > attack)
				{
					attack = 0;
				}
				m_PlayerState[baseTriger].SubLife(attack);
				m_numStateLife[baseTriger].Setvalue(m_PlayerState[baseTriger].GetLife());

				BattleDefine.PlaySE("0003");

				// Life of exactly 0 makes the turn player the winner and ends the game at once.
				if(m_PlayerState[baseTriger].GetLife() == 0)
				{
					m_winPlayer = m_turnPlayer;
					SetStateGameEnd();
					BattleDefine.PlaySE("0044");
					return;
				}
				else
				{
					BattleDefine.PlaySE("0002");
				}
			}

			m_turnPhase++;
		}

		// After 1 s, phase 0 checks the column again, so further attackers in the column are
		// handled one at a time.
		if(m_turnPhase == 3 && m_Timer.WaitUpdate())
		{
			m_turnPhase = 0;
		}

		// With no attacker, the camera returns to its default if it had moved, and the header and
		// extra buttons are reopened before the attack step.
		if(m_turnPhase == 90)
		{
			// カメラを動かしてないならスキップ
			if(m_battleCamera.IsDefaultPos())
			{
				m_turnPhase = 99;
			}
			else
			{
				m_battleCamera.MoveToDefault(0.5f);
				OpenHeader(CONSOLE_ANIME_TIME);
				OpenExButton(CONSOLE_ANIME_TIME);
				m_turnPhase ++;
			}
		}

		if(m_turnPhase == 91 && !m_battleCamera.IsUpdate())
		{
			m_turnPhase = 99;
		}

		if( m_turnPhase == 99)
		{
			SetTurnAttack();
		}
	}


	//--------------------------------------
	// ターンエンド
	//--------------------------------------
	protected void SetTurnEnd()
	{
		m_turn = TURN_STATE.TURN_END;
		m_turnPhase = 0;
	}

	//--------------------------------------
	// ターンエンド
	//--------------------------------------
	protected void UpdateTurnEnd()
	{
		// Phase 0 calls UpdateTurn on the turn player's units and waits 0.5 s; SetTurnStart then
		// begins the other player's turn.
		if(m_turnPhase == 0)
		{
			// 行動完了までのターンを減少
			foreach (GameUnitObject unit in m_listUnit[m_turnPlayer])
			{
				unit.UpdateTurn();
			}

			m_Timer.SetTime(0.5f);
			m_turnPhase ++;
		}

		if(m_turnPhase == 1 && m_Timer.WaitUpdate())
		{
			// ターン演出
			m_turnPhase = 99;
		}

		if(m_turnPhase == 99)
		{
			SetTurnStart();
		}
	}

	protected void SetResult()
	{
		// RESULT leaves SceaneUpdate idle while the request runs.
		m_state = SCENE_STATE.RESULT;
		// 1 marks a win for the local player and 2 any other outcome.
		if (m_winPlayer == m_minePlayer)
		{
			GameWork.BattleWork.m_win = 1;    // プレイヤーの勝利
		} else {
			GameWork.BattleWork.m_win = 2;    // プレイヤーの敗北
		}

		// The same turn number as the header shows: m_turnCount / 2 + 1.
		GameWork.BattleWork.m_turn = m_turnCount / 2 + 1; // リザルトの回数

		GameWork.Save();
		// The tutorial state is sent as DECK_01. Both the success and the failure callbacks change
		// to DeckSceneTuto, so a failed request does not stop the tutorial.
		StartCoroutine(DB_T_UserData.Instance.UpdateTutoState(gameObject.AddComponent<WWW_Array>(), TUTO_STATE.DECK_01,
		()=>{
			// シーンへ移動
			ChangeScene(SCENE_INDEX.DeckSceneTuto);	// これがないと遷移できない
		}
		,()=>{
			// 通信に失敗した場合も、デッキ画面に飛びます
			ChangeScene(SCENE_INDEX.DeckSceneTuto);	// これがないと遷移できない
		}));
	}

	// ダイアログ閉じた時の処理
	public void onDiallowBtn()
	{
		BattleDefine.PlaySE("0212");
	}

	// リロード処理
	public void CallBack_OnClickReload()
	{
		// Does nothing unless the turn player can refill the deck from the dust. Choosing yes runs
		// ExecDeckRecover. On success the reload is logged as a console event, and if the
		// BATTLE_TURN_02_02 panel opens, passing is enabled and reload disabled again. Choosing no
		// brings back the tutorial arrow.
		if(m_PlayerState[m_turnPlayer].IsEnableRecoveryDeckFromDust())
		{
			m_tutorial.SetArrowEnable(false);
			SingletonMonoBehaviour<DialogManager>.Instance.YesNo(m_PopupRoot, 
				"拠点耐久力を消費して\nデッキを補充しますか？",
				()=>{
					if(ExecDeckRecover())
					{
						// リプレイ動作追加
						SaveBattleLog.LogWork.AddConsoleEventReload();
						if(m_tutorial.Open(TUTO_STATE.BATTLE_TURN_02_02, 1.0f))
						{	
							m_PassBtn.enabled = true;
							m_imgBtnReload.GetComponent<Button>().enabled = false;
						}
					}
				}
				,()=>{ m_tutorial.SetArrowEnable(true); },
				string.Empty, string.Empty, "<color=#FFF04CFF>リロード</color>", string.Empty);
		}
	}
}

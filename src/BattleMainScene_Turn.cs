/*
 * Runs the battle scene's per-frame loop. SceaneUpdate dispatches on m_state, and the opening
 * sequence steps through numbered m_startPhase values before handing control to UpdateTurn, which
 * dispatches on m_turn. SetTurnStart checks whether a player has lost, swaps the turn player and
 * counts the turn. It then either replays a saved battle log (continue mode) or saves one.
 * SetTurnMainConsole restores mana and draws a card, then replays logged actions, opens the
 * placement console for the local player, or hands control to ExecCpu. m_Timer, the phase
 * counters, m_PlayerState, m_listHaveCard and the m_Square grid are shared by all these steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 戦闘シーンのメインクラス
/// </summary>
public partial class BattleMainScene : MainSceneBase
{
	#region メイン処理
	/// <summary>
	/// ゲーム処理関数
	/// </summary>
	protected override void SceaneUpdate()
	{
		// While the tutorial reports it is updating, the whole scene state machine is paused for
		// this frame.
		if(m_tutorial.IsUpdate())
		{
			return;
		}

		switch(m_state)
		{
		case SCENE_STATE.GAME_START:
			UpdateGameStart();
			break;

		case SCENE_STATE.GAME_MAIN:
			UpdateTurn();
			break;

		case SCENE_STATE.GAME_DONT_RUNNING:
			UpdateGameDontRunning();
			break;

		case SCENE_STATE.GAME_END:
			UpdateGameEnd ();
			break;
		}
	}

	/// <summary>
	/// 破棄された瞬間に呼ばれる処理　残りはベースで処理
	/// </summary>
	protected override void SceaneOnDestroy()
	{
		// Time.timeScale is global to Unity, so the raised speed set during the coin toss is put
		// back to normal when the scene is destroyed.
		Time.timeScale = GAME_SPEED_NOMRAL;

		SoundManager.Instance.StopBGM(TIME_MIN);
	}

	/// <summary>
	/// OnGUIが呼ばれた場合呼ばれる
	/// </summary>
	protected override void SceaneOnGUI()
	{
	}
	#endregion

	#region ゲーム開始演出
	/// <summary>
	/// 初期演出用
	/// </summary>
	protected void UpdateGameStart()
	{
		// Phase 0 runs once. If the tutorial is not cleared, a fresh battle opens the BATTLE_11
		// tutorial and a continued battle marks BATTLE_12 cleared. The return delays phase 1 to
		// the next frame.
		if(m_startPhase == 0)
		{
			if(!DB_T_UserData.Instance.GetMine().CheckTutoClear())
			{
				if(!GameWork.BattleWork.m_isContinue)
				{
					m_tutorial.Open(TUTO_STATE.BATTLE_11, 1f);
				}
				else
				{
					DB_T_UserData.Instance.GetMine().ClearTutoState(TUTO_STATE.BATTLE_12);
				}
			}

			m_startPhase++;
			return;
		}
		else if(m_startPhase == 1)
		{
			// In a fresh battle, NORMAL mode jumps straight to phase 10. MANA_X_2 slides the mana
			// effect from x -300 to 0, pauses 0.2s, slides it on to 300, and waits 1.5s in phase
			// 2.
			if(!GameWork.BattleWork.m_isContinue)
			{
				switch(m_specialMode)
				{
				case SPECIAL_MODE.NORMAL:
					m_startPhase = 10;
					break;
				case SPECIAL_MODE.MANA_X_2:
					m_gobjEffectMana2.transform.position = new Vector3(-300, 0f, 0f);
					GoTween move = new GoTween(m_gobjEffectMana2.transform, 0.5f, new GoTweenConfig().position(new Vector3(0f, 0f, 0f), false));
					move.easeType = GoEaseType.ElasticOut;
					GoTween move2 = new GoTween(m_gobjEffectMana2.transform, 0.5f, new GoTweenConfig().position(new Vector3(300, 0f, 0f), false));
					move2.easeType = GoEaseType.ElasticOut;

					GoTweenChain chain = new GoTweenChain();
					chain.append(move).appendDelay(0.2f).append(move2);
					chain.play();

					m_startPhase++;
					m_Timer.SetTime(1.5f);
					break;
				}
			}
			else
			{
				m_startPhase = 10;
			}
		}
		// The phases below are separate ifs rather than else-ifs, so a jump such as 1 to 10 also
		// runs phase 10 in the same frame.
		if(m_startPhase == 2)
		{
			if(m_Timer.WaitUpdate())
			{
				m_startPhase = 10;
			}
		}

		// Leader skills that trigger at game start run once here, before the coin toss.
		if(m_startPhase == 10)
		{
			//リーダースキルを使用
			ExecLeaderSkillGameStartALL();

			m_startPhase = 20;
		}
		if(m_startPhase == 20)
		{
			if(!GameWork.BattleWork.m_isContinue)
			{
				// A fresh battle shows coin toss animation A when m_firstPlayer is 0 and B
				// otherwise, waits 2.8s, and runs the game 0.2 faster than normal. A continued
				// battle skips straight to phase 99.
				m_battleCamera.Move(new Vector3(0f, 11.0f, 0f), new Vector3(0f, 0f, 0f), 0.5f, 0f, GoEaseType.QuadOut);	//こいつだけターンごとの呼び出しではないので、ここに直にtimeを４つ目の引数に設定

				if (m_firstPlayer == 0)
				{
					m_paCtrlCurrent = PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_COIN_JUGE_A, null, new Vector3(0f, 0.1f, 0f), 0f);
				}
				else
				{
					m_paCtrlCurrent = PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_COIN_JUGE_B, null, new Vector3(0f, 0.1f, 0f), 0f);
				}
				m_Timer.SetTime(2.8f);

				Time.timeScale = GAME_SPEED_NOMRAL + 0.2f;

				m_startPhase++;

				BattleDefine.PlaySE("0036", 1.5f);
			}
			else
			{
				m_startPhase = 99;
				SoundManager.Instance.StopSE("0036");
			}
		}
		if(m_startPhase == 21)
		{
			// When the toss finishes, the camera zooms in to height 2 and phase 22 waits 0.3s.
			if(m_Timer.WaitUpdate())
			{
				m_startPhase++;
				m_battleCamera.Move(new Vector3(0f, 2.0f, 0f), new Vector3(0f, 0f, 0f), 0.2f, 0f, GoEaseType.QuadOut);
				m_Timer.SetTime(0.3f);
			}
		}
		//----------------------------------------
		//演出フリック用
		if(m_startPhase >= 20 && m_startPhase <= 21)
		{
			// A tap during phases 20–21 skips the toss. It hides the coin, stops its sound and
			// completes the timer so phase 22 ends on its next WaitUpdate.
			if(GameInput.GetOnDown())
			{
				m_paCtrlCurrent.gameObject.SetActive(false);
				m_startPhase = 22;
				m_Timer.SetComp();

				SoundManager.Instance.StopSE("0036");
			}
		}
		//----------------------------------------
		if(m_startPhase == 22)
		{
			// Phase 22 restores normal speed and plays the first-player announcement (fresh
			// battles only). Phase 30 then waits 1.5s and returns the camera to default over 0.5s,
			// and phase 31 waits 0.5s more.
			if(m_Timer.WaitUpdate())
			{
				Time.timeScale = GAME_SPEED_NOMRAL;
				m_startPhase = 30;

				if(!GameWork.BattleWork.m_isContinue)
				{
					m_ssaFirstPlayer.Play(0);
				}
				m_Timer.SetTime(1.5f);
			}
		}
		if (m_startPhase == 30)
		{
			if (m_Timer.WaitUpdate())
			{
				m_battleCamera.MoveToDefault(0.5f);
				m_Timer.SetTime(0.5f);
				m_startPhase++;
			}
		}
		if(m_startPhase == 31)
		{
			if(m_Timer.WaitUpdate())
			{
				m_startPhase = 99;
			}
		}
		//----------------------------------------
		if(m_startPhase == 99)
		{
			// SetPlayer is given the opposite of m_firstPlayer because SetTurnStart calls
			// ChangePlayer first. For example, m_firstPlayer 0 gives SetPlayer(1), which
			// ChangePlayer flips back to 0 for the first turn.
			if (m_firstPlayer == 0)
			{
				SetPlayer(1);
			}
			else
			{
				SetPlayer(0);
			}

			OpenExButton(CONSOLE_ANIME_TIME);
			SetTurnStart();

			m_state = SCENE_STATE.GAME_MAIN;

			// Through the debug hook, m_battleMuteki ends the battle at once as a win for
			// m_minePlayer.
			GameWork.DebugWork.ExecDebugFunc(() =>
			{
				if(GameWork.DebugWork.m_battleMuteki)
				{
					m_winPlayer = m_minePlayer;
					SetStateGameEnd();
				}
			});

			if(GameWork.BattleWork.m_isSkip)
			{
				Skip();
			}
		}
	}

	#endregion

	#region ターン処理
	/// <summary>
	/// プレイヤーの役割をセットする。
	/// </summary>
	protected void SetPlayer(int player)
	{
		// Player 0 gets direction +1 and any other value gets -1.
		m_turnPlayer = player;
		if(m_turnPlayer == 0)
		{
			m_turnDir = 1;
		}
		else
		{
			m_turnDir = -1;
		}
	}

	/// <summary>
	/// プレイヤーを変更処理
	/// </summary>
	protected void ChangePlayer()
	{
		// Only the values 0 and 1 are toggled; any other m_turnPlayer is left unchanged.
		switch (m_turnPlayer)
		{
		case 0:
			SetPlayer(1);
			break;

		case 1:
			SetPlayer(0);
			break;
		}
	}

	/// <summary>
	/// ターン総合処理
	/// </summary>
	protected void UpdateTurn()
	{
		// ターン開始後の山札確認用処理
		if(m_turn == TURN_STATE.CHACK_DECK)
		{
			// These are sequential ifs, not a switch, so a handler that moves m_turn to a state
			// checked further down lets that state run in the same frame. For example, CHACK_DECK
			// can reach MAIN_CONSOLE in one frame.
			UpdateTurnCheckDeck();
		}

		// 第一コンソール画面
		if(m_turn == TURN_STATE.MAIN_CONSOLE)
		{
			UpdateTurnMainConsole();
		}

		//スキルコンソール画面
		if(m_turn == TURN_STATE.SKILL_CONSOLE)
		{
			UpdateTurnSkillConsole();
		}

		//カードセットアップ確認
		if(m_turn == TURN_STATE.CARD_SET_UP)
		{
			UpdateTurnCardSetUp();
		}

		//ターン進行開始宣言
		if(m_turn == TURN_STATE.ACT_START)
		{
			UpdateTurnActStart();
		}

		// 移動処理付近
		if(m_turn == TURN_STATE.UNIT_MOVE)
		{
			UpdateTurnMove();
		}

		// ブースト処理付近
		if(m_turn == TURN_STATE.BOOST)
		{
			UpdateTurnBoost();
		}

		// リカバリ処理付近
		if(m_turn == TURN_STATE.RECAVERY)
		{
			UpdateTurnRecovery();
		}

		// 基地攻撃処理付近
		if(m_turn == TURN_STATE.BASE_ATTACK)
		{
			UpdateBaseAttack();
		}

		// 攻撃処理付近
		if(m_turn == TURN_STATE.UNIT_ATTACK)
		{
			UpdateTurnAttack();
		}

		//カウンター処理
		if(m_turn == TURN_STATE.UNIT_COUNTER_ATTACK)
		{
			UpdateTurnCounterAttack();
		}

		// ターン終了時
		if(m_turn == TURN_STATE.TURN_END)
		{
			UpdateTurnEnd();
		}

		// ターン開始
		if(m_turn == TURN_STATE.TURN_START)
		{
			UpdateTurnStart();
		}

		// The HUD is refreshed every frame after the state handlers. The turn number uses integer
		// division, so m_turnCount 2 and 3 both show turn 2.
		m_numStateMana[0].Setvalue( m_PlayerState[0].m_mana);
		m_numStateMana[1].Setvalue( m_PlayerState[1].m_mana);
		m_textTurnNum.Setvalue(m_turnCount/2+1);
		m_numRightHave.Setvalue(m_PlayerState[1].m_have.Count);

		// Life gauges refresh while the header is open or a log is being replayed, and receive
		// !m_isContinue as their third argument.
		if(IsOpenHeader() || GameWork.BattleWork.m_isContinue)
		{
			m_gaugeLife[0].SetNum(m_PlayerState[0].GetLife(), 0f, !GameWork.BattleWork.m_isContinue);
			m_gaugeLife[1].SetNum(m_PlayerState[1].GetLife(), 0f, !GameWork.BattleWork.m_isContinue);
		}
	}

	/// <summary>
	/// ターン開始時の処理
	/// </summary>
	protected void SetTurnStart()
	{
		// Hand cards are spaced CARD_WIDE apart, so card i sits at x = 70 + 140·i.
		float CARD_WIDE = 140f;

		#region WIN LOSeチェック
		for(int player = 0; player < 2; player++)
		{
			// A player loses when their deck, hand and units are all empty and m_recoverDeck has
			// reached their life. Player 0 is checked first, so if both players qualify, player 1
			// wins.
			if (m_PlayerState[player].m_deck.Count == 0 &&
				m_PlayerState[player].m_have.Count == 0 &&
				m_listUnit[player].Count == 0 &&
				m_PlayerState[player].m_recoverDeck >= m_PlayerState[player].GetLife())
			{
				if(player == 0)
				{
					m_winPlayer = 1;
				}
				else
				{
					m_winPlayer = 0;
				}
				SetStateGameDontRunning();
				return;
			}
		}
		#endregion

		int i, j;
		// Skill marks are cleared on all 7×3 squares; replaying logged skills in
		// SetTurnMainConsole turns the marks back on.
		for(i = 0; i < 7; i++)
		{
			for(j = 0; j < 3; j++)
			{
				m_Square[i, j].m_imgMark.enabled = false;
			}
		}

		//プレイヤー交代処理
		ChangePlayer();

		// When the turn returns to the first player, a new round starts with the turn-start
		// animation. The other player's turn goes straight to the deck check.
		if (m_turnPlayer == m_firstPlayer)
		{
			m_turnPhase = 0;
			m_Timer.SetTime(0f);
			m_turn = BattleMainScene.TURN_STATE.TURN_START;
		}
		else
		{
			SetTurnCheckDeck();
		}

		#region ターンカウント処理
		//ターン加算
		if(m_turnCount < 999)
		{
			// The count is capped at 999. At the cap the game is ended through SetStateGameEnd,
			// and the rest of this method still runs.
			m_turnCount++;
		}
		else
		{
			SetStateGameEnd();
		}
		#endregion

		#region 途中処理
		//途中からの処理
		if (GameWork.BattleWork.m_isContinue)
		{
			// When CheckLog fails for this turn count, replay has caught up. The continue flag and
			// speed are reset, and the local hand objects are rebuilt from m_have.
			if (!SaveBattleLog.Instance.CheckLog(m_turnCount))
			{
				GameWork.BattleWork.m_isContinue = false;
				Time.timeScale = GAME_SPEED_NOMRAL;

				//治す
				for(i = 0; i < m_PlayerState[m_minePlayer].m_have.Count; i++)
				{
					// The rebuild goes by count only. While the data hand is longer than the
					// object list, an object for m_have[i] is inserted at i, so both end up the
					// same length.
					if(m_PlayerState[m_minePlayer].m_have.Count > m_listHaveCard.Count)
					{
						m_listHaveCard.Insert(i, InitCard(m_PlayerState[m_minePlayer].m_have[i], m_minePlayer));
						m_listHaveCard[i].transform.parent = m_rtranHaveCard;
						m_listHaveCard[i].transform.localPosition = new Vector3(CARD_WIDE/2, 0f, 0f);
						m_listHaveCard[i].transform.localScale = new Vector3(CARD_SCALE_HAVE, CARD_SCALE_HAVE, CARD_SCALE_HAVE);
						m_listHaveCard[i].btn.longPressCallback = OnHaveCardLongPress;
					}
				}
				// Every hand object is then renumbered through btn.param and laid out at its slot.
				for(i = 0; i < m_listHaveCard.Count; i++)
				{
					m_listHaveCard[i].btn.param = i;
					m_listHaveCard[i].transform.localPosition = new Vector3(CARD_WIDE/2+i*CARD_WIDE, 0f, 0f);
				}

				m_fade.FadeIn(0.5f);
			}
			
			// SetLogWork receives the current turn count while replaying and -1 after a fresh
			// save.
			SaveBattleLog.Instance.SetLogWork(m_turnCount);
		}
		else
		{
			//saveクラスへデータを送る
			SaveLog();

			//念のためセーブ
			GameWork.Save();

			SaveBattleLog.Instance.SetLogWork(-1);
		}
		#endregion

		//各ユニット行動数回復
		for(i = 0; i < 2; i++)
		{
			// Every unit on both sides resets its per-turn state before the new turn.
			foreach(GameUnitObject val in m_listUnit[i])
			{
				val.ResetTurn();
			}
		}

		UpdateCardDisp();

		// UpdateTurnStart phase 0 uses this 0.5s timer when the turn starts a new round.
		m_Timer.SetTime(0.5f);
	}

	/// <summary>
	/// ターン開始の描画
	/// </summary>
	protected void UpdateTurnStart()
	{
		// After the timer, phase 1 plays the turn-start sound and animation, whose completion
		// callback calls SetTurnCheckDeck. Phase 2 idles until then, while replay moves on at
		// once.
		if (m_turnPhase == 0)
		{
			if(m_Timer.WaitUpdate())
			{
				m_turnPhase++;
			}
		}
		if(m_turnPhase == 1)
		{
			if (!GameWork.BattleWork.m_isContinue)
			{
				BattleDefine.PlaySE("0017", 0f);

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

	/// <summary>
	/// m_turnPhase is reset so UpdateTurnCheckDeck starts from phase 0.
	/// </summary>
	protected void SetTurnCheckDeck()
	{
		m_turn = TURN_STATE.CHACK_DECK;
		m_turnPhase = 0;
	}

	/// <summary>
	/// ターン開始時に山札のアニメーションへ
	/// </summary>
	protected void UpdateTurnCheckDeck()
	{
		// Phase 0 advances and phase 1 runs in the same frame, so SetTurnMainConsole is called on
		// the first frame of the deck check.
		if(m_turnPhase == 0)
		{
			m_turnPhase++;
		}
		if(m_turnPhase == 1)
		{
			SetTurnMainConsole();
		}
	}

	protected void SetTurnMainConsole()
	{
		float CARD_WIDE = 140f;

		// Mana is added before the draw and the console opens, so HaveCardManaCheck sees the
		// recovered total.
		m_gobjDragObject = null;

		//マナを回ふく
		m_PlayerState[m_turnPlayer].m_mana += m_PlayerState[m_turnPlayer].m_recaverMana;

		//自分のターンの時にのみ表示
		if(m_turnPlayer == m_minePlayer && 
		 !GameWork.BattleWork.m_isContinue &&
		 !m_IsAutoMode)
		{
			// The mana recovery effect appears at the turn player's side, x -258 for player 0 and
			// x 258 for player 1.
			if(m_turnPlayer == 0)
			{
				m_ssaManaRecover.transform.position = new Vector3(-258, 290f, 0);
			}
			else
			{
				m_ssaManaRecover.transform.position = new Vector3(258, 290f, 0);
			}

			m_ssaManaRecover.Play(0);
			BattleDefine.PlaySE("0011", 0f);
		}

		//カード配置用のコンソールに輝きをつける。
		SetMainConsoleMasu();

		//カード配置先を確認する
		if(GameWork.BattleWork.m_isContinue)
		{
			//ドロー
			m_PlayerState[m_turnPlayer].Draw();
			SetDeckNum(m_turnPlayer, m_PlayerState[m_turnPlayer].m_deck.Count);

			//特殊系再生
			string[] array;
			// Logged console events are replayed in order. "relo" reruns deck recovery, "cnti"
			// does nothing, and any other entry is an "a_b" integer pair, so "3_1" calls
			// ExecSkillConsole(3, 1).
			string[] arrayEvent = SaveBattleLog.LogWork.GetConsoleEvent();
			if(arrayEvent != null)
			{
				foreach(string val in arrayEvent)
				{
					switch(val)
					{
					case "relo":
						ExecDeckRecover();
						break;
					case "cnti":
						break;
					default:
						array = val.Split('_');
						ExecSkillConsole(Convert.ToInt32(array[0]), Convert.ToInt32(array[1]));
						break;
					}
				}
			}

			//スキル再生
			string[] arraySkill = SaveBattleLog.LogWork.GetSkill();
			if(arraySkill != null)
			{
				foreach(string val in arraySkill)
				{
					// Each logged skill is an "x_y" square. The cost of that unit's skill is
					// deducted from the turn player's mana and the square is marked.
					array = val.Split('_');
					int X = Convert.ToInt32(array[0]);
					int Y = Convert.ToInt32(array[1]);

					M_SkillRecord record = m_Square[X, Y].m_unit.GetSkillRecord();
					m_PlayerState[m_turnPlayer].m_mana -= record.cost;

					m_Square[X, Y].m_imgMark.enabled = true;
				}
			}

			//パスコンソール
			if(SaveBattleLog.LogWork.GetInt("pass") == 1)
			{
				// A logged pass skips card placement, goes straight to the act start, and uses up
				// one pass when any remain.
				SetTurnActStart();

				if(m_PlayerState[m_turnPlayer].m_passCount > 0)
				{
					m_PlayerState[m_turnPlayer].m_passCount--;
				}
			}
			else
			{
				//カードが動く座標
				m_selectSquareX = SaveBattleLog.LogWork.GetInt("x");
				m_selectSquareY = SaveBattleLog.LogWork.GetInt("y");

				//セーブカード
				int saveCardID = SaveBattleLog.LogWork.GetInt("c");
				// Find returns null if no hand card has the logged id.
				T_UserCardRecord userCard = m_PlayerState[m_turnPlayer].m_have.Find((T_UserCardRecord card) => card.id == saveCardID);

				if(m_turnPlayer == m_minePlayer)
				{
					//手札から対象のカードを配置する。いまのところ自分のだけ
					for(int i = 0; i < m_listHaveCard.Count; i++)
					{
						if(m_listHaveCard[i].m_userData.id == saveCardID)
						{
							// For the local player, the existing hand card object is moved onto
							// the square and removed from m_listHaveCard rather than created
							// again.
							m_Square[m_selectSquareX, m_selectSquareY].m_cardObject = m_listHaveCard[i];
							m_listHaveCard.RemoveAt(i);
							break;
						}
					}
				}

				//保険
				if(m_Square[m_selectSquareX, m_selectSquareY].m_cardObject == null)
				{
					// If no object was taken (opponent's turn, or the id was not found), a new one
					// is built from userCard.
					m_Square[m_selectSquareX, m_selectSquareY].m_cardObject = InitCard(userCard, m_turnPlayer);
				}

				m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.transform.parent = m_Square[m_selectSquareX, m_selectSquareY].m_tranUI;
				m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.btn.longPressCallback = m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.OnLongPress;

				//放置カードをデータリストから削除
				m_PlayerState[m_turnPlayer].m_have.Remove(userCard);

				// The replayed placement then continues through the normal card setup step.
				SetTurnCardSetUpInit();
			}
		}
		else
		{
			if(m_turnPlayer == m_minePlayer)
			{
				// If Draw fails, the hand is simply laid out flat and m_turnPhase becomes 2. On
				// success, m_have[0] becomes a new object at index 0, placed 512 above the first
				// slot, and the older cards keep slots starting at x = 70.
				if(!m_PlayerState[m_turnPlayer].Draw())
				{
					for(int i = 0; i < m_listHaveCard.Count; i++)
					{
						m_listHaveCard[i].transform.localPosition = new Vector3(CARD_WIDE/2+i*CARD_WIDE, 0f, 0f);
					}
					m_turnPhase = 2;
				}
				else
				{
					m_rtranHaveCard.anchoredPosition = new Vector3(1f, 0f, 0f);

					m_listHaveCard.Insert(0, InitCard(m_PlayerState[m_turnPlayer].m_have[0], m_turnPlayer));
					m_listHaveCard[0].transform.parent = m_rtranHaveCard;
					m_listHaveCard[0].transform.localPosition = new Vector3(CARD_WIDE/2, 512f, 0f);
					m_listHaveCard[0].transform.localScale = new Vector3(CARD_SCALE_HAVE, CARD_SCALE_HAVE, CARD_SCALE_HAVE);
					m_listHaveCard[0].btn.longPressCallback = OnHaveCardLongPress;
					for(int i = 1; i < m_listHaveCard.Count; i++)
					{
						m_listHaveCard[i].transform.localPosition = new Vector3(CARD_WIDE/2+(i-1)*CARD_WIDE, 0f, 0f);
						m_listHaveCard[i].btn.param = i;
					}
					m_turnPhase = 0;
				}
				// Cards the turn player cannot afford are grayed out after the mana recovery and
				// the draw.
				HaveCardManaCheck();
				
				//オートモードでない
				if(!m_IsAutoMode)
				{
					OpenMainConsole(CONSOLE_ANIME_TIME);
					OpenSquare(CONSOLE_ANIME_TIME);
					ScalResetSquare(TIME_MIN);
					m_turn = TURN_STATE.MAIN_CONSOLE;
				}
				//オートモードである
				else
				{
					// In auto mode the local hand is laid out flat and ExecCpu plays the turn
					// instead of opening the console.
					for(int i = 0; i < m_listHaveCard.Count; i++)
					{
						m_listHaveCard[i].transform.localPosition = new Vector3(CARD_WIDE/2+i*CARD_WIDE, 0f, 0f);
					}
					ExecCpu();
					SetDeckNum(m_turnPlayer, m_PlayerState[m_turnPlayer].m_deck.Count);
				}
			}
			else
			{
				// The opponent draws with no hand objects shown, and its turn is played by
				// ExecCpu.
				m_PlayerState[m_turnPlayer].Draw();
				SetDeckNum(m_turnPlayer, m_PlayerState[m_turnPlayer].m_deck.Count);
				ExecCpu();
			
			}
		}
	}

	/// <summary>
	/// カード配置コンソールのマスの色を更新
	/// </summary>
	protected void SetMainConsoleMasu()
	{
		for(int i = 0; i < 7; i++)
		{
			for(int j = 0; j < 3; j++)
			{
				// Columns 0–2 accept placements only on player 0's turn and columns 4–6 only on
				// player 1's turn. Column 3 and any occupied square never accept them. Trap
				// squares show the trap's sprite and occupied squares show their owner's color.
				int sprIndex = -1;

				//ユニットが存在する
				if(m_Square[i, j].m_unit != null)
				{
					m_Square[i, j].m_collider.enabled = false;

					if(m_Square[i, j].m_unit.GetPlayer() == 0)
					{
						sprIndex = m_sprIndexMasuPA;
					}
					else
					{
						sprIndex = m_sprIndexMasuPB;
					}
				}
				//ユニットが存在しない
				else
				{
					//プレイヤー１
					if(3 > i)
					{
						if(m_turnPlayer == 0)
						{
							m_Square[i, j].m_collider.enabled = true;
						}
						else
						{
							m_Square[i, j].m_collider.enabled = false;
						}

						//罠がある
						if(m_Square[i, j].m_trap != null)
						{
							sprIndex = m_Square[i, j].m_trap.m_sprIdx;
						}
						//罠が無い
						else
						{
							sprIndex = m_sprIndexMasuB;
						}
					}
					//プレイヤー２
					else if(i > 3)
					{
						if(m_turnPlayer == 1)
						{
							m_Square[i, j].m_collider.enabled = true;
						}
						else
						{
							m_Square[i, j].m_collider.enabled = false;
						}

						//罠がある
						if(m_Square[i, j].m_trap != null)
						{
							sprIndex = m_Square[i, j].m_trap.m_sprIdx;
						}
						//罠が無い
						else
						{
							sprIndex = m_sprIndexMasuR;
						}
					}
					//それ以外
					else
					{
						m_Square[i, j].m_collider.enabled = false;

						//罠がある
						if(m_Square[i, j].m_trap != null)
						{
							sprIndex = m_Square[i, j].m_trap.m_sprIdx;
						}
						//罠が無い
						else
						{
							sprIndex = m_sprIndexMasuG;
						}
					}
				}

				//スプライト変化実行
				if(sprIndex != -1)
				{
					m_Square[i, j].ChangeColor(sprIndex);
				}
			}
		}

		// After every collider has been switched, UIEventCtr.RefLesh is called once for the whole
		// grid.
		UIEventCtr.Instance.RefLesh();
	}

	/// <summary>
	/// 手札のコストで使えるかどうかを確認し、グレーアウトを実装していく
	/// </summary>
	protected void HaveCardManaCheck()
	{
		for(int i = 0; i < m_listHaveCard.Count; i++)
		{
			bool isSet = false;

			//コストが足りていた場合
			if(m_PlayerState[m_turnPlayer].m_mana >= m_listHaveCard[i].m_masterData.cost)
			{
				isSet = true;
			}
			else
			{
				isSet = false;
			}

			m_listHaveCard[i].SetGrayOut(!isSet);
		}
	}
	#endregion
}

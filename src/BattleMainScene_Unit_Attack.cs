/*
 * Runs the battle's combat, turn-end and game-end stages as step machines. A Set method picks the
 * stage in m_turn or m_state and zeroes m_turnPhase. The matching Update method is called
 * repeatedly and moves m_turnPhase through numbered steps, then calls the next Set method once it
 * reaches 99. A turn runs base attack, unit attack, counter attack, turn end and back to
 * SetTurnStart. A base whose life reaches zero switches to game end, which can offer a coin
 * continue before the result scene. The board m_Square, the per-player lists m_listUnit and
 * m_PlayerState, and the single m_Timer are the state all steps share.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

///-----------------------------------------------------------------------
/// <summary>
///  ユニットの攻撃の処理
/// 
/// </summary>
public partial class BattleMainScene : MainSceneBase
{
	///--------------------------------
	/// <summary>
	/// ターン敵ユニット攻撃開始 
	/// </summary>
	protected void SetTurnAttack()
	{
		int i;

		int h;
        int v;
        int h2;
        int v2;
        int startHGrid = 0;
        int endHGrid = 0;
        float time = 0f;
        AtkAreaWork aaw;
        bool atk = false;

        //最初の配列を選ぶ
        if ( m_turnPlayer == 0 )
        {
            // Player 0 scans columns 0 to 5 and player 1 columns 1 to 6. Any other m_turnPlayer
            // leaves both bounds at 0, so no unit attacks, but the state still moves to
            // UNIT_ATTACK.
            startHGrid = 0;
            endHGrid = 6;
        }
        else if (m_turnPlayer == 1)
        {
            startHGrid = 1;
            endHGrid = 7;
        }

        for (h = startHGrid; h < endHGrid; h++  )
        {
            for (v = 0; v < GAME_SQUARE_ROW; v++)
            {
                //ユニットがあるかどうか
                if (m_Square[h, v].m_unit != null)
                {
                    //これから戦闘開始するターンプレイヤーであるか
                    if (m_Square[h, v].m_unit.GetPlayer() == m_turnPlayer)
                    {
                        //攻撃範囲を調べる 
                        aaw = m_Square[h, v].m_unit.GetAtkArea();
                        int atkNum = 0;
                        for( i = 0; i < aaw.data.Length; i++)
                        {
                            // Area offsets are relative to the attacker, and x is multiplied by
                            // m_turnDir so one area table serves both sides. For example, with
                            // m_turnDir -1, an entry x=2, y=1 from square (4,0) targets (2,1).
                            h2 = h + aaw.data[i]["x"] * m_turnDir;
                            v2 = v + aaw.data[i]["y"];

                            // Off-board targets are skipped and do not count toward targetVal.
                            if(!CheckSquareArea(h2, v2))
                            {
                                continue;
                            }
                            if (m_Square[h2,v2].m_unit != null)
                            {
                                if (m_Square[h2, v2].m_unit.GetPlayer () != m_turnPlayer)
                                {
                                    // The attacker is paused straight after starting its attack,
                                    // so its animation is held until phase 1 of UpdateTurnAttack
                                    // releases every unit. The bool result only decides whether
                                    // the shared attack SE plays.
                                    bool attacked = m_Square[h, v].m_unit.UnitAttack(m_Square[h2, v2].m_unit, time);
                                    m_Square[h, v].m_unit.SetPause(true);
                                    atkNum++;
                                    if (!atk)
                                    {
                                        atk = attacked;
                                    }
                                }
                            }
                            // targetVal caps how many enemies one unit hits, and entries are tried
                            // in data order, so earlier entries take priority. A targetVal of 0 or
                            // below ends the loop after the first entry, whatever that entry
                            // found.
                            if(atkNum >= aaw.targetVal)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        // The attack SE plays once for the whole sweep, and only if at least one UnitAttack
        // returned true.
        if(atk)
        {
           BattleDefine.PlaySE ( "0003");
        }

        m_turn = TURN_STATE.UNIT_ATTACK;
        m_turnPhase = 0;
	}

	///--------------------------------
	/// <summary>
	/// ターン味方の攻撃中
	/// </summary>
	protected void UpdateTurnAttack()
	{
		int i;


        int h;
		int v;
        
        bool isAttackEnd = true;
		//---------------
        if (m_turnPhase == 0)
        {
            // The phase checks below are separate ifs, so one call can run several phases in a
            // row. For example, it goes 0 to 1 to 10 in a single call when no cut-in is running.
            m_turnPhase++;
        }
        //相手のカットインを見てから
        //攻撃アニメ開始
        if (m_turnPhase == 1 && !m_BattleCutInMng.IsUpdate())
        {
            //ポーズを解除
            for (h = 0; h < 7; h++)
            {
                for (v = 0; v < GAME_SQUARE_ROW; v++)
                {
                    if (m_Square[h, v].m_unit != null)
                    {
                        // Releases the pause set in SetTurnAttack on every unit on the board,
                        // either side, so the attack animations start together after the cut-in.
                        m_Square[h, v].m_unit.SetPause(false);
                    }
                }
            }

            m_turnPhase = 10;
        }

		//味方敵ユニットの攻撃待ち
		if( m_turnPhase == 10 )
		{
			//味方プレイヤーの攻撃待ち
			isAttackEnd = true;
            // isHp0 is rebuilt on every call. It only matters on the call where every unit of both
            // players is waiting, where it makes the defeat SE play once.
            bool isHp0 = false;
			for( i = 0; i < 2; i++ )
			{
				foreach( GameUnitObject unit in m_listUnit[i] )
				{
					if( ! unit.IsStateWaite() )
					{
						isAttackEnd = false;
					}
                    //発生するかどうか
                    if(!isHp0 && unit.GetHp() <= 0)
                    {
                        isHp0 = true;
                    }
				}
			}
			if ( isAttackEnd )
			{
                if (isHp0)
                {
                    BattleDefine.PlaySE("0005");
                }
                


                // Card icons are redrawn from unit data once all attacks have settled, before
                // phase 11 deletes units at zero HP.
                UpdateCardDisp();
				m_turnPhase++;
			}
		}
		//空ユニットを破壊
		if( m_turnPhase == 11 )
		{
            isAttackEnd = false;
            for ( h = 0; h < 7 ; h++)
            {
                for (v = 0; v < GAME_SQUARE_ROW; v++)
                {
				    // Any unit at zero or negative HP is removed. DellUnit also moves its card to
				    // the deck or the discard pile.
				    if ( m_Square[h,v].m_unit != null && 0 >= m_Square[h,v].m_unit.GetHp() )
				    {
                        DellUnit(h, v);
                        isAttackEnd = true;
				    }
                }
			}
            if (isAttackEnd)
            {
                // A one-second timer gives the removal time to play out. With nothing removed, a
                // zero-length timer is set instead.
                m_Timer.SetTime(1f);
                BattleDefine.PlaySE("0045");
            }
            else
            {
                m_Timer.SetTime(0f);
            }

            m_turnPhase++;
		}
        //破壊待ち
        if (m_turnPhase == 12)
        {
            if (m_Timer.WaitUpdate())
            {
                m_turnPhase = 99;
            }
        }
        //カウンター攻撃へ移行
        if (m_turnPhase == 99)
		{
			// The counter stage always follows, even when no unit attacked.
			SetTurnCounterAttack();
		}
	}

	//---------------------------------
	/// <summary>
	/// カウンタータイプユニットの攻撃 
	/// </summary>
	protected void SetTurnCounterAttack()
	{
		// Counter units on both sides strike back. The scan runs over the half opposite the one
		// used in SetTurnAttack; the other player's units face addHDir and the turn player's their
		// own way.
		int i;
		int h;
		int v;
        int h2;
        int v2;
        int startHGrid = 0;
        int endHGrid = 0;
        int addHDir = 0;
        float time = 0f;
        AtkAreaWork aaw;
        bool atk = false;

        //最初の配列を選ぶ
        if ( m_turnPlayer == 0 )
        {
            // For turn player 0 the scan covers columns 1 to 6 and addHDir is -1, so player 0's
            // counter units read area x as +1 and player 1's as -1. Turn player 1 mirrors this.
            startHGrid = 1;
            endHGrid = 7;
            addHDir = -1;
        }
        else if (m_turnPlayer == 1)
        {
            startHGrid = 0;
            endHGrid = 6;
            addHDir = 1;
        }

        for (h = startHGrid; h < endHGrid; h++  )
        {
            for (v = 0; v < GAME_SQUARE_ROW; v++)
            {
                //ユニットがあるかどうか
                if (m_Square[h, v].m_unit != null)
                {
                   // Only units whose IsCounter is true act here, whichever player owns them.
                   if ( ! m_Square[h,v].m_unit.IsCounter () ) continue;
                    //攻撃範囲を調べる 
                    aaw = m_Square[h, v].m_unit.GetAtkArea();
                    int atkNum = 0;
                    for( i = 0; i < aaw.data.Length; i++)
                    {
                        // Worked example with turn player 1 (addHDir 1): a player 1 unit at (3,2)
                        // with entry x=1 targets (2,2), while a player 0 unit on the same square
                        // with the same entry targets (4,2).
                        h2 = h + aaw.data[i]["x"] * (m_Square[h, v].m_unit.GetPlayer() == m_turnPlayer ? -addHDir : addHDir);
                        v2 = v + aaw.data[i]["y"];
                        if (!CheckSquareArea(h2, v2))
                        {
                            continue;
                        }

                        if ( m_Square[h2,v2].m_unit != null)
                        {
                            // Enemies are judged against the attacker's own player rather than
                            // m_turnPlayer, because either side can counter. No SetPause is
                            // applied, so counter animations are not held back.
                            if ( m_Square[h2,v2].m_unit.GetPlayer () != m_Square[h, v].m_unit.GetPlayer () )
                            {
                                bool attacked = m_Square[h, v].m_unit.UnitAttack(m_Square[h2, v2].m_unit, time);
                                atkNum++;
                                if (!atk)
                                {
                                    atk = attacked;
                                }
                            }
                        }

                        if(atkNum >= aaw.targetVal)
                        {
                            break;
                        }
                    }
                }
            }
        }

        if(atk)
        {
            BattleDefine.PlaySE ( "0003");
        }


		// UpdateTurnCounterAttack takes over from phase 0.
		m_turn = TURN_STATE.UNIT_COUNTER_ATTACK;
		m_turnPhase = 0;
    }

	///--------------------------------
	/// <summary>
	/// ターン味方のカウンター攻撃中
	/// </summary>
	protected void UpdateTurnCounterAttack()
	{
		int i;

		int h;
		int v;
        
		bool isAttackEnd = true;

		//---------------
		//味方敵ユニットのカウンター攻撃待ち
		if( m_turnPhase == 0 )
		{
			//味方プレイヤーの攻撃待ち
			isAttackEnd = true;
            // Waits until every unit of both players is waiting before refreshing cards. There is
            // no cut-in wait in this stage.
            for (i = 0; i < 2; i++)
            {
				foreach( GameUnitObject unit in m_listUnit[i] )
				{
					if( ! unit.IsStateWaite() )
					{
						isAttackEnd = false;
					}
				}
			}

            if (isAttackEnd)
            {
                UpdateCardDisp();
                m_turnPhase++;
            }
		}
		//空ユニットを破壊
		if( m_turnPhase == 1 )
		{
            bool isDell = false;
		
            // Same removal as phase 11 of UpdateTurnAttack: one second of timer if anything was
            // deleted, zero otherwise.
            for ( h = 0; h < 7 ; h++)
            {
                for (v = 0; v < GAME_SQUARE_ROW; v++)
                {
				    if ( m_Square[h,v].m_unit != null && 0 >= m_Square[h,v].m_unit.GetHp() )
				    {
                        DellUnit(h, v);
                        isDell = true;
				    }
                }
			}
            if (isDell)
            {
                m_Timer.SetTime(1f);
                BattleDefine.PlaySE("0045");
            }
            else
            {
                m_Timer.SetTime(0f);
            }

            m_turnPhase++;
		}
        //破壊待ち
        if (m_turnPhase == 2)
        {
            if (m_Timer.WaitUpdate())
            {
                m_turnPhase = 99;
            }
        }
        //ターン終了へ移行
        if (m_turnPhase == 99)
		{
			// Once counters and removals are done, the turn ends.
			SetTurnEnd();
		}
	}


    ///--------------------------------
    /// <summary>
    /// ターン味方の攻撃開始
    /// </summary>
    protected void SetBaseAttack()
    {
        // Combat for a turn starts here. UpdateBaseAttack finishes by calling SetTurnAttack.
        m_turn = TURN_STATE.BASE_ATTACK;
        m_turnPhase = 0;
    }

    ///--------------------------------
    /// <summary>
    /// ターン味方の攻撃中
    /// </summary>
    protected void UpdateBaseAttack()
    {
        int h;


        int v;

        bool unitMoveFinFlag;
        int damage;
        int playerIndex;
        // Indexed by row v when the camera focuses on an attacker, so it has entries for rows 0 to
        // 2 only.
        float[] unitCameraZ = { CARD_SCALE_MASU, 0.25f, -0.6f };

        //---------------
        //準備フェイズ
        if (m_turnPhase == 0)
        {
            // Any camera move still running must finish before the next attacker is chosen.
            if (m_battleCamera.IsUpdate())
            {
                return;
            }

            h = 0;
            //開始地点を決定
            if (m_turnPlayer == 0)
            {
                // The turn player's edge column is scanned: column 6 for player 0 and column 0 for
                // player 1.
                h = 6;
            }
            else if (m_turnPlayer == 1)
            {
                h = 0;
            }
            unitMoveFinFlag = false;
            for (v = 0; v < GAME_SQUARE_ROW; v++)
            {
                // Takes the lowest-row unit of the turn player in that column. The attacker is
                // deleted in phase 2, and phase 3 returns here to find the next one, so every such
                // unit strikes in turn until none remain and phase 90 follows.
                if (m_Square[h, v].m_unit != null && m_Square[h, v].m_unit.GetPlayer() == m_turnPlayer)
                {
                    m_actUnit = m_Square[h, v].m_unit;

                    //続けるフラグの場合はカメラ中心地非表示にすて
                    if (!GameWork.BattleWork.m_isContinue)
                    {
                        // Unless m_isContinue is set, the camera keeps its default x/y, uses the
                        // row's z, looks at the attacker over one second, and all UI closes.
                        Vector3 pos = m_battleCamera.GetDefaultPos();
                        pos.z = unitCameraZ[v];
                        m_battleCamera.Move(pos, m_actUnit.transform.position, 1f, 0f, GoEaseType.QuadOut);
                        CloseAllUI(CONSOLE_ANIME_TIME);
                    }
                    unitMoveFinFlag = true;
                    break;
                }
            }
            //攻撃するか判断
            if (unitMoveFinFlag)
            {
                // Phase 95 only passes straight through to 1 within the same call.
                m_turnPhase = 95;
            }
            else
            {
                m_turnPhase = 90;
            }
        }
        if (m_turnPhase == 95)
        {
            m_turnPhase = 1;
        }
        //敵ユニットへの攻撃
        if (m_turnPhase == 1 && !m_battleCamera.IsUpdate())
        {
            // Starts once the camera has stopped. The 0.3 s timer set below, together with the
            // unit's own wait state, gates phase 2.
            m_actUnit.BaseAttack();

            //セルフロード（ダメージ系アニメーション）
            SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_BASE_DAMAGE_L, null, m_actUnit.transform.position + new Vector3(0f, 0.5f, 0f), 0.3f);

            //SE
            BattleDefine.PlaySE("0003");

            //パーティクル出力（走り去る煙）
            SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_GO_DUST, null, m_actUnit.transform.position + new Vector3(0f, 1f, 0f), 1f);

            //味方ユニットと拠点が接触完了
            m_Timer.SetTime(0.3f);
            m_turnPhase++;
        }
        //完了待ち
        if (m_turnPhase == 2 && m_actUnit.IsStateWaite() && m_Timer.WaitUpdate())
        {
            //相手のプレイヤー
            if (m_turnPlayer == 0)
            {
                // The base that takes damage belongs to the other player.
                playerIndex = 1;
            }
            else
            {
                playerIndex = 0;
            }
            //1秒待ち
            m_Timer.SetTime(1.0f);
            //シールドに接触したユニットは消滅
            DellUnit(m_actUnit);
            //拠点にダメージ
            if (m_PlayerState[playerIndex].GetLife() > 0)
            {
                // Damage is attack minus the target's defence, floored at 0. For example, atk 5
                // and defence 2 give 3, while atk 1 and defence 3 give -2, which becomes 0.
                // m_isNoDame forces 0.
                damage = (m_actUnit.GetAtk() - m_PlayerState[playerIndex].m_defence);
                if (damage < 0)
                {
                    damage = 0;
                }
                if (m_PlayerState[playerIndex].m_isNoDame)
                {
                    damage = 0;
                }

                //チュートリアル時はダメージを食らわない
                if (playerIndex == 0 && !SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().CheckTutoClear())
                {
                    // Player 0's base takes no damage while the tutorial is not cleared.
                    damage = 0;
                }
                m_PlayerState[playerIndex].SubLife(damage);
                // The life counter is set from GetLife after SubLife, so it shows the value
                // actually stored.
                m_numStateLife[playerIndex].Setvalue(m_PlayerState[playerIndex].GetLife());

                //ダメージ表示
                SingletonMonoBehaviour<EffectPoinMng>.Instance.AddNumber(null, damage, EffectPoinMng.COLOR.RED, m_actUnit.transform.position + new Vector3(m_turnDir * GAME_SQUARE_SIZE, 0f, 0f));

                //拠点の体力がなくなるとプレイヤー勝利のゲーム終了
                if (m_PlayerState[playerIndex].GetLife() == 0)
                {
                    // A life of exactly 0 ends the game. The return skips phase 3, so
                    // SetStateGameEnd's phase reset is not overwritten.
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
        //動いた完了
        if (m_turnPhase == 3 && m_Timer.WaitUpdate())
        {
            // Back to phase 0 to look for the next unit in the edge column.
            m_turnPhase = 0;
        }
        //--------
        //準備フェイズ
        if (m_turnPhase == 90)
        {
            // Reached when no attacker is left. The camera and the header/ex button closed in
            // phase 0 are restored before unit attacks begin.
            if (m_battleCamera.IsDefaultPos())
            {
                m_turnPhase = 99;
            }
            else
            {
                // After a 0.5 s camera return, phase 91 waits until the camera stops.
                m_battleCamera.MoveToDefault(0.5f);

                OpenHeader(CONSOLE_ANIME_TIME);
                OpenExButton(CONSOLE_ANIME_TIME);
                m_turnPhase++;
            }
        }
        if (m_turnPhase == 91 && ! m_battleCamera.IsUpdate() )
        {
            m_turnPhase = 99;
        }
        //味方ユニットの攻撃から
        if (m_turnPhase == 99)
        {
            SetTurnAttack();
        }
    }

    ///--------------------------------
    /// <summary>
    /// ターン終了
    /// </summary>
    protected void SetTurnEnd()
    {
        m_turn = TURN_STATE.TURN_END;
        m_turnPhase = 0;
    }

    ///--------------------------------
    /// <summary>
    /// ターン終了。
    /// </summary>
    protected void UpdateTurnEnd()
    {
        //完了待ち
        if (m_turnPhase == 0)
        {
            // Only the turn player's units get UpdateTurn, followed by a half-second pause before
            // the next turn starts.
            foreach (GameUnitObject unit in m_listUnit[m_turnPlayer])
            {
                unit.UpdateTurn();
            }
            m_Timer.SetTime(0.5f);
            m_turnPhase++;
        }

        if (m_turnPhase == 1 && m_Timer.WaitUpdate())
        {
            m_turnPhase = 99;
        }
        if (m_turnPhase == 99)
        {
            SetTurnStart();
        }
    }

    //---------------------------------
    /// <summary>
    /// ゲーム継続不可:CPUの勝利
    /// </summary>
    protected void SetStateGameDontRunning()
    {
        // The main console is opened and then closed again after a CONSOLE_ANIME_TIME delay. The
        // square and ex button close at the same time.
        OpenMainConsole(CONSOLE_ANIME_TIME);
        CloseMainConsole(CONSOLE_ANIME_TIME, CONSOLE_ANIME_TIME);
        CloseSquare(CONSOLE_ANIME_TIME);
        CloseExButton(CONSOLE_ANIME_TIME);
        m_turnPhase = 0;
        m_state = SCENE_STATE.GAME_DONT_RUNNING;
    }

    ///--------------------------------
    /// <summary>
    /// ゲーム継続不可:CPUの勝利
    /// </summary>
    protected void UpdateGameDontRunning()
    {
        int playerIndex;
        Vector3 setPos = new Vector3(4.5f, 0.5f, 0f);

        // playerIndex is the loser. m_winPlayer 0 makes player 1 lose, with the effect at x 4.5.
        // Any other winner makes player 0 lose, at x -4.5.
        if (this.m_winPlayer == 0)
        {
            playerIndex = 1;
        }
        else
        {
            playerIndex = 0;
            setPos.x *= -1;
        }

        //---------------  
        if (m_turnPhase == 0)
        {
            // The loser's deck counter image pulses to 1.5 times its current scale, four ping-pong
            // iterations after a 0.5 s delay, all within the 5 s wait.
            Vector3 bckScl = m_numStateDeck[playerIndex].imageOrigin.rectTransform.localScale;
            //拡縮の設定
            Vector3 scaleOn = bckScl * 1.5f;
            //アニメーション
            Go.to(m_numStateDeck[playerIndex].imageOrigin.rectTransform, 1.0f, new GoTweenConfig().scale(scaleOn, false).setIterations(4, GoLoopType.PingPong).setDelay(1.0f / 2));
            m_Timer.SetTime(5.0f);

            m_turnPhase++;
        }
        //完了待ち
        if (m_turnPhase == 1 && m_Timer.WaitUpdate())
        {
            m_turnPhase = 100;
        }
        if (m_turnPhase == 100)
        {
            //セルフロード（ダメージ系アニメーション）
            SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_BASE_DAMAGE_L, null, setPos);

            //SE
            BattleDefine.PlaySE("0003");

            //ライフを0に
            m_PlayerState[playerIndex].m_life = 0;

            //ゲージをへらす
            m_gaugeLife[playerIndex].SetNum (0 ,0f ,( ! GameWork.BattleWork.m_isContinue ) );
            // Life is written straight to m_life, not through SubLife. The gauge drops to 0,
            // animated unless m_isContinue is set, and the counter shows 0.
            m_numStateLife[playerIndex].Setvalue (0);

            m_Timer.SetTime(2.0f);
            m_turnPhase++;
        }
        if (m_turnPhase == 101 && m_Timer.WaitUpdate())
        {
            // After the 2 s wait, the normal game-end flow takes over.
            SetStateGameEnd();
        }
    }

    //---------------------------------
    /// <summary>
    /// ゲーム終了
    /// </summary>
    protected void SetStateGameEnd()
    {
        if (m_state != SCENE_STATE.GAME_DONT_RUNNING)
        {
            // 左側：コンソールを戻す
            CloseMainConsole(CONSOLE_ANIME_TIME, CONSOLE_ANIME_TIME);
        }
        CloseMainConsole(CONSOLE_ANIME_TIME, CONSOLE_ANIME_TIME);
        CloseSquare(CONSOLE_ANIME_TIME);
        CloseExButton(CONSOLE_ANIME_TIME);

        // UpdateGameEnd starts at phase 0, which first waits for the left console's close tween to
        // land at x -156.
        m_turnPhase = 0;
        m_state = SCENE_STATE.GAME_END;
    }

    ///--------------------------------
    /// <summary>
    /// ゲーム終了
    /// </summary>
    protected void UpdateGameEnd()
    {
        T_UserDataRecord userData;

        if (m_turnPhase == 0 && IsCloseMainConsole())
        {
            // In m_isContinue mode, no BGM change, win/lose animation or timer is started here.
            if(!GameWork.BattleWork.m_isContinue)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.StopBGM(TIME_MIN);
                SSAControler ssa;
                // Win or loss is judged from this device's player, m_minePlayer, not the turn
                // player.
                if (m_winPlayer == m_minePlayer)
                {
                    StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync("MD28", false));
                    ssa = m_ssaWin;
                }
                else
                {
                    StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync("MD29", false));
                    ssa = m_ssaLose;
                }
                ssa.Play(0);

                m_Timer.SetTime(3.0f);
            }
            m_turnPhase++;
        }
        if ( m_turnPhase == 1 )
        {
            // The user record is fetched again on every call while in phase 1.
            userData = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get ( SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine );
            //演出終了後
            if ( m_Timer.WaitUpdate () )
            {
                if ( GameWork.BattleWork.m_isContinue )
                {
                    // In m_isContinue mode, the choice comes from recorded console events. Each
                    // "cnti" entry spends one coin and moves to the continue sequence at phase
                    // 100. With none, the result scene follows.
                    string[] get_console_events = SaveBattleLog.LogWork.GetConsoleEvent ();

                    bool is_buy = false;
                    foreach ( string str in get_console_events )
                    {
                        if ( str == "cnti" )
                        {
                            userData.UseCoin ( 1 );
                            is_buy = true;

                            //実行
                            m_turnPhase = 100;
                        }
                    }

                    if ( ! is_buy )
                    {
                        SetResult ();
                    }
                }
                else
                {
                    //タッチを有効化
                    if ( ! m_gobjImageTouch.activeSelf )
                    {
                        // The touch image is shown while waiting for any input to move on.
                        m_gobjImageTouch.SetActive ( true );
                    }

                    if ( GameInput.GetOn () )
                    {
                        m_turnPhase++;
                    }
                }
            }
        }
        if ( m_turnPhase == 2 )
        {
            m_gobjImageTouch.SetActive ( false );

            // Only a losing player who did not retire is offered a continue. A win or a retire
            // goes straight to the result.
            if ( m_winPlayer != m_minePlayer && ! GameWork.BattleWork.m_isRetire )
            {
                userData = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get ( SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine );
                SingletonMonoBehaviour<DialogManager>.Instance.YesNo 
                (
                    m_PopupRoot,
                    "\n" + GameDefine.PECULIAR_WORD_COIN + "を1個使用して拠点耐久力を全回復しますか？\n（所持" + GameDefine.PECULIAR_WORD_COIN + "：" + userData.GetCoin ( -1 ) + "）",
                    () => {
                        //購入する
                        if ( userData.GetCoin ( -1 ) > 0 )
                        {
                            // Coins are checked inside the callback when it fires. A continue is
                            // logged and counted in m_useCoin, one coin is spent, and the stage
                            // BGM restarts; for example, bgm_id 7 gives "MD07".
                            SaveBattleLog.LogWork.AddConsoleEventContinue ();
                            GameWork.BattleWork.m_useCoin++;

                            userData.UseCoin ( 1 );

                            StartCoroutine ( SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync ( string.Format ( "MD{0:D2}", m_stageRecord.bgm_id ), false ) );

                            BattleDefine.PlaySE ( "0202" );
                            m_turnPhase = 100;
                        }
                        else
                        {
                            //不足して居る為誘導
                            SingletonMonoBehaviour<DialogManager>.Instance.PromoAct
                            (
                                m_PopupRoot,
                                GameDefine.PECULIAR_WORD_COIN + "が不足しています。",
                                "購入する",
                                () => {
                                    // Phase 4 waits for the purchase dialog to close, then phase 2
                                    // asks about the continue again. Cancelling also returns to
                                    // phase 2.
                                    m_purchaseDialog.callOpen ();

                                    m_turnPhase = 4;
                                },
                                () => {
                                    //やめる
                                    m_turnPhase = 2;
                                }

                            );
                        }
                    },
                    () => {
                        //購入しない
                        SetResult ();
                    },
                    "回復する",
                    "諦める",
                    "<color=#FFF04CFF>コンティニュー</color>",
                    string.Empty
                );
                // Phase 3 stays idle until a dialog callback sets the phase.
                m_turnPhase++;
            }
            else
            {
                SetResult ();
            }
        }
        if ( m_turnPhase == 3 )
        {
            //待機はダイアログ側で実施
        }
        if( m_turnPhase == 4 )
        {
            // The purchase dialog counts as closed once its GameObject is inactive.
            if ( ! m_purchaseDialog.gameObject.activeSelf )
            {
                m_turnPhase = 2;
            }
        }
        //第3フェイズ
        //カメラを元に戻す
        if (m_turnPhase == 100)
        {
            // Continue sequence: the camera returns over 0.5 s, then the header opens.
            m_battleCamera.MoveToDefault(0.5f);
            m_Timer.SetTime(0.5f);
            m_turnPhase++;
        }
        if (m_turnPhase == 101 && m_Timer.WaitUpdate())
        {
            OpenHeader(CONSOLE_ANIME_TIME);
            m_turnPhase++;
        }

        // IsOpenHeader needs localPosition exactly zero, so this waits for the header tween to
        // finish.
        if ( m_turnPhase == 102 && IsOpenHeader () )
        {
            // After ExecContinue, opposing units standing in the player's own edge column are
            // removed: column 0 for player 0 and column 6 for player 1.
            ExecContinue ( m_minePlayer );

            //自陣の敵ユニットを削除
            for ( int i = 0; i < 7 ; i++)
            {
                for (int j = 0; j < GAME_SQUARE_ROW; j++)
                {
				    if ( m_Square[i,j].m_unit != null && m_Square[i,j].m_unit.GetPlayer () != m_minePlayer )
				    {
                        if (
                               (m_minePlayer == 0 && i == 0) ||
                               (m_minePlayer == 1 && i == 6)
                            )//自陣前の判断
                        {
                            //出力パーティクル（走り去る煙）
                            SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_GO_DUST, null, m_Square[i, j].m_unit.transform.position + new Vector3(0f, 1f, 0f));
                         
                            DellUnit(m_Square[i, j].m_unit);
                        }
                    }
                }
            }
            //回復パーティクル出力
            SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_BASE_RECOVER, null, new Vector3(-4.62f, 1f, 0f));

            //ゲージを埋める
            m_Timer.SetTime(0f);
            // Phase 103 waits for the life gauge animation to stop, then returns to the main state
            // with a new turn.
            m_turnPhase++;
        }

        //コンティニューのライフ回復終了待ち
        if ( m_turnPhase == 103 && ! m_gaugeLife[m_minePlayer].IsUpdate () )
        {
            SetTurnStart();
            m_state = SCENE_STATE.GAME_MAIN;

            OpenExButton(CONSOLE_ANIME_TIME);
        }
    }

    /// <summary>
    /// m_win records 1 for a win and 2 for a loss. The turn count is m_turnCount halved plus one;
    /// for example, 5 gives 3 and 0 gives 1.
    /// </summary>
    protected void SetResult()
    {
        m_state = SCENE_STATE.RESULT;

        if ( m_winPlayer == m_minePlayer )
        {
            GameWork.BattleWork.m_win = 1;
        }
        else
        {
            GameWork.BattleWork.m_win = 2;
        }
        GameWork.BattleWork.m_turn = (m_turnCount / 2) + 1;

        GameWork.Save ();

        // Battle type 1 goes to the stage result, 2 to the colosseum result, and any other value
        // to the error scene.
        switch ( GameWork.BattleWork.m_battleType )
        {
        case 1:
            //ステージ
            ChangeScene(SCENE_INDEX.BattleResultScene, true);
            break;
        case 2:
            //コロシアム
            ChangeScene(SCENE_INDEX.ColosseumBattleResultScene, true);
            break;
        default:
            ChangeScene(SCENE_INDEX.ErrorScene, true);
            break;
        }
    }

    ///--------------------------------
    /// <summary>
    /// ユニット削除
    /// </summary>
    /// <param name="h"></param>
    /// <param name="v"></param>
    protected void DellUnit ( int h , int v )
    {
        // Requires a unit on square (h, v), since its player is read without a check.
        int playerIndex = m_Square[h, v].m_unit.GetPlayer();

        // Undead units send their card back to the deck. All others send it to the discard pile.
        // The matching counter is updated either way.
        if (m_Square[h, v].m_unit.IsUndead())
        {
            m_PlayerState[playerIndex].m_deck.Add(m_Square[h, v].m_cardObject.m_userData);
            SetDeckNum ( playerIndex , m_PlayerState[playerIndex].m_deck.Count );
        }
        else
        {
            m_PlayerState[playerIndex].m_dust.Add(m_Square[h, v].m_cardObject.m_userData);
            m_numStateDust[playerIndex].Setvalue(m_PlayerState[playerIndex].m_dust.Count);
        }
        m_listUnit[playerIndex].Remove(m_Square[h, v].m_unit);

        //自ユニット削除
        GameObject.Destroy(m_Square[h, v].m_unit.GetComponent<GameUnitObject>());
        // The GameUnitObject component is destroyed and its GameObject is handed back to the pool,
        // then the square is cleared.
        m_GameObjPool.SetDisenable(m_Square[h, v].m_unit.gameObject);
        m_Square[h, v].m_unit = null;
        //カード削除
        m_Square[h, v].m_cardObject.m_userData.ResetInstantlyAbility();
        GameObject.Destroy(m_Square[h, v].m_cardObject.gameObject);
        m_Square[h, v].m_cardObject = null;
    }

    protected void DellUnit(GameUnitObject unit)
    {
        if(unit == null)
        {
            return;
        }
        // Every square holding this unit is cleared. A null unit does nothing.
        for ( int h = 0; h < 7; h++)
        {
		    for (int v = 0; v < GAME_SQUARE_ROW; v++)
		    {
			    if( m_Square[h,v].m_unit == unit )
			    {
                    DellUnit(h, v);
                }
            }
        }
    }

    protected CardIconObject InitCard(T_UserCardRecord record, int player)
    {
        // Builds a card icon from the shared prefab and runs leader-skill card-creation handling
        // for that player. Buttons are disabled on the opponent's cards.
        CardIconObject ret = GameObject.Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetData(m_cardPrefabIndex)).GetComponent<CardIconObject>();
        ret.SetUserData(record);
        //リーダースキル実行前の事前のカードの処理を動かす
        ExecLeaderSkillCardObjCreateAll(ret, player);

        StartCoroutine(ret.UpdateDisp(true));

        //相手のカードは消す
        if (player != m_minePlayer)
        {
            ret.SetButtonEnable(false);
        }
        return ret;
    }

    protected void OpenMainConsole ( float time = 0.1f )
    {
        // Running tweens on each panel are killed first, so an unfinished close tween cannot fight
        // the open tween.
        Go.killAllTweensWithTarget(this.m_tranMainConsoleLeft);
        //アニメーション
        Go.to(this.m_tranMainConsoleLeft, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(0f, 0f, 0f), false));

        Go.killAllTweensWithTarget(this.m_tranMainConsoleRight);
        //アニメーション
        Go.to(this.m_tranMainConsoleRight, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(0f, 0f, 0f), false));

        Go.killAllTweensWithTarget(this.m_tranMainConsoleHaveSpace);
        //アニメーション
        Go.to(this.m_tranMainConsoleHaveSpace, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(0f, -272f, 0f), false));


    }

    protected bool IsOpenMainConsole ()
    {
        // Exact comparison, so this is true only once the open tween has landed on x 0.
        return this.m_tranMainConsoleLeft.localPosition.x == 0f;
    }

    /// <summary>
    /// Each panel waits delay seconds and then slides out over time seconds. Tweens already running
    /// are not killed here.
    /// </summary>
    protected void CloseMainConsole ( float delay = 0.05f, float time = 0.1f )
    {
        //コンソールを閉じる
        GoTween gt_main_L = new GoTween(this.m_tranMainConsoleLeft, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(-156f, 0f, 0f), false));
        GoTween gt_main_R = new GoTween(this.m_tranMainConsoleRight, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(156f, 0f, 0f), false));
        GoTween gt_main_havespace = new GoTween(this.m_tranMainConsoleHaveSpace, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(0f, -492f, 0f), false));
        GoTweenChain chain;
        chain = new GoTweenChain().appendDelay(delay).append(gt_main_L);
        chain.play();
        chain = new GoTweenChain().appendDelay(delay).append(gt_main_R);
        chain.play();
        chain = new GoTweenChain().appendDelay(delay).append(gt_main_havespace);
        chain.play();
    }

    protected bool IsCloseMainConsole()
    {
        return m_tranMainConsoleLeft.transform.localPosition.x == -156f;
    }

    /// <summary>
    /// Every square's UI is scaled to 1 and the header opens. 3D unit animators are frozen (speed
    /// 0) while the board UI is open.
    /// </summary>
    protected void OpenSquare(float time = 0.1f)
    {
        for (int h = 0; h < 7 ; h++)
        {
		    for (int v = 0; v < GAME_SQUARE_ROW; v++)
		    {
                //全てスケールを開く（逆を実施するとアニメーションがおかしくなる為全てopenで実施する）
                Go.to(this.m_Square[h, v].m_tranUI, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).scale(new Vector3(1f, 1f, 1f), false));
            }
        }

        //UIを開く
        OpenHeader(time);

        //3Dのアニメ速度を設定
        var animators = this.m_gobj3DUnit.GetComponentsInChildren<Animator>();
        foreach (var animator in animators)
        {
            animator.speed = 0f;
        }
    }

    protected void CloseSquare(float time = 0.1f)
    {
        for (int h = 0; h < 7 ; h++)
        {
		    for (int v = 0; v < GAME_SQUARE_ROW; v++)
		    {
                //アニメーション
                Go.to(this.m_Square[h, v].m_tranUI, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).scale(new Vector3(0f, 0f, 0f), false));
            }
        }

        //3Dのアニメ速度を設定
        var animators = this.m_gobj3DUnit.GetComponentsInChildren<Animator>();
        foreach (var animator in animators)
        {
            // While the board UI is closed, 3D unit animators run at double speed.
            animator.speed = 2f;
        }
    }
    /// <summary>
    /// Enlarges the field and hides the header. ScalResetSquare reverses both.
    /// </summary>
    protected void ScalUpSquare ( float time = 0.1f )
    {
        //拡大フィールド
        Go.to(this.m_tranMainConsoleSquare, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).scale(new Vector3(1.45f, 1.4f, 1.4f), false));
        //Header
        CloseHeader(time);
    }

    protected void ScalResetSquare(float time = 0.1f)
    {
        //拡大フィールド
        Go.to(this.m_tranMainConsoleSquare, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).scale(new Vector3(1f, 1f, 1f), false));

        //Header
        OpenHeader(time);
    }
    /// <summary>
    /// The button is looked up by name on every call. It is placed at x 0 when open and at x 156
    /// when closed.
    /// </summary>
    protected void OpenExButton(float time = 0.1f)
    {
        //右側を開くボタンを開く
        Go.to(GameObject.Find("ExBotton").transform, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(0f, 0f, 0f), false));
    }
    
    
    
    protected void CloseExButton(float time = 0.1f)
    {
        //右側を開くボタンを閉じる
        Go.to(GameObject.Find("ExBotton").transform, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(156f, 0f, 0f), false));
    }

    protected void OpenAllUI ( float time = 0.1f )
    {
        OpenMainConsole (time);
        OpenSquare ( time );
        OpenHeader ( time );
        OpenExButton(time);
    }

    protected void CloseAllUI( float time = 0.1f )
    {
        // Here time is the main console's delay, while CONSOLE_ANIME_TIME is its slide duration.
        CloseMainConsole(time, CONSOLE_ANIME_TIME);
        CloseSquare(time);
        CloseHeader(time);
        CloseExButton(time);
    }

    protected void UpdateCardDisp()
    {
        for (int h = 0; h < 7; h++)
        {
            for (int v = 0; v < GAME_SQUARE_ROW; v++)
            {
                // Only occupied squares have their card display refreshed.
                if (m_Square[h, v].m_cardObject)
                {
                    //ユニットのデータでカードを再度表示
                    StartCoroutine(m_Square[h, v].m_cardObject.UpdateDisp(true));
                }
            }
        }
    }


    //---------------------------------
    /// <summary>
    /// ヘッダー表示
    /// </summary>
    protected void OpenHeader (float time = 0.1f )
    {
        // The header sits at y 0 when shown and at y 128 when hidden.
        Go.to(this.m_tranHeader, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(0f, 0f, 0f), false));
    }

    //---------------------------------
    /// <summary>
    /// ヘッダー隠し表示
    /// </summary>
	protected void CloseHeader(float time = 0.1f)
	{
		Go.to(this.m_tranHeader, time, new GoTweenConfig().setEaseType(GoEaseType.QuadIn).localPosition(new Vector3(0f, 128f, 0f), false));
	}

    protected bool IsOpenHeader ()
    {
        return m_tranHeader.transform.localPosition == Vector3.zero;
    }

    ///--------------------------------
    /// <summary>
    /// スキップ
    /// </summary>
    public void CallBack_OnClickSkip()
    {
        // The SE plays even when Skip returns early because the tutorial is not cleared.
        Skip();
        BattleDefine.PlaySE("0202");
    }

    ///--------------------------------
    /// <summary>
    /// スキップ
    /// </summary>
    private void Skip()
    {
        // Skip is locked until tutorial step BATTLE_12 is cleared.
        if (!SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().CheckTutoClear(TUTO_STATE.BATTLE_12))
        {
            return;
        }

        // Toggles the speed. Any timeScale other than normal switches back to normal, and m_isSkip
        // mirrors the result.
        if (Time.timeScale == GAME_SPEED_NOMRAL)
        {
            Time.timeScale = GAME_SPEED_SKIP;
            m_imgBtnSkip.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(m_sprIndexBtnSkipOn);
        }
        else
        {
            Time.timeScale = GAME_SPEED_NOMRAL;
            m_imgBtnSkip.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(m_sprIndexBtnSkipOff);
        }
		GameWork.BattleWork.m_isSkip = (Time.timeScale != GAME_SPEED_NOMRAL);
    }

    ///--------------------------------
    /// <summary>
    /// 自動操作
    /// </summary>
    public void CallBack_OnClickAuto()
    {
        // Locked behind the same tutorial step, and returns without playing an SE.
        if (!SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().CheckTutoClear(TUTO_STATE.BATTLE_12))
        {
            return;
        }
        if (m_IsAutoMode)
        {
            m_IsAutoMode = false;
            m_imgBtnAuto.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(m_sprIndexBtnAutoOff);
        }
        else
        {
            m_IsAutoMode = true;
            m_imgBtnAuto.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(m_sprIndexBtnAutoOn);
            // Turning auto on during this player's main-console turn with the console open runs
            // ExecCpu at once and closes the console and square.
            if (m_turn == TURN_STATE.MAIN_CONSOLE && m_turnPlayer == m_minePlayer && IsOpenMainConsole ())
            {
                ExecCpu();

                CloseMainConsole ( 0.05f , CONSOLE_ANIME_TIME );
                CloseSquare ( CONSOLE_ANIME_TIME );
                ScalResetSquare ( CONSOLE_ANIME_TIME );
            }
        }

        BattleDefine.PlaySE("0202");
    }

    public void CallBack_OnClickReturn ()
    {
        // Confirming sets m_isRetire before game end, which makes UpdateGameEnd skip the continue
        // offer. Declining does nothing.
        SingletonMonoBehaviour<DialogManager>.Instance.YesNo
        (
            m_PopupRoot,
            "リタイアしますか？",
            () => {
                //リタイア前提で且つ敗北扱い
                GameWork.BattleWork.m_isRetire = true;
                SetStateGameEnd ();
            },
            null,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty
        );
    }

    public void CallBack_OnClickCard ()
    {
        // Toggles the card-info panel each tap.
        if ( m_CardInfoSelect.IsActive () )
        {
            m_CardInfoSelect.Close ();
        }
        else
        {
            m_CardInfoSelect.Open ();
        }
        BattleDefine.PlaySE("0202");
    }
}

/*
 * Runs one player's battle turn as a per-frame state machine. Each Update method is polled, checks
 * m_turnPhase and moves it on when a tween, timer, animation or cut-in finishes. Each Set method
 * here sets m_turn and resets m_turnPhase to 0 to hand over to the next stage. The main console
 * leads to card set-up or, on pass, straight to act start, then to movement, boost, recovery and
 * SetBaseAttack; the skill console returns to the main console. All stages share the 7x3 m_Square
 * board, m_turnPlayer, m_turnDir, m_selectSquareX/Y, m_Timer and the players' mana, and skip
 * logging and some effects while GameWork.BattleWork.m_isContinue is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


using System;

using UnityEngine.UI;


public partial class BattleMainScene : MainSceneBase
{
	/// <summary>
	/// Phases 0 to 2 run once, and each later phase check runs in the same frame as soon as the one
	/// before it advances. Phase 0 waits for the console, phase 1 waits for card 0's tween, and
	/// phase 2 handles the tutorial. Pass, drag and click handling are reached only after phases 0
	/// and 1 are done, because those phases return early while waiting.
	/// </summary>
	protected void UpdateTurnMainConsole()
	{
		//タッチ状態取得
		string btnName = UIEventCtr.Instance.GetClickName( );

		int idx;
		int idy;

		int i;

		bool is_put;



		// Hand slot i is centred at 70 + i*140, so slot 2 sits at x = 350.
		float CARD_WIDTH = 140.0f;

		if( m_turnPhase == 0 )
		{
			if( IsOpenMainConsole() )
			{
				m_listHaveCard[0].transform.parent = m_gobjMainConsole.transform;

				// Card 0 is moved under the console so it can drop to y = -160 while the rest of
				// the hand is rearranged.
				Go.to( m_listHaveCard[0].transform.transform, CONSOLE_ANIME_TIME, new GoTweenConfig()
			    .setEaseType( GoEaseType.QuadIn )
				.localPosition(new Vector3(m_listHaveCard[0].transform.localPosition.x,-160,0),false));

				// Cards from index 1 slide into slots 1..n-1 and leave slot 0 for card 0. After
				// the loop i equals the hand count, so 4 cards give a hand width of 560.
				for( i = 1; i < m_listHaveCard.Count; i++ )
				{
					Go.to( m_listHaveCard[i].transform.transform, CONSOLE_ANIME_TIME, new GoTweenConfig()
				      .setEaseType( GoEaseType.QuadIn )
					  .localPosition(new Vector3( CARD_WIDTH/2.0f + (i*CARD_WIDTH),0,0),false));
				}

				m_rtranHaveCard.sizeDelta = new Vector2( i*CARD_WIDTH, m_rtranHaveCard.sizeDelta.y );

				BattleDefine.PlaySE( "0001" );


				m_turnPhase ++;
			}
			else
			{
				return;
			}
		}

		if( m_turnPhase == 1 )
		{
			// Polls the tween's progress: the phase moves on only once card 0 has reached y =
			// -160. The card then goes back into the hand at slot 0 (x = 70).
			if( m_listHaveCard[0].transform.localPosition.y <= -160 )
			{
				m_listHaveCard[0].transform.parent = m_rtranHaveCard;

				m_listHaveCard[0].transform.localPosition = new Vector3( CARD_WIDTH/2.0f, 0,0 );

				//デッキ数の表示
				SetDeckNum( m_turnPlayer, m_PlayerState[m_turnPlayer].m_deck.Count );


				m_turnPhase ++;
			}
			else
			{
				return;
			}
		}

		if( m_turnPhase == 2 )
		{
			//チュートリアル関係
			if( !SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().CheckTutoClear() )
			{
				// When a battle is being continued, the tutorial step is marked as cleared instead
				// of being shown.
				if( ! GameWork.BattleWork.m_isContinue )
				{
					m_tutorial.Open( TUTO_STATE.BATTLE_12 );
				}
				else
				{
					SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().ClearTutoState( TUTO_STATE.BATTLE_12 );
				}
			}

			SingletonMonoBehaviour<UIEventCtr>.Instance.RefLesh();

			m_turnPhase ++;
		}

		if( btnName != null )
		{
			//パスボタン
			if( btnName == "PassBtn" )
			{
				// Pass closes the board UI and plays the pass animation. m_wait stays true until
				// the completion callback runs SetTurnActStart, so the turn skips card placement
				// and goes straight to skill execution. The pass is logged unless the battle is
				// being continued, and the player's m_passCount is decremented.
				BattleDefine.PlaySE( "0038" );

				CloseMainConsole( 0.05f, CONSOLE_ANIME_TIME );
				CloseSquare( CONSOLE_ANIME_TIME );

				m_ssaPass.Play(0);
				m_ssaPass.SetOnCompletate( () => {
					SetTurnActStart();
					m_wait = false;
				} );

				m_wait = true;

				if( ! GameWork.BattleWork.m_isContinue )
				{
					SaveBattleLog.LogWork.Add( "pass", 1 );
				}

				m_PlayerState[m_turnPlayer].m_passCount --;

				return;
			}
		}



		// The hit object is read once here and is used for the pick-up test below.
		GameObject hitObject = GameInput.GetHitObject();

		//ドラッグ中のオブジェクトが存在しない場合
		if( m_gobjDragObject == null )
		{
			// With nothing being dragged, a press may pick up a hand card, and a click is matched
			// against card buttons by GameObject instance ID.
			int btnId = UIEventCtr.Instance.GetClickID();

			//押した瞬間
			if( GameInput.GetOnDown() && hitObject != null )
			{
				// A hand card can be picked up only while card-info select mode is off. Its local
				// position is saved so a failed drop can put it back. It is moved under the
				// console so it can be dragged over the board.
				for( i = 0; i < m_listHaveCard.Count; i++ )
				{
					if( hitObject == m_listHaveCard[i].gameObject && !m_CardInfoSelect.IsActive() )
					{
						m_gobjDragObject = m_listHaveCard[i].gameObject;

						m_posDragOriginal = m_listHaveCard[i].gameObject.transform.localPosition;

						m_gobjDragObject.transform.parent = m_gobjMainConsole.transform;

						m_gobjDragObject.transform.parent = m_gobjMainConsole.transform;

																m_listHaveCard[i].SetActiveCol(false);

						BattleDefine.PlaySE( "0209" );
					}
				}
			}

			if( btnId != -1 )
			{
				for( i = 0; i < m_listHaveCard.Count; i++ )
				{
					// In info-select mode, clicking a hand card opens its detail dialog;
					// CardInfo.isDisp stops a second dialog from opening. SetSwitchInfo gives the
					// dialog the card's index and OnHaveCardInfoSwitchPage for paging.
					if( btnId == m_listHaveCard[i].btn.gameObject.GetInstanceID() && m_CardInfoSelect.IsActive() && !CardInfo.isDisp )
					{
						CardInfo ci = DialogManager.Instance.CardInformation(GameObject.Find("OverUI"), m_listHaveCard[i].m_userData, m_listHaveCard[i] );
						ci.SetSwitchInfo( i, OnHaveCardInfoSwitchPage );
					}
				}
			}

			if( btnId != -1 )
			{
				// The board is indexed [column 0..6, row 0..2]. This scan finds the square whose
				// placed card's button was clicked.
				for( idx = 0; idx < 7; idx++ )
				{
					for( idy = 0; idy < 3; idy++ )
					{
						if( m_Square[idx,idy].m_cardObject != null && btnId == m_Square[idx,idy].m_cardObject.btn.gameObject.GetInstanceID() )
						{
							this.m_selectSquareX = idx;
							this.m_selectSquareY = idy;


							// In info mode, only the local player's units open details; clicking
							// another player's unit plays a sound. The break below leaves only the
							// row loop, and the column loop keeps scanning.
							if( m_CardInfoSelect.IsActive() )
							{

								if( m_Square[idx,idy].m_cardObject.m_unit.GetPlayer() == m_minePlayer )
								{
									SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), m_Square[this.m_selectSquareX,this.m_selectSquareY].m_cardObject.m_userData, m_Square[this.m_selectSquareX,this.m_selectSquareY].m_cardObject , m_Square[this.m_selectSquareX,this.m_selectSquareY].m_unit);
								}
								else
								{
									SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0212" );
								}

								break;
							}

							// Toggles a skill for the turn player's unit if it has a skill.
							// m_imgMark.enabled is the "use skill this turn" flag.
							if( m_Square[idx,idy].m_unit.GetPlayer() == m_turnPlayer && m_Square[idx,idy].m_unit.GetSkillId() != 0 )
							{
								M_SkillRecord		recSkill = m_Square[idx,idy].m_unit.GetSkillRecord();

								if( m_Square[idx,idy].m_imgMark.enabled ==  false )
								{
									// An unmarked unit gets a confirm dialog. On confirm, mana is
									// compared with the cost, and only then is the square marked
									// and the cost paid. The callback reads m_selectSquareX/Y at
									// confirm time rather than idx/idy.
									GameObject inst = GameObject.Instantiate(m_SkillUseDialogPref) as GameObject;
									inst.transform.SetParent (m_PopupRoot.transform, false);

									BattleSkillUseDialog dialog = inst.GetComponent<BattleSkillUseDialog>();
									dialog.Init( recSkill,
												() => {
													if( m_PlayerState[m_turnPlayer].m_mana >= recSkill.cost )
													{
														//スキル使用フラグ立てる
														m_Square[m_selectSquareX, m_selectSquareY].CheckMark( );

														//マナ消費
														m_PlayerState[ m_turnPlayer ].m_mana -= recSkill.cost;
														HaveCardManaCheck();
													}
													else
													{
														// The dialog text says mana is insufficient.
														DialogManager.Instance.Normal(m_PopupRoot , "マナが不足しています" );

														BattleDefine.PlaySE( "0212" );
													}
													   },
												null );
									dialog.Open();
								}
								else
								{
									//スキル使用フラグ立てる

									m_Square[idx,idy].CheckMark( );

									//マナ消費
									m_PlayerState[ m_turnPlayer ].m_mana += recSkill.cost;
									HaveCardManaCheck();

									BattleDefine.PlaySE( "0211" );
								}


							}

							break;
						}
					}
				}

			}

		}
		else
		{
			//放した瞬間
			if( GameInput.GetOnUp() )
			{
				// On release the hover frame is hidden and the card is dropped at the pointer if
				// possible.
				m_SquareFrame.SetActive( false, null );

				is_put = false;

				GameObject o = GameInput.GetHitObject();
				if( o != null)
				{
					for( idx = 0; idx < 7; idx++ )
					{
						for( idy = 0; idy < 3; idy++ )
						{
							// Squares are found by object name: column digit, then row digit, so
							// column 4, row 2 is "42". Only an empty square takes the card;
							// hitting an occupied square breaks out, and the card goes back to the
							// hand.
							if( o.name == ( "" + idx + idy ) )
							{
								if( m_Square[idx,idy].m_unit == null )
								{
									this.m_selectSquareX = idx;
									this.m_selectSquareY = idy;

									CardIconObject obj = m_gobjDragObject.GetComponent<CardIconObject>();

									// The card leaves both the visible hand list and the player's
									// have list. Its button is rewired to its own long-press
									// handler, and it becomes the square's card object under the
									// square's UI transform.
									m_listHaveCard.Remove( obj );
									m_PlayerState[ m_turnPlayer ].m_have.Remove( obj.m_userData );

									obj.btn.param = 0;
									obj.btn.longPressCallback = obj.OnLongPress;

									m_Square[idx,idy].m_cardObject = obj;

									m_gobjDragObject.transform.parent = m_Square[idx,idy].m_tranUI;


									if( ! GameWork.BattleWork.m_isContinue )
									{
										//入力ログ
										SaveBattleLog.LogWork.Add( "x", m_selectSquareX );
										SaveBattleLog.LogWork.Add( "y", m_selectSquareY );
										SaveBattleLog.LogWork.Add( "c", obj.m_userData.id );
									}

									// Deducts the card's cost and switches to card set-up, so
									// m_turn changes before this frame ends.
									SetTurnCardSetUpInit();

									is_put = true;

									SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0211" );
								}

								break;
							}
						}
					}
				}

				// On a failed drop, the card returns to its saved hand position, and the console
				// and board scale are restored.
				if( ! is_put )
				{
					m_gobjDragObject.transform.parent = m_rtranHaveCard.transform;

					m_gobjDragObject.transform.localPosition = m_posDragOriginal;

					OpenMainConsole( CONSOLE_ANIME_TIME );

					ScalResetSquare( CONSOLE_ANIME_TIME );
				}

				// The collider is turned back on and the drag is cleared whether or not the card
				// was placed.
				m_gobjDragObject.GetComponent<BoxCollider2D>().enabled = true;

				m_gobjDragObject = null;

			}
			//持ち上げているとき
			else
			{

				//乗ってるか確認
				GameObject o = GameInput.GetHitObject();
				// While the card hovers over a square, the console closes and the squares enlarge
				// once (only while the console is still open). The highlight frame follows the
				// square under the pointer.
				if( o != null)
				{
					for( idx = 0; idx < 7; idx++ )
					{
						for( idy = 0; idy < 3; idy++ )
						{
							if( o.name == ( "" + idx + idy ) )
							{
								if( IsOpenMainConsole() )
								{
									CloseMainConsole( 0.05f, CONSOLE_ANIME_TIME );
									ScalUpSquare( CONSOLE_ANIME_TIME );
								}

								//フレームの位置設定
						        m_SquareFrame.SetActive( true, o.transform );
							}
						}
					}
				}
				else
				{
					//フレームを消す
					m_SquareFrame.SetActive( false, null );
				}

				//ドラッグ
				m_gobjDragObject.transform.position = ScreenToWorldPoint(GameInput.GetPos());

				// The local z is forced to -10 after the card is placed at the world point under
				// the pointer, replacing the depth that conversion produced.
				Vector3 tmp = m_gobjDragObject.transform.localPosition;
				tmp.z = -10.0f;
				m_gobjDragObject.transform.localPosition = tmp;
			}
		}
	}


	/// <summary>
	/// Closes the console and squares; UpdateTurnSkillConsole waits until the console has closed
	/// before acting.
	/// </summary>
	protected void SetTurnSkillConsole( )
	{
		m_turn = TURN_STATE.SKILL_CONSOLE;
		m_turnPhase = 0;

		CloseMainConsole( 0.05f, CONSOLE_ANIME_TIME );
		CloseSquare( CONSOLE_ANIME_TIME );
	}

	/// <summary>
	/// Phase 0 plays the acting unit's "Win" animation. Phase 1 runs the selected square's skill
	/// after 0.5 s. Phase 2 clears dead units after 0.7 s and reopens the UI. Phase 99 returns to
	/// the main console once it is open.
	/// </summary>
	protected void UpdateTurnSkillConsole()
	{
		if( m_turnPhase == 0 )
		{
			//ゲートの開閉が終わるまで待つ
			if( IsCloseMainConsole() )
			{
				m_actUnit.PlayAnime("Win", false);

				m_Timer.SetTime( 0.5f );

				m_turnPhase ++;
			}
		}

		if( m_turnPhase == 1 )
		{
			if( m_Timer.WaitUpdate() )
			{
				m_Timer.SetTime( 0.7f );

				ExecSkillConsole( m_selectSquareX, m_selectSquareY );

				if( ! GameWork.BattleWork.m_isContinue )
				{
					//スキル使用
					PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_SKILL, m_Square[m_selectSquareX, m_selectSquareY].m_unit.transform, new Vector3(0,CONSOLE_ANIME_TIME,0) );
				}
				m_turnPhase ++;
			}
		}



		if( m_turnPhase == 2 )
		{
			if( m_Timer.WaitUpdate() )
			{
				bool	is_dell2;


				is_dell2 = false;

				for( int i= 0; i < 7; i++ )
				{
					for( int j = 0; j < 3; j++ )
					{
						if( m_Square[i,j].m_unit != null )
						{
							// Units at 0 HP or below are removed. Survivors have their card
							// display refreshed through a coroutine.
							if( 0 >= m_Square[i,j].m_unit.GetHp() )
							{
								DellUnit( i, j );

								is_dell2 = true;
							}
							else
							{
								StartCoroutine( m_Square[i,j].m_cardObject.UpdateDisp( true ) );


							}
						}
					}
				}

				// One sound plays however many units died.
				if( is_dell2 )
				{
					BattleDefine.PlaySE( "0045" );
				}

				m_actUnit.PlayAnime("Wait", false);

				SetMainConsoleMasu();
				OpenAllUI( CONSOLE_ANIME_TIME );

				m_turnPhase = 99;

			}
		}

		if( m_turnPhase == 99 )
		{
			if( IsOpenMainConsole( ) )
			{
				m_turn = TURN_STATE.MAIN_CONSOLE;
			}
		}
	}


	/// <summary>
	/// The card's cost is taken from mana on placement. Camera zoom and the slide-in cut-in happen
	/// only outside continue mode. The timer lets the console close before phase 0 moves on.
	/// </summary>
	protected void SetTurnCardSetUpInit()
	{
		M_CardRecord		m_card = m_Square[m_selectSquareX,m_selectSquareY].m_cardObject.m_masterData;

		m_PlayerState[ m_turnPlayer ].m_mana -= m_card.cost;



		CloseMainConsole( 0.05f, CONSOLE_ANIME_TIME );
		CloseSquare( CONSOLE_ANIME_TIME );


		SingletonMonoBehaviour<UIEventCtr>.Instance.RefLesh();

		if( ! GameWork.BattleWork.m_isContinue )
		{
			m_battleCamera.ZomeInOut( m_Square[this.m_selectSquareX,this.m_selectSquareY].m_posWold,3.0f, GoEaseType.QuadOut );

			//スライドインイン
			m_BattleCutInMng.ExecCardSet(m_Square[this.m_selectSquareX,this.m_selectSquareY].m_cardObject.m_userData);
		}


		CloseHeader( CONSOLE_ANIME_TIME );

		m_turn = TURN_STATE.CARD_SET_UP;
		m_turnPhase = 0;

		m_Timer.SetTime( CONSOLE_ANIME_TIME );
	}

	/// <summary>
	/// Phase 0 waits on the timer. Phase 1 plays the cut-in once it has loaded. Phase 2 waits for
	/// it to finish and jumps to 10. Phase 10 spawns the unit. Phase 11 waits 1 s, then phase 12
	/// starts skill execution.
	/// </summary>
	protected void UpdateTurnCardSetUp()
	{
		if( m_turnPhase == 0 )
		{
			if( m_Timer.WaitUpdate() )
			{
				m_turnPhase ++;
			}
		}

		//どっかんする
		if( m_turnPhase == 1 && ! m_BattleCutInMng.IsLoading() )
		{
			m_BattleCutInMng.Play();

			BattleDefine.PlaySE( "0007" );
			BattleDefine.PlaySE( "0015" , 0.75f);

			if( ! GameWork.BattleWork.m_isContinue )
			{
				PtclAControlerMng.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_SYOUKAN, null, m_Square[this.m_selectSquareX,this.m_selectSquareY].m_posWold + new Vector3(0,CONSOLE_ANIME_TIME,0) );
			}

			m_turnPhase ++;
		}

		//アニメ終了
		if( m_turnPhase == 2 && ! m_BattleCutInMng.IsUpdate() )
		{
			m_turnPhase = 10;
		}

		if( m_turnPhase == 10 )
		{
			//プレイヤーの方向からモデルを選んで取得
			int[] deg = new int[]
			{
				90,
				270,
			};

			GameObject obj;
			if(m_turnPlayer == 0)
			{
				// The pooled model is keyed by a two-digit tribe id: tribe 7 gives "CharModel07",
				// and player 1 gets "CharModel07_r".
				obj = m_GameObjPool.GetDisenable(string.Format("CharModel{0:D2}", m_Square[m_selectSquareX,m_selectSquareY].m_cardObject.m_masterData.tribe_id));
			}
			else
			{
				obj = m_GameObjPool.GetDisenable(string.Format("CharModel{0:D2}_r", m_Square[m_selectSquareX,m_selectSquareY].m_cardObject.m_masterData.tribe_id));
			}


			obj.transform.parent = m_gobj3DUnit.transform;
			obj.transform.position = m_Square[this.m_selectSquareX,this.m_selectSquareY].m_posWold;
			obj.transform.rotation = Quaternion.Euler(0, deg[m_turnPlayer] ,0);


			// The new unit is initialised with the card's user data and registered in the player's
			// unit list. It is linked both to the square and to the placed card, and the card is
			// then shrunk to board scale at local z -50.
			GameUnitObject		obj2 = obj.AddComponent<GameUnitObject>();

			//ユニット生成
			obj2.Init( m_turnPlayer, m_Square[m_selectSquareX,m_selectSquareY].m_cardObject.m_userData );
			m_listUnit[ m_turnPlayer ].Add(  obj2 );

			//マスに設定
			m_Square[this.m_selectSquareX,this.m_selectSquareY].m_unit = obj2;

			//設置カードのユニット設定
			m_Square[this.m_selectSquareX,this.m_selectSquareY].m_cardObject.SetUnit( obj2 );

			//カードの座標とスケールを設定
			m_Square[m_selectSquareX,m_selectSquareY].m_cardObject.transform.localPosition = new Vector3(0,0,-50);
			m_Square[m_selectSquareX,m_selectSquareY].m_cardObject.transform.localScale    = new Vector3(CARD_SCALE_MASU,CARD_SCALE_MASU,CARD_SCALE_MASU);




			OpenHeader( 0.3f );

			m_Timer.SetTime( 1.0f );

			m_turnPhase ++;
		}

		if( m_turnPhase == 11 )
		{
			if( m_Timer.WaitUpdate() )
			{
				m_turnPhase ++;
			}
		}

		if( m_turnPhase == 12 )
		{
			SetTurnActStart();
		}
	}

	/// <summary>
	/// Collects the turn player's marked units and logs each skill unless continuing. Units with a
	/// cut-in record become candidates, and their cut-in sprites are queued for async loading.
	/// Random.Range over ints excludes the upper bound, so 3 candidates give index 0..2. An
	/// m_CutinUnitID of 0 means no cut-in.
	/// </summary>
	protected void SetTurnActStart()
	{
		List<int>	list = new List<int>();

		for( int i = 0; i < 7; i++ )
		{
			for( int j = 0; j < 3; j++ )
			{
				if( m_Square[i,j].m_unit != null && m_Square[i,j].m_unit.GetPlayer() == m_turnPlayer && m_Square[i,j].m_imgMark.enabled )
				{
					if( ! GameWork.BattleWork.m_isContinue )
					{
						SaveBattleLog.LogWork.AddSkill( i, j );
					}

					M_CardSkillCutinRecord cutinRecord = SingletonMonoBehaviour<DB_M_CardSkillCutin>.Instance.GetByCardID( m_Square[i,j].m_unit.m_masterData.id );

					if( cutinRecord != null )
					{
						list.Add( m_Square[i,j].m_unit.m_userData.id );

						SingletonMonoBehaviour<SpriteMng>.Instance.AddQueueLoadAsync("Sprite/Cutin/Cutin" + m_Square[i,j].m_unit.m_masterData.image_name);
					}
				}
			}
		}

		m_CutinUnitID = 0;

		if( list.Count > 0 )
		{
			int idx = UnityEngine.Random.Range(0,list.Count);

			m_CutinUnitID = list[idx];
		}

		m_turn = TURN_STATE.ACT_START;
		m_turnPhase = 0;
	}

	/// <summary>
	/// Phase 0 sets up the optional cut-in, phases 1 and 2 fade it out and wait for it, and phase
	/// 10 runs one marked skill. Phase 20 plays its effect, and phase 30 removes dead units and
	/// returns to 0, so the cut-in search runs again before each skill. Phase 99 moves on to
	/// movement.
	/// </summary>
	protected void UpdateTurnActStart()
	{
		int i;
		int j;

		if( m_turnPhase == 0 )
		{
			m_turnPhase = 10;

			if( m_CutinUnitID != 0 && ! GameWork.BattleWork.m_isContinue  )
			{
				for( i = 0; i < 7; i++ )
				{
					for( j = 0; j < 3; j++ )
					{
						if( m_Square[i,j].m_unit != null && m_Square[i,j].m_unit.GetPlayer() == m_turnPlayer && m_Square[i,j].m_imgMark.enabled )
						{
							if( m_Square[i,j].m_unit.m_userData.id == m_CutinUnitID )
							{
								Sprite sprCutinName = SingletonMonoBehaviour<SpriteMng>.Instance.GetData("Sprite/Cutin/Cutin" + m_Square[i,j].m_unit.m_masterData.image_name);

								// If the queued sprite has not loaded yet, the phase stays 0 and
								// the lookup is retried next frame.
								if( sprCutinName == null )
								{
									m_turnPhase = 0;

									return;
								}


								M_SkillRecord skillRecord = SingletonMonoBehaviour<DB_M_Skill>.Instance.Get( m_Square[i,j].m_unit.GetSkillId() );

								M_CardSkillCutinRecord cutinRecord = SingletonMonoBehaviour<DB_M_CardSkillCutin>.Instance.GetByCardID( m_Square[i,j].m_unit.m_masterData.id );

								m_textSkillCutinName.gameObject.SetActive( true );
								m_textSkillCutinName.text = skillRecord.name;

								//アニメ
								Color32 targetColor = new Color32(255,255,0,255);
								((Graphic)this.m_textSkillCutinName).color = new Color32(255,255,255,0);
								// The skill name fades from transparent white to opaque yellow
								// over 0.35 s after a 0.65 s delay. The message fades to white
								// after 0.75 s.
								Go.to( m_textSkillCutinName, 0.35f, new GoTweenConfig().colorProp("color", targetColor ).setDelay(0.65f));

								m_textSkillCutinMess.gameObject.SetActive( true );
								m_textSkillCutinMess.text = cutinRecord.message;

								//アニメ
								((Graphic)this.m_textSkillCutinMess).color = new Color32(255,255,255,0);
								Go.to( m_textSkillCutinMess, 0.35f, new GoTweenConfig().colorProp("color", Color.white ).setDelay(0.75f));


								m_ssaSkillCutin.ChangeTexture( 1, sprCutinName.texture );

								// The skill's effect colour picks the sprite for texture slot 0,
								// while slot 1 holds the character cut-in.
								int sprIdx = this.m_sprIndexCutinColor[ skillRecord.GetEffevtColor() ];

								m_ssaSkillCutin.ChangeTexture( 0, SingletonMonoBehaviour<SpriteMng>.Instance.GetData( sprIdx ).texture );

								m_ssaSkillCutin.Play(0);
								m_ssaSkillCutin.transform.SetParent( m_gobjSSAView.transform , false );

								m_Timer.SetTime(2.0f);

								m_turnPhase = 1;
							}

							// Setting j = 3 and i = 7 ends both loops after the first marked
							// square of the turn player.
							j = 3;
							i = 7;
						}
					}
				}
			}
		}

		if( m_turnPhase == 1 )
		{
			if( m_Timer.WaitUpdate() )
			{
				//アニメ
				Color32 targetColor = new Color32(255,255,255,0);

				Go.to( m_textSkillCutinName, 0.35f, new GoTweenConfig().colorProp("color", targetColor )
					.onComplete((AbstractGoTween) => {
						m_textSkillCutinName.gameObject.SetActive( false );
					}));

				Go.to( m_textSkillCutinMess, 0.35f, new GoTweenConfig().colorProp("color", targetColor )
					.onComplete((AbstractGoTween) => {
						m_textSkillCutinMess.gameObject.SetActive( false );
					}));


				m_turnPhase = 2;
			}
		}

		if( m_turnPhase == 2 )
		{
			if( ! m_ssaSkillCutin.IsPlaying() )
			{
				m_turnPhase = 10;
			}
		}


		if( m_turnPhase == 10 )
		{
			bool	is_next = false;



			for( i = 0; i < 7; i++ )
			{
				for( j = 0; j < 3; j++ )
				{
					// ExecSkill returning true makes that unit the acting unit and clears its mark
					// through CheckMark. Outside continue mode, the loops stop after the first
					// skill so each skill gets its own pass through phases 20 and 30. In continue
					// mode, all skills run in this pass, and m_actUnit is the last one that fired.
					// If no skill fires, phase 99 follows.
					if( m_Square[i,j].m_unit != null && m_Square[i,j].m_unit.GetPlayer() == m_turnPlayer && m_Square[i,j].m_imgMark.enabled )
					{
						if( ExecSkill( i, j ) )
						{
							is_next = true;

							m_actUnit = m_Square[i,j].m_unit;

							//一部のスキルが発生失敗しても面倒みれないのでフラグを折る
							m_Square[i,j].CheckMark();


							if( ! GameWork.BattleWork.m_isContinue )
							{
								i = 7;
								j = 3;

								BattleDefine.PlaySE( "0012" );

							}
						}


					}

				}
			}

			if( ! is_next )
			{
				m_turnPhase = 99;
			}
			else
			{
				m_actUnit.PlayAnime("Win",false);

				m_Timer.SetTime( 0.5f );

				m_turnPhase = 20;
			}
		}

		if( m_turnPhase == 20 )
		{

			if( m_Timer.WaitUpdate() )
			{
				//スキル使用
				PtclAControlerMng.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_SKILL, m_actUnit.transform, new Vector3(0,CONSOLE_ANIME_TIME,0) );

				// Dead units are checked only after the particle effect's duration has passed.
				m_Timer.SetTime( BattleDefine.PTCL_ANIME_TIME_SKILL );

				m_turnPhase = 30;
			}
		}

		if( m_turnPhase == 30 )
		{
			if( m_Timer.WaitUpdate() )
			{
				bool	is_dell = false;
				//0になったユニットを削除

				for( i = 0; i < 7; i++ )
				{
					for( j = 0; j < 3; j++ )
					{

						// Any unit of either player at 0 HP or below is removed. One sound covers
						// all deaths.
						if( m_Square[i,j].m_unit != null &&  0 >= m_Square[i,j].m_unit.GetHp() )
						{
							DellUnit( i, j );

							is_dell = true;
						}
					}
				}

				if( is_dell )
				{
					BattleDefine.PlaySE( "0045" );
				}

				m_actUnit.PlayAnime("Wait",false);

				m_turnPhase = 0;
			}
		}

		if( m_turnPhase == 99 )
		{
			SetTurnMove();
		}
	}

	/// <summary>
	/// Player 0 scans columns 5 down to 0 and player 1 scans 1 up to 6. The front line moves first,
	/// so a vacated square can be entered by the unit behind it in the same turn. These ranges keep
	/// line + m_turnDir within 0..6 when m_turnDir is +1 for player 0 and -1 for player 1.
	/// </summary>
	protected void SetTurnMove()
	{
		int a;

		bool enabled = false;

		if( m_turnPlayer == 0 )
		{
			for( a = 5; a >= 0; a-- )
			{
				var flg = CheckLineMoveTo( a );

				// Assigning after the call, rather than using ||, makes every line still run
				// CheckLineMoveTo and keeps enabled true once any unit moves.
				if( !enabled ) {
					enabled = flg;
				}
			}
		}
		else if( m_turnPlayer == 1 )
		{
			for( a = 1; a < 7; a++ )
			{
				var flg = CheckLineMoveTo( a );

				if( !enabled ) {
					enabled = flg;
				}
			}
		}

		m_turn = TURN_STATE.UNIT_MOVE;
		m_turnPhase = 0;

		// The timer allows 0.5 s for the move animation only when something moved; otherwise it is
		// 0.
		if( enabled ) {
			m_Timer.SetTime( 0.5f );

			BattleDefine.PlaySE( "0004" );
		}
		else {
			m_Timer.SetTime( 0.0f );
		}
	}

	/// <summary>
	/// A FAST_RUN ability sets moveEnable, so that unit can move. A unit steps one column in
	/// m_turnDir only when the target square is empty and moveEnable is set, and MoveSquareUnit
	/// moves the square's contents. Returns true if any unit on this line moved.
	/// </summary>
	protected virtual bool CheckLineMoveTo( int line )
	{
		bool enabled = false;

		for( int j = 0; j < 3; j++ )
		{
			if( m_Square[line,j].m_unit != null && m_Square[line,j].m_unit.GetPlayer() == m_turnPlayer )
			{
				//早送りありなら動けることにする
				foreach( int id in m_Square[line,j].m_unit.GetAbillity( ABILITY_TIMING.MOVE ) )
				{
					ABILLITY_TYPE type = (ABILLITY_TYPE)SingletonMonoBehaviour<DB_M_Ability>.Instance.Get(id).effect_type_id;

					switch( type )
					{
					case ABILLITY_TYPE.FAST_RUN:
						m_Square[line,j].m_unit.moveEnable = true;
						break;
					}
				}


				if( m_Square[line + m_turnDir,j].m_unit == null && m_Square[line,j].m_unit.moveEnable )
				{
					m_Square[line,j].m_unit.MoveTo( m_Square[line + m_turnDir,j].m_posWold );

					m_Square[line + m_turnDir,j].MoveSquareUnit( m_Square[line,j] );

					enabled = true;
				}
			}
		}

		return enabled;
	}

	/// <summary>
	/// After the move timer, every unit in the turn player's list gets moveEnable again. The trap
	/// test therefore applies each trapped square's bad state to those units standing on it. Then
	/// boost starts.
	/// </summary>
	protected void UpdateTurnMove()
	{
		if( m_Timer.WaitUpdate() )
		{
			//移動終了フラグだけ立てる
			foreach( GameUnitObject obj in m_listUnit[ m_turnPlayer ] )
			{
				obj.moveEnable = true;
			}

			for( int i = 0; i < 7; i++ )
			{
				for( int j = 0; j < 3; j++ )
				{
					//プレイヤーターンのユニットとトラップがあるマスかどうか
					if( m_Square[i,j].m_unit != null && m_Square[i,j].m_unit.GetPlayer() == m_turnPlayer && m_Square[i,j].m_trap != null && m_Square[i,j].m_unit.moveEnable )
					{
						//乗ったユニットに状態異常付与
						m_Square[i,j].m_unit.SetBadState( m_Square[i,j].m_trap.m_badstateID );
					}
				}
			}

			SetTurnBoost();
		}
	}

	/// <summary>
	/// Each BOOSTER unit of the turn player walks its action-area offsets, with x mirrored by
	/// m_turnDir: a unit at (2,1) with offset (1,-1) and dir -1 targets (1,0). Off-board cells are
	/// skipped. Allied units found are boosted until targetVal is reached, and plus is 0 here. If
	/// any boost reports a muzzle effect, one sound plays.
	/// </summary>
	protected void SetTurnBoost()
	{
		//射程チェック
		float plus = 0;

		AtkAreaWork a;

		bool is_muzzle2 = false;

		for( int i = 0; i < 7; i++ )
		{
			for( int j = 0; j < 3; j++ )
			{
				//ユニットがあるか
				if( m_Square[i,j].m_unit != null && m_Square[i,j].m_unit.GetPlayer() == m_turnPlayer && m_Square[i,j].m_cardObject.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER )
				{
					//射程チェック
					a = m_Square[i,j].m_unit.GetActArea();

					int count = 0;

					for( int z = 0; z < a.data.Length; z++ )
					{
						int cy = j + a.data[z]["y"];
						int cx = i + a.data[z]["x"] * m_turnDir;

						if( ! CheckSquareArea( cx, cy ) )
						{
							continue;
						}

						if( m_Square[cx,cy].m_unit != null && m_Square[cx,cy].m_unit.GetPlayer() == m_turnPlayer )
						{
							bool is_muzzle = m_Square[i,j].m_unit.UnitBoost( m_Square[cx,cy].m_unit, plus );

							count ++;

							if( ! is_muzzle2 )
							{
								is_muzzle2 = is_muzzle;
							}

						}

						if( count >= a.targetVal )
						{
							break;
						}
					}
				}
			}
		}

		if( is_muzzle2 )
		{
			BattleDefine.PlaySE( "0013" );
		}

		m_turn = TURN_STATE.BOOST;
		m_turnPhase = 0;
	}

	/// <summary>
	/// Phase 0 waits until every unit of both players is in the wait state, then refreshes card
	/// displays. Phase 1 waits on m_Timer, which neither SetTurnBoost nor this method sets, before
	/// recovery starts.
	/// </summary>
	protected void UpdateTurnBoost()
	{
		bool isAllWait = true;

		if( m_turnPhase == 0 )
		{
			for( int z = 0; z < 2; z++ )
			{
				foreach( GameUnitObject obj in m_listUnit[ z ] )
				{
					if( ! obj.IsStateWaite() )
					{
						isAllWait = false;
					}
				}
			}

			if( isAllWait )
			{
				UpdateCardDisp();

				m_turnPhase ++;
			}
		}

		if( m_turnPhase == 1 && m_Timer.WaitUpdate() )
		{
			m_turnPhase ++;
		}

		if( m_turnPhase == 2 )
		{
			SetTurnRecovery();
		}
	}

	/// <summary>
	/// Each HEALER unit with MP above 0 walks its mirrored action area. It heals allied units whose
	/// HP differs from max HP, and only healed targets count toward targetVal. One sound plays if
	/// any heal reports a muzzle effect.
	/// </summary>
	protected void SetTurnRecovery()
	{
		//射程チェック
		float plus = 0;

		AtkAreaWork a;

		bool is_muzzle2 = false;


		for( int i = 0; i < 7; i++ )
		{
			for( int j = 0; j < 3; j++ )
			{
				//ユニットがあるか
				if( m_Square[i,j].m_unit != null && m_Square[i,j].m_unit.GetPlayer() == m_turnPlayer && m_Square[i,j].m_cardObject.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.HEALER && m_Square[i,j].m_unit.GetMp() > 0 )
				{
					//射程チェック
					a = m_Square[i,j].m_unit.GetActArea();

					int count = 0;

					for( int z = 0; z < a.data.Length; z++ )
					{
						int cy = j + a.data[z]["y"];
						int cx = i + a.data[z]["x"] * m_turnDir;

						if( ! CheckSquareArea( cx, cy ) )
						{
							continue;
						}

						//味方ユニットのHPが最大でないかを確認
						if( m_Square[cx,cy].m_unit != null && m_Square[cx,cy].m_unit.GetPlayer() == m_turnPlayer && m_Square[cx,cy].m_unit.GetHp() != m_Square[cx,cy].m_unit.GetMaxHp() )
						{
							bool is_muzzle = m_Square[i,j].m_unit.UnitRecover( m_Square[cx,cy].m_unit, plus );

							count ++;

							if( ! is_muzzle2 )
							{
								is_muzzle2 = is_muzzle;
							}
						}

						if( count >= a.targetVal )
						{
							break;
						}
					}
				}
			}
		}

		if( is_muzzle2 )
		{
			BattleDefine.PlaySE( "0013" );
		}

		m_turn = TURN_STATE.RECAVERY;
		m_turnPhase = 0;
	}

	/// <summary>
	/// Uses the same wait-for-idle, refresh, timer sequence as boost, then hands over to
	/// SetBaseAttack.
	/// </summary>
	protected void UpdateTurnRecovery()
	{
		bool isAllWait = true;




		if( m_turnPhase == 0 )
		{
			for( int z = 0; z < 2; z++ )
			{
				foreach( GameUnitObject obj in m_listUnit[ z ] )
				{
					if( ! obj.IsStateWaite() )
					{
						isAllWait = false;
					}
				}
			}

			if( isAllWait )
			{
				UpdateCardDisp();

				m_turnPhase ++;
			}
		}

		if( m_turnPhase == 1 && m_Timer.WaitUpdate() )
		{
			m_turnPhase ++;
		}

		if( m_turnPhase == 2 )
		{
			SetBaseAttack();
		}
	}
}

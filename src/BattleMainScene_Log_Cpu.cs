/*
 * Drives the battle scene's deck reload and paid continue, writes the battle log, opens enlarged
 * card views on long press, and runs the computer player's turn. ExecCpu is the entry for a
 * computer turn. It may reload first, then asks a card chooser and a position chooser, both picked
 * by m_cpuType, to fill m_selectSquareX and m_selectSquareY. It then either places the card or
 * passes. A card chooser may already fill the position, in which case ExecCpu skips the position
 * chooser, so both must treat -1 as "not chosen yet". Every chooser reads the 7 by 3 m_Square grid
 * and the turn player's hand and mana.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

public partial class BattleMainScene : MainSceneBase
{
	/// <summary>
	/// Handles the reload button for the turn player. If a normal reload is allowed, it asks for
	/// confirmation and then calls ExecDeckRecover. Otherwise, if the user has coins and a
	/// non-empty discard pile, it offers a one-coin continue for the local player through
	/// ExecContinue. If neither applies, it plays an error sound. The log entry and sound are added
	/// only when the executed action returns true.
	/// </summary>
	public void CallBack_OnClickReload()
	{
		//　デッキ補充
		if(m_PlayerState[m_turnPlayer].IsEnableRecoveryDeckFromDust())
		{
			SingletonMonoBehaviour<DialogManager>.Instance.YesNo(m_PopupRoot, "拠点耐久力を消費して\nデッキを補充しますか？", () => 
			{
				if(ExecDeckRecover())
				{
					SaveBattleLog.LogWork.AddConsoleEventReload();
					BattleDefine.PlaySE("0202",0.0f);
				}
				
			}, null, "", "", "<color=#FFF04CFF>リロード</color>");
		}
		else
		{
			// The user record is read once here and used inside the dialog callback, so the coin
			// shown in the message and the coin spent come from the same record.
			T_UserDataRecord user = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get( SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine );
			if(user.GetCoin(-1) > 0 && m_PlayerState[m_turnPlayer].m_dust.Count > 0)
			{
				SingletonMonoBehaviour<DialogManager>.Instance.YesNo(m_PopupRoot, "<color=#ff2828ff>拠点耐久力が不足しています！</color>\n\n霊石を消費して拠点耐久力回復+リロードを行いますか？\n※リロード時に拠点耐久力は消費しません。\n" + GameDefine.PECULIAR_WORD_COIN + "を消費して回復しますか？\n所持" + GameDefine.PECULIAR_WORD_COIN + "：" + user.GetCoin(-1), () => 
				{
					// This continue acts on m_minePlayer rather than m_turnPlayer. The coin
					// counter and the user's coin are only charged after ExecContinue reports
					// success.
					if(ExecContinue(m_minePlayer))
					{
						SaveBattleLog.LogWork.AddConsoleEventContinue();
						GameWork.BattleWork.m_useCoin++;
						user.UseCoin(1);
						BattleDefine.PlaySE("0202",0.0f);
					}
					
				});
			}
			else
			{
				BattleDefine.PlaySE("0212",0.0f);		//ブブーって音
			}
		}
	}

	//ログ作成
	protected void SaveLog()
	{
		// A continued battle writes no log at all. Otherwise the pending log work is written out
		// before Save is called.
		if(GameWork.BattleWork.m_isContinue)
		{
            //コンテニューはログ処理しない
            return;
		}
		else
		{
            SingletonMonoBehaviour<SaveBattleLog>.Instance.WriteLogWork();
           SingletonMonoBehaviour<SaveBattleLog>.Instance.Save();
		}
    }
    //コンティニュー
    protected bool ExecContinue(int player)
    {
		m_PlayerState[player].RecoveryDeckFromDust();
		m_PlayerState[player].RecoverMax();
		m_gaugeLife[player].SetNum(m_PlayerState[player].GetLife(), 0.0f, !GameWork.BattleWork.m_isContinue);
		m_numStateLife[player].Setvalue(m_PlayerState[player].GetLife());
		SetDeckNum(player, m_PlayerState[player].m_deck.Count);
		m_numStateDust[player].Setvalue(m_PlayerState[player].m_dust.Count);

		//味方を回復
		for(int x = 0; x < 7; x++) for(int y = 0; y < 3; y++)
		{
			if(m_Square[x,y].m_unit != null && m_Square[x,y].m_unit.GetPlayer() == player)
			{
				m_Square[x,y].m_unit.ResetClear();
				StartCoroutine(m_Square[x,y].m_cardObject.UpdateDisp(true));
			}
		}
		return true;
	}

	//デッキ補充を実行
	protected bool ExecDeckRecover()
	{
		// In the tutorial case (tutorial not cleared and tuto_state at 26 or above), m_recoverDeck
		// is zeroed and the reload runs here with its own sound. It returns false so
		// CallBack_OnClickReload neither logs the reload nor plays the sound a second time.
		if(!SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().CheckTutoClear() && SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().tuto_state >= 26)
		{
			m_PlayerState[m_turnPlayer].m_recoverDeck = 0;

			BattleDefine.PlaySE("0202",0.0f);
			m_PlayerState[m_turnPlayer].RecoveryDeckFromDust();
			// Life is re-read after RecoveryDeckFromDust because the reload spends base
			// durability. The deck and discard counters are refreshed for the same reason.
			m_numStateLife[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].GetLife());
			SetDeckNum(m_turnPlayer, m_PlayerState[m_turnPlayer].m_deck.Count);
			m_numStateDust[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].m_dust.Count);
			return false;
		}

		if(m_PlayerState[m_turnPlayer].IsEnableRecoveryDeckFromDust())
		{
			m_PlayerState[m_turnPlayer].RecoveryDeckFromDust();
			m_numStateLife[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].GetLife());
			SetDeckNum(m_turnPlayer, m_PlayerState[m_turnPlayer].m_deck.Count);
			m_numStateDust[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].m_dust.Count);
			return true;
		}

		// Reached when the normal reload is not allowed; nothing in the state is changed.
		return false;
	}

	//デッキの残数を設定して5枚以下で赤くする
	protected void SetDeckNum(int turnPlayer, int value)
	{
		if((value < 5) != m_deckWarning[turnPlayer])
		{
			m_deckWarning[turnPlayer] = (value < 5);
			m_numStateDeck[turnPlayer].ChangeNumSprite ( m_deckWarning[turnPlayer] ? warningNumSprite : normalNumSprite);
		}
		m_numStateDeck[turnPlayer].Setvalue(value);
	}
	
	//------------------ ロングタップで拡大できるようにするデリゲート

	private void OnHaveCardLongPress(int btnId)
	{
		// CardInfo.isDisp blocks opening a second enlarged view while one is already shown.
		if(CardInfo.isDisp) return;
		CardInfo info = SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), m_listHaveCard[btnId].m_userData, m_listHaveCard[btnId], null);
		// Registers the page-switch callback with the index of the card that was pressed as the
		// starting page.
		info.SetSwitchInfo(btnId, OnHaveCardInfoSwitchPage); 
	}
	
	private void OnHaveCardInfoSwitchPage(CardInfo cardInfo)
	{
		// The page number from the view is passed through MathSup.Repeat with the hand size. The
		// result is used both as the list index and as the page number stored back into the view.
		int next = MathSup.Repeat(cardInfo.pageNum, m_listHaveCard.Count);
		cardInfo.SetData(m_listHaveCard[next].m_userData, null, m_listHaveCard[next], next);
	}

	private void OnUnitIconLongPress(int listId)
	{
		if(CardInfo.isDisp) return;
		// Same as the hand version, but it browses the local player's unit list. The unit is
		// passed in the last slot instead of the hand-card slot.
		CardInfo info = SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), m_listUnit[m_minePlayer][listId].m_userData, null, m_listUnit[m_minePlayer][listId]);
		info.SetSwitchInfo(listId, OnUnitInfoSwitchPage); 
	}
	
	private void OnUnitInfoSwitchPage(CardInfo cardInfo)
	{
		int next = MathSup.Repeat(cardInfo.pageNum, m_listUnit[m_minePlayer].Count);
		cardInfo.SetData(m_listUnit[m_minePlayer][next].m_userData, m_listUnit[m_minePlayer][next], null, next);
	}
	
	// フィールド上のマスを求める
	protected bool CheckSquareArea(int h, int v)
	{ 
		// The board is 7 columns (h from 0 to 6) by 3 rows (v from 0 to 2).
		if (0 <= h && h < 7 && 0 <= v && v < 3)
		{
			return true;
		}
		return false;
	}

	//COMのターンを実行
	protected void ExecCpu()
	{
		//リロードするかどうかの判定
		if (CheckReload() && m_PlayerState[m_turnPlayer].IsEnableRecoveryDeckFromDust())
		{
			m_PlayerState[m_turnPlayer].RecoveryDeckFromDust();
			m_numStateLife[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].GetLife());
			SetDeckNum(m_turnPlayer, m_PlayerState[m_turnPlayer].m_deck.Count);
			m_numStateDust[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].m_dust.Count);
			SaveBattleLog.LogWork.AddConsoleEventReload();//COMなので保存は不要だけど・・・

		}

		//敵AI 基本形
		m_selectSquareX = -1;
		m_selectSquareY = -1;
		int i;

		int indexCard = CpuSelectCard();
		if(indexCard != -1)
		{
			if(m_selectSquareX == -1 && m_selectSquareY == -1)
			{
				CpuSelectPos(indexCard);
			}

			// A card was chosen but no square was found, so the turn becomes a pass through the
			// else branch below.
			if(m_selectSquareX != -1 && m_selectSquareY != -1)
			{
				//---カードを出す
				if(m_turnPlayer == m_minePlayer)
				{
					for (i = 0; i < m_listHaveCard.Count; i++)
					{
						if (m_listHaveCard[i].m_userData.id == m_PlayerState[m_turnPlayer].m_have[indexCard].id)
						{
							m_Square[m_selectSquareX, m_selectSquareY].m_cardObject = m_listHaveCard[i];
							m_listHaveCard.RemoveAt(i);
							break;
						}
					}
				}
				else
				{
					m_Square[m_selectSquareX, m_selectSquareY].m_cardObject = InitCard(m_PlayerState[m_turnPlayer].m_have[indexCard], m_turnPlayer);
				}
				
				// The card is parented under the square's UI transform, and its long-press
				// callback is set to the card's own OnLongPress.
				m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.transform.parent = m_Square[m_selectSquareX, m_selectSquareY].m_tranUI;
				m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.btn.longPressCallback = m_Square[m_selectSquareX, m_selectSquareY].m_cardObject.OnLongPress;

				//ログ用
				if(!GameWork.BattleWork.m_isContinue)
				{
					SaveBattleLog.LogWork.Add ("x", m_selectSquareX);
					SaveBattleLog.LogWork.Add ("y", m_selectSquareY);
					// The card id is read from m_have here, so this log step has to stay before
					// the RemoveAt below.
					SaveBattleLog.LogWork.Add ("c", m_PlayerState[m_turnPlayer].m_have[indexCard].id );
				}

				m_PlayerState[m_turnPlayer].m_have.RemoveAt(indexCard);
				SetTurnCardSetUpInit();
			}
			else
			{
				if(!GameWork.BattleWork.m_isContinue)
				{
						SaveBattleLog.LogWork.Add ("pass", 1);
				}
				// A pass lowers m_passCount and plays the pass animation. m_wait stays true until
				// the animation's completion callback starts the action phase and clears it.
				m_PlayerState[m_turnPlayer].m_passCount--;
				m_ssaPass.Play(0);
				m_ssaPass.SetOnCompletate(() => 
					{
						SetTurnActStart();
						m_wait = false;
					});
					m_wait = true;
			}
		}
		else
		{
			if(!GameWork.BattleWork.m_isContinue)
			{
				SaveBattleLog.LogWork.Add ("pass", 1);
			}
			//箱庭ではここには来ないはずです
			m_PlayerState[m_turnPlayer].m_passCount--;
			m_ssaPass.Play(0);
			m_ssaPass.SetOnCompletate(() => 
				{
					SetTurnActStart();
					m_wait = false;
				});
				m_wait = true;

		}
	}

	/// <summary>
	/// Maps m_cpuType to a card-choosing strategy: 1 to 4 select types A to D, and any other value
	/// uses the basic one. It returns a hand index, or -1 when nothing is chosen.
	/// </summary>
	private int CpuSelectCard()
	{
		int indexCard = -1;
		switch(m_PlayerState[m_turnPlayer].m_cpuType)
		{
			case 1:	//A
				indexCard = CpuSelectCardTypeA();
				break;
			case 2:	//B
				indexCard = CpuSelectCardTypeB();
				break;
			case 3:	//C
				indexCard = CpuSelectCardTypeC();
				break;
			case 4:	//D
				indexCard = CpuSelectCardTypeD();
				break;
			default:	//ベーシック
				indexCard = CpuSelectCardTypeBasic();
				break;
		}
		return indexCard;
	}

	/// <summary>
	/// Uses the same m_cpuType mapping as CpuSelectCard, so the placement strategy always matches
	/// the card strategy. It writes only to m_selectSquareX and m_selectSquareY.
	/// </summary>
	private void CpuSelectPos(int indexCard)
	{
		switch(m_PlayerState[m_turnPlayer].m_cpuType)
		{
			case 1:	//A
				CpuSelectPosTypeA(indexCard);
				break;
			case 2:	//B
				CpuSelectPosTypeB(indexCard);
				break;
			case 3:	//C
				CpuSelectPosTypeC(indexCard);
				break;
			case 4:	//D
				CpuSelectPosTypeD(indexCard);
				break;
			default:	//ベーシック
				CpuSelectPosTypeBasic(indexCard);
				break;
		}
	}

	private bool CheckReload()
	{
		bool reload = false;
		// An m_recoverDeck of -1 turns off CPU reloads for this player whatever the strategy type
		// is.
		if(m_PlayerState[m_turnPlayer].m_recoverDeck == -1)
		{
			return false;
		}
		switch(m_PlayerState[m_turnPlayer].m_cpuType)
		{
			case 1:	//A
				reload = CheckReloadTypeA();
				break;
			case 2:	//B
				reload = CheckReloadTypeB();
				break;
			case 3:	//C
				reload = CheckReloadTypeC();
				break;
			case 4:	//D
				reload = CheckReloadTypeD();
				break;
			default:	//ベーシック
				reload = CheckReloadTypeBasic();
				break;
		}
		return reload;
	}

//AI対応箇所

	private int CpuSelectCardTypeBasic()
	{
		int indexCard = -1;
		// The loop does not break, so the last affordable card in hand wins. For example, with 3
		// mana and costs [2, 5, 3], index 2 is chosen. An empty hand or one with no affordable
		// card returns -1.
		for (int i = 0; i < m_PlayerState[m_turnPlayer].m_have.Count; i++)//マナが足りる後ろから順にカードを選ぶ
		{
			if(m_PlayerState[m_turnPlayer].m_mana >= SingletonMonoBehaviour<DB_M_Card>.Instance.Get( m_PlayerState[m_turnPlayer].m_have[i].card_id ).cost)
			{
				indexCard = i;
			}
		}
		return indexCard;
	}

	private void CpuSelectPosTypeBasic(int indexCard)
	{
		List<int[]> targetPosIndexList = new List<int[]>();
		int randomResult;
		int x, y;
		M_CardRecord charaInfo;
		T_UserCardRecord haveCard = m_PlayerState[m_turnPlayer].m_have[indexCard];

		charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);

		//置けるマスをピックアップ
		for (x = 0; x < 7; x++)
		{
			for (y = 0; y < 3; y++)
			{
				// A square counts as playable only when its collider is enabled. Candidates are
				// gathered column by column, and the pick among them is made by GetRandamPosIndex
				// using the card's action type.
				if (m_Square[x, y].m_collider.enabled)
				{
					targetPosIndexList.Add(new int[] { x, y });
				}
			}
		}

		//1箇所も置けないなんてことは無理ゲーだしあり得ないはずだけど・・・
		if (targetPosIndexList.Count > 0)
		{
			randomResult = GetRandamPosIndex(targetPosIndexList,charaInfo.action_type_id);
			m_selectSquareX = targetPosIndexList[randomResult][0];
			m_selectSquareY = targetPosIndexList[randomResult][1];
		}
	}

	/// <summary>
	/// Reloads only when the deck is empty and 3 or fewer cards remain in hand.
	/// </summary>
	private bool CheckReloadTypeBasic()
	{
		// 手札の残り3枚以下で　デッキがない場合
		return (m_PlayerState[m_turnPlayer].m_deck.Count == 0 && m_PlayerState[m_turnPlayer].m_have.Count <= 3);
	}

	//---TypeA　攻撃までのストッパー的なユニットを優先して配置する
	private int CpuSelectCardTypeA()
	{
		int x, y;
		int indexCard = -1;
		int indexCardHealer = -1;
		int haveIndexCard = 0;
		M_CardRecord charaInfo;
		T_UserCardRecord haveCard;

		//優先１　アタッカー
		for (; haveIndexCard < m_PlayerState[m_turnPlayer].m_have.Count; haveIndexCard++)
		{
			haveCard = m_PlayerState[m_turnPlayer].m_have[haveIndexCard];
			charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);
			if (charaInfo.action_type_id == (int)CARD_ACTION_TYPE.ATTACKER && m_PlayerState[m_turnPlayer].m_mana >= charaInfo.cost)
			{
				indexCard = haveIndexCard;
				Debug.Log("Cpu TypeA:手札に場に出せるアタッカーがある");
				break;
			}
		}

		//2:シューター
		if (indexCard == -1)
		{
			haveIndexCard = 0;
			for (; haveIndexCard < m_PlayerState[m_turnPlayer].m_have.Count; haveIndexCard++)
			{
				haveCard = m_PlayerState[m_turnPlayer].m_have[haveIndexCard];
				charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);
				if (charaInfo.action_type_id == (int)CARD_ACTION_TYPE.SHOOTER && m_PlayerState[m_turnPlayer].m_mana >= charaInfo.cost)
				{
					indexCard = haveIndexCard;
					Debug.Log("Cpu TypeA:手札に場に出せるシューターがある");
					break;
				}
			}
		}

		// 3ヒーラー
		if (indexCard == -1)
		{
			haveIndexCard = 0;
			for (; haveIndexCard < m_PlayerState[m_turnPlayer].m_have.Count; haveIndexCard++)
			{
				haveCard = m_PlayerState[m_turnPlayer].m_have[haveIndexCard];
				charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);
				if (charaInfo.action_type_id == (int)CARD_ACTION_TYPE.HEALER && m_PlayerState[m_turnPlayer].m_mana >= charaInfo.cost)
				{
					indexCardHealer = haveIndexCard;
					break;
				}
			}

			if (indexCardHealer != -1)
			{
				//---場にHPが80パーセント以上削られた自ユニットが居る場合
				for (x = 0; x < 7; x++)
				{
					for (y = 0; y < 3; y++)
					{
						if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer && (float)m_Square[x, y].m_unit.GetMaxHp() * 0.8f >= m_Square[x, y].m_unit.GetHp())
						{
							indexCard = indexCardHealer;
							Debug.Log("Cpu TypeA:手札に場に出せるヒーラーがある,HPが80％以下の味方が場にいる "+(float)m_Square[x, y].m_unit.GetMaxHp() * 0.8f);
							break;
						}
					}
				}
			}
		}

		//4ブースト
		if (indexCard == -1)
		{
			haveIndexCard = 0;
			for (; haveIndexCard < m_PlayerState[m_turnPlayer].m_have.Count; haveIndexCard++)
			{
				haveCard = m_PlayerState[m_turnPlayer].m_have[haveIndexCard];
				charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);
				if (charaInfo.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER && m_PlayerState[m_turnPlayer].m_mana >= charaInfo.cost)
				{
					indexCard = haveIndexCard;
					Debug.Log("Cpu TypeA:手札に場に出せるブースターがある");
					break;
				}
			}
		}


		//5ヒーラー
		if (indexCard == -1 && indexCardHealer != -1)
		{
			indexCard = indexCardHealer;
			Debug.Log("Cpu TypeA:手札に場に出せるヒーラーがある（他のカードが出せない場合）");
		}
		
		return indexCard;
	}

	/// <summary>
	/// Places the chosen card by rules tried in order, and each rule that succeeds returns at once.
	/// First, block an enemy standing one column in front of the base. Next, for a healer or
	/// booster, sit behind a suitable ally. Next, face an enemy in the two front columns. After
	/// that, place by enemy count. The basic random placement is the final fallback.
	/// </summary>
	private void CpuSelectPosTypeA(int indexCard)
	{
		int i;
		int j;
		int x, y;
		List<int[]> targetPosIndexList = new List<int[]>();
		T_UserCardRecord haveCard;
		M_CardRecord charaInfo;

		haveCard = m_PlayerState[m_turnPlayer].m_have[indexCard];
		charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);

		// Column 1 for player 0 and column 5 for player 1 is the column in front of the base. An
		// enemy there with an empty square at x minus m_turnDir is treated as about to hit the
		// base.
		x = 0;
		if(m_turnPlayer == 0)
		{
			x = 1;
		}
		else if(m_turnPlayer == 1)
		{
			x = 5;
		}
		//拠点攻撃するユニットがいる場合　拠点前に置く
		for(y = 0; y < 3; y++)
		{
			if(m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer && m_Square[x - m_turnDir, y].m_unit == null)
			{
				targetPosIndexList.Add(new int[2]{x, y});
			}
		}

		if(targetPosIndexList.Count > 0)
		{
				//攻撃数値の高い方に被せる
				int highAtk = -1;
				int targetIndex = 0;
				// Among threatening enemies, the one with the highest attack is blocked. The
				// comparison is strict, so ties keep the earliest row found.
				for (i = 0; i < targetPosIndexList.Count; i++)
				{
					if (m_Square[targetPosIndexList[i][0], targetPosIndexList[i][1]].m_unit.GetAtk() > highAtk)
					{
						targetIndex = i;
						highAtk = m_Square[targetPosIndexList[i][0], targetPosIndexList[i][1]].m_unit.GetAtk();
					}
				}

				m_selectSquareX = targetPosIndexList[targetIndex][0] - m_turnDir;
				m_selectSquareY = targetPosIndexList[targetIndex][1];
				Debug.Log("Cpu TypeA:拠点攻撃にリーチをかけてる敵ユニットの前");
		}
		else
		{
			//　ヒーラーの配置優先度を変えます。
			if (charaInfo.action_type_id == (int)CARD_ACTION_TYPE.HEALER)
			{
				if(m_turnPlayer == 0)
				{
					x = 1;
				}
				else if(m_turnPlayer == 1)
				{
					x = 5;
				}
				//HPが80％以下の味方が居る場合　近くの空きマスに置く
				for (i = 0; i < 5; i++)
				{
					for (y = 0; y < 3; y++)
					{
						if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer && (float)m_Square[x, y].m_unit.GetMaxHp() * 0.8f >= m_Square[x, y].m_unit.GetHp())
						{
							for (j = x - m_turnDir; 0 <= j && j < 7; j -= m_turnDir)
							{
								if (m_Square[j, y].m_unit == null && m_Square[j, y].m_collider.enabled)
								{
									m_selectSquareX = j;
									m_selectSquareY = y;
									Debug.Log("Cpu TypeA:HPが80％以下の味方が場にいてその後ろに配置できる（ヒーラー限）");
									return;
								}
								else if (m_Square[j, y].m_unit != null)
								{
									break;
								}
							}

						}
					}

					x += m_turnDir;
				}

			}

			// Same backward walk as the healer case, but any allied unit qualifies. A healer that
			// found no spot above can also be placed here only if it is a booster, so in practice
			// the two cases do not overlap.
			if(charaInfo.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER)
			{
				if(m_turnPlayer == 0)
				{
					x = 1;
				}
				else if(m_turnPlayer == 1)
				{
					x = 5;
				}
				//自陣の味方が居る場合　近くの空きマスに置く   
				for (i = 0; i < 5; i++)
				{
					for (y = 0; y < 3; y++)
					{
						if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer )
						{
							for (j = x - m_turnDir; 0 <= j && j < 7; j -= m_turnDir)
							{
								if (m_Square[j, y].m_unit == null && m_Square[j, y].m_collider.enabled)
								{
									m_selectSquareX = j;
									m_selectSquareY = y;
									Debug.Log("Cpu TypeA:場にアタッカーがいてその後ろに配置できる（ブースター限）");
									return;
								}
								else if (m_Square[j, y].m_unit != null)
								{
									break;
								}
							}

						}
					}

					x += m_turnDir;
				}

			}

			//---味方のユニットが2列目にいる場合近い方に配置
			x = 0;
			if(m_turnPlayer == 0)
			{
				x = 2;
			}
			else if(m_turnPlayer == 1)
			{
				x = 4;
			}

			// Checks columns 2 and 3 for player 0, or 4 and 3 for player 1. An enemy there gets
			// the card placed directly on its near side if that square is empty and enabled.
			for (i = 0; i < 2; i++)
			{
				//敵のユニットがいて近距離で攻撃可能
				for (y = 0; y < 3; y++)
				{
					if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer)
					{
						j = x - m_turnDir;
						if (m_Square[j, y].m_unit == null && m_Square[j, y].m_collider.enabled)
						{
							m_selectSquareX = j;
							m_selectSquareY = y;
							Debug.Log("Cpu TypeA:即攻撃できるやつがいればその前に置く");
							return;
						}
					}
				}

				x += m_turnDir;
			}

			//---敵のユニットの数で切り分ける
			targetPosIndexList.Clear();
			if(m_turnPlayer == 0)
			{
				x = 0;
			}
			else if(m_turnPlayer == 1)
			{
				x = 6;
			}
			// Collects enemies over 5 columns starting from the player's own edge. The list is
			// ordered nearest to this player's side first, so index 0 below is the closest enemy.
			for (i = 0; i < 5; i++)
			{
				//敵のユニットがいて攻撃可能
				for (y = 0; y < 3; y++)
				{
					if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer)
					{
						targetPosIndexList.Add(new int[]{x, y});
					}
				}

				x += m_turnDir;
			}

			if(targetPosIndexList.Count >= 2)
			{
				//敵が複数場に出ている場合　近い方の味方マスと列を合わせて置く
				x = targetPosIndexList[0][0];
				y = targetPosIndexList[0][1];

				// Walks back from the nearest enemy along its row. The first empty, enabled square
				// is taken, and the walk stops at any unit.
				for (i = x - m_turnDir; 0 <= i && i < 7; i -= m_turnDir)
				{
					if (m_Square[i, y].m_unit == null && m_Square[i, y].m_collider.enabled)
					{
						m_selectSquareX = i;
						m_selectSquareY = y;
						Debug.Log("Cpu TypeA:敵が複数場に出ている時近いほうと同じ列");
						return;
					}
					else if (m_Square[i, y].m_unit != null)
					{
						break;
					}
				}

			}
			else if(targetPosIndexList.Count == 1)
			{
				//敵が単体で場に出ている場合　敵のいない列に配置する
				if(m_turnPlayer == 0)
				{
					x = 2;
				}
				else if(m_turnPlayer == 1)
				{
					x = 4;
				}
				// j holds the lone enemy's row. The card goes to an empty square in the front
				// column (2 or 4) on one of the other rows.
				j = targetPosIndexList[0][1];
				targetPosIndexList.Clear();
				for (i = 0; i < 3; i++)
				{
					if(i != j && m_Square[x, i].m_unit == null)
					{
						targetPosIndexList.Add(new int[]{x, i});
					}
				}

				if (targetPosIndexList.Count > 0)
				{
					j = GetRandamPosIndex(targetPosIndexList,charaInfo.action_type_id);
					m_selectSquareX = targetPosIndexList[j][0];
					m_selectSquareY = targetPosIndexList[j][1];
					Debug.Log("Cpu TypeA:敵が単体で場に出ている時敵のいない列");
					return;
				}
			}
			else
			{
				//更にランダム
				if(m_turnPlayer == 0)
				{
					x = 2;
				}
				else if(m_turnPlayer == 1)
				{
					x = 4;
				}

				targetPosIndexList.Clear();
				for (y = 0; y < 3; y++)
				{
					if(m_Square[x, y].m_unit == null)
					{
						targetPosIndexList.Add(new int[]{x, y});
					}
				}

				if (targetPosIndexList.Count > 0)
				{
					// With no enemies on the field, an empty square in the front column is picked
					// uniformly at random. Random.Range with int arguments excludes the upper
					// bound.
					j = UnityEngine.Random.Range(0, targetPosIndexList.Count);
					m_selectSquareX = targetPosIndexList[j][0];
					m_selectSquareY = targetPosIndexList[j][1];
					Debug.Log("Cpu TypeA:ランダムで一番前の列");
					return;
				}
			}
			//これも派生先で上書きされることを想定	最終手段
			CpuSelectPosTypeBasic(indexCard);
			Debug.Log("Cpu TypeA:完全ランダム");
		}
	}

	/// <summary>
	/// Reloads only when the deck is empty and the discard pile holds 5 or more cards.
	/// </summary>
	private bool CheckReloadTypeA()
	{
		// デッキがなく　捨て札が5枚以上ある場合
		return (m_PlayerState[m_turnPlayer].m_deck.Count == 0 && m_PlayerState[m_turnPlayer].m_dust.Count >= 5);
	}

///-------------------------------------------------------------------------------------TypeBストリーマー
	private int CpuSelectCardTypeB()
	{
		int i;
		int j;
		int k;
		int x, y;
		float[] hpHelper = new float[2] { 0.5f,  0.8f};	//50％以下。80％以下
		int indexCard = -1;
		List<int[]> targetPosIndexList = new List<int[]>();
		M_CardRecord charaInfo;
		T_UserCardRecord haveCard;

		//優先１　敵のユニットが拠点に攻撃をしたら　撤退だ
		x = 0;
		if (m_turnPlayer == 0)
		{
			x = 1;
		}
		else if (m_turnPlayer == 1)
		{
			x = 5;
		}
		for (y = 0; y < 3; y++)
		{
			if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer && m_Square[x - m_turnDir, y].m_unit == null)
			{
				targetPosIndexList.Add(new int[] { x, y });
			}
		}

		if (targetPosIndexList.Count > 0)
		{
			//攻撃数値の高い方に被せる
			int highAtk = -1;
			int targetIndex = 0;
			for (i = 0; i < targetPosIndexList.Count; i++)
			{
				if (m_Square[targetPosIndexList[i][0], targetPosIndexList[i][1]].m_unit.GetAtk() > highAtk)
				{
					targetIndex = i;
					highAtk = m_Square[targetPosIndexList[i][0], targetPosIndexList[i][1]].m_unit.GetAtk();
				}
			}

			m_selectSquareX = targetPosIndexList[targetIndex][0] - m_turnDir;
			m_selectSquareY = targetPosIndexList[targetIndex][1];
			Debug.Log("Cpu TypeB:拠点攻撃にリーチをかけてる敵ユニットの前");
			Debug.Log("Cpu TypeB:ランダムアタッカー＞シューター＞ブースター＞ヒーラ");
			// If none of the four tries returns a card, -1 goes back to ExecCpu, which passes even
			// though a square was already set.
			indexCard = GetHaveCardType(1);
			if(indexCard == -1)
			{
				indexCard = GetHaveCardType(2);
				if(indexCard == -1)
				{
					indexCard = GetHaveCardType(4);
					if(indexCard == -1)
					{
						indexCard = GetHaveCardType(3);
					}
				}
			}
			return indexCard;
		}

		// 優先 ヒーラー
		int indexCardHealer = -1;
			for (j = 0; j < m_PlayerState[m_turnPlayer].m_have.Count; j++)
			{
				haveCard = m_PlayerState[m_turnPlayer].m_have[j];
				charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);
				if (charaInfo.action_type_id == (int)CARD_ACTION_TYPE.HEALER && m_PlayerState[m_turnPlayer].m_mana >= charaInfo.cost)
				{
					indexCardHealer = j;
					break;
				}
			}

			if (indexCardHealer != -1)
			{
				// The thresholds are tried in order, 50% and then 80%, so badly hurt allies are
				// served first. With a max HP of 100, the first pass accepts HP of 50 or less, and
				// the second accepts HP of 80 or less.
				for(k = 0; k < hpHelper.Length; k++)
				{
					if (m_turnPlayer == 0)
					{
						x = 1;
					}
					else if (m_turnPlayer == 1)
					{
						x = 5;
					}
					//自陣の味方がHPが 指定％以下の味方が居る場合　近くの空きマスに置く
					for (i = 0; i < 5; i++)
					{
						for (y = 0; y < 3; y++)
						{
							if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer && (float)m_Square[x, y].m_unit.GetMaxHp() * hpHelper[k] >= m_Square[x, y].m_unit.GetHp())
							{
								for (j = x - m_turnDir; 0 <= j && j < 7; j -= m_turnDir)
								{
									if (m_Square[j, y].m_unit == null && m_Square[j, y].m_collider.enabled)
									{
										m_selectSquareX = j;
										m_selectSquareY = y;
										Debug.Log("Cpu TypeB:手札に場に出せるヒーラーがある,HPが" + hpHelper[k] +"％以下の味方が場にいる "+ (float)m_Square[x, y].m_unit.GetMaxHp() * hpHelper[k]);
										// Returns the healer together with the square already
										// stored, so ExecCpu skips CpuSelectPos for this card.
										return indexCardHealer;
									}
									else if (m_Square[j, y].m_unit != null)
									{
										break;
									}
								}

							}
						}

						x += m_turnDir;
					}
				}
			}

		// The basic choice leaves the square unset, so CpuSelectPosTypeB runs next.
		return CpuSelectCardTypeBasic();
	}

	private void CpuSelectPosTypeB(int indexCard)
	{
		int i;
		int j;
		int x, y;
		List<int[]> targetPosIndexList = new List<int[]>();
		T_UserCardRecord haveCard;
		M_CardRecord charaInfo;

		haveCard = m_PlayerState[m_turnPlayer].m_have[indexCard];
		charaInfo = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(haveCard.card_id);

		// This early return covers the squares CpuSelectCardTypeB already chose for base defense
		// or healing. ExecCpu also skips this method in that case, so the check only matters for
		// other callers.
		if(m_selectSquareX != -1 && m_selectSquareY != -1 )
		{
			//攻撃(拠点攻撃)と防衛は条件が確定してるので、他の処理は行わない
			return;
		}

		//---味方のユニットが2列目にいる場合近い方に配置
		x = 0;
		if(m_turnPlayer == 0)
		{
			x = 2;
		}
		else if(m_turnPlayer == 1)
		{
			x = 4;
		}

		// This and the later steps follow the same order as TypeA placement after its healer and
		// booster rules. The difference is that the no-enemy case here also goes through
		// GetRandamPosIndex.
		for (i = 0; i < 2; i++)
		{
			//敵のユニットがいて近距離で攻撃可能
			for (y = 0; y < 3; y++)
			{
				if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer)
				{
					j = x - m_turnDir;
					if (m_Square[j, y].m_unit == null && m_Square[j, y].m_collider.enabled)
					{
						m_selectSquareX = j;
						m_selectSquareY = y;
						Debug.Log("Cpu TypeB:即攻撃できるやつがいればその前に置く");
						return;
					}
				}
			}

			x += m_turnDir;
		}

		//---敵のユニットの数で切り分ける
		targetPosIndexList.Clear();
		if(m_turnPlayer == 0)
		{
			x = 0;
		}
		else if(m_turnPlayer == 1)
		{
			x = 6;
		}
		for (i = 0; i < 5; i++)
		{
			//敵のユニットがいて攻撃可能
			for (y = 0; y < 3; y++)
			{
				if (m_Square[x, y].m_unit != null && m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer)
				{
						targetPosIndexList.Add(new int[]{x, y});
				}
			}

			x += m_turnDir;
		}

		if(targetPosIndexList.Count >= 2)
		{
			//敵が複数場に出ている場合　近い方の味方マスと列を合わせて置く
			x = targetPosIndexList[0][0];
			y = targetPosIndexList[0][1];

			for (i = x - m_turnDir; 0 <= i && i < 7; i -= m_turnDir)
			{
				if (m_Square[i, y].m_unit == null && m_Square[i, y].m_collider.enabled)
				{
					m_selectSquareX = i;
					m_selectSquareY = y;
					Debug.Log("Cpu TypeB:敵が複数場に出ている時近いほうと同じ列");
					return;
				}
				else if (m_Square[i, y].m_unit != null)
				{
					break;
				}
			}
		}
		else if(targetPosIndexList.Count == 1)
		{
			//敵が単体で場に出ている場合　敵のいない列に配置する
			if(m_turnPlayer == 0)
			{
				x = 2;
			}
			else if(m_turnPlayer == 1)
			{
				x = 4;
			}
			j = targetPosIndexList[0][1];
			targetPosIndexList.Clear();
			for (i = 0; i < 3; i++)
			{
				if(i != j && m_Square[x, i].m_unit == null)
				{
					targetPosIndexList.Add(new int[]{x, i});
				}
			}

			if (targetPosIndexList.Count > 0)
			{
				j = GetRandamPosIndex(targetPosIndexList,charaInfo.action_type_id);
				m_selectSquareX = targetPosIndexList[j][0];
				m_selectSquareY = targetPosIndexList[j][1];
				Debug.Log("Cpu TypeB:敵が単体で場に出ている時敵のいない列");
				return;
			}
		}
		else
		{
			//更にランダム
			if(m_turnPlayer == 0)
			{
				x = 2;
			}
			else if(m_turnPlayer == 1)
			{
				x = 4;
			}

			targetPosIndexList.Clear();
			for (y = 0; y < 3; y++)
			{
				if(m_Square[x, y].m_unit == null)
				{
					targetPosIndexList.Add(new int[]{x, y});
				}
			}

			if (targetPosIndexList.Count > 0)
			{
				j = GetRandamPosIndex(targetPosIndexList,charaInfo.action_type_id);
				m_selectSquareX = targetPosIndexList[j][0];
				m_selectSquareY = targetPosIndexList[j][1];
				Debug.Log("Cpu TypeB:ランダムで一番前の列");
				return;
			}
		}
		//これも派生先で上書きされることを想定	最終手段
		Debug.Log("Cpu TypeB:完全ランダム");
		CpuSelectPosTypeBasic(indexCard);
	}

	/// <summary>
	/// Uses the same rule as the basic strategy: reload only with an empty deck and 3 or fewer
	/// cards in hand.
	/// </summary>
	private bool CheckReloadTypeB()
	{
		// 手札の残り3枚以下で　デッキがない場合
		return (m_PlayerState[m_turnPlayer].m_deck.Count == 0 && m_PlayerState[m_turnPlayer].m_have.Count <= 3);
	}
}

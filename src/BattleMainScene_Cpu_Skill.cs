/*
 * CPU turn logic for the two strategies named C and D: it picks a card from the turn player's
 * hand, picks a square on the 7-column by 3-row m_Square board, and decides when to reload. Leader
 * skills from the own deck, an optional friend card and the stage are applied when the battle
 * starts and when each card object is created. The console skill is also triggered from here. All
 * methods read the shared m_turnPlayer, m_turnDir and m_PlayerState, and placement results go into
 * m_selectSquareX/m_selectSquareY. A card-selection method can already set that square, before or
 * without the matching position method.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/**
	バトル画面の処理
*/

public partial class BattleMainScene : MainSceneBase
{
	//-------------------------------------------------------------------------->

	//拠点に迫る敵ユニットがいればその前に出し、なければ出せるアタッカーかシューター、次にヒーラーかブースターの手札を選ぶ
	private int CpuSelectCardTypeC()
	{
		// x is the column index and y the row index of m_Square in both C methods. If m_turnPlayer
		// is neither 0 nor 1, x stays 0.
		int x, y;
		int handIndex = -1;

		M_CardRecord stCard;
		T_UserCardRecord stUserCard;

		// Holds {column, row} pairs for enemy units standing on the turn player's near column (1
		// or 5) whose square one step back (x - m_turnDir) is still empty.
		List<int[]> enableList = new List<int[]>();

		//---------------
		//拠点

		x = 0;

		if (m_turnPlayer == 0)
		{//自プレイヤーなら
			x = 1;
		}
		else if (m_turnPlayer == 1)
		{//敵プレイヤーなら
			x = 5;
		}

		// Only the three rows of the near column are checked, so an enemy further forward never
		// triggers this branch.
		for (y = 0; y < 3; y++)
		{
			if (m_Square[x, y].m_unit != null)
			{
				if (m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer)
				{
					// The free square behind the enemy is where the CPU will place its card. For
					// example, with player 0 and m_turnDir +1, an enemy at column 1, row 2 with
					// column 0, row 2 empty becomes a candidate.
					if (m_Square[x - m_turnDir, y].m_unit == null)
					{
						enableList.Add(new int[] { x, y });
					}
				}

			}
		}

		if (enableList.Count > 0)
		{
			//空いてる中からランダムで
			y = UnityEngine.Random.Range(0, enableList.Count);
			// The square is fixed here, so the caller gets both a card and a position from this
			// branch; only the card is left to the random basic choice.
			m_selectSquareX = enableList[y][0] - m_turnDir;
			m_selectSquareY = enableList[y][1];

			Debug.Log("Cpu TypeC:拠点攻撃にリーチをかけてる敵ユニットの前");

			Debug.Log("Cpu TypeC:カードランダム");
			// The card index comes from CpuSelectCardTypeBasic, so the card type is not matched to
			// the blocking square.
			return CpuSelectCardTypeBasic();//カードはランダム
		}


		//---------------
		//カード

		//手札の中で一番手前に出せるアタッカーかシューターがいるカード

		for (x = 0; x < m_PlayerState[m_turnPlayer].m_have.Count; x++)
		{
			// The scan runs in hand order and stops at the first match, so the earliest affordable
			// attacker or shooter wins, not the strongest one.
			stUserCard = m_PlayerState[m_turnPlayer].m_have[x];
			stCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(stUserCard.card_id);
			if (stCard.action_type_id == (int)CARD_ACTION_TYPE.ATTACKER || stCard.action_type_id == (int)CARD_ACTION_TYPE.SHOOTER)
			{
				// A card counts only if its cost is at most the current mana. For example, with
				// mana 3, a cost-3 card qualifies and a cost-4 card does not.
				if (m_PlayerState[m_turnPlayer].m_mana >= stCard.cost)
				{
					handIndex = x;
					Debug.Log("Cpu TypeC:手札に場に出せるアタッカーがある");
					break;
				}
			}

		}

		// This runs only when no attacker or shooter is affordable. It again takes the first
		// affordable healer or booster in hand order.
		if (handIndex == -1)
		{//場に出せるアタッカーかシューターがいない、出せるヒーラーかブースターがいる

			for (x = 0; x < m_PlayerState[m_turnPlayer].m_have.Count; x++)
			{
				stUserCard = m_PlayerState[m_turnPlayer].m_have[x];
				stCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(stUserCard.card_id);
				if (stCard.action_type_id == (int)CARD_ACTION_TYPE.HEALER || stCard.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER)
				{
					if (m_PlayerState[m_turnPlayer].m_mana >= stCard.cost)
					{
						handIndex = x;
						Debug.Log("Cpu TypeC:手札にヒーラーかブースターがある");
						break;
					}
				}

			}

		}

		if (handIndex == -1)
		{//場に出せるアタッカーかシューターがいない、出せるヒーラーかブースターもいない

			// With nothing affordable of the four types, the whole choice falls to the basic
			// random routine, which may return a card of any other type.
			return CpuSelectCardTypeBasic();//ランダムでの処理
		}

		// This path returns an index but leaves m_selectSquareX/Y untouched, so the position must
		// still be chosen by CpuSelectPosTypeC.
		return handIndex;
	}

	//場に出た時にヒーラーかブースターがいる場合、ヒーラーかブースターの真ん中の列の前に出す
	//それ以外は敵プレイヤーから一番近い場所の中で味方最前列からランダムで選択して出す
	//場に出た時にヒーラーかブースターがいない場合、味方の真ん中の列から選択して出す
	private void CpuSelectPosTypeC(int indexCard)
	{

		//---------------

		List<int[]> enableList = new List<int[]>();

		int x, y;

		M_CardRecord stCard;
		T_UserCardRecord stUserCard;

		// Places the card at indexCard for strategy C. Attackers and shooters are handled first,
		// then healers and boosters, and anything unplaced falls back to CpuSelectPosTypeBasic.
		stUserCard = m_PlayerState[m_turnPlayer].m_have[indexCard];
		stCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(stUserCard.card_id);

		x = 0;

		// An attacker or shooter that finds no square in this block does not go on to the
		// healer/booster block. The healer/booster test fails for it, so it drops to the basic
		// placement.
		if (stCard.action_type_id == (int)CARD_ACTION_TYPE.ATTACKER || stCard.action_type_id == (int)CARD_ACTION_TYPE.SHOOTER)//アタッカーかシューターなら
		{

			if (m_turnPlayer == 0)
			{//自プレイヤーなら
				x = 1;//プレイヤーから一番近い場所
			}
			else if (m_turnPlayer == 1)
			{//敵プレイヤーなら
				x = 5;//プレイヤーから一番近い場所
			}


			// A friendly healer or booster on the near column makes the square in front of it (x +
			// m_turnDir, same row) the first choice, taken in row order 0, 1, 2.
			for (y = 0; y < 3; y++)
			{
				if (m_Square[x, y].m_unit != null)
				{
					if (m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer)
					{//味方ユニット

						if (m_Square[x, y].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.HEALER || m_Square[x, y].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER)
						{
							//後列に召喚する
							//空いているか確認する
							if (m_Square[x + m_turnDir, y].m_unit == null)
							{
								// Only unit presence is checked here. The m_collider.enabled test
								// used by strategy D is not applied.
								m_selectSquareX = x + m_turnDir;
								m_selectSquareY = y;

								Debug.Log("Cpu TypeC:味方真ん中列にヒーラー　or　ブースターがいてその前が空いている");
								return;
							}

						}

					}

				}
			}

			//---------------

			//一番近い列にヒーラーかブースターがいない

			if (m_turnPlayer == 0)
			{//自プレイヤーなら
				// The second choice is column 2 (player 0) or 4 (player 1), one column further out
				// than the near column.
				x = 2;//右端は除く
			}
			else if (m_turnPlayer == 1)
			{
				x = 4;//右端は除く
			}

			for (y = 0; y < 3; y++)
			{
				if (m_Square[x, y].m_unit == null)
				{
					enableList.Add(new int[] { x, y });
				}
			}

			// Any empty row of that column may be picked with equal chance. For example, with rows
			// 0 and 2 free, Random.Range(0, 2) picks one of the two.
			if (enableList.Count > 0)
			{
				//空いてる中からランダムで
				y = UnityEngine.Random.Range(0, enableList.Count);
				m_selectSquareX = enableList[y][0];
				m_selectSquareY = enableList[y][1];

				Debug.Log("Cpu TypeC:味方最前列の中からランダムで出す");
				return;
			}
		}


		//---------------

		if (stCard.action_type_id == (int)CARD_ACTION_TYPE.HEALER || stCard.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER)//ヒーラーかブースターなら
		{

			// Healers and boosters go on the near column itself. The first empty row in order 0,
			// 1, 2 is taken, with no random choice.
			if (m_turnPlayer == 0)
			{//自プレイヤーなら
				x = 1;//プレイヤーから一番近い場所
			}
			else if (m_turnPlayer == 1)
			{//敵プレイヤーなら
				x = 5;//プレイヤーから一番近い場所
			}

			for (y = 0; y < 3; y++)
			{
				if (m_Square[x, y].m_unit == null)
				{
					m_selectSquareX = x;
					m_selectSquareY = y;

					Debug.Log("Cpu TypeC:味方真ん中列の中からランダムで出す");

					return;
				}
			}

		}

		//---------------

		Debug.Log("Cpu TypeC:完全ランダム");
		// Reached when no rule above placed the card, including when every checked square is
		// occupied or the card is of another action type.
		CpuSelectPosTypeBasic(indexCard);

	}

	//リロードのチェック
	private bool CheckReloadTypeC()
	{
		// Reloading is requested only when the deck is empty and at most one card remains in hand.
		// An empty deck with two cards in hand returns false.
		if (m_PlayerState[m_turnPlayer].m_deck.Count == 0)
		{
			if (m_PlayerState[m_turnPlayer].m_have.Count <= 1)
			{
				return true;
			}
		}
		return false;
	}

	//-------------------------------------------------------------------------->

	//拠点にユニットがいる場合、HPが一番高い手札で攻撃する
	//手札にヒーラーがある場合、場にHPが５０％以下のアタッカーかシューターでヒーラーが出ていない場合、出す
	//手札にヒーラーがある場合、場にHPが８０％以下のユニットがいる場合、出す
	//場にヒーラーがいる場合、ヒーラー+１の列で空いていて手札にアタッカーがある場合、HPの高い手札を出す
	//場にブースターがいる場合、ブースター+１の列で空いている場合、ATKの高い手札を出す
	//手札にアタッカーかシューターがある場合、アタッカーかシューターを出す
	//手札にブースターがある場合、ブースターを出す
	private int CpuSelectCardTypeD()
	{
		// Strategy D tries its rules in a fixed order and returns at the first one that yields a
		// card. Several rules also write m_selectSquareX/Y; rules that do not keep whatever an
		// earlier rule wrote. It returns -1 when no rule finds an affordable card.
		int x, y, n, temp;
		int tempIndex = -1;

		List<int[]> listTarget = new List<int[]>();

		//---------------

		x = 0;

		if (m_turnPlayer == 0)
		{//自プレイヤーなら
			x = 1;
		}
		else if (m_turnPlayer == 1)
		{//敵プレイヤーなら
			x = 5;
		}

		// This is the same threat test as strategy C: an enemy on the near column with an empty
		// square directly behind it.
		for (y = 0; y < 3; y++)
		{
			if (m_Square[x, y].m_unit != null)
			{
				if (m_Square[x, y].m_unit.GetPlayer() != m_turnPlayer)
				{
					if (m_Square[x - m_turnDir, y].m_unit == null)
					{
						listTarget.Add(new int[] { x, y });
					}
				}

			}
		}

		if (listTarget.Count > 0)
		{
			// temp starts at -1, so the first threat with attack 0 or more is taken. The strict >
			// keeps the earliest of equal-attack units. For example, attacks 30, 50, 50 pick index
			// 1.
			temp = -1;
			n = 0;
			//ATKが最も高い敵ユニットを狙う
			for (x = 0; x < listTarget.Count; x++)
			{
				if (m_Square[listTarget[x][0], listTarget[x][1]].m_unit.GetAtk(null) > temp)
				{
					n = x;
					temp = m_Square[listTarget[x][0], listTarget[x][1]].m_unit.GetAtk(null);
				}
			}
			// The square is one step behind the chosen enemy, opposite to m_turnDir.
			m_selectSquareX = listTarget[n][0] - m_turnDir;
			m_selectSquareY = listTarget[n][1];

			Debug.Log("Cpu TypeD:拠点攻撃にリーチをかけてる敵ユニットの前");

			Debug.Log("Cpu TypeD:HPが一番高い");
			// This may return -1 if no card is affordable, yet the square has already been set.
			return GetHaveCardParamMax((int)MST_PARAM.HP, -1);//ＨＰが一番高い手札
		}


		//---------------

		tempIndex = GetHaveCardType((int)CARD_ACTION_TYPE.HEALER);//ヒーラーのカード

		// GetHaveCardType returns only an affordable healer, so this block is skipped when mana is
		// short.
		if (tempIndex != -1)
		{

			//HPが50％以下のアタッカーかシューターが場で回復ができるか調べる
			for (x = 0; x < 7; x++)
			{
				for (y = 0; y < 3; y++)
				{
					if (m_Square[x, y].m_unit != null)
					{
						if (m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer)
						{
							if (m_Square[x, y].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.ATTACKER || m_Square[x, y].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.SHOOTER)
							{

								// HP at or below half of max qualifies. For example, max 200 with
								// HP 100 qualifies (100 >= 100), and HP 101 does not.
								if ((m_Square[x, y].m_unit.GetMaxHp() * 0.5f) >= (m_Square[x, y].m_unit.GetHp()))
								{
									//ヒーラーをここに使えるか
									n = x - m_turnDir;
									// Walks from the square behind the wounded unit further back,
									// stepping by -m_turnDir, until it leaves columns 0–6.
									while (0 <= n && n < 7)
									{
										// An empty square whose collider is disabled is skipped
										// and the walk goes on. The first empty, enabled square
										// becomes the healer's spot.
										if (m_Square[n, y].m_unit == null && m_Square[n, y].m_collider.enabled)
										{
											m_selectSquareX = n;
											m_selectSquareY = y;
											Debug.Log("Cpu TypeD:HPが50％以下のアタッカーorシューターが場にいて、手札にヒーラーがある（ヒーラー限）");
											return tempIndex;
										}
										else if (m_Square[n, y].m_unit != null)
										{
											// Another unit in the way ends the walk for this row,
											// so the healer never goes beyond the nearest occupied
											// square.
											break;
										}
										else
										{
											n -= m_turnDir;
										}
									}

								}

							}
						}

					}
				}
			}

		}

		//---------------

		for (x = 0; x < 7; x++)
		{
			for (y = 0; y < 3; y++)
			{
				if (m_Square[x, y].m_unit != null)
				{
					if (m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer)
					{
						if (m_Square[x, y].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.HEALER)
						{
							//ヒーラーの後ろに出せるようになら出す

							n = x + m_turnDir;
							// The square in front of a friendly healer must be on the board,
							// empty, and have its collider enabled.
							if (0 <= n && n < 7)
							{
								if (m_Square[n, y].m_unit == null && m_Square[n, y].m_collider.enabled)
								{
									m_selectSquareX = n;
									m_selectSquareY = y;

									// The square is written before the hand is checked. If no
									// affordable attacker exists, it keeps this value while the
									// scan goes on to later healers and later rules. Only ATTACKER
									// cards are searched here, not shooters.
									tempIndex = GetHaveCardParamMax((int)MST_PARAM.HP, (int)CARD_ACTION_TYPE.ATTACKER);
									if (tempIndex != -1)
									{
										Debug.Log("Cpu TypeD:ヒーラーの1つ前が空いていて手札にアタッカーがある");

										Debug.Log("Cpu TypeD:HPの一番高い手札");
										//hpの一番高い手札
										return tempIndex;
									}

								}
							}

						}

					}
				}

			}

		}

		//---------------

		tempIndex = GetHaveCardType((int)CARD_ACTION_TYPE.HEALER);//ヒーラーのカード

		if (tempIndex != -1)
		{

			//80%以下の味方がいるかチェック
			for (x = 0; x < 7; x++)
			{
				for (y = 0; y < 3; y++)
				{
					if (m_Square[x, y].m_unit != null)
					{
						if (m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer)
						{
							// This is the same wider rule as the 50% check, now for any friendly
							// unit of any type. For example, max 100 with HP 80 qualifies.
							if ((m_Square[x, y].m_unit.GetMaxHp() * 0.8f) >= (m_Square[x, y].m_unit.GetHp()))
							{
								n = x - m_turnDir;
								// The walk is the same as in the 50% rule: skip disabled empty
								// squares, stop at the first unit, and take the first enabled
								// empty square.
								while (0 <= n && n < 7)
								{
									if (m_Square[n, y].m_unit == null && m_Square[n, y].m_collider.enabled)
									{
										m_selectSquareX = n;
										m_selectSquareY = y;

										Debug.Log("Cpu TypeD:手札に場に出せるヒーラーがある、HPが80％以下の味方が場にいる");

										return tempIndex;
									}
									else if (m_Square[n, y].m_unit != null)
									{
										break;
									}
									else
									{
										n -= m_turnDir;
									}
								}

							}

						}
					}

				}

			}

		}

		//---------------

		for (x = 0; x < 7; x++)
		{
			for (y = 0; y < 3; y++)
			{
				if (m_Square[x, y].m_unit != null)
				{
					if (m_Square[x, y].m_unit.GetPlayer() == m_turnPlayer)
					{
						if (m_Square[x, y].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER)
						{
							//ブースターの後ろに出せるようなら出す

							n = x + m_turnDir;
							if (0 <= n && n < 7)
							{
								if (m_Square[n, y].m_unit == null && m_Square[n, y].m_collider.enabled)
								{
									m_selectSquareX = n;
									m_selectSquareY = y;

									// The booster rule asks for the highest-ATK affordable card of
									// any action type, not only attackers.
									tempIndex = GetHaveCardParamMax((int)MST_PARAM.ATK, -1);
									if (tempIndex != -1)
									{
										Debug.Log("Cpu TypeD:ブースターの1つ前が空いている");

										Debug.Log("Cpu TypeD:ATKの一番高い手札");
										//atkの一番高い手札
										return tempIndex;
									}

								}
							}

						}

					}
				}

			}

		}

		//---------------

		int attackerIndex = GetHaveCardType((int)CARD_ACTION_TYPE.ATTACKER);//アタッカーのカード
		// Each index is the first affordable card of that type in hand order, or -1.
		int shooterIndex = GetHaveCardType((int)CARD_ACTION_TYPE.SHOOTER);//シューターのカード
		tempIndex = -1;

		// Only one of the two types is available, so it is used directly.
		if (attackerIndex != -1 && shooterIndex == -1)
		{
			tempIndex = attackerIndex;
		}

		if (attackerIndex == -1 && shooterIndex != -1)
		{
			tempIndex = shooterIndex;
		}

		if (attackerIndex != -1 && shooterIndex != -1)
		{
			// Random.Range on ints gives 0–99, so values 0–49 (50 of 100) pick the attacker and
			// 50–99 pick the shooter.
			if (50 > UnityEngine.Random.Range(0, 100))
			{
				tempIndex = attackerIndex;
			}
			else
			{
				tempIndex = shooterIndex;
			}
		}

		if (tempIndex != -1)
		{
			Debug.Log("Cpu TypeD:手札に場に出せるアタッカーまたはシューターがある");
			return tempIndex;
		}

		//---------------

		tempIndex = GetHaveCardType((int)CARD_ACTION_TYPE.BOOSTER);//ブースターのカード

		// The booster is the last resort. A hand with only an affordable healer returns -1 here
		// unless an earlier healer rule matched.
		if (tempIndex != -1)
		{
			Debug.Log("Cpu TypeD:手札に場に出せるブースターがある");
			return tempIndex;
		}

		//---------------

		return -1;

	}

	//場にアタッカーかシューターがいて、出すカードがブースターなら、前列にいるアタッカーかシューターの後ろに出す
	//そうでないなら敵プレイヤーから一番近い場所の中で敵ユニットがいない列にランダムで出す
	//敵ユニットが複数場にいる場合、敵プレイヤーから一番近い場所と同じ列に出す
	//敵ユニットが一体のみ場にいる場合、敵がいない列にランダムで出す
	private void CpuSelectPosTypeD(int indexCard)
	{

		List<int[]> enableList = new List<int[]>();

		int x, y, n;

		M_CardRecord stCard;
		T_UserCardRecord stUserCard;

		stUserCard = m_PlayerState[m_turnPlayer].m_have[indexCard];
		stCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(stUserCard.card_id);

		//---------------

		if (stCard.action_type_id == (int)CARD_ACTION_TYPE.BOOSTER)//ブースターなら
		{

			// In this method y is the column and x the row, the reverse of the names used
			// elsewhere. Boosters try to go behind a friendly attacker or shooter.
			for (y = 0; y < 7; y++)
			{
				for (x = 0; x < 3; x++)
				{
					// Units are checked column by column from 0 to 6, rows 0–2, so the
					// lowest-numbered column holding a friendly attacker or shooter is tried
					// first.
					if (m_Square[y, x].m_unit != null)
					{
						if (m_Square[y, x].m_unit.GetPlayer() == m_turnPlayer)
						{
							if (m_Square[y, x].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.ATTACKER || m_Square[y, x].m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.SHOOTER)
							{
								//ブースターの後ろに出せるようなら出す

								n = y - m_turnDir;
								// This walk has no stop at an occupied square. It skips past units
								// and disabled squares and keeps going back until it leaves the
								// board.
								while (0 <= n && n < 7)
								{
									if (m_Square[n, x].m_unit == null && m_Square[n, x].m_collider.enabled)
									{
										m_selectSquareX = n;
										m_selectSquareY = x;
										Debug.Log("Cpu TypeD:場にアタッカーorシューターがいる（ブースター限）");
										Debug.Log("Cpu TypeD:アタッカーの後ろに出す");

										return;
									}

									n -= m_turnDir;

								}

							}

						}
					}

				}
			}
		}



		//---------------

		y = 3;
		// enableList collects enemy units ordered by distance from the turn player's home column:
		// column 0 stepping by m_turnDir for player 0, column 6 for player 1.
		enableList.Clear();

		if (m_turnPlayer == 0)
		{//自プレイヤーなら
			y = 0;
		}
		else if (m_turnPlayer == 1)
		{//敵プレイヤーなら
			y = 6;
		}

		// The loop covers all seven columns only when m_turnDir moves away from the start column
		// (+1 from 0, -1 from 6). Otherwise the index leaves the board.
		for (n = 0; n < 7; n++)
		{

			for (x = 0; x < 3; x++)
			{
				if (m_Square[y, x].m_unit != null)
				{
					if (m_Square[y, x].m_unit.GetPlayer() != m_turnPlayer)
					{
						enableList.Add(new int[] { y, x });

					}
				}
			}
			y += m_turnDir;
		}

		// With two or more enemies, only the first collected one is used: the enemy closest to the
		// home column, taking the lowest row within that column.
		if (enableList.Count >= 2)
		{

			y = enableList[0][0];
			// Shooters aim two more columns back. For example, with player 0, m_turnDir +1 and an
			// enemy at column 4: an attacker tries column 3 first, a shooter column 1.
			if (stCard.action_type_id == (int)CARD_ACTION_TYPE.SHOOTER)
			{
				y -= (m_turnDir * 2);
			}
			x = enableList[0][1];

			//一番近い敵ユニットのいる列の空いている場所に出す
			n = y - m_turnDir;
			// The walk goes back from the column in front of the target and stops at the first
			// unit in the way. If the shooter offset puts the start off the board, nothing is
			// chosen and basic placement follows.
			while (0 <= n && n < 7)
			{
				if (m_Square[n, x].m_unit == null && m_Square[n, x].m_collider.enabled)
				{
					m_selectSquareX = n;
					m_selectSquareY = x;
					Debug.Log("Cpu TypeD:敵が複数場に出ている時近いほうと同じ列");

					return;
				}
				else if (m_Square[n, x].m_unit != null)
				{
					break;
				}

				n -= m_turnDir;

			}


		}
		else if (enableList.Count == 1)
		{

			// With exactly one enemy, the square is one column in front of it (three for shooters)
			// but in a different row. For example, with the enemy at column 4, row 0 and player 0,
			// an attacker tries column 3, rows 1 and 2.
			y = enableList[0][0] - m_turnDir;
			if (stCard.action_type_id == (int)CARD_ACTION_TYPE.SHOOTER)
			{
				y -= (m_turnDir * 2);
			}
			n = enableList[0][1];//敵ユニットと同じ列
			// The enemy's row is kept in n before the list is reused for candidate squares.
			enableList.Clear();

			//空いている行を選ぶ
			for (x = 0; x < 3; x++)
			{
				// The bounds check on y stops an off-board column from the shooter offset from
				// indexing m_Square.
				if (x != n && 0 <= y && y < 7)
				{
					if (m_Square[y, x].m_unit == null && m_Square[y, x].m_collider.enabled)
					{
						enableList.Add(new int[] { y, x });
					}
				}

			}

			if (enableList.Count > 0)
			{
				//空いている中からランダムで
				n = UnityEngine.Random.Range(0, enableList.Count);
				m_selectSquareX = enableList[n][0];
				m_selectSquareY = enableList[n][1];
				Debug.Log("Cpu TypeD:敵が単体で場に出ている時敵のいない列");

				return;
			}

		}

		// Reached when no rule placed the card, including when no enemy units are on the board at
		// all.
		CpuSelectPosTypeBasic(indexCard);

		Debug.Log("Cpu TypeD:完全ランダム");
	}


	//リロードのチェック
	private bool CheckReloadTypeD()
	{
		//リロード回数が5回以上しているなら
		if (m_PlayerState[m_turnPlayer].m_dust.Count >= 5)
		{
			//手札が3枚以下なら
			if (m_PlayerState[m_turnPlayer].m_have.Count <= 3)
			{
				return true;
			}
		}
		// Reload is requested once m_dust holds five or more entries and the hand has at most
		// three cards.
		return false;
	}

	//-------------------------------------------------------------------------->

	//listPosの中からリストの数字から比べてランダムでposを返す
	private int GetRandamPosIndex(List<int[]> listPos, int cardType)
	{
		// Returns an index into listPos (entries {column, row}), or -1 only when the list is
		// empty.
		int pos = -1;
		List<int> enablePosList;
		int distX = -1;

		if (listPos.Count > 0)
		{
			enablePosList = new List<int>();


			// distX is the column to avoid for this card type. Attackers avoid column 0 or 6,
			// shooters and healers avoid 2 or 4, and boosters and any other type avoid none.
			switch (cardType)
			{
				case (int)CARD_ACTION_TYPE.ATTACKER:
					if (m_turnPlayer == 0)
					{//自プレイヤーなら
						distX = 0;
					}
					else if (m_turnPlayer == 1)
					{//敵プレイヤーなら
						distX = 6;
					}

					break;
				case (int)CARD_ACTION_TYPE.SHOOTER:
				case (int)CARD_ACTION_TYPE.HEALER:
					if (m_turnPlayer == 0)
					{//自プレイヤーなら
						distX = 2;
					}
					else if (m_turnPlayer == 1)
					{//敵プレイヤーなら
						distX = 4;
					}
					break;
				case (int)CARD_ACTION_TYPE.BOOSTER:
					distX = -1;
					break;
			}

			if (distX != -1)
			{
				// Keeps every entry whose column differs from distX. For example, for an attacker
				// of player 0 with entries in columns 0, 1, 1, the last two stay candidates.
				for (int nn = 0; nn < listPos.Count; nn++)
				{
					//常にこのポジションに出すことになりプレイヤーと距離の近い所に出す場合,置くコマの横にコマを置けなくしないようにする
					if (listPos[nn][0] != distX)
					{

						enablePosList.Add(nn);

					}

				}

				if (enablePosList.Count > 0)
				{
					//更にその中からランダムで置き場所を決める
					pos = enablePosList[UnityEngine.Random.Range(0, enablePosList.Count)];

				}

			}

			// If every entry sits in the avoided column, or nothing is avoided, the choice is
			// uniform over the whole list.
			if (pos == -1)
			{
				//最後まで決まらなかった場合、ランダムで置き場所を決める
				pos = UnityEngine.Random.Range(0, listPos.Count);//空きからランダムで場所を選ぶ
			}

		}

		return pos;
	}
	//parmTypeで選択したカードのパラメータが一番高い手札のインデックスを返す
	//カードタイプで指定して選択可能にできる制限付き
	private int GetHaveCardParamMax(int paramType, int actType)
	{
		// Returns the hand index of the affordable card with the highest chosen stat, optionally
		// limited to one action type (actType -1 means any). Returns -1 if none qualifies.
		int n;
		int returnIndex = -1;
		int tempParam = 0;
		int tempParam2 = 0;

		M_CardRecord stCard;
		T_UserCardRecord stUserCard;

		//--------------------------------

		for (n = 0; n < m_PlayerState[m_turnPlayer].m_have.Count; n++)
		{
			stUserCard = m_PlayerState[m_turnPlayer].m_have[n];

			stCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(stUserCard.card_id);
			// Unaffordable cards are skipped before the type filter, so a strong but costly card
			// never wins.
			if (m_PlayerState[m_turnPlayer].m_mana >= stCard.cost)
			{
				//actType == -1なら制限をかけない
				if (actType != -1)
				{
					//-------------
					//アクションタイプのチェックを使った場合　actTypeが今いるカードのアクションタイプと違っていたら処理しない

					if (actType != stCard.action_type_id)
					{
						continue;
					}

					//-------------
				}

				// Stats are cast to int before comparison, so fractional differences are lost. An
				// unknown paramType gives 0 for every card, and the first qualifying card wins.
				switch (paramType)
				{
					case (int)MST_PARAM.HP:
						tempParam2 = (int)stUserCard.GetHp();
						break;
					case (int)MST_PARAM.ATK:
						tempParam2 = (int)stUserCard.GetAtk();
						break;
					case (int)MST_PARAM.MP:
						tempParam2 = (int)stUserCard.GetMp();
						break;
					case (int)MST_PARAM.INT:
						tempParam2 = (int)stUserCard.GetInt();
						break;
					default:
						tempParam2 = 0;
						break;
				}

				// The first qualifying card is the baseline whatever its value. Later cards
				// replace it only when strictly greater, so ties keep the earlier hand position.
				if (returnIndex == -1)
				{
					returnIndex = n;
					tempParam = tempParam2;

				}
				else
				{
					if (tempParam2 > tempParam)
					{
						tempParam = tempParam2;
						returnIndex = n;
					}
				}

			}
		}

		return returnIndex;//選ばれなかったときは-1になる
	}

	//指定したカードを探し、そのインデックスを返す
	private int GetHaveCardType(int cardType)
	{
		int n;

		int index = -1;

		T_UserCardRecord stUserCard;

		// Returns the first card in hand order that is both affordable and of the given action
		// type, or -1.
		for (n = 0; n < m_PlayerState[m_turnPlayer].m_have.Count; n++)
		{
			stUserCard = m_PlayerState[m_turnPlayer].m_have[n];

			if (m_PlayerState[m_turnPlayer].m_mana >= SingletonMonoBehaviour<DB_M_Card>.Instance.Get(stUserCard.card_id).cost)
			{

				if (SingletonMonoBehaviour<DB_M_Card>.Instance.Get(stUserCard.card_id).action_type_id == cardType)
				{
					index = n;

					break;
				}

			}
		}

		return index;
	}

	//-------------------------------------------------------------------------->

	//スキル種類
	protected struct SkillLit
	{
		/// <summary>
		/// Leader skill id looked up in DB_M_LeaderSkill. The default 0 is left in any slot that is
		/// never filled.
		/// </summary>
		public int skillID;
		/// <summary>
		/// 0 is the local player and 1 the enemy. This decides whose state a start-of-battle skill
		/// changes and which side's cards a card skill affects.
		/// </summary>
		public int player;//スキルを持っているプレイヤー
		/// <summary>
		/// Used by IDENTITY_PARAM_UP when its effect_param_1 is 0. Enemy slots set it to 0.
		/// </summary>
		public long userCardId;//指定したカードに使われるスキルの場合、カードのユーザーID
	}


	protected SkillLit[] GetSkillLit()
	{
		// There are always four slots in fixed order: 0 own deck leader, 1 friend card, 2 and 3
		// the stage's two enemy skills. Both ExecLeaderSkill...All loops rely on this count.
		SkillLit[] listSkill = new SkillLit[4];


		// The user's deck list is fetched on every call. m_useDeckID is treated as 1-based, hence
		// the - 1 below.
		List<T_UserDeckRecord> m_UserDeck = SingletonMonoBehaviour<DB_T_UserDeck>.Instance.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);


		listSkill[0].skillID = m_UserDeck[m_useDeckID - 1].GetLeaderSkill();
		listSkill[0].player = 0;
		listSkill[0].userCardId = m_UserDeck[m_useDeckID - 1].user_card_id_1;//スキルを持っているカード

		// With no friend card, slot 1 keeps its default zeros.
		if (m_friendCard != null)
		{
			listSkill[1].skillID = m_friendCard.leader_skill_id;
			listSkill[1].player = 0;
			listSkill[1].userCardId = m_friendCard.id;//スキルを持っているカード
		}

		listSkill[2].skillID = m_stageRecord.leader_skill_id_1;
		listSkill[2].player = 1;//敵
		listSkill[2].userCardId = 0;

		listSkill[3].skillID = m_stageRecord.leader_skill_id_2;
		listSkill[3].player = 1;//敵
		listSkill[3].userCardId = 0;

		return listSkill;
	}

	//バトル開始時に動くリーダースキル
	protected void ExecLeaderSkillGameStartALL()
	{
		int n;

		SkillLit[] listSkill = GetSkillLit();


		// The skills run in slot order, and each result is ignored. Order matters for BASE_HP_UP,
		// which refills life to the new max. An enemy BASE_HP_UP in slot 2 or 3 therefore restores
		// the life that a player DIRECT_ATTACK from slot 0 or 1 removed.
		for (n = 0; n < 4; n++)
		{

			ExecLeaderSkillGameStart(listSkill[n]);
		}

	}

	//リーダースキルを実行する
	private bool ExecLeaderSkillGameStart(SkillLit stSkill)
	{
		// True only when one of the handled effect types changed state. An unknown skill id or an
		// unhandled effect type returns false.
		bool execFlag = false;

		int enemyPlayer;

		//このスキルを使ったプレイヤーなら
		if (stSkill.player == 0)
		{//プレイヤー（自分）が使う
			// The opposing side is only used by DIRECT_ATTACK.
			enemyPlayer = 1;//敵
		}
		else
		{//敵が使う
			enemyPlayer = 0;//プレイヤー（自分）
		}

		M_LeaderSkillRecord stM_LeaderSkill = SingletonMonoBehaviour<DB_M_LeaderSkill>.Instance.Get(stSkill.skillID);

		if (stM_LeaderSkill == null)
		{
			return false;
		}


		switch ((LEADER_SKILL_TYPE)stM_LeaderSkill.effect_type_id)
		{
			case LEADER_SKILL_TYPE.BASE_DEFENCE_UP:
				// Flat additions of effect_param_1 to the owner's values, with no scaling.
				m_PlayerState[stSkill.player].m_defence += stM_LeaderSkill.effect_param_1;
				execFlag = true;
				break;
			case LEADER_SKILL_TYPE.MANA_RECOVER_UP:
				m_PlayerState[stSkill.player].m_recaverMana += stM_LeaderSkill.effect_param_1;
				execFlag = true;
				break;
			case LEADER_SKILL_TYPE.MANA_UP:
				m_PlayerState[stSkill.player].m_mana += stM_LeaderSkill.effect_param_1;

				// Mana is the only flat effect here that also refreshes its on-screen number.
				m_numStateMana[stSkill.player].Setvalue(m_PlayerState[stSkill.player].m_mana);

				execFlag = true;
				break;
			case LEADER_SKILL_TYPE.DIRECT_ATTACK:
				// Damage is a share of the opponent's max life, computed by MathSup.IntMulFX with
				// effect_param_1, and then shown through GetLife().
				m_PlayerState[enemyPlayer].m_life -= MathSup.IntMulFX(m_PlayerState[enemyPlayer].m_lifeMax, (int)stM_LeaderSkill.effect_param_1);

				m_numStateLife[enemyPlayer].Setvalue(m_PlayerState[enemyPlayer].GetLife());

				execFlag = true;
				break;
			case LEADER_SKILL_TYPE.RECOVER_DECK_UP:
				// This subtracts a scaled share of m_recoverDeck from itself, so this effect
				// lowers that value rather than raising it.
				m_PlayerState[stSkill.player].m_recoverDeck -= MathSup.IntMulFX(m_PlayerState[stSkill.player].m_recoverDeck, stM_LeaderSkill.effect_param_1);
				execFlag = true;
				break;
			case LEADER_SKILL_TYPE.DROP_UP:
				// This adds a scaled share of m_drop to itself.
				m_PlayerState[stSkill.player].m_drop += MathSup.IntMulFX(m_PlayerState[stSkill.player].m_drop, stM_LeaderSkill.effect_param_1);
				execFlag = true;
				break;
			case LEADER_SKILL_TYPE.BASE_HP_UP:
				m_PlayerState[stSkill.player].m_lifeMax += MathSup.IntMulFX(m_PlayerState[stSkill.player].m_lifeMax, (int)stM_LeaderSkill.effect_param_1);
				// Current life is set to the new max, which also erases any earlier damage.
				m_PlayerState[stSkill.player].m_life = m_PlayerState[stSkill.player].m_lifeMax;

				m_numStateLife[stSkill.player].Setvalue(m_PlayerState[stSkill.player].GetLife());
				m_numStateMaxLife[stSkill.player].Setvalue(m_PlayerState[stSkill.player].GetLifeMac());

				execFlag = true;
				break;
		}

		return execFlag;
	}

	//カードオブジェクト生成時に動くリーダースキル
	protected void ExecLeaderSkillCardObjCreateAll(CardIconObject cardObj, int cardPlayer)
	{
		int n;

		// Card stat leader skills are not applied before the tutorial reaches DECK_02.
		if (SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().tuto_state < (int)TUTO_STATE.DECK_02)
		{
			return;
		}

		// The skill list is rebuilt for every card object created.
		SkillLit[] listSkill = GetSkillLit();

		// Every one of the four skills is tried on the card. A card that matches several skills
		// gets each multiplier in turn, each applied to the value read back at that moment.
		for (n = 0; n < 4; n++)
		{

			ExecLeaderSkillCardObjCreate(listSkill[n], cardObj, cardPlayer);
		}

	}

	//カードのパラメータを変えるリーダースキルを実行する
	private bool ExecLeaderSkillCardObjCreate(SkillLit stSkill, CardIconObject cardObj, int cardPlayer)
	{
		// No case below sets this flag, so the method returns false whether or not a stat was
		// changed.
		bool execFlag = false;

		M_LeaderSkillRecord stM_LeaderSkill = SingletonMonoBehaviour<DB_M_LeaderSkill>.Instance.Get(stSkill.skillID);

		if (stM_LeaderSkill == null)
		{
			return false;
		}

		switch ((LEADER_SKILL_TYPE)stM_LeaderSkill.effect_type_id)
		{
			case LEADER_SKILL_TYPE.TRIBE_PARAM_UP:
				// effect_param_1 is tested against the card's tribe_id with
				// BattleDefine.CheckBitDec. effect_param_2 is a bit set choosing which of
				// hp/atk/mp/int are scaled. effect_param_3 is the multiplier.
				if (BattleDefine.CheckBitDec((int)stM_LeaderSkill.effect_param_1, cardObj.m_masterData.tribe_id))
				{
					// Only cards on the skill owner's side are boosted.
					if (stSkill.player == cardPlayer)
					{
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.HP))
						{
							// Tribe effects multiply by the float from MathSup.FxToFloat. The
							// aura, identity and group cases use MathSup.IntMulFX instead.
							cardObj.m_userData.SetOverrideParam("hp", cardObj.m_userData.GetHp() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.ATK))
						{
							cardObj.m_userData.SetOverrideParam("atk", cardObj.m_userData.GetAtk() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.MP))
						{
							cardObj.m_userData.SetOverrideParam("mp", cardObj.m_userData.GetMp() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.INT))
						{
							cardObj.m_userData.SetOverrideParam("int", cardObj.m_userData.GetInt() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
					}
				}
				break;
			case LEADER_SKILL_TYPE.AURA_PARAM_UP:
				// The same pattern as the tribe case, matched on aura_id.
				if (BattleDefine.CheckBitDec((int)stM_LeaderSkill.effect_param_1, cardObj.m_masterData.aura_id))
				{
					if (stSkill.player == cardPlayer)
					{
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.HP))
						{
							cardObj.m_userData.SetOverrideParam("hp", MathSup.IntMulFX(cardObj.m_userData.GetHp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.ATK))
						{
							cardObj.m_userData.SetOverrideParam("atk", MathSup.IntMulFX(cardObj.m_userData.GetAtk(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.MP))
						{
							cardObj.m_userData.SetOverrideParam("mp", MathSup.IntMulFX(cardObj.m_userData.GetMp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.INT))
						{
							cardObj.m_userData.SetOverrideParam("int", MathSup.IntMulFX(cardObj.m_userData.GetInt(), stM_LeaderSkill.effect_param_3));
						}
					}
				}
				break;
			case LEADER_SKILL_TYPE.IDENTITY_PARAM_UP:
				// With effect_param_1 of 0, only the skill's own card (matching user card id) is
				// boosted. Any other value matches every card whose card_id equals it.
				if ((stM_LeaderSkill.effect_param_1 == 0 && stSkill.userCardId == cardObj.m_userData.id) || (stM_LeaderSkill.effect_param_1 == cardObj.m_userData.card_id))
				{
					if (stSkill.player == cardPlayer)
					{
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.HP))
						{
							cardObj.m_userData.SetOverrideParam("hp", MathSup.IntMulFX(cardObj.m_userData.GetHp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.ATK))
						{
							cardObj.m_userData.SetOverrideParam("atk", MathSup.IntMulFX(cardObj.m_userData.GetAtk(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.MP))
						{
							cardObj.m_userData.SetOverrideParam("mp", MathSup.IntMulFX(cardObj.m_userData.GetMp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.INT))
						{
							cardObj.m_userData.SetOverrideParam("int", MathSup.IntMulFX(cardObj.m_userData.GetInt(), stM_LeaderSkill.effect_param_3));
						}
					}
				}
				break;
			case LEADER_SKILL_TYPE.CARD_GROUP_PARAM_UP:
				// The group match is a plain equality with group_id, with no bit test.
				if (stM_LeaderSkill.effect_param_1 == cardObj.m_masterData.group_id)
				{
					if (stSkill.player == cardPlayer)
					{
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.HP))
						{
							cardObj.m_userData.SetOverrideParam("hp", MathSup.IntMulFX(cardObj.m_userData.GetHp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.ATK))
						{
							cardObj.m_userData.SetOverrideParam("atk", MathSup.IntMulFX(cardObj.m_userData.GetAtk(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.MP))
						{
							cardObj.m_userData.SetOverrideParam("mp", MathSup.IntMulFX(cardObj.m_userData.GetMp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.INT))
						{
							cardObj.m_userData.SetOverrideParam("int", MathSup.IntMulFX(cardObj.m_userData.GetInt(), stM_LeaderSkill.effect_param_3));
						}
					}
				}
				break;
			case LEADER_SKILL_TYPE.ENEMY_TRIBE_PARAM_UP:
				if (BattleDefine.CheckBitDec((int)stM_LeaderSkill.effect_param_1, cardObj.m_masterData.tribe_id))
				{
					// The ENEMY_ variants change cards on the side opposite the skill owner.
					if (stSkill.player != cardPlayer)
					{
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.HP))
						{
							cardObj.m_userData.SetOverrideParam("hp", cardObj.m_userData.GetHp() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.ATK))
						{
							cardObj.m_userData.SetOverrideParam("atk", cardObj.m_userData.GetAtk() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.MP))
						{
							cardObj.m_userData.SetOverrideParam("mp", cardObj.m_userData.GetMp() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.INT))
						{
							cardObj.m_userData.SetOverrideParam("int", cardObj.m_userData.GetInt() * MathSup.FxToFloat(stM_LeaderSkill.effect_param_3));
						}
					}
				}
				break;
			case LEADER_SKILL_TYPE.ENEMY_AURA_PARAM_UP:
				if (BattleDefine.CheckBitDec((int)stM_LeaderSkill.effect_param_1, cardObj.m_masterData.aura_id))
				{
					if (stSkill.player != cardPlayer)
					{
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.HP))
						{
							cardObj.m_userData.SetOverrideParam("hp", MathSup.IntMulFX(cardObj.m_userData.GetHp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.ATK))
						{
							cardObj.m_userData.SetOverrideParam("atk", MathSup.IntMulFX(cardObj.m_userData.GetAtk(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.MP))
						{
							cardObj.m_userData.SetOverrideParam("mp", MathSup.IntMulFX(cardObj.m_userData.GetMp(), stM_LeaderSkill.effect_param_3));
						}
						if (BattleDefine.CheckBit((int)stM_LeaderSkill.effect_param_2, (int)MST_PARAM.INT))
						{
							cardObj.m_userData.SetOverrideParam("int", MathSup.IntMulFX(cardObj.m_userData.GetInt(), stM_LeaderSkill.effect_param_3));
						}
					}
				}

				break;
		}

		return execFlag;
	}

	//コンソールスキルを使う
	protected bool ExecSkillConsole(int squareX, int squareY)
	{
		//コンソールマークを無効化してマナを得る

		for (int n = 0; n < 7; n++)
		{

			// Scans every square; only squares holding one of the turn player's units are
			// considered.
			for (int mY = 0; mY < 3; mY++)
			{

				if (m_Square[n, mY].m_unit != null)
				{
					if (m_Square[n, mY].m_unit.GetPlayer() == m_turnPlayer)
					{
						// Each enabled mark under an own unit is switched off and grants 1 mana.
						// For example, three marked own units give +3 mana.
						if (m_Square[n, mY].m_imgMark.enabled)
						{

							m_Square[n, mY].m_imgMark.enabled = false;//マークを無効化する
							m_PlayerState[m_turnPlayer].m_mana += (1);


						}
					}
				}
			}

		}

		// The mana is added before ConsoleSkill runs with true, and its result is returned.
		return ConsoleSkill(squareX, squareY, true);
	}

	//コンソールスキルを使える状態かチェックする
	private bool CheckConsoleSkill(int squareX, int squareY)
	{
		// The same ConsoleSkill call is made with false, as a check before ExecSkillConsole.
		return ConsoleSkill(squareX, squareY, false);//チェックのみ

	}


}

/*
 * Resolves a unit's skill on the 7-by-3 battle board and defines the board-side helper types it
 * uses. ExecSkill looks up the skill record for the unit on a square and branches on its effect
 * type. Some branches change the caster or the player state directly. Others hand a per-square
 * callback to ChaeckAtkArea, which walks the skill's area and counts how many squares the callback
 * accepted. When GameWork.BattleWork.m_isContinue is set, particles are skipped and Timer
 * completes at once, so a continued battle moves on without waiting, and PlayerState.Draw replays
 * draw indices from the saved battle log instead of rolling them. GameSquare holds the unit, card
 * icon and trap for one cell, Timer gates scene waits, and PlayerState tracks life, mana and the
 * card lists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

// バトルメインシーン
public partial class BattleMainScene : MainSceneBase
{
	// スキルの実行
	public bool	ExecSkill( int h, int v )
	{
		// h indexes the column and v the row of m_Square; the square must hold a unit, because
		// unit is dereferenced without a null check.
		GameUnitObject	unit	= m_Square[ h, v ].m_unit;
		// Returns false with no effect when the unit's granted effects forbid skills. Every other
		// path returns true, including skill types with no case below and cases whose conditions
		// all fail.
		if( unit.GetGrantEffect().IsUseSkill() == false ) {
			return false;
		}

		// record.effect_type_id selects the branch, and the effect_param fields mean different
		// things in each case, so check a case's own use of them before editing a record.
		M_SkillRecord	record	= SingletonMonoBehaviour<DB_M_Skill>.Instance.Get( unit.GetSkillId() );
		switch( (SKILL_TYPE)record.effect_type_id ) {
		case SKILL_TYPE.PARAM_UP:
			// The sign of effect_param_2 picks the side: positive targets the turn player's units
			// with the up particle, negative targets the opponent's units with the down particle,
			// and zero matches neither. Params 3 and 4 are bit filters on aura and tribe, param 5
			// is an exact group id, and 0 in any of them turns that filter off.
			ChaeckAtkArea( record.range_type_id, h, v, string.Empty, ( GameSquare sq ) => {
				if( sq.m_unit != null ) {
					if( ( record.effect_param_2 > 0 && sq.m_unit.GetPlayer() == m_turnPlayer ) || ( 0 > record.effect_param_2 && sq.m_unit.GetPlayer() != m_turnPlayer ) ) {
						if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.aura_id ) || record.effect_param_3 == 0 ) {
							if( BattleDefine.CheckBitDec( record.effect_param_4, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_4 == 0 ) {
								if( record.effect_param_5 == sq.m_unit.m_masterData.group_id || record.effect_param_5 == 0 ) {
									if( GameWork.BattleWork.m_isContinue == false ) {
										if( record.effect_param_2 > 0 ) {
											SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
										} else {
											SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_DN, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
										}
									}
									sq.m_unit.GetGrantEffect().AddSkill( record.id );
								}
							}
						}
					}
				}
				// Always false, so no square counts toward the area's target limit and every
				// square of the area is visited.
				return false;
			} );
			break;

		case SKILL_TYPE.MANA_RESET:
			// Both players' mana is set to effect_param_1. For example, with param 3 and mana of 5
			// and 3, both players end at 3.
			if( m_PlayerState[ 0 ].m_mana != record.effect_param_1 || m_PlayerState[ 1 ].m_mana != record.effect_param_1 ) {
				m_PlayerState[ 0 ].m_mana	= record.effect_param_1;
				m_PlayerState[ 1 ].m_mana	= record.effect_param_1;
			}
			break;

		case SKILL_TYPE.CHANGE_RANGE:
			// Changes only the caster, by recording the skill id in its granted effects.
			unit.GetGrantEffect().AddSkill( record.id );
			if( GameWork.BattleWork.m_isContinue == false ) {
				SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
			}
			break;

		case SKILL_TYPE.UNDEAD:
			unit.GetGrantEffect().AddSkill( record.id );
			if( GameWork.BattleWork.m_isContinue == false ) {
				SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
			}
			break;

		case SKILL_TYPE.ATK_RANGE_UP:
			// Uses the same side rule as PARAM_UP, but driven by effect_param_1, with params 2 and
			// 3 as the aura and tribe filters and no group filter.
			ChaeckAtkArea( record.range_type_id, h, v, string.Empty, ( GameSquare sq ) => {
				if( sq.m_unit != null ) {
					if( ( record.effect_param_1 > 0 && sq.m_unit.GetPlayer() == m_turnPlayer ) || ( 0 > record.effect_param_1 && sq.m_unit.GetPlayer() != m_turnPlayer ) ) {
						if( BattleDefine.CheckBitDec( record.effect_param_2, sq.m_unit.m_masterData.aura_id ) || record.effect_param_2 == 0 ) {
							if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_3 == 0 ) {
								sq.m_unit.GetGrantEffect().AddSkill( record.id );
								if( GameWork.BattleWork.m_isContinue == false ) {
									if( record.effect_param_1 > 0 ) {
										SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
									} else {
										SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_DN, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
									}
								}
								// Returning true counts this square, so in a table-driven area the
								// walk stops once area.targetVal units have been affected.
								return true;
							}
						}
					}
				}
				return false;
			} );
			break;

		case SKILL_TYPE.ATTACK_MODE:
			unit.GetGrantEffect().AddSkill( record.id );
			if( GameWork.BattleWork.m_isContinue == false ) {
				SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
			}
			break;

		case SKILL_TYPE.DEFENCE_UP:
			// Uses the same filters as ATK_RANGE_UP. AddSkill here is called on the casting unit
			// once per matching square, while the particle plays on each matching square's unit.
			ChaeckAtkArea( record.range_type_id, h, v, string.Empty, ( GameSquare sq ) => {
				if( sq.m_unit != null ) {
					if( ( record.effect_param_1 > 0 && sq.m_unit.GetPlayer() == m_turnPlayer ) || ( 0 > record.effect_param_1 && sq.m_unit.GetPlayer() != m_turnPlayer ) ) {
						if( BattleDefine.CheckBitDec( record.effect_param_2, sq.m_unit.m_masterData.aura_id ) || record.effect_param_2 == 0 ) {
							if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_3 == 0 ) {
								unit.GetGrantEffect().AddSkill( record.id );
								if( GameWork.BattleWork.m_isContinue == false ) {
									if( record.effect_param_1 > 0 ) {
										SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
									} else {
										SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_DN, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
									}
								}
								return true;
							}
						}
					}
				}
				return false;
			} );
			break;

		case SKILL_TYPE.ATTACK_COUNT:
			// Acts only when effect_param_1 is positive and the square holds a turn-player unit;
			// params 3 and 4 filter aura and tribe.
			ChaeckAtkArea( record.range_type_id, h, v, string.Empty, ( GameSquare sq ) => {
				if( sq.m_unit != null && record.effect_param_1 > 0 && sq.m_unit.GetPlayer() == m_turnPlayer ) {
					if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.aura_id ) || record.effect_param_3 == 0 ) {
						if( BattleDefine.CheckBitDec( record.effect_param_4, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_4 == 0 ) {
							unit.GetGrantEffect().AddSkill( record.id );
							if( GameWork.BattleWork.m_isContinue == false ) {
								SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_PARAM_UP, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
							}
							return true;
						}
					}
				}
				return false;
			} );
			break;

		case SKILL_TYPE.LINE_CHANGE:
			{
				// An effect_param_1 of 1 steps the unit one row toward lower v; any other value
				// steps toward higher v. Rows wrap within 0 to 2, so v 0 stepping by -1 lands on
				// row 2 with isLoop set.
				int		dir;
				int		dstV;
				bool	isLoop	= false;
				if( record.effect_param_1 == 1 ) {
					dir		= -1;
					dstV	= v + dir;
					if( 0 > dstV ) {
						dstV	= 2;
						isLoop	= true;
					}
				} else {
					dir		= 1;
					dstV	= v + dir;
					if( dstV >= 3 ) {
						dstV	= 0;
						isLoop	= true;
					}
				}

				// Nothing happens when the destination row is occupied. Only the row changes; h
				// stays the same.
				if( m_Square[ h, dstV ].m_unit == null ) {
					GoTweenFlow	flow	= new GoTweenFlow();
					// Board data moves before any tween, so the square owns the unit at once while
					// the model animates afterward.
					m_Square[ h, dstV ].MoveSquareUnit( m_Square[ h, v ] );
					Vector3	pos;
					// A wrapping move slides the unit half a square out past its edge, snaps it
					// half a square outside the destination, then slides it in. The unit keeps the
					// same z direction both as it leaves and as it enters, and the final tween
					// starts just after the warp.
					if( isLoop ) {
						pos		= unit.transform.localPosition;
						pos.z	+= dir * -1 * GAME_SQUARE_SIZE / 2.0f;
						GoTween	twOut	= new GoTween( unit.transform, 0.25f, new GoTweenConfig().localPosition( pos, false ) );
						twOut.easeType	= GoEaseType.ExpoOut;

						pos		= m_Square[ h, dstV ].m_posWold;
						pos.z	-= dir * -1 * GAME_SQUARE_SIZE / 2.0f;
						GoTween	twWarp	= new GoTween( unit.transform, TIME_MIN, new GoTweenConfig().localPosition( pos, false ) );
						twWarp.easeType	= GoEaseType.ExpoOut;

						GoTween	twIn	= new GoTween( unit.transform, 0.15f, new GoTweenConfig().localPosition( m_Square[ h, dstV ].m_posWold, false ) );
						twIn.easeType	= GoEaseType.Linear;

						flow.insert( 0.0f, twOut ).insert( 0.25f, twWarp ).insert( 0.251f, twIn );
					} else {
						// A plain move tweens local z by one full square. z runs opposite to the
						// row step, so dir -1 adds GAME_SQUARE_SIZE.
						pos		= unit.transform.localPosition;
						pos.z	+= dir * -1 * GAME_SQUARE_SIZE;
						GoTween	twMove	= new GoTween( unit.transform, 0.5f, new GoTweenConfig().localPosition( pos, false ) );
						twMove.easeType	= GoEaseType.ExpoOut;
						flow.insert( 0.0f, twMove );
					}
					flow.play();
					BattleDefine.PlaySE( "0004", 0.0f );
				}
			}
			break;

		case SKILL_TYPE.BASE_RECOVER:
			// Heals only when the turn player is below max life; otherwise there is no camera
			// move, sound or wait.
			if( m_PlayerState[ m_turnPlayer ].m_life != m_PlayerState[ m_turnPlayer ].m_lifeMax ) {
				CloseHeader( CONSOLE_ANIME_TIME );
				CloseExButton( CONSOLE_ANIME_TIME );
				Vector3	camPos	= m_battleCamera.GetDefaultPos();
				camPos.z	= 0.0f;
				// The heal runs in the camera's arrival callback, so the life display changes once
				// the camera is in place. The header and extra button reopen only after the camera
				// has returned to default.
				m_battleCamera.Move( camPos, new Vector3( -6.0f, 0.0f, 0.0f ), 0.5f, BattleDefine.PTCL_ANIME_TIME_SKILL, GoEaseType.QuadOut, () => {
					// SubLife with a negative amount adds life, scaled from max life by
					// MathSup.FxToFloat(effect_param_1) and truncated by the int cast. If that
					// factor is 0.5 with a max of 10, 5 is restored, and SubLife clamps the result
					// to m_lifeMax.
					m_PlayerState[ m_turnPlayer ].SubLife( -(int)( m_PlayerState[ m_turnPlayer ].m_lifeMax * MathSup.FxToFloat( record.effect_param_1 ) ) );
					m_numStateLife[ m_turnPlayer ].Setvalue( m_PlayerState[ m_turnPlayer ].GetLife() );
					m_battleCamera.MoveToDefault( 0.5f, 2.0f, () => {
						OpenHeader( CONSOLE_ANIME_TIME );
						OpenExButton( CONSOLE_ANIME_TIME );
					} );
				} );
				if( GameWork.BattleWork.m_isContinue == false ) {
					SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_BASE_RECOVER, null, new Vector3( -4.62f, 1.0f, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
				}
				// The scene timer waits out the particle plus 3 seconds, or finishes immediately
				// in continue mode.
				m_Timer.SetTime( BattleDefine.PTCL_ANIME_TIME_SKILL + 3.0f );
				BattleDefine.PlaySE( "0013", 0.0f );
			}
			break;

		case SKILL_TYPE.DIRECT_ATTACK:
			// Deals a flat effect_param_1 damage to each filtered enemy unit, up to the area's
			// target count. ChaeckAtkArea plays the sound once after the walk.
			ChaeckAtkArea( record.range_type_id, h, v, "0003", ( GameSquare sq ) => {
				if( sq.m_unit != null && sq.m_unit.GetPlayer() != m_turnPlayer ) {
					if( BattleDefine.CheckBitDec( record.effect_param_2, sq.m_unit.m_masterData.aura_id ) || record.effect_param_2 == 0 ) {
						if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_3 == 0 ) {
							int	val	= record.effect_param_1;
							if( GameWork.BattleWork.m_isContinue == false ) {
								SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_BASE_DAMAGE_S, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
							}
							// Damage is deferred by the particle time so it lands with the effect.
							// val is read into a local first, so the closure holds the amount
							// computed here.
							sq.m_unit.SetDelayAct( ( GameUnitObject gameUnit ) => {
								gameUnit.Damage( val );
							}, BattleDefine.PTCL_ANIME_TIME_SKILL );
							m_Timer.SetTime( BattleDefine.PTCL_ANIME_TIME_SKILL + 1.0f );
							return true;
						}
					}
				}
				return false;
			} );
			break;

		case SKILL_TYPE.PERCENT_ATTACK:
			ChaeckAtkArea( record.range_type_id, h, v, "0003", ( GameSquare sq ) => {
				if( sq.m_unit != null && sq.m_unit.GetPlayer() != m_turnPlayer ) {
					if( BattleDefine.CheckBitDec( record.effect_param_2, sq.m_unit.m_masterData.aura_id ) || record.effect_param_2 == 0 ) {
						if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_3 == 0 ) {
							// The damage value is the caster's attack against this target, scaled
							// by FxToFloat(effect_param_1) and then rounded by MathSup.FloatToInt.
							// If GetAtk gives 40 and the factor is 0.25, val is 10.
							int	val	= MathSup.FloatToInt( unit.GetAtk( sq.m_unit ) * MathSup.FxToFloat( record.effect_param_1 ) );
							if( GameWork.BattleWork.m_isContinue == false ) {
								SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_BASE_DAMAGE_S, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
							}
							sq.m_unit.SetDelayAct( ( GameUnitObject gameUnit ) => {
								gameUnit.Damage( val );
							}, BattleDefine.PTCL_ANIME_TIME_SKILL );
							m_Timer.SetTime( BattleDefine.PTCL_ANIME_TIME_SKILL + 1.0f );
							return true;
						}
					}
				}
				return false;
			} );
			break;

		case SKILL_TYPE.HP_RECOVER:
			ChaeckAtkArea( record.range_type_id, h, v, "0013", ( GameSquare sq ) => {
				if( sq.m_unit != null && sq.m_unit.GetPlayer() == m_turnPlayer ) {
					if( BattleDefine.CheckBitDec( record.effect_param_2, sq.m_unit.m_masterData.aura_id ) || record.effect_param_2 == 0 ) {
						if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_3 == 0 ) {
							if( record.effect_param_4 == sq.m_unit.m_masterData.group_id || record.effect_param_4 == 0 ) {
								// Units already at full HP are skipped and not counted, so the
								// target cap is spent only on units that can heal.
								if( sq.m_unit.GetMaxHp() > sq.m_unit.GetHp() ) {
									if( GameWork.BattleWork.m_isContinue == false ) {
										SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_RECOVER, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
									}
									sq.m_unit.SetDelayAct( ( GameUnitObject gameUnit ) => {
										gameUnit.Recover( record.effect_param_1, 0 );
									}, BattleDefine.PTCL_ANIME_TIME_SKILL );
									m_Timer.SetTime( BattleDefine.PTCL_ANIME_TIME_SKILL + 1.0f );
									return true;
								}
							}
						}
					}
				}
				return false;
			} );
			break;

		case SKILL_TYPE.MP_RECOVER:
			ChaeckAtkArea( record.range_type_id, h, v, "0013", ( GameSquare sq ) => {
				if( sq.m_unit != null && sq.m_unit.GetPlayer() == m_turnPlayer ) {
					if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.aura_id ) || record.effect_param_3 == 0 ) {
						if( BattleDefine.CheckBitDec( record.effect_param_4, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_4 == 0 ) {
							// MP is restored only to units whose action type is HEALER.
							if( sq.m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.HEALER ) {
								if( GameWork.BattleWork.m_isContinue == false ) {
									SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_RECOVER, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
								}
								sq.m_unit.SetDelayAct( ( GameUnitObject gameUnit ) => {
									gameUnit.RecoverMP( record.effect_param_1 );
								}, BattleDefine.PTCL_ANIME_TIME_SKILL );
								m_Timer.SetTime( BattleDefine.PTCL_ANIME_TIME_SKILL + 1.0f );
								return true;
							}
						}
					}
				}
				return false;
			} );
			break;

		case SKILL_TYPE.CLEAR_BAD_STATE:
			ChaeckAtkArea( record.range_type_id, h, v, "0013", ( GameSquare sq ) => {
				if( sq.m_unit != null && sq.m_unit.GetPlayer() == m_turnPlayer ) {
					if( BattleDefine.CheckBitDec( record.effect_param_3, sq.m_unit.m_masterData.aura_id ) || record.effect_param_3 == 0 ) {
						if( BattleDefine.CheckBitDec( record.effect_param_4, sq.m_unit.m_masterData.tribe_id ) || record.effect_param_4 == 0 ) {
							if( GameWork.BattleWork.m_isContinue == false ) {
								SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play( BattleDefine.PTCL_ANIME_UNIT_RECOVER, sq.m_unit.transform, new Vector3( 0.0f, CONSOLE_ANIME_TIME, 0.0f ), BattleDefine.PTCL_ANIME_TIME_SKILL );
							}
							sq.m_unit.SetDelayAct( ( GameUnitObject gameUnit ) => {
								// Clears the bad states after the particle delay, like the other
								// deferred effects.
								gameUnit.GetGrantEffect().ClearBadState();
							}, BattleDefine.PTCL_ANIME_TIME_SKILL );
							m_Timer.SetTime( BattleDefine.PTCL_ANIME_TIME_SKILL + 1.0f );
							return true;
						}
					}
				}
				return false;
			} );
			break;
		}

		return true;
	}

	// 攻撃範囲のマスに処理を行う
	private void	ChaeckAtkArea( int areaID, int baseH, int baseV, string skillSE, FuncGameSquare func )
	{
		Debug.Log( areaID );

		// count holds how many squares func accepted; only the table-driven path caps it, using
		// area.targetVal.
		int	count	= 0;
		// Area id 14 visits the whole 7-by-3 board with no cap and no mirroring by turn direction.
		if( areaID == 14 ) {
			// 全マス
			for( int h = 0; 7 > h; h++ ) {
				for( int v = 0; 3 > v; v++ ) {
					if( func( m_Square[ h, v ] ) ) {
						count++;
					}
				}
			}
		} else {
			AtkAreaWork	area	= SingletonMonoBehaviour<DB_M_AtkArea>.Instance.GetData( areaID );
			for( int i = 0; area.data.Length > i; i++ ) {
				// The check runs before each offset, so the walk stops as soon as targetVal
				// squares have accepted. A targetVal of 0 or less visits no squares.
				if( count >= area.targetVal ) {
					break;
				}
				// Offsets are relative to the caster. x is multiplied by m_turnDir so the same
				// table faces either player, and y is not mirrored. Squares for which
				// CheckSquareArea returns false are skipped.
				int	h	= baseH + area.data[ i ][ "x" ] * m_turnDir;
				int	v	= baseV + area.data[ i ][ "y" ];
				if( CheckSquareArea( h, v ) == false ) {
					continue;
				}
				if( func( m_Square[ h, v ] ) ) {
					count++;
				}
			}
		}

		// The sound plays once per call, whether or not any square accepted.
		if( string.IsNullOrEmpty( skillSE ) == false ) {
			BattleDefine.PlaySE( skillSE, 0.0f );
		}
	}

////////////////////////////////////////////////////////////////
	public class Timer
	{
		/// <summary>
		/// Seconds left before completion, counted down by WaitUpdate.
		/// </summary>
		private float		m_time	;
		private CollBack	m_onComp;

		public Timer()
		{
		}

		/// <summary>
		/// In continue mode the callback runs immediately and the time is zeroed, so the next
		/// WaitUpdate returns true. Otherwise the time and the callback are stored for WaitUpdate.
		/// </summary>
		public void	SetTime( float time, CollBack onComp = null )
		{
			if( GameWork.BattleWork.m_isContinue == false ) {
				m_time		= time;
				m_onComp	= onComp;
			} else {
				if( onComp != null ) {
					onComp();
				}
				m_time		= 0;
			}
		}

		public bool	WaitUpdate()
		{
			// Neither the time nor the callback is reset after the time reaches zero, so every
			// later call runs m_onComp again and returns true.
			m_time -= Time.deltaTime;
			if( 0 >= m_time ) {
				if( m_onComp != null ) {
					m_onComp();
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Makes the next WaitUpdate finish; any stored callback still runs there.
		/// </summary>
		public void	SetComp()
		{
			m_time		= 0;
		}

		public delegate void CollBack();
	}

	public class Trap
	{
		public int			m_badstateID	;
		public bool			m_isFloor	;
		public int			m_sprIdx	;
		public SpriteRenderer	m_srender	;

		public Trap( int badstateID, bool isFloor )
		{
			m_badstateID = badstateID;
			m_isFloor	= isFloor;

			// Loads the sprite named after the bad-state id from the bad_panel pack. The renderer
			// sits on a new root GameObject that SetTrap positions later.
			m_sprIdx	= SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack( "Sprite/Battle/bad_panel", "bad_panel_" + m_badstateID, -1 );

			GameObject go = new GameObject();
			m_srender = go.AddComponent<SpriteRenderer>();
			m_srender.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData( m_sprIdx );
		}
	}

// GameSquare

	public class GameSquare
	{
		/// <summary>
		/// Used as the local-position target for unit tweens and the trap sprite, and converted to
		/// screen space for the card effect.
		/// </summary>
		public Vector3			m_posWold		;	// 画面上の座標
		public GameUnitObject	m_unit			;	// ゲーム内ユニット
		public Transform		m_tranUI		;	// UIオブジェクトのTransform
		public BoxCollider2D	m_collider		;	// 操作エリア

		public CardIconObject	m_cardObject	;	// カードオブジェクト
		public Image			m_imgMark		;
		public Image			m_imgMasu		;

		public Trap				m_trap	;

		public	GameSquare( Vector3 posWold, Transform tranUI )
		{
			m_posWold	= posWold	;
			m_unit		= null		;
			m_tranUI	= tranUI	;
			// tranUI must carry an Image and have a child named SkillMark that has an Image, or
			// construction throws.
			m_collider	= tranUI.gameObject.GetComponent< BoxCollider2D >();
			m_cardObject= null		;
			m_imgMark	= tranUI.Find( "SkillMark" ).GetComponent< Image >();
			m_imgMark.enabled	= false;

			m_imgMasu	= tranUI.GetComponent< Image >();
		
			m_trap	= null;
		}

		/// <summary>
		/// Moves the unit, card icon and mark state from orgSquare into this square and clears them
		/// on the source. orgSquare must hold a card object, which is reparented without a null
		/// check.
		/// </summary>
		public	void	MoveSquareUnit( GameSquare orgSquare )
		{
			m_unit			= orgSquare.m_unit;
			m_cardObject	= orgSquare.m_cardObject;
			m_cardObject.transform.parent		= m_tranUI;
			m_cardObject.transform.localPosition= new Vector3( 0.0f, 0.0f, -50.0f );
			m_cardObject.transform.localScale	= new Vector3( CARD_SCALE_MASU, CARD_SCALE_MASU, CARD_SCALE_MASU );
			m_imgMark.enabled	= orgSquare.m_imgMark.enabled;

			orgSquare.m_unit			= null;
			orgSquare.m_cardObject		= null;
			orgSquare.m_imgMark.enabled	= false;
		}

	/// <summary>
	/// Lifts the card icon onto BackScreen, 64 units above the square's screen position. After the
	/// delay it tweens the scale with the relative flag, holds for 0.5 seconds, then returns the
	/// icon to the square at CARD_SCALE_MASU. Returns CARD_SCALE_MASU even when there is no card.
	/// </summary>
	public	float	SettCardEffectAttack( float delay )
	{
		if( m_cardObject != null ) {
			m_cardObject.transform.parent	= GameObject.Find( "BackScreen" ).transform;
			Vector3	pos		= SingletonMonoBehaviour<MainCamera>.Instance.WorldToScreenPoint( m_posWold );
			pos.y	+= 64.0f;
			m_cardObject.transform.localPosition= pos;

			GoTween		tw			= new GoTween( m_cardObject.transform, CONSOLE_ANIME_TIME, new GoTweenConfig().scale( new Vector3( 1.0f, 1.0f, 1.0f ), true ) );
			GoTweenChain chain		= new GoTweenChain().appendDelay( delay ).append( tw ).appendDelay( 0.5f );
			chain.setOnCompleteHandler( delegate( AbstractGoTween abs ) {
				m_cardObject.transform.parent		= m_tranUI;
				m_cardObject.transform.localPosition= new Vector3( 0.0f, 0.0f, -50.0f );
				m_cardObject.transform.localRotation= Quaternion.identity;
				m_cardObject.transform.localScale	= new Vector3( CARD_SCALE_MASU, CARD_SCALE_MASU, CARD_SCALE_MASU );
			} );
			chain.play();
			m_cardObject.gameObject.SetActive( true );
		}
		return CARD_SCALE_MASU;
	}

		/// <summary>
		/// Toggles the skill mark on an occupied square, bringing it to the front when shown; an
		/// empty square always hides it.
		/// </summary>
		public void	CheckMark()
		{
			if( m_unit != null ) {
				if ( m_imgMark.enabled ) {
					m_imgMark.enabled	= false;
				} else {
					m_imgMark.enabled	= true;
					m_imgMark.transform.SetAsLastSibling();
				}
			} else {
				m_imgMark.enabled	= false;
			}
		}

		public void	ChangeColor( int sprIndex )
		{
			m_imgMasu.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData( sprIndex );
		}

		/// <summary>
		/// Passing null resets the square image to opaque white but keeps its sprite. A trap
		/// replaces the sprite and lays its renderer flat, 0.02 above the square, at 1.25 scale.
		/// </summary>
		public void	SetTrap( Trap trap )
		{
			m_trap = trap;
			if( m_trap == null ) {
				m_imgMasu.color		= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			} else {
				m_imgMasu.sprite		= m_trap.m_srender.sprite;
				Vector3	pos				= m_posWold;
				pos.y					+= 0.02f;
				m_trap.m_srender.transform.localPosition= pos;
				m_trap.m_srender.transform.localScale	= new Vector3( 1.25f, 1.25f, 1.25f );
				m_trap.m_srender.transform.localRotation= Quaternion.Euler( 90.0f, 0.0f, 0.0f );
			}
		}
	}

// プレイヤーの状態
	public partial class PlayerState
	{
		public int					m_life			;	// ライフ
		public int					m_lifeMax		;	// ライフ最大値
		public int					m_mana			;	// 現在のマナ
		public int					m_recaverMana	;	// 回復するマナ
		public int					m_recoverDeck	;	// デッキからの回復率
		public int					m_drop			;	// 落下率
		public int					m_defence		;	// 防御力
		public int					m_cpuType		;	// CPUの考え方
		public int					m_passCount		;	// パスカウント
		public List< T_UserCardRecord >	m_deck			;	// 山札
		public List< T_UserCardRecord >	m_dust			;	// 捨札（リザルトで使う）
		public List< T_UserCardRecord >	m_have			;	// 手札
		public bool					m_isNoDame		;	// ノーダメージを許可する

		// コンストラクタ
		public	PlayerState( List< T_UserCardRecord > deck )
		{
			// m_lifeMax stays 0 until InitLife runs, and SubLife clamps life to it, so InitLife
			// must come before any SubLife.
			m_life			= 3;
			m_mana			= 3;
			m_recaverMana	= 2;
			m_recoverDeck	= 150;
			m_drop			= 10;
			m_defence		= 0;
			m_cpuType		= 0;
			m_passCount		= 999;
			m_isNoDame		= false;

			// The list itself is stored, so draws remove cards from the caller's list.
			m_deck			= deck;					// 外から受け取る
			m_dust			= new List< T_UserCardRecord >();
			m_have			= new List< T_UserCardRecord >();
		}

	// ドロー
		public	bool	Draw()
		{
			// Draws only when the deck has cards and the hand holds fewer than 5; otherwise it
			// returns false and changes nothing.
			if( 0 < m_deck.Count && 5 > m_have.Count ) {
				int n;
				// A live battle picks a random index and records it in the log. Continue mode
				// replays the next logged index, so a replay matches only when draws happen in the
				// same order.
				if( GameWork.BattleWork.m_isContinue == false ) {
					n	= UnityEngine.Random.Range( 0, m_deck.Count );
					SaveBattleLog.LogWork.AddDraw( n );
					Debug.Log( "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!draw" + m_deck[ n ].id + ", " + n );
				} else {
					n	= SaveBattleLog.LogWork.GetDraw();
					Debug.Log( ":::::::::::::::::::::::::::::::::::::::::::::::::draw" + m_deck[ n ].id + ", " + n );
				}
				// New cards go to the front of the hand.
				m_have.Insert( 0, m_deck[ n ] );
				m_deck.RemoveAt( n );
				return true;
			}

			return false;
		}

	// ドロー（チュートリアル用）
		public	bool	DrawTuto( int cardID )
		{
			// Takes the first deck card with the given card_id, with no hand-size limit, and
			// returns false when none matches.
			for( int i = 0; m_deck.Count > i; i++ ) {
				if( cardID == m_deck[ i ].card_id ) {
					m_have.Insert( 0, m_deck[ i ] );
					m_deck.RemoveAt( i );
					return true;
				}
			}

			return false;
		}

	// ダメージを受ける
		public void SubLife( int damage )
		{
			// Negative damage heals, and the result is clamped to 0 through m_lifeMax. For
			// example, life 2, max 3 and damage -5 give 3.
			m_life	-= damage;
			if( 0 > m_life ) {
				m_life = 0;
			}
			if( m_life > m_lifeMax ) {
				m_life = m_lifeMax;
			}
		}
	
	// ライフを得る
		public	int		GetLife()
		{
			return m_life;
		}

		public	int		GetLifeMac()
		{
			return m_lifeMax;
		}

	// ライフを設定
		public	void	InitLife( int val )
		{
			// Sets both current and max life, so a battle starts at full life.
			m_life		= val;
			m_lifeMax	= val;
		}
	}
}

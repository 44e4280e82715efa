/*
 * Resolves a unit's skill at a board square, decides whether it has any valid effect, and starts
 * that effect. The result says whether the skill could be used. The skill record comes from the
 * unit's skill id, and a switch on its effect type picks one of these: a row shift with a tween
 * animation, a heal of the turn player's base, or an area effect. Area effects pass a per-square
 * callback to ChaeckAtkArea, which sets the shared isExec flag. Only the row shift reads execMode.
 * The other cases apply their effects whenever a target qualifies.
 */
using UnityEngine;

public partial class BattleMainScene : MainSceneBase
{
    //スキル使用を行う
    private bool ConsoleSkill(int squareX, int squareY, bool execMode)
    {
        //コンソール使用が可能ならtrue
        bool isExec = false;
        // Captured before any board update so the tweens below still reach this unit after
        // MoveSquareUnit. The square must hold a unit, because it is dereferenced here and on the
        // skill lookup without a null check.
        GameUnitObject unit = m_Square[squareX, squareY].m_unit;

        //操作ログを保存
        if (!GameWork.BattleWork.m_isContinue)
        {
            //操作ログの登録はコンティニュー生成してしまうので行わない
            SaveBattleLog.LogWork.AddConsoleEventUseSkilll(squareX, squareY);
        }
        //使用スキル
        M_SkillRecord useSkill = SingletonMonoBehaviour<DB_M_Skill>.Instance.Get(m_Square[squareX, squareY].m_unit.GetSkillId());
        // A skill type with no case leaves isExec false, so the method returns false and does
        // nothing beyond the log entry above.
        switch ((SKILL_TYPE)useSkill.effect_type_id)
        {
            case SKILL_TYPE.LINE_CHANGE:
                int sq_Y = -1;
                int dir = 0;
                bool isCircl = false;
                // effect_param_1 == 1 shifts toward row index 0, and any other value shifts toward
                // 2. Rows 0 to 2 wrap around: from row 0 with param 1, sq_Y becomes -1 and wraps
                // to 2; from row 2 otherwise, it becomes 3 and wraps to 0. isCircl marks the wrap
                // so the animation plays differently.
                if (useSkill.effect_param_1 == 1)
                {
                    dir = -1;
                    sq_Y = squareY + dir;
                    if (0 > sq_Y)
                    {
                        //回り込ませる
                        sq_Y = 2;
                        isCircl = true;
                    }
                }
                else
                {
                    dir = 1;
                    sq_Y = squareY + dir;
                    //回り込ませる
                    if (sq_Y >= 3)
                    {
                        sq_Y = 0;
                        isCircl = true;
                    }
                }

                // The column never changes. Only the row index moves.
                int sq_X = squareX;

                //コンソール使用できるかチェック　移っていく場所が使用中か？
                if (m_Square[sq_X, sq_Y].m_unit == null)
                {
                    isExec = true;
                }
                //コンソール使用できる場合だけ近づいていく
                if (isExec && execMode)
                {
                    // With execMode false, this case only reports whether the destination square
                    // is empty and leaves the board untouched.
                    GoTweenFlow flow = new GoTweenFlow();
                    //移動先の情報を更新
                    m_Square[sq_X, sq_Y].MoveSquareUnit(m_Square[squareX, squareY]);

                    // The z offsets below use dir * -1, so the on-screen z direction is the
                    // reverse of the row index direction. For dir = 1, the unit moves toward
                    // smaller z.
                    Vector3 pos = unit.transform.localPosition;
                    //カメラに回り込むときは通常移動をさせない
                    if (isCircl)
                    {
                        //回りこまないで消える場所まで進む
                        //数値を今の値に足す
                        pos.z += dir * -1 * GAME_SQUARE_SIZE / 2;
                        // First phase of a wrap: the unit slides half a square past its current
                        // position over 0.25 seconds, toward the edge it leaves by.
                        GoTween move_circ_start = new GoTween(unit.transform, 0.25f, new GoTweenConfig().localPosition(pos));
                        move_circ_start.easeType = GoEaseType.ExpoOut;

                        //回りこませる値　向こうの画面に飛ばす処理
                        pos = m_Square[sq_X, sq_Y].m_posWold;
                        //数値を今の値に足す
                        pos.z -= dir * -1 * GAME_SQUARE_SIZE / 2;
                        // Second phase: starting from the destination's stored position, the unit
                        // is placed half a square outside it on the opposite side, in TIME_MIN
                        // seconds, so it appears to enter from the other edge.
                        GoTween move_circ_end = new GoTween(unit.transform, TIME_MIN, new GoTweenConfig().localPosition(pos));
                        move_circ_end.easeType = GoEaseType.ExpoOut;

                        //回り込んで着地アニメ
                        GoTween move_retreat_circ_start = new GoTween(unit.transform, 0.15f, new GoTweenConfig().localPosition(m_Square[sq_X, sq_Y].m_posWold));
                        move_retreat_circ_start.easeType = GoEaseType.Linear;

                        // The three tweens are sequenced by start time. The slide runs from 0 to
                        // 0.25, the jump starts at 0.25, and the final 0.15-second linear landing
                        // onto the destination starts at 0.251, just after the jump.
                        flow.insert(0, move_circ_start)
                            .insert(0.25f, move_circ_end)
                            .insert(0.251f, move_retreat_circ_start);
                    }
                    else {

                        // A plain shift moves one full square relative to the current local
                        // position rather than to the destination's stored position, over 0.5
                        // seconds.
                        pos = unit.transform.localPosition;
                        //数値を今の値に足す
                        pos.z += dir * -1 * GAME_SQUARE_SIZE;
                        GoTween move_retreat_line = new GoTween(unit.transform, 0.5f, new GoTweenConfig().localPosition(pos));
                        move_retreat_line.easeType = GoEaseType.ExpoOut;

                        flow.insert(0, move_retreat_line);
                    }

                    // Both branches play through the same flow. Only the wrap branch ends exactly
                    // on m_posWold of the destination.
                    flow.play();
                }
                break;

            // The base heal counts as usable only while the turn player's life differs from its
            // maximum. A full base returns false and nothing plays.
            case SKILL_TYPE.BASE_RECOVER:
                //コンソール使用できるならtrue
                if (m_PlayerState[m_turnPlayer].m_life != m_PlayerState[m_turnPlayer].m_lifeMax)
                {
                    isExec = true;
                    if (isExec) {
                        // The camera target keeps the default x and y but has z forced to 0.
                        Vector3 recv_pos = m_battleCamera.GetDefaultPos();//初期位置
                        recv_pos.z = 0f;

                        // The UI is closed before the camera move so the heal is shown without
                        // overlays.
                        CloseAllUI(CONSOLE_ANIME_TIME);
                        m_battleCamera.Move(
                            recv_pos,//初期位置
                            new UnityEngine.Vector3(-6f, 0f, 0f),
                            0.5f,//カメラの移動タイム
                            BattleDefine.PTCL_ANIME_TIME_SKILL,
                            GoEaseType.QuadOut,
                            () =>
                            {
                                //回復処理
                                m_PlayerState[m_turnPlayer].SubLife(-(int)(m_PlayerState[m_turnPlayer].m_lifeMax * MathSup.FxToFloat(useSkill.effect_param_1)));
                                // The heal and the life display update run in the camera callback,
                                // so they happen after the camera move rather than right away.
                                // SubLife gets a negative amount. For example, with lifeMax 1000
                                // and FxToFloat(effect_param_1) giving 0.3, the cast yields 300
                                // and SubLife(-300) is called.
                                m_numStateLife[m_turnPlayer].Setvalue(m_PlayerState[m_turnPlayer].GetLife());

                                //元の位置か次の場所に戻る
                                //引いて初期位置
                                m_battleCamera.MoveToDefault(0.5f, 2f, null);
                            }
                            );

                        if (!GameWork.BattleWork.m_isContinue)
                        {
                            //コンティニュー生成ではエフェクトを表示しない
                            SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_BASE_RECOVER, null, new Vector3(-4.62f, 1f, 0f), BattleDefine.PTCL_ANIME_TIME_SKILL);
                        }

                        //スキル使用タイムを足す
                        m_Timer.SetTime(BattleDefine.PTCL_ANIME_TIME_SKILL + 3f, null);
                    }
                }
                break;

            case SKILL_TYPE.DIRECT_ATTACK:
                // The callback runs for squares in the skill's range. It returns true for a square
                // it affected and false for any other. It writes to the method's isExec, so one
                // qualifying square is enough for a true result.
                ChaeckAtkArea(useSkill.range_type_id, squareX, squareY, string.Empty, (sq) =>
                {
                    //相手のユニットがいるマスのみ攻撃可能
                    if ((sq.m_unit != null) && (sq.m_unit.GetPlayer() != m_turnPlayer))
                    {
                        // effect_param_2 is an aura bitmask where aura_id n maps to bit n-1, and 0
                        // means no aura filter. For example, with param 5 (binary 101), aura ids 1
                        // and 3 pass and aura id 2 fails.
                        if (((useSkill.effect_param_2 & (1 << (sq.m_unit.m_masterData.aura_id - 1))) > 0) || useSkill.effect_param_2 == 0)
                        {
                            // effect_param_3 filters by tribe in the same way, with tribe_id n
                            // mapping to bit n-1 and 0 accepting all tribes.
                            if (((useSkill.effect_param_3 & (1 << (sq.m_unit.m_masterData.tribe_id - 1))) > 0) || useSkill.effect_param_3 == 0)
                            {
                                //コンソール使用できるならtrue
                                isExec = true;
                                if (isExec) {
                                    // A flat damage value, copied into a local so the delayed
                                    // action applies the amount fixed at this moment.
                                    int atk_val = useSkill.effect_param_1;
                                    if (!GameWork.BattleWork.m_isContinue)
                                    {
                                        //コンティニュー生成ではエフェクトを表示しない
                                        SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_BASE_DAMAGE_S,
                                                                                                sq.m_unit.transform, new Vector3(0f, CONSOLE_ANIME_TIME, 0f), BattleDefine.PTCL_ANIME_TIME_SKILL);
                                    }
                                    // The damage lands after PTCL_ANIME_TIME_SKILL, so it lines up
                                    // with the end of the particle effect instead of appearing
                                    // before it.
                                    sq.m_unit.SetDelayAct((gameUnit) =>
                                    {
                                        gameUnit.Damage(atk_val);
                                    }, BattleDefine.PTCL_ANIME_TIME_SKILL);

                                    //スキル使用タイムを足す
                                    m_Timer.SetTime(BattleDefine.PTCL_ANIME_TIME_SKILL + 1f, null);

                                    // The timer call above runs once for each affected square, not
                                    // once for the whole skill.
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                });
                break;

            case SKILL_TYPE.PERCENT_ATTACK:
                ChaeckAtkArea(useSkill.range_type_id, squareX, squareY, string.Empty, (sq) =>
                {
                    //相手のユニットがいるマスのみ攻撃可能
                    if ((sq.m_unit != null) && (sq.m_unit.GetPlayer() != m_turnPlayer))
                    {
                        if (((useSkill.effect_param_2 & (1 << (sq.m_unit.m_masterData.aura_id - 1))) > 0) || useSkill.effect_param_2 == 0)
                        {
                            if (((useSkill.effect_param_3 & (1 << (sq.m_unit.m_masterData.tribe_id - 1))) > 0) || useSkill.effect_param_3 == 0)
                            {
                                //コンソール使用できるならtrue
                                isExec = true;
                                if (isExec) {
                                    // Damage scales with the caster's attack against this specific
                                    // target, so it is recomputed per square. For example, an
                                    // attack of 200 and a factor of 0.5 give 100 after FloatToInt.
                                    int atk_val = MathSup.FloatToInt(unit.GetAtk(sq.m_unit) * MathSup.FxToFloat(useSkill.effect_param_1));

                                    if (!GameWork.BattleWork.m_isContinue)
                                    {
                                        //コンティニュー生成ではエフェクトを表示しない
                                        SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_BASE_DAMAGE_S,
                                                                                                sq.m_unit.transform, new Vector3(0f, CONSOLE_ANIME_TIME, 0f), BattleDefine.PTCL_ANIME_TIME_SKILL);
                                    }
                                    sq.m_unit.SetDelayAct((gameUnit) =>
                                    {
                                        gameUnit.Damage(atk_val);
                                    }, BattleDefine.PTCL_ANIME_TIME_SKILL);

                                    //スキル使用タイムを足す
                                    m_Timer.SetTime(BattleDefine.PTCL_ANIME_TIME_SKILL + 1f, null);

                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                });
                break;

            case SKILL_TYPE.HP_RECOVER:
                ChaeckAtkArea(useSkill.range_type_id, squareX, squareY, string.Empty, (sq) =>
                {
                    //味方のユニットがいるマスのみ対象
                    if ((sq.m_unit != null) && (sq.m_unit.GetPlayer() == m_turnPlayer))
                    {
                        // For support skills the aura and tribe masks move to effect_param_3 and
                        // effect_param_4, and effect_param_2 is not read. The bit mapping and the
                        // meaning of 0 are the same as for attacks.
                        if (((useSkill.effect_param_3 & (1 << (sq.m_unit.m_masterData.aura_id - 1))) > 0) || useSkill.effect_param_3 == 0)
                        {
                            if (((useSkill.effect_param_4 & (1 << (sq.m_unit.m_masterData.tribe_id - 1))) > 0) || useSkill.effect_param_4 == 0)
                            {
                                //マックスじゃないと回復できないで成功
                                if (sq.m_unit.GetMaxHp() > sq.m_unit.GetHp())
                                {
                                    isExec = true;
                                    if (!GameWork.BattleWork.m_isContinue)
                                    {
                                        //コンティニュー生成ではエフェクトを表示しない
                                        SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_RECOVER,
                                                                                                sq.m_unit.transform, new Vector3(0f, CONSOLE_ANIME_TIME, 0f), BattleDefine.PTCL_ANIME_TIME_SKILL);
                                    }
                                    sq.m_unit.SetDelayAct((gameUnit) =>
                                    {
                                        // effect_param_1 is passed as the heal amount together
                                        // with a fixed second argument of 0.
                                        gameUnit.Recover(useSkill.effect_param_1, 0);
                                    }, BattleDefine.PTCL_ANIME_TIME_SKILL);

                                    //スキル使用タイムを足す
                                    m_Timer.SetTime(BattleDefine.PTCL_ANIME_TIME_SKILL + 1f, null);

                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                });
                break;

            case SKILL_TYPE.MP_RECOVER:
                ChaeckAtkArea(useSkill.range_type_id, squareX, squareY, string.Empty, (sq) =>
                {
                    //味方のユニットがいるマスのみ対象
                    if ((sq.m_unit != null) && (sq.m_unit.GetPlayer() == m_turnPlayer))
                    {
                        if (((useSkill.effect_param_3 & (1 << (sq.m_unit.m_masterData.aura_id - 1))) > 0) || useSkill.effect_param_3 == 0)
                        {
                            if (((useSkill.effect_param_4 & (1 << (sq.m_unit.m_masterData.tribe_id - 1))) > 0) || useSkill.effect_param_4 == 0)
                            {
                                // Only healers regain MP; others in range
                                // are skipped and do not make the skill usable.
                                if (sq.m_unit.m_masterData.action_type_id == (int)CARD_ACTION_TYPE.HEALER)
                                {
                                    isExec = true;
                                    if (!GameWork.BattleWork.m_isContinue)
                                    {
                                        //コンティニュー生成ではエフェクトを表示しない
                                        SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_RECOVER,
                                                                                                sq.m_unit.transform, new Vector3(0f, CONSOLE_ANIME_TIME, 0f), BattleDefine.PTCL_ANIME_TIME_SKILL);
                                    }
                                    sq.m_unit.SetDelayAct((gameUnit) =>
                                    {
                                        // effect_param_1 is the MP amount, applied after the same
                                        // delay as the particle effect.
                                        gameUnit.RecoverMP(useSkill.effect_param_1);
                                    }, BattleDefine.PTCL_ANIME_TIME_SKILL);

                                    //スキル使用タイムを足す
                                    m_Timer.SetTime(BattleDefine.PTCL_ANIME_TIME_SKILL + 1f, null);

                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                });
                break;

            case SKILL_TYPE.CLEAR_BAD_STATE:
                ChaeckAtkArea(useSkill.range_type_id, squareX, squareY, string.Empty, (sq) =>
                {
                    //味方のユニットがいるマスのみ対象
                    if ((sq.m_unit != null) && (sq.m_unit.GetPlayer() == m_turnPlayer))
                    {
                        if (((useSkill.effect_param_3 & (1 << (sq.m_unit.m_masterData.aura_id - 1))) > 0) || useSkill.effect_param_3 == 0)
                        {
                            if (((useSkill.effect_param_4 & (1 << (sq.m_unit.m_masterData.tribe_id - 1))) > 0) || useSkill.effect_param_4 == 0)
                            {
                                if (!GameWork.BattleWork.m_isContinue)
                                {
                                    //コンティニュー生成ではエフェクトを表示しない
                                    SingletonMonoBehaviour<PtclAControlerMng>.Instance.Play(BattleDefine.PTCL_ANIME_UNIT_RECOVER,
                                                                                            sq.m_unit.transform, new Vector3(0f, CONSOLE_ANIME_TIME, 0f), BattleDefine.PTCL_ANIME_TIME_SKILL);
                                }
                                // Unlike the HP and MP heals, any ally that passes the filters
                                // counts as a success, whether or not it has a bad state to clear.
                                isExec = true;
                                sq.m_unit.SetDelayAct((gameUnit) =>
                                {
                                    gameUnit.GetGrantEffect().ClearBadState();
                                }, BattleDefine.PTCL_ANIME_TIME_SKILL);

                                //スキル使用タイムを足す
                                m_Timer.SetTime(BattleDefine.PTCL_ANIME_TIME_SKILL + 1f, null);

                                return true;
                            }
                        }
                    }
                    return false;
                });
                break;
        }

        // The result is true if the row shift found an empty destination, the base was below
        // maximum life, or at least one square in range passed its callback's checks.
        return isExec;
    }
}

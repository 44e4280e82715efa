/*
 * Declares the battle scene's scene, turn and special-mode state enums, and adds to the nested
 * player state the full heal and the return of dust cards to the deck for a life cost. Deck
 * recovery reads the same recovery cost field that its availability check tests.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;



// =================================================================
/// <summary>
/// バトルメイン
/// </summary>
/// <Granite standardMenuTop="Battle" standardMenu="メインバトル" />
public partial class BattleMainScene : MainSceneBase
{
    // =================================================================
    /// <summary>
    /// シーンステート
    /// </summary>
    protected enum SCENE_STATE
    {
        /// <summary>
        /// NUM comes after the real states and has no explicit value, so it equals their count (7).
        /// </summary>
        NONE,
        GAME_START,
        GAME_MAIN,
        GAME_DONT_RUNNING,
        GAME_END,
        RESULT,
        SEND_DATA,
        NUM,
    }

    /// <summary>
    /// ターンステート
    /// </summary>
    protected enum TURN_STATE
    {
        TURN_START,
        CHACK_DECK,
        MAIN_CONSOLE,
        CARD_SET_UP,
        ACT_START,
        GIVE_UP,
        CARD_DUST,
        CARD_DETAILE,
        PASS,
        ITEM,
        SKILL_CONSOLE,
        UNIT_MOVE,
        BOOST,
        RECAVERY,
        BASE_ATTACK,
        UNIT_ATTACK,
        UNIT_COUNTER_ATTACK,
        USE_COIN,
        TURN_END,
    }

    protected enum SPECIAL_MODE
    {
        NORMAL,
        MANA_X_2,
    }

    public partial class PlayerState
    {
        /// <summary>
        /// 最大回復
        /// </summary>
        public void RecoverMax()
        {
            m_life = m_lifeMax;
        }

        /// <summary>
        /// 回復デッキからカードを復帰
        /// </summary>
        public void RecoveryDeckFromDust()
        {
            // Cards go back to the deck in dust order; the dust list is cleared only after the
            // loop, not while it is being iterated.
            foreach( var d in m_dust )
            {
                m_deck.Add( d );
            }

            m_dust.Clear();
            // The recovery is paid for with m_recoverDeck points of life.
            SubLife( m_recoverDeck );
        }

        /// <summary>
        /// ダストから復帰可能か
        /// </summary>
        /// <returns></returns>
        public bool IsEnableRecoveryDeckFromDust()
        {
            // A cost of -1 means recovery is unavailable; life must be strictly above the cost
            // (life 5 with cost 5 is refused), and dust must hold at least one card.
            return -1 != m_recoverDeck && m_life > m_recoverDeck && m_dust.Count > 0;
        }
    }

    /// <summary>
    /// Signature for callbacks that test one GameSquare and return a bool.
    /// </summary>
    private delegate bool FuncGameSquare( GameSquare sq );
}

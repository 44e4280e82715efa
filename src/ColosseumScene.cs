/*
 * Drives the colosseum screen. It loads colosseum data and the user's decks from the server,
 * builds the rank and trade lists, and shows the user's points and a battle-count gauge for each
 * category. SceaneStart runs the requests in sequence and wires the list buttons to SetBattleRank
 * and OnTradeBtn. Picking a rank stores it and slides in the deck dialog; OnBattleStart then sends
 * the rank and deck and, on success, fills GameWork.BattleWork and switches to the battle scene.
 * The left and right buttons cycle the selected category, which both the gauge and the rank-list
 * filter use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class ColosseumScene : MainSceneBase
{
    private const float UI_ANIM_TIME = 0.5f;
    public ColosseumBattleRankList battleRankList;
    public ColosseumTradeList tradeList;
    public DeckSelector deckSelectorObject;
    public Transform deckDialog;
    public Text textHavePoint;
    public Image imgCountGauge;
    public Image imgBoard;
    public Image inputMaskBattleOpen;
    private WWW_Array m_www;

    bool isBlinkEmptyIcon;

    /// <summary>
    /// -1 means no rank has been picked, and OnBattleStart does nothing while it stays -1.
    /// </summary>
    private int m_selectRank;
    /// <summary>
    /// Zero-based; the rank-list filter and the gauge add one to it before comparing it with node
    /// categories or sprite names.
    /// </summary>
    private int m_selectCategory;
    /// <summary>
    /// Number of categories the left and right buttons cycle through; SetGauge has cases only for
    /// categories 1 and 2.
    /// </summary>
    private int m_categoryMax;

    //---------------------------------------------------------------
    override protected void SceaneAwake()
    {
        m_www = this.gameObject.AddComponent< WWW_Array >();
        m_selectRank = -1;
        m_selectCategory = 0;
        m_categoryMax = 2;
    }

    //---------------------------------------------------------------
    override protected System.Collections.IEnumerator SceaneStart()
    {
        // Responses land in m_www.m_Dict, which each later request overwrites, so the colosseum
        // fields are read before the deck request below.
        yield return m_www.Access( GameDefine.URL_DOMAIN_API + "colosseum/get_colosseum_data", true );

        battleRankList.SetList( ( System.Collections.IList )m_www.m_Dict[ "battle_rank" ], SetBattleRank );
        tradeList.SetList( ( System.Collections.IList )m_www.m_Dict[ "trade" ], OnTradeBtn );

        // The user record is added here before it is read back below and in SetGauge.
        SingletonMonoBehaviour< DB_T_UserColosseum >.Instance.Add( ( Dictionary< string, object > )m_www.m_Dict[ "user" ] );
        T_UserColosseumRecord recUser = SingletonMonoBehaviour< DB_T_UserColosseum >.Instance.Get( SingletonMonoBehaviour< DB_T_UserData >.Instance.m_indexMine );
        textHavePoint.text = recUser.point + "P";

        SetGauge();

        // Both panels start hidden, pushed off to the right almost instantly.
        battleRankList.Close( 0.001f );
        tradeList.Close( 0.001f );

        // The mask blocks touches only while the gauge slides, so it starts out letting input
        // through.
        inputMaskBattleOpen.raycastTarget = false;


        //-------------------------------------

        yield return StartCoroutine( m_www.Access( GameDefine.URL_DOMAIN_API + "user/get_user_deck/", true ) );

        // Both tables are emptied before reloading, so only rows from this response are kept.
        SingletonMonoBehaviour< DB_T_UserDeck >.Instance.AllRemove();
        SingletonMonoBehaviour< DB_T_UserCard >.Instance.AllRemove();

        SingletonMonoBehaviour< DB_T_UserDeck >.Instance.AddList( ( System.Collections.IList )m_www.m_Dict[ "deck" ] );
        SingletonMonoBehaviour< DB_T_UserCard >.Instance.AddList( ( System.Collections.IList )m_www.m_Dict[ "card" ] );
        {
            // Subtracts one from the stored deck ID and clamps the result at 0: 3 becomes 2, and 0
            // stays 0.
            int deckId = Mathf.Max( GameWork.CardSelect.m_deckID - 1, 0 );
            deckSelectorObject.SetDeckData( SingletonMonoBehaviour< DB_T_UserDeck >.Instance.GetByGroup( SingletonMonoBehaviour< DB_T_UserData >.Instance.m_indexMine ), deckId );
        }

        //キャラクターの読み込み

        {
            var enumerator = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Colosseum/board_char");
            yield return StartCoroutine(enumerator);
            // LoadAsync's final yielded value is read as a sprite index; -1 is treated as no
            // sprite, and the board image is hidden.
            int index = (int)enumerator.Current;

            if (index == -1)
            {
                imgBoard.gameObject.SetActive(false);
            }
            else
            {
                imgBoard.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(index);
                // Loops forever, ping-ponging the board between its start position and (-262,
                // -260) over 3 s each way.
                Go.to(imgBoard.transform, 3f, new GoTweenConfig().localPosition(new Vector3(-262f, -260f, 0f), false).setIterations(-1, GoLoopType.PingPong));
            }
            // The back button is hooked up only after all loading is done.
            GetHeader().SetBackButtonFunc(OnBackBtn);
            yield return null;
        }
    }

    //---------------------------------------------------------------
    override protected void SceaneUpdate()
    {
        // Tapping an object named TradeList or BattleRankList closes that panel; taps on any other
        // object are ignored.
        GameObject goTouch = GameInput.GetHitObject();

        if ( GameInput.GetOnDown() && goTouch != null ) {

            switch ( goTouch.name ) {
            case "TradeList":
                tradeList.Close( UI_ANIM_TIME );
                break;
            case "BattleRankList":
                battleRankList.Close( UI_ANIM_TIME );
                break;
            default:
                break;
            }
        }
    }

    //---------------------------------------------------------------
    override protected void SceaneOnDestroy()
    {
    }

    //---------------------------------------------------------------
    override protected void SceaneOnGUI()
    {
    }

    public void OnBackBtn()
    {
        // Back first closes an open panel, checking the rank list before the trade list, and
        // leaves for the home scene only when neither is open.
        if ( battleRankList.IsOpen() ) {
            battleRankList.Close( UI_ANIM_TIME );
        } else if ( tradeList.IsOpen() ) {
            tradeList.Close( UI_ANIM_TIME );
        } else {
            ChangeScene( SCENE_INDEX.HomeScene, true );
        }
    }

    public void OnBattleListBtn()
    {
        SingletonMonoBehaviour< SoundManager >.Instance.PlaySE( "0202" );
        // Shows only the rank rows of the selected category, in its 1-based form.
        battleRankList.Open( m_selectCategory + 1, UI_ANIM_TIME );
    }

    public void OnTradeListBtn()
    {
        SingletonMonoBehaviour< SoundManager >.Instance.PlaySE( "0202" );
        tradeList.Open( UI_ANIM_TIME );
    }

    public void OnRuleBtn()
    {
        SingletonMonoBehaviour< SoundManager >.Instance.PlaySE( "0202" );
        SingletonMonoBehaviour<DialogManager>.Instance.Normal( GameObject.Find( "OverUI" ), "ルール説明" );
    }

    public void SetBattleRank( int id )
    {
        // Kept for OnBattleStart. The deck dialog then slides to the center so a deck can be
        // chosen.
        m_selectRank = id;

        SingletonMonoBehaviour< SoundManager >.Instance.PlaySE( "0202" );
        Go.to( deckDialog, UI_ANIM_TIME, new GoTweenConfig().localPosition( new Vector3( 0.0f, 0.0f, 0.0f ), false ).setEaseType( GoEaseType.QuartOut ) );
    }

    public void OnDeckCloseBtn()
    {
        SingletonMonoBehaviour< SoundManager >.Instance.PlaySE( "0203" );
        // Slides the dialog back out to x = 960; m_selectRank keeps its value.
        Go.to( deckDialog, UI_ANIM_TIME, new GoTweenConfig().localPosition( new Vector3( 960.0f, 0.0f, 0.0f ), false ).setEaseType( GoEaseType.QuartOut ) );
    }

    public void OnBattleStart()
    {
        if ( m_selectRank == -1 ) {
            return;
        }
        SingletonMonoBehaviour< SoundManager >.Instance.PlaySE( "0252" );

        GameWork.BattleWork.m_useDeckID = deckSelectorObject.GetSelectDeckIndex();

        StartCoroutine( StartBattle() );
    }

    public void OnTradeBtn( int id )
    {
        SingletonMonoBehaviour< SoundManager >.Instance.PlaySE( "0207" );
        StartCoroutine( ExeTrade( id ) );
    }

    public System.Collections.IEnumerator ExeTrade( int id )
    {
        yield return StartCoroutine( m_www.Access( GameDefine.URL_DOMAIN_API + "colosseum/trade/" + id, true ) );

        // OK refreshes the point display, NG shows the server's message, and any other state leads
        // to the error scene.
        switch ( m_www.m_Dict[ "state" ].ToString() ) {
        case "OK":
            {
                SingletonMonoBehaviour< DialogManager >.Instance.Normal( GameObject.Find( "OverUI" ), "プレゼントBOXに送りました。" );

                // Replaces the colosseum record with the post-trade data, so the point label shows
                // the value from this response.
                SingletonMonoBehaviour< DB_T_UserColosseum >.Instance.Add( ( Dictionary< string, object > )m_www.m_Dict[ "new_data" ] );
                T_UserColosseumRecord recUser = SingletonMonoBehaviour< DB_T_UserColosseum >.Instance.Get( SingletonMonoBehaviour< DB_T_UserData >.Instance.m_indexMine );
                textHavePoint.text = recUser.point + "P";
            }
            break;
        case "NG":
            SingletonMonoBehaviour< DialogManager >.Instance.Normal( GameObject.Find( "OverUI" ), m_www.m_Dict[ "mess" ].ToString() );
            break;
        default:
            ChangeScene( SCENE_INDEX.ErrorScene, true );
            break;
        }
    }

    private System.Collections.IEnumerator StartBattle()
    {
        // Rank and deck index each go into the path followed by a slash; rank 5 with deck 0
        // requests colosseum/start_battle/5/0/.
        yield return StartCoroutine( m_www.Access( GameDefine.URL_DOMAIN_API + "colosseum/start_battle/" + m_selectRank + "/" + GameWork.BattleWork.m_useDeckID + "/", true ) );

        if ( m_www.m_Dict[ "status" ].ToString() == "OK" ) {
            GameWork.BattleWork.m_isEnable = true;      // バトルフラグ
            GameWork.BattleWork.m_battleType = 2;       // バトル種類
            GameWork.BattleWork.m_battleID = System.Convert.ToUInt32(m_www.m_Dict["battle_id"]);  // バトルID
            GameWork.BattleWork.m_useCoin = 0;          // 押したコイン枚数
            GameWork.BattleWork.m_questStageID = 1;     // バトルするステージID      

            // Records the deck used, which SceaneStart reads back on the next visit to preselect a
            // deck.
            GameWork.CardSelect.m_deckID = GameWork.BattleWork.m_useDeckID; //使用デッキを控え

            // Saved before the scene change.
            GameWork.Save();

            ChangeScene(SCENE_INDEX.BattleMain, true);  // バトルシーンに飛ばす
        } else {
            ChangeScene( SCENE_INDEX.ErrorScene, true );
        }
    }

    public void OnClickBoard()
    {
        IconAct_Jump( imgBoard.transform );
    }

    private void IconAct_Jump( Transform obj )
    {
        // Three chained tweens: shrink to 0.7 in 0.1 s, spring back to 1 in 0.5 s, then shrink to
        // 0.7 again in 0.3 s. Each step targets the object of the tween before it.
        Go.to( obj, 0.1f, new GoTweenConfig().scale( 0.7f, false ).setEaseType( GoEaseType.Linear ).onComplete( ( tw1 ) => {
            Go.to( ( ( GoTween )tw1 ).target, 0.5f, new GoTweenConfig().scale( 1f, false ).setEaseType( GoEaseType.ExpoOut ).onComplete( ( tw2 ) => {
                Go.to( ( ( GoTween )tw2 ).target, 0.3f, new GoTweenConfig().scale( 0.7f, false ).setEaseType( GoEaseType.Linear ) );
            } ) );
        } ) );
    }

    private void SetGauge()
    {
        T_UserColosseumRecord recUser = SingletonMonoBehaviour< DB_T_UserColosseum >.Instance.Get( SingletonMonoBehaviour< DB_T_UserData >.Instance.m_indexMine );

        // The index is 1-based; for any value other than 1 or 2, the count stays 0.
        int idx = m_selectCategory + 1;
        int cnt = 0;

        switch ( idx ) {
        case 1:
            cnt = recUser.last_battle_cnt_1;
            break;
        case 2:
            cnt = recUser.last_battle_cnt_2;
            break;
        default:
            break;
        }
        // Counts are capped at 3, so category 2 with 5 battles loads battle_cnt_2_3.
        cnt = System.Math.Min( 3, cnt );

        imgCountGauge.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( "LocalTex/Colosseum/Colosseum_02", "battle_cnt_" + idx + "_" + cnt );
        // At a zero count the gauge stops receiving raycasts.
        imgCountGauge.raycastTarget = ( cnt == 0 ) ? false : true;
    }

    public void OnClickRight()
    {
        // Wraps forward, so with two categories 0 becomes 1 and 1 becomes 0.
        m_selectCategory = (m_selectCategory + 1) % m_categoryMax;

        // Blocks input until both slide steps finish, so further taps cannot start overlapping
        // slides.
        inputMaskBattleOpen.raycastTarget = true;
        // Slides the gauge out to x = 350 and swaps its sprite there. It then jumps to x = -350
        // and slides back to the center.
        Go.to( imgCountGauge.transform, 0.1f, new GoTweenConfig().localPosition( new Vector3( 350, -18 ), false ).onComplete( ( g1 ) => {
            SetGauge();
            imgCountGauge.transform.localPosition = new Vector3( -350, -18, 0 );

            Go.to( imgCountGauge.transform, 0.1f, new GoTweenConfig().localPosition( new Vector3( 0, -18 ), false ).onComplete( ( g2 ) => {
                inputMaskBattleOpen.raycastTarget = false;
            } ) );
        } ) );
    }

    public void OnClickLeft()
    {
        // Adding m_categoryMax before subtracting keeps the operand non-negative, so 0 wraps to 1
        // instead of giving -1.
        m_selectCategory = ( m_categoryMax + m_selectCategory - 1 ) % m_categoryMax;

        inputMaskBattleOpen.raycastTarget = true;
        // Mirror of OnClickRight: the gauge leaves to the left and comes back in from the right.
        Go.to( imgCountGauge.transform, 0.1f, new GoTweenConfig().localPosition( new Vector3( -350, -18 ), false ).onComplete( ( g1 ) => {
            SetGauge();
            imgCountGauge.transform.localPosition = new Vector3( 350, -18, 0 );

            Go.to( imgCountGauge.transform, 0.1f, new GoTweenConfig().localPosition( new Vector3( 0, -18 ), false ).onComplete( ( g2 ) => {
                inputMaskBattleOpen.raycastTarget = false;
            } ) );
        } ) );
    }
}

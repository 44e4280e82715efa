/*
 * Renders one card as a Unity UI icon: Awake finds the child widgets once, the Set* methods store
 * a master record, a user record and a battle unit, and the UpdateDisp coroutine reads those three
 * to fill in numbers, frame, type and tribe badges, rarity stars and a character image. The
 * character image arrives later through OnCompImageLoad. Selection, lock, gray-out, the count
 * badge and help text are separate toggles; gray-out and lock share the filter object and the
 * collider. The static flags isDeckMode and isDispLockIcon apply to every instance at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;

public class CardIconObject : MonoBehaviour
{
	/// <summary>
	/// Static, so it applies to every icon. When true, SetDispCountIcon uses the "_s" sprite
	/// variant for a count of 1.
	/// </summary>
	public static bool isDeckMode = false;
	/// <summary>
	/// BASE_W and BASE_H are the design size that SetFit divides the parent's size by. A 70x70
	/// parent gives a scale of 0.5.
	/// </summary>
	private const int BASE_W = 140;
	private const int BASE_H = 140;

	/// <summary>
	/// Static switch read by SetDispLockIcon. When false, the lock icon is hidden on every icon
	/// whatever the user data says.
	/// </summary>
	public static bool isDispLockIcon = true;

	public M_CardRecord			m_masterData;
	public T_UserCardRecord		m_userData;
	public GameUnitObject		m_unit;

	private ImageNumber m_numMana;
	private ImageNumber m_numAtk;
	private ImageNumber m_numHp;
	private ImageNumber m_numMp;
	private ImageNumber m_numInt;
	private Image m_imgChara;
	private Image m_imgFrame;
	private Image m_imgTypeIcon;
	private Image m_imgParamPanel;
	private ImageNumber m_numAtkFront;
	private ImageNumber m_numHpFront;
	private Image m_imgTribeIcon;
	private Image m_imgLockIcon;
	private Image m_imgBadIcon;
	private Image m_imgEditIcon;
	private ImageNumber m_textEditState;
	private GameObject m_rareIcon;
	private GameObject m_gobjFillter;
	private BoxCollider2D m_col;
	private GameObject m_gobjParam;
	private GameObject m_gobjFrontParam;
	private LongPressButton	m_btn;
	/// <summary>
	/// Filled from the unit on each UpdateDisp and reset to null first. Only its first entry is
	/// ever drawn.
	/// </summary>
	private List<int> m_listBaState = null;

	private bool m_isLock = false;
	/// <summary>
	/// Zero means not selected. IsSelect tests for nonzero, but SetDispCountIcon only draws a badge
	/// for 1 to 15.
	/// </summary>
	private int m_selectNo = 0;

	// リソースのレベル
	public static int resLevelImage = 1000;

	public bool m_forceBlank = false;		// ブランク表示を強制
	/// <summary>
	/// Cleared when UpdateDisp starts and set when it ends, so callers can poll it. When the image
	/// load is queued, it turns true before the character sprite has arrived.
	/// </summary>
	public bool m_updated = false;

	public int m_cardMoney = 0;

	private Text m_helpText;
	/// <summary>
	/// Set only by SetHelpText. SetHelpTextColor does nothing until it is true.
	/// </summary>
	private bool m_isHelpText = false;
	
	public LongPressButton btn{
		get{ return m_btn;}
	}
	
	/// <summary>
	/// Every FindChild path except HelpText, the FrintParam children and BadIcon must exist, or the
	/// chained GetComponent throws. The optional ones are captured only if they are active when
	/// Awake runs, otherwise they stay null.
	/// </summary>
	void Awake()
	{
		// 参照を取得
		m_numMana = transform.FindChild("CardBase/ManaNum").GetComponent<ImageNumber>();

		m_numAtk = transform.FindChild("CardBase/Param/AtkNum").GetComponent<ImageNumber>();
		m_numHp = transform.FindChild("CardBase/Param/HpNum").GetComponent<ImageNumber>();
		m_numMp = transform.FindChild("CardBase/Param/MpNum").GetComponent<ImageNumber>();
		m_numInt = transform.FindChild("CardBase/Param/IntNum").GetComponent<ImageNumber>();

		m_imgParamPanel = transform.FindChild("CardBase/Param").GetComponent<Image>();

		m_imgChara = transform.FindChild("Image").GetComponent<Image>();
		m_imgFrame = transform.FindChild("CardBase").GetComponent<Image>();
		m_imgTypeIcon = transform.FindChild("CardBase/TypeIcon").GetComponent<Image>();
		m_imgEditIcon = transform.FindChild("CardBase/EditIcon").GetComponent<Image>();
		m_imgLockIcon = transform.FindChild("LockIcon").GetComponent<Image>();
		m_textEditState = transform.FindChild("CardBase/EditState").GetComponent<ImageNumber>();
		m_rareIcon = transform.FindChild("CardBase/Rare").gameObject;

		m_forceBlank = false;
		m_selectNo = 0;
		m_isHelpText = false;
		
		if(transform.FindChild("HelpText")){
			m_helpText = transform.FindChild("HelpText").GetComponent<Text>();
			m_helpText.gameObject.SetActive(false);
		}

		Transform trans;

		// An inactive FrintParam number stays null here. UpdateDisp only checks m_gobjFrontParam
		// before writing to these numbers.
		trans = transform.FindChild("CardBase/FrintParam/AtkNum");
		if( trans != null && trans.gameObject.activeSelf){
			m_numAtkFront = trans.GetComponent<ImageNumber>();
		}

		trans = transform.FindChild("CardBase/FrintParam/HpNum");
		if( trans != null && trans.gameObject.activeSelf){
			m_numHpFront = trans.GetComponent<ImageNumber>();
		}

		m_imgTribeIcon = transform.FindChild("CardBase/TribeIcon").GetComponent<Image>();

		trans = transform.FindChild("CardBase/BadIcon");
		if( trans != null && trans.gameObject.activeSelf){
			m_imgBadIcon = trans.GetComponent<Image>();
			m_imgBadIcon.enabled = false;
		}
		
		m_gobjFillter = transform.FindChild("Filter").gameObject;
		m_col = this.GetComponent<BoxCollider2D>();
		m_gobjParam = transform.FindChild("CardBase/Param").gameObject;

		trans = transform.FindChild("CardBase/FrintParam");
		if( trans != null && trans.gameObject.activeSelf){
			m_gobjFrontParam = trans.gameObject;
		}

		// 初期化
		m_isLock = false;

		m_textEditState.gameObject.SetActive( false );

		// ボタン管理
		m_btn = transform.FindChild("Button").GetComponent<LongPressButton>();
		m_btn.clickCallback = OnClick;
		// The click callback is always replaced, but a long-press handler assigned before Awake is
		// kept. OnLongPress is only the default.
		if (m_btn.longPressCallback == null) {
			m_btn.longPressCallback = OnLongPress;
		}

		// The starting state is not grayed, blank, no count badge, no rarity stars and no lock
		// icon. This stays until UpdateDisp runs.
		SetGrayOut( false );
		// ブランクだったら非表示になります
		SetBlank( true );
		// とりあえず非表示
		SetDispCountIcon( -1 );
		// レアリティも
		m_rareIcon.SetActive( false );
		// ロックを非表示
		m_imgLockIcon.gameObject.SetActive( false );
	}

	/////////////////////////////
	// マスターデータの設定を行います
	/////////////////////////////
	public void SetMasterData( M_CardRecord masterData )
	{
		m_masterData = masterData;
	}
	
	/////////////////////////////
	// マスターデータの設定を行います
	/////////////////////////////
	public M_CardRecord GetMasterData()
	{
		return m_masterData;
	}

	/////////////////////////////
	// ユーザーデータの設定を行います
	/////////////////////////////
	public void SetUserData( T_UserCardRecord userData )
	{
		// userData.card_id is read right away, so a null record throws. The master record is
		// always replaced by the database lookup.
		m_userData = userData;

		// マスターデータも設定
		m_masterData = DB_M_Card.Instance.Get( userData.card_id );
	}

	/////////////////////////////
	// [S_Unit]ユーザーデータの設定を行います
	/////////////////////////////
	public void SetUnit( GameUnitObject unit )
	{
		m_unit = unit;
	}

	/////////////////////////////
	// 表示の更新を行います
	// マスターやユーザーのデータから
	// 必要な情報を取得して
	// 設定してあるあれこれに反映します
	/////////////////////////////
	public IEnumerator UpdateDisp( bool isImageDelay = true )	// AddQueue登録かどうか
	{
		// Each stat goes master, then user, then unit, and each later source overwrites all four.
		// For example, master Atk 10, user Atk 12 and unit Atk 15 display 15.
		m_updated = false;

		if( m_masterData == null ){
			SetBlank( true );
		}
		else{
			/////////////////////////////////////
			// データが存在する場合は通常描画
			/////////////////////////////////////
			SetBlank( false );

			SetDispLockIcon(false);
	
			int Atk = m_masterData.prm_atk;
			int Hp = m_masterData.prm_hp;
			int Mp = m_masterData.prm_mp;
			int Int = m_masterData.prm_int;
			
			m_listBaState = null;
	
			// ユーザーデータを持っていれば更新
			if( m_userData != null ){
				Atk = m_userData.GetAtk();
				Hp = m_userData.GetHp();
				Mp = m_userData.GetMp();
				Int = m_userData.GetInt();
			}
			// [S_Unit]ユニットデータを持っていれば更新
			if( m_unit != null ){
				Atk = m_unit.GetAtk();
				Hp = m_unit.GetHp();
				Mp = m_unit.GetMp();
				Int = m_unit.GetInt();

				// Only the first bad-state id is shown, as the sprite "bad_panel_" plus the id. An
				// empty list hides the icon.
				m_listBaState = m_unit.GetGrantEffect().GetBadStateList();
					
				// バステ
				if( m_imgBadIcon == null ){
					// BadIcon の無いアイコンでは表示しない
				}
				else if( m_listBaState.Count > 0){
					int badId = m_listBaState[0];
					m_imgBadIcon.sprite = SpriteMng.Instance.GetLoadPack("Sprite/Battle/bad_panel", "bad_panel_"+badId );
					m_imgBadIcon.enabled = true;
				}
				else{
					m_imgBadIcon.enabled = false;
				}
			}

			m_numMana.Setvalue( m_masterData.cost);

			// ステータスの更新
			m_numAtk.Setvalue( Atk );
			m_numHp.Setvalue( Hp );
			m_numMp.Setvalue( Mp );
			m_numInt.Setvalue( Int );

			if( m_imgParamPanel != null ){
				if( m_unit != null ){	// 戦闘時はプレイヤー見てカラー変えとく
					// The panel colour is picked by the unit's player number. Outside battle,
					// sprite 0 is used.
					m_imgParamPanel.sprite = SpriteMng.Instance.GetLoadPack("Sprite/Battle/battle2", "param_panel_"+m_unit.GetPlayer() );
				
				}
				else{
					m_imgParamPanel.sprite = SpriteMng.Instance.GetLoadPack("Sprite/Battle/battle2", "param_panel_"+0 );
				}
			}

			if( m_gobjFrontParam != null ){
				m_numAtkFront.Setvalue(Atk);
				m_numHpFront.Setvalue(Hp);
			}

			/////////////////////////////////////
			// 非同期の画像を読み込み
			/////////////////////////////////////

			int frameRank = 1;
			// Rarity 1 to 2 gives frame rank 1, 3 to 4 gives rank 2, and anything higher gives
			// rank 3. Rarity 4 with aura 2 loads "IconFrame_2_2".
			if(m_masterData.rarity <= 2){
				frameRank = 1;
			}
			else if(m_masterData.rarity <= 4){
				frameRank = 2;
			}
			else{
				frameRank = 3;
			}

			// N_W_R
			int indexAtlas = SpriteMng.Instance.LoadPack("Sprite/Common/Common", string.Format("IconFrame_{0}_{1}", m_masterData.aura_id, frameRank) );
			m_imgFrame.sprite = SpriteMng.Instance.GetData(indexAtlas);

			// D2 pads the type id to two digits, so type 3 becomes "CardParts_Type03_s". For NEAR
			// cards, attack ranges 3, 4 and 5 append "_1", "_2" and "_3", and other ranges leave
			// the name unchanged.
			string type_name = string.Format("CardParts_Type{0:D2}_s", m_masterData.action_type_id);

			if (m_masterData.action_type_id == (int)CARD_TYPE.NEAR){
				switch(m_masterData.atk_range_id){
				case 3:
					type_name = type_name + "_1";
					break;
				case 4:
					type_name = type_name + "_2";
					break;
				case 5:
					type_name = type_name + "_3";
					break;
				default:
					break;
				}
			}

			indexAtlas = SpriteMng.Instance.LoadPack("Sprite/Common/Common", type_name );
			m_imgTypeIcon.sprite = SpriteMng.Instance.GetData(indexAtlas);
			m_imgTypeIcon.SetNativeSize();

			indexAtlas = SpriteMng.Instance.LoadPack("Sprite/Common/Common", string.Format("CardParts_Tribe{0:D2}_s", m_masterData.tribe_id) );
			m_imgTribeIcon.sprite = SpriteMng.Instance.GetData(indexAtlas);
			m_imgTribeIcon.SetNativeSize();

			// Rarity stars are drawn only when no edit-state number is showing, because the two
			// share the slot.
			if( !m_textEditState.isActiveAndEnabled ){
				// 表示から強化数を表示していなかったらレアリティ表示
				SetDispEditStateRarlity( true );
			}

			string imageName;
			if( m_userData != null ){
				imageName = m_userData.GetImageName();
			}
			else{
				imageName = m_masterData.GetImageName();
			}
			
			// When true, the load is queued and the coroutine goes on at once. When false, the
			// coroutine waits for LoadAsync to finish before hiding params and setting m_updated.
			if( isImageDelay == true ){
				SpriteMng.Instance.AddQueueLoadAsync(
					"Sprite/Icon/Icon" + imageName,
					OnCompImageLoad,
					resLevelImage
				);
			}
			else{
				yield return SpriteMng.Instance.LoadAsync(
						"Sprite/Icon/Icon" + imageName,
						OnCompImageLoad,
						resLevelImage
					);
			}
			
			// ステータスパネルを非表示
			SetDispParam(false);
			// The lock icon was hidden at the start of this branch and is checked again here, so
			// its display follows the current user record.
			SetDispLockIcon(true);

			// 強制ブランク表示
			if(m_forceBlank){
				// Checked last, so it hides the character and frame even though everything else
				// has already been filled in.
				SetBlank( true );
			}
			
		}
		m_updated = true;
		yield return null;
	}

	/////////////////////////////
	// 非同期読み込み終了時のコールバックを行います
	/////////////////////////////
	private void OnCompImageLoad( Sprite spr )
	{
		// A destroyed Unity object compares equal to null, so a load that finishes after
		// destruction is ignored.
		if( this == null ){
			return;
		}

		// 表示できるようにします
		m_imgChara.color = Color.white;

		if( spr != null ){
			m_imgChara.sprite = spr;
		}
	}

	/////////////////////////////
	// グレーアウトを設定します
	// value
	// 	true : 非表示=グレー
	// 	false: 表示
	/////////////////////////////
	public void SetGrayOut( bool value )
	{
		// Gray-out also turns off the collider so grayed icons get no hits. SetActiveCol can
		// change the collider without touching the filter.
		m_gobjFillter.SetActive( value );
		m_col.enabled = !value;
	}

	/////////////////////////////
	// グレーアウトを取得します
	/////////////////////////////
	public bool IsGrayOut()
	{
		return m_gobjFillter.activeSelf;
	}
	
	/////////////////////////////
	// 当たり判定をONOFF
	// value
	// 	true : 表示
	// 	false: 非表示
	/////////////////////////////
	public void SetActiveCol( bool value )
	{
		// 表示非表示を切り替えたいわけじゃないので
		m_col.enabled = value;
	}

	/////////////////////////////
	// ステータスパネルを表示するか
	/////////////////////////////
	public void SetDispParam( bool value )
	{
		m_gobjParam.SetActive( value );
		
		if( m_gobjFrontParam != null ){
			// The front stats show whenever the main panel is hidden, and the reverse.
			m_gobjFrontParam.SetActive( !value );
		}
	}

	/////////////////////////////
	// サイズを合わせます
	/////////////////////////////
	public void SetFitParent( RectTransform rectTran )
	{
		// With worldPositionStays false, the local layout values are kept under the new parent
		// before scaling.
		transform.SetParent( rectTran, false );
		
		SetFit( rectTran );
	}

	/////////////////////////////
	// サイズを合わせます
	/////////////////////////////
	public void SetFit( RectTransform rectTran )
	{
		if( rectTran != null ){
			// 親のサイズでスケール合わせ
			Vector3 size;
			size.x = rectTran.sizeDelta.x / BASE_W;
			size.y = rectTran.sizeDelta.y / BASE_H;
			size.z = 1.0f;
			
			transform.localScale = size;
		}
	}
	
	/////////////////////////////
	// ロックアイコンの表示を切り替えます
	/////////////////////////////
	public void SetDispLockIcon( bool enable )
	{
		bool disp = false;

		// The icon shows only when enable is true, a user record exists, the static flag is on and
		// is_lock equals 1.
		if( enable == true && m_userData != null && isDispLockIcon == true)
		{
			if( m_userData.is_lock == 1){
				disp = true;
			}
		}
		m_imgLockIcon.gameObject.SetActive( disp );
	}
	
	/////////////////////////////
	// カウントアイコン
	// count
	// 	-1	: 非表示
	// 	1~15: 表示数字
	/////////////////////////////
	public void SetDispCountIcon( int count )
	{
		bool disp = false;
		// The range 1 to 15 is inclusive; any other value hides the badge. A count of 3 loads
		// sprite "3", and in deck mode a count of 1 loads "1_s".
		if( count <= 15 && count >=1 )
		{
			disp = true;
			string imageName = count.ToString();
			if( isDeckMode ){
				if( count == 1 ){
					imageName = imageName + "_s";
				}
			}
			m_imgEditIcon.sprite = SpriteMng.Instance.GetLoadPack( "Sprite/Card/ui_card", imageName);
		}
		m_imgEditIcon.gameObject.SetActive( disp );
	}
	
	/////////////////////////////
	// 強化数を表示
	/////////////////////////////
	public void SetDispEditState( int num )
	{
		// A negative number hides the number. A non-negative one shows it and hides the rarity
		// stars.
		if( num >= 0 ){
			m_textEditState.Setvalue( num );
			m_textEditState.SetActive( true );
			SetDispEditStateRarlity( false );
		}
		else{
			m_textEditState.SetActive( false );
		}
	}

	/////////////////////////////
	// 強化数か、レアリティか表示。。
	/////////////////////////////
	public void SetDispEditStateRarlity( bool valuse )
	{
		// SetDispEditState(-1) hides the number first. Ten slots, Star01 to Star10, are each shown
		// or hidden, and every shown star uses the card's total rarity in its sprite name. Rarity
		// 3 lights Star01 to Star03 with "rare_3_s". This needs m_masterData and all ten children.
		if( valuse == true){
			// レアリティ
			SetDispEditState( -1 );
			m_rareIcon.SetActive( true );
			for( int i=1; i<=10; i++){
				if( m_masterData.rarity >= i){
					Image image = m_rareIcon.transform.Find(string.Format( "Star{0:D2}", i ) ).GetComponent<Image>();
					image.sprite = SpriteMng.Instance.GetLoadPack( "Sprite/Card/star", "rare_"+m_masterData.rarity+"_s" );
					image.gameObject.SetActive( true);
				}
				else{
					m_rareIcon.transform.Find( string.Format( "Star{0:D2}", i ) ).gameObject.SetActive(false);
				}
			}
		}
		else{
			m_rareIcon.SetActive( false );
		}
	}

	/////////////////////////////
	// ロック状態
	/////////////////////////////
	public void Lock( bool flg, bool isInfo )
	{
		m_isLock = flg;

		// クリックを止める
		if( isInfo == true ){
			// Only when isInfo is true is the inner button hidden, which blocks both click and
			// long press.
			m_btn.btn.gameObject.SetActive( !flg );
		}

		// Unlocking while the help text is visible leaves the gray-out in place, so icons showing
		// help text stay grayed.
		if( flg == false && m_helpText != null && m_helpText.gameObject.activeSelf){
			return;
		}
		SetGrayOut( flg );
	}

	public bool IsLock()
	{
		return m_isLock;
	}

	public void Select( int number )
	{
		m_selectNo = number;
		SetDispCountIcon( number );
	}

	public int GetSelect()
	{
		return m_selectNo;
	}

	public bool IsSelect()
	{
		// Any nonzero value counts as selected, negatives included.
		return (m_selectNo != 0 );
	}

	public void SetBlank( bool value )
	{
		if( value == true)
		{
			m_imgChara.gameObject.SetActive( false );
			m_imgFrame.gameObject.SetActive( false );
		}
		else{
			m_imgChara.gameObject.SetActive( true );
			m_imgFrame.gameObject.SetActive( true );
		}
	}

	/////////////////////////////
	// 長押し
	/////////////////////////////
	public void OnLongPress(int id)
	{
		if( m_userData != null){
			// カード情報ダイアログ
			if( m_unit == null || m_unit.GetPlayer()!=1){
				DialogManager.Instance.CardInformation( GameObject.Find("OverUI"), m_userData, null, m_unit );
			}
		}
	}

	public void OnClick(int id)
	{
	}

	public void SetButtonEnable(bool enabled)
	{
		// SetActive is called only when the state actually changes.
		if( m_btn.gameObject.activeSelf != enabled ){
			m_btn.gameObject.SetActive( enabled );
		}
	}
	
	/////////////////////////////
	// ヘルプテキスト
	/////////////////////////////
	public void SetHelpText( string text, int fontSize = 25, bool addShadow = false)
	{
		if( m_helpText != null ){
			m_helpText.gameObject.SetActive( true );
			m_helpText.text = text;
			m_helpText.fontSize = fontSize;

			m_isHelpText = true;

			// The first time, a black Shadow with offset (2, -2) is added. Later calls re-enable
			// that same shadow. Passing false never removes or disables an existing shadow.
			if( addShadow ){
				// シャドウが無ければつける
				Shadow shadow = m_helpText.GetComponent<Shadow>();
				if( shadow == null ){
					shadow = m_helpText.gameObject.AddComponent<Shadow>();
					shadow.effectDistance = new Vector2( 2, -2);
					shadow.effectColor = Color.black;
				}
				else{
					if( shadow.enabled == false){
						shadow.enabled = true;
					}
				}
			}
		}
	}

	/////////////////////////////
	// Help色設定
	/////////////////////////////
	public void SetHelpTextColor( Color color )
	{
		// Does nothing until SetHelpText has run on an icon that has a HelpText child.
		if( m_isHelpText == false){
			return;
		}
		// 色設定
		this.m_helpText.color = color;
	}
}

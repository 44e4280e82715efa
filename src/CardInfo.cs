/*
 * Shows one card's details in a three-page popup (stats, skills and abilities, library text) and
 * lets the player lock or unlock the card as a favourite. Awake lets only one panel be shown at a
 * time through the static isDisp flag, looks up the child UI objects by hierarchy path, starts the
 * arrow animations and shows page 0. SetData resolves the master record and starts the UpdateDisp
 * coroutine. UpdateDisp fills every page, taking values from the master record, the user card or a
 * live unit, whichever is present last. The arrow callbacks cycle through the pages. The favourite
 * callback sends a lock request, and on success updates the local card table, the button sprite
 * and the icon the panel was opened from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// カードの情報表示
// CardInfo.SetData( T_UserCardRecord, GameUnitObject )
public class CardInfo : SwitchInfomation {
	// プロパティ
	public static Action<CardIconObject> onChangeFaveOn = null;
	/// <summary>
	/// Unlock counterpart of onChangeFaveOn, called under the same conditions.
	/// </summary>
	public static Action<CardIconObject> onChangeFaveOff = null;
	/// <summary>
	/// While true, UpdateDisp hides the favourite button whatever the card's owner is.
	/// </summary>
	public static bool isAllCtrFavDisenable = true;

	// 変数
	public static bool isDisp = false;
	/// <summary>
	/// When set before Awake, the close, arrow and favourite images become transparent and the base
	/// filter turns black.
	/// </summary>
	public static bool isDebugDisp = false;

	/// <summary>
	/// Page count, and the modulus for wrapping page navigation.
	/// </summary>
	const int m_pageNum = 3;

	/// <summary>
	/// Resolved from userData.card_id in SetData; UpdateDisp stops at once while this is null.
	/// </summary>
	public M_CardRecord m_masterData = null;
	public T_UserCardRecord m_userData = null;
	/// <summary>
	/// Optional battle unit whose current stats replace the card's stats in UpdateDisp.
	/// </summary>
	public GameUnitObject m_unit = null;
	/// <summary>
	/// Icon the panel was opened from; after a lock toggle its lock mark is updated and it is
	/// passed to the static handlers.
	/// </summary>
	public CardIconObject m_orgIcon = null;

	/// <summary>
	/// PageSwitch does nothing until SetSwitchInfo supplies this callback.
	/// </summary>
	private Action<CardInfo> SwitchPageCallback = null;

	/// <summary>
	/// Added to this GameObject on the first favourite click and reused afterwards.
	/// </summary>
	private WWW_Array m_www = null;

	/// <summary>
	/// Index of the visible entry in m_gobjPage, kept in the range 0 to 2 by the arrow callbacks.
	/// </summary>
	private int m_Page = 0;

	/// <summary>
	/// True while the card image is enlarged and rotated; only the tween completion handlers change
	/// it.
	/// </summary>
	private bool m_isCardDispMode = false;

	private GameObject[]	m_gobjPage;
	private Text	m_textName;
	private Image[]	m_rareStar;
	private Button	m_imgLockBtn;
	private RectTransform	m_rightArrow;
	private RectTransform	m_leftArrow;

	private ImageNumber	m_numMana;
	private Text	m_textRange;
	private Text	m_textAtk;
	private Text	m_textHp;
	private Text	m_textMp;
	private Text	m_textInt;

	private CardObject cardObject;

	// ページ1の追加
	private Image m_TypeIcon;	// 戦闘アイコン(遠近)
	private Image m_TypeName;	// 戦闘名
	private Image m_AuraIcon;	// オーラアイコン
	private Image m_TribeIcon;	// 種族
	private Text m_textLevel; //レベル
	private Text m_textLeaderSkillName;	// リーダースキル名前
	private TextMarquee m_textLeaderSkillExplain;	// リーダースキル説明
	private TextMarquee m_textSkillExplain;	// スキル説明
	private Text m_textSkillName;	// スキル名前
	private Text m_textSkillLevel;	// スキルレベル
	private Text[] m_AbilityNameText;	// 特性名
	private TextMarquee[] m_AbilityExplainText; //特性の説明
	private Text[] m_AbilityLevelText;	// 特性のレベル
	private Text m_textExplain;	// 説明
	private Text m_textVoice;	// 声優
	private Text m_textIllustrator;	// 絵師

	protected override void Awake() {
		base.Awake();

		// A second panel opened while one is shown closes itself instead of initialising.
		if( isDisp ){
			this.Close();
			return;
		}
		isDisp = true;

		{
			m_Page = 0;
			m_isCardDispMode = false;
			m_www = null;

			m_gobjPage = new GameObject[m_pageNum];
			m_gobjPage[0] = transform.Find( "Page1" ).gameObject;
			m_gobjPage[1] = transform.Find( "Page2" ).gameObject;
			m_gobjPage[2] = transform.Find( "Page3" ).gameObject;

			m_textName = transform.Find("Header/Name").GetComponent<Text>();

			m_numMana = transform.Find("Header/ManaNum").GetComponent<ImageNumber>();

			// Star images are named from Star01 to Star11, so index i looks up Star{i+1:D2}; for
			// example, i=0 gives "Star01".
			m_rareStar = new Image[11];
			for( int i=0; i<11; ++i ){
				m_rareStar[i] = transform.Find(string.Format("Header/Rare/Star{0:D2}", i+1)).GetComponent<Image>();
			}

			m_rightArrow = transform.Find("Botton/Btn_R/ImgBtn_R").GetComponent<RectTransform>();
			m_leftArrow = transform.Find("Botton/Btn_L/ImgBtn_L").GetComponent<RectTransform>();
			// Each arrow swings 10 units outward and back forever (iterations -1, PingPong), 0.5 s
			// each way, until Close kills the tweens.
			Go.to( m_leftArrow, 0.5f, new GoTweenConfig().anchoredPosition(new Vector2(-10, 0)).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineIn));
			Go.to( m_rightArrow, 0.5f, new GoTweenConfig().anchoredPosition(new Vector2(10, 0)).setIterations(-1, GoLoopType.PingPong).setEaseType(GoEaseType.SineIn));

			m_imgLockBtn = transform.Find("Botton/BtnFav").GetComponent<Button>();


			m_textLevel = transform.Find("Page1/Info/TextLevel").GetComponent<Text>();
			m_textRange = transform.Find("Page1/Info/TextAttackRange").GetComponent<Text>();
			m_textAtk = transform.Find("Page1/Info/TextAtkNum").GetComponent<Text>();
			m_textHp = transform.Find("Page1/Info/TextHpNum").GetComponent<Text>();
			m_textMp = transform.Find("Page1/Info/TextMpNum").GetComponent<Text>();
			m_textInt = transform.Find("Page1/Info/TextIntNum").GetComponent<Text>();

			// ページ1の追加
			m_TypeIcon = transform.Find("Page1/Info/TypeIcon").GetComponent<Image>();
			m_TypeName = transform.Find("Page1/Info/TypeName").GetComponent<Image>();
			m_AuraIcon = transform.Find("Page1/Info/AuraIcon").GetComponent<Image>();
			m_TribeIcon = transform.Find("Page1/Info/TribeIcon").GetComponent<Image>();
			m_textLeaderSkillName = transform.Find("Page1/Info/TextLeaderSkillName").GetComponent<Text>();
			m_textLeaderSkillExplain = transform.Find("Page1/Info/TextLeaderSkillExplain").GetComponent<TextMarquee>();
			m_textSkillExplain = transform.Find("Page1/Info/TextSkillExplain").GetComponent<TextMarquee>();
			m_textSkillName = transform.Find("Page1/Info/TextSkillName").GetComponent<Text>();
			m_textSkillLevel = transform.Find("Page1/Info/TextSkillLevel").GetComponent<Text>();

			// Page 2 has four ability rows with the suffixes 1 to 4; they start empty so that
			// unused rows show nothing.
			m_AbilityNameText = new Text[4];
			m_AbilityExplainText = new TextMarquee[4];
			m_AbilityLevelText = new Text[4];
			for( int i=0; i<4; ++i ){
				m_AbilityNameText[i] = transform.Find("Page2/Info/TextAbilityName"+(i+1)).GetComponent<Text>();
				m_AbilityNameText[i].text = string.Empty;

				m_AbilityExplainText[i] = transform.Find("Page2/Info/TextMarqueeAbilityExp"+(i+1)+string.Empty).GetComponent<TextMarquee>();
				m_AbilityExplainText[i].text = string.Empty;

				m_AbilityLevelText[i] = transform.Find("Page2/Info/TextAbilityLevel"+(i+1)).GetComponent<Text>();
				m_AbilityLevelText[i].text = string.Empty;
			}

			m_textExplain = transform.Find("Page3/Info/Explain").GetComponent<Text>();
			m_textVoice = transform.Find("Page3/Info/Voice").GetComponent<Text>();
			m_textIllustrator = transform.Find("Page3/Info/Illustrator").GetComponent<Text>();
		}

		// Every page is hidden first, because SetPage only turns off the previous page and turns
		// on the new one, so afterwards exactly one page is visible.
		for( int i=0; i<m_pageNum; ++i ){
			m_gobjPage[i].SetActive(false);
		}

		SetPage(m_Page);

		if( isDebugDisp ){
			GameObject.Find( "Botton/Btn_Close/Image" ).GetComponent<Image>().color = Color.clear;
			GameObject.Find( "Botton/Btn_L/ImgBtn_L" ).GetComponent<Image>().color = Color.clear;
			GameObject.Find( "Botton/Btn_R/ImgBtn_R" ).GetComponent<Image>().color = Color.clear;
			GameObject.Find( "Base/Filter" ).GetComponent<Image>().color = Color.black;
			GameObject.Find( "Botton/BtnFav/Image" ).GetComponent<Image>().color = Color.clear;
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0204" );
	}

	void Update () {

	}

	//---------
	// 関数
	//---------
	// 元させるデータによってカードの情報を変更
	public void SetData( T_UserCardRecord userData, GameUnitObject unit = null, CardIconObject icon = null, int pageNum = 0 ){
		// userData must be non-null, since its card_id is read here. pageNum is the inherited
		// field that PageSwitch adjusts.
		m_masterData = SingletonMonoBehaviour<DB_M_Card>.Instance.Get( userData.card_id );
		m_userData = userData;
		m_unit = unit;
		m_orgIcon = icon;
		this.pageNum = pageNum;

		// The display is filled asynchronously, because UpdateDisp waits for the card object to
		// finish drawing.
		StartCoroutine( UpdateDisp() );
	}

	public void SetSwitchInfo( int pageNum, Action<CardInfo> SwitchPageCallback = null ){
		this.pageNum = pageNum;
		this.SwitchPageCallback = SwitchPageCallback;
	}

	/// <summary>
	/// Moves pageNum by one in either direction without clamping, lets the callback react to this
	/// panel, then rebuilds the display from whatever fields are set at that point.
	/// </summary>
	override public void PageSwitch( bool next ){
		if( SwitchPageCallback != null ){
			pageNum += (next) ? 1 : -1;
			SwitchPageCallback( this );
			StartCoroutine( UpdateDisp() );
		}
	}

	// カード情報を表示する
	public void Open(){
	}

	// カードなどのオブジェクトを表示しているなら削除して閉じる
	public void Close(){
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0203" );
		Destroy( gameObject );
		// Destroy takes effect at the end of the frame, so the arrow transforms are still valid
		// when their looping tweens are killed here.
		Go.killAllTweensWithTarget( m_leftArrow );
		Go.killAllTweensWithTarget( m_rightArrow );
		isDisp = false;
	}

	IEnumerator UpdateDisp(){
		string pathCardParts = "Sprite/Card/CardParts";
		string pathCardInfo = "Sprite/Card/CardInfo";

		if( m_masterData == null ){
			yield break;
		}

		int atk = m_masterData.prm_atk;
		int hp = m_masterData.prm_hp;
		int mp = m_masterData.prm_mp;
		int Int = m_masterData.prm_int;
		int range = m_masterData.atk_range_id;

		// Stats are replaced in order of priority: first the master values, then the user card's
		// computed values, then the unit's current values. Range comes only from the master record
		// or the unit.
		if( m_userData != null ){
			atk = m_userData.GetAtk();
			hp = m_userData.GetHp();
			mp = m_userData.GetMp();
			Int = m_userData.GetInt();
		}

		if( m_unit != null ){
			atk	= m_unit.GetAtk( null );
			hp	= m_unit.GetHp();
			mp	= m_unit.GetMp();
			Int = m_unit.GetInt();
			range = m_unit.GetAtkRangeID();

			// Both borders are the unit's base value. With base attack 100, a value of 120 shows
			// orange, 80 shows purple and 100 shows white. Without a unit the colours stay as they
			// were.
			SetParamColor( m_textAtk, atk, m_unit.m_baseAtk, m_unit.m_baseAtk );
			SetParamColor( m_textInt, Int, m_unit.m_baseInt, m_unit.m_baseInt );
			SetParamColor( m_textRange, range, m_masterData.atk_range_id, m_masterData.atk_range_id );
		}

		// 名前
		m_textName.text = m_masterData.name;

		// コスト
		m_numMana.Setvalue( m_masterData.cost );

		// レアリティ
		Sprite sprStar = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( "Sprite/Card/star", "rare_" + m_masterData.rarity + "_s" );
		// The first rarity stars are shown with the sprite "rare_<rarity>_s" and the rest are
		// hidden; for example, rarity 3 turns on Star01 to Star03.
		for( int i=0 ; i<11 ; i++ ){
			if( m_masterData.rarity > i ){
				m_rareStar[i].gameObject.SetActive(true);
				m_rareStar[i].sprite = sprStar;
			}else{
				m_rareStar[i].gameObject.SetActive(false);
			}
		}

		// お気に入りボタン
		if( isAllCtrFavDisenable
			|| m_userData == null
			|| m_userData.user_data_id !=  SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine	// プレイヤー情報が自分のではないなら
		) {
			// The button is hidden when it is disabled globally, when there is no user card, or
			// when the card's user_data_id is not the local player's m_indexMine.
			m_imgLockBtn.gameObject.SetActive( false );
		}else{
			// Unlocked cards show "fav_on" and locked cards show "fav_off", the same mapping that
			// CallBack_OnClickFav applies after a successful toggle.
			if( m_userData.is_lock == 0 ){
				if( m_imgLockBtn.gameObject.activeSelf == false ){
					m_imgLockBtn.gameObject.SetActive(true);
				}
				SetLoadSprite( (Image)m_imgLockBtn.targetGraphic, "Sprite/Card/CardInfo3", "fav_on" );
			}else{
				if( m_imgLockBtn.gameObject.activeSelf == false ){
					m_imgLockBtn.gameObject.SetActive(true);
				}
				SetLoadSprite( (Image)m_imgLockBtn.targetGraphic, "Sprite/Card/CardInfo3", "fav_off" );
			}
		}

		// ウィンド表示12番用
		{
			// An existing CardLevelDisp is reused, so repeated refreshes don't add more
			// components.
			CardLevelDisp level = m_textLevel.gameObject.GetComponent<CardLevelDisp>();
			if( level == null ) level = m_textLevel.gameObject.AddComponent<CardLevelDisp>();
			level.Set( m_userData );

			m_textLevel.text = m_userData.GetLevelString();
			// The range name is looked up with the range id, which may have been replaced by the
			// unit's value above.
			m_textRange.text = SingletonMonoBehaviour<DB_M_AtkArea>.Instance.Get(range).name;
			m_textAtk.text = atk.ToString();
			m_textHp.text = hp.ToString();
			m_textMp.text = mp.ToString();
			m_textInt.text = Int.ToString();


			//---------
			// ページ1の追加
			//---------
			// 戦闘アイコン(遠近)
			string type_name = string.Format( "type_{0:D2}", m_masterData.action_type_id );
			// The icon name starts as "type_NN" from action_type_id. For the NEAR action type, the
			// master record's range adds "_1", "_2" or "_3" for NEAR, LONG or FAR; this uses the
			// master range, not the unit's.
			if( m_masterData.action_type_id == (int)CARD_TYPE.NEAR ) {
				switch( (ATK_RANGE_TYPE)m_masterData.atk_range_id ) {
					case ATK_RANGE_TYPE.NEAR:		type_name += "_1";	break;
					case ATK_RANGE_TYPE.LONG:		type_name += "_2";	break;
					case ATK_RANGE_TYPE.FAR:		type_name += "_3";	break;
					default:											break;
				}
			}
			SetLoadSprite( m_TypeIcon, "Sprite/Card/type_icon", type_name );
			// The sprite is first sized to its native size in SetLoadSprite, then shown at half
			// scale.
			m_TypeIcon.transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );

			// 戦闘名
			SetLoadSprite( m_TypeName ,pathCardInfo, string.Format("TypeName{0:D2}",m_masterData.action_type_id) );

			// オーラアイコン
			SetLoadSprite( m_AuraIcon ,pathCardInfo, string.Format("Aura{0:D2}",m_masterData.aura_id) );

			// 種族
			SetLoadSprite( m_TribeIcon ,pathCardParts, string.Format("CardParts_Tribe{0:D2}",m_masterData.tribe_id) );

			// リーダースキル技
			M_LeaderSkillRecord leaderSkill = SingletonMonoBehaviour<DB_M_LeaderSkill>.Instance.Get(m_userData.leader_skill_id);
			// A found leader skill shows its name in yellow. Otherwise the name shows "なし" in
			// white and the description is cleared.
			if( leaderSkill != null ){
				m_textLeaderSkillName.text = leaderSkill.name;
				m_textLeaderSkillName.color = new Color( 1.0f, 0.9f, 0.0f, 1.0f );
				m_textLeaderSkillExplain.text = leaderSkill.description;
			}else{
				m_textLeaderSkillName.text = "なし";
				m_textLeaderSkillName.color = new Color( 1.0f, 1.0f, 1.0f );
				m_textLeaderSkillExplain.text = string.Empty;
			}

			// スキル
			M_SkillRecord skill = SingletonMonoBehaviour<DB_M_Skill>.Instance.Get(m_userData.skill_id_1);
			// Same pattern as the leader skill; the level text is also cleared when there is no
			// skill.
			if( skill != null ){
				m_textSkillName.text = skill.name;
				m_textSkillName.color = new Color( 1.0f, 0.9f, 0.0f, 1.0f );
				m_textSkillExplain.text = skill.description;
				m_textSkillLevel.text = skill.level.ToString();
			}else{
				m_textSkillName.text = "なし";
				m_textSkillName.color = new Color( 1.0f, 1.0f, 1.0f );
				m_textSkillExplain.text = string.Empty;
				m_textSkillLevel.text = string.Empty;
			}


			//---------
			// 既存
			//---------
			m_isCardDispMode = false;

			// Waiting for the card object's own UpdateDisp makes the button hiding below happen
			// after the card has finished drawing.
			cardObject = transform.Find("Card").GetComponent<CardObject>();
			cardObject.SetUserData(m_userData);
			yield return StartCoroutine(cardObject.UpdateDisp());

			cardObject.btn.gameObject.SetActive(false);

			//---------
			// ページ2の追加
			//---------

			// 特性や自分が持っているスキルを取得(List形式)
			var abilityList = m_userData.GetAbilityList( ABILITY_TIMING.NONE );
			// 特性が持つスロット情報
			var abilitySlot = m_userData.GetAbilitySlot( ABILITY_TIMING.NONE );

			// idx keeps abilityList and abilitySlot aligned by position. slot turns a 1-based slot
			// number into a row index; for example, abilitySlot[idx]=3 gives row 2.
			int idx = 0;
			int slot = 0;

			// あらかじめ初期化
			for( int i=0; i<4; ++i ) {
				// Rows are cleared on each refresh, so a card with fewer abilities doesn't keep
				// the previous card's text.
				m_AbilityNameText[i].text = string.Empty;
				m_AbilityExplainText[i].text = string.Empty;
				m_AbilityLevelText[i].text = string.Empty;
			}

			// 表示
			foreach( var abilityId in abilityList ) {
				// 特性の情報を取得
				M_AbilityRecord abilityMasterData = SingletonMonoBehaviour<DB_M_Ability>.Instance.Get(abilityId);
				if( abilityMasterData != null ) {
					// 表示スロットを計算
					slot = abilitySlot[idx] - 1;

					// 特性の名前
					m_AbilityNameText[slot].text = abilityMasterData.name;

					// 特性の説明
					m_AbilityExplainText[slot].text = abilityMasterData.description;

					// 特性のレベル
					string addText = ( abilityMasterData.next_ability_id == 0 ) ? GameDefine.PECULIAR_WORD_LEVEL_MAX : abilityMasterData.level.ToString();
					// An ability with next_ability_id 0 shows GameDefine.PECULIAR_WORD_LEVEL_MAX;
					// any other ability shows its numeric level.
					m_AbilityLevelText[slot].text = addText;
				}

				// idx also advances for abilities that have no master record, which keeps it
				// aligned with abilitySlot.
				++idx;
			}

			//---------
			// ページ3の追加
			//---------
			var desc = SingletonMonoBehaviour<DB_M_CardLibrary>.Instance.Get( m_masterData.id );
			string explain = desc.explanation;
			// The explanation gets line breaks from TextConvert.AddLinefeed so that it fits the
			// width of the text rect.
			m_textExplain.text = TextConvert.AddLinefeed(m_textExplain, explain, m_textExplain.rectTransform.rect.width);
			m_textVoice.text = "かきくけこ";
			m_textIllustrator.text = "さしすせそ";
		}

		// デバッグ
		GameWork.DebugWork.ExecDebugFunc(()=> {
			// Debug only: appends the growth type label chosen by grow_type from a five-entry
			// table, so grow_type must be between 0 and 4.
			if( GameWork.DebugWork.m_dispCardGrowType ){
				string[] growTypeName = new string[5] {
					"",
					"普通",
					"早熟",
					"晩成",
					"",
				};

				// デバッグ用に名前に成長タイプを書いておく
				m_textName.text += " 成長:" + growTypeName[m_masterData.grow_type];
			}
		});
	}

	/// <summary>
	/// With a name, the named sprite is loaded from the pack at filePath; with no name, the whole
	/// file is loaded. The image is then resized to the sprite's native size.
	/// </summary>
	private void SetLoadSprite( Image image, string filePath, string name="" ){
		int packId;
		if( name != string.Empty ){
			packId = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack(filePath,name);
		}else{
			packId = SingletonMonoBehaviour<SpriteMng>.Instance.Load(filePath);
		}

		image.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(packId);
		image.SetNativeSize();
	}

	private void SetPage(int page){
		// The page that is currently shown is turned off before the index changes, so m_Page must
		// already be a valid index.
		m_gobjPage[m_Page].SetActive(false);
		m_Page = page;
		m_gobjPage[m_Page].SetActive(true);
	}

	//---------
	// コールバック
	//---------
	public void CallBack_OnClickRet(){
		Close();
	}

	public void CallBack_OnClickL(){
		// Adding m_pageNum before the modulo keeps the result non-negative; for example, from page
		// 0, (3 + -1) % 3 = 2, which wraps to the last page.
		SetPage((m_pageNum + (m_Page-1))%m_pageNum);

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0207" );
	}

	public void CallBack_OnClickR(){
		// Wraps forward; for example, from page 2, (2+1) % 3 = 0.
		SetPage((m_Page+1)%m_pageNum);

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0207" );
	}

	public void CallBack_OnClickImage(){
		Image image = cardObject.transform.Find("Image").GetComponent<Image>();

		// The mode flag changes only when a flow completes, so a second tap during the 0.1 s
		// animation takes the same branch again.
		if( m_isCardDispMode ){
			GoTweenFlow flow = new GoTweenFlow();
			flow.insert( 0, new GoTween(image.rectTransform, 0.1f, new GoTweenConfig().localRotation(new Vector3(0,0,0))));
			// Returning to normal view: the rotation resets and the card moves to (-300, 30) at
			// the same time, then it scales to 0.9 starting at 0.1 s.
			flow.insert( 0, new GoTween(image.rectTransform, 0.1f, new GoTweenConfig().anchoredPosition((Vector3)new Vector3(-300,30,0))));
			flow.insert( 0.1f, new GoTween(image.rectTransform, 0.1f, new GoTweenConfig().scale(new Vector3(0.9f,0.9f,1.0f))));

			flow.setOnCompleteHandler(( c ) =>
			{
				m_isCardDispMode = false;
			});
			flow.play();
		}else{
			GoTweenFlow flow = new GoTweenFlow();
			// Enlarged view: the scale is 486/288 ≈ 1.6875, applied together with a 90° turn and
			// centring.
			float scale = (float)486 / (float)288;
			flow.insert( 0, new GoTween(image.rectTransform, 0.1f, new GoTweenConfig().localRotation(new Vector3(0,0,90))));
			flow.insert( 0, new GoTween(image.rectTransform, 0.1f, new GoTweenConfig().anchoredPosition((Vector3)new Vector3(0,0,0))));
			flow.insert( 0, new GoTween(image.rectTransform, 0.1f, new GoTweenConfig().scale(new Vector3(scale,scale,1.0f))));

			flow.setOnCompleteHandler(( c ) =>
			{
				m_isCardDispMode = true;
			});
			flow.play();
		}

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0207" );
	}

	public void CallBack_OnClickFav() {
		// The lock state belongs to the user card, so there is nothing to toggle without one.
		if( m_userData == null ) {
			return;
		}

		// まずはgameobjectにWWW_Arrayを取り付ける
		if( m_www == null ) m_www = this.gameObject.AddComponent<WWW_Array>();

		// お気に入り解除
		if( m_userData.is_lock != 0 )
		{ 	SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0203" );
			// The success callback is replaced on every click. Only an "OK" status stores the
			// returned record in DB_T_UserCard and updates is_lock, the sprite and the icon; any
			// other status leaves them unchanged.
			m_www.SetCallBackOnSuccess( (www)=> {
				if(www.m_Dict["status"].ToString()=="OK"){
					SetLoadSprite( (Image)m_imgLockBtn.targetGraphic, "Sprite/Card/CardInfo3", "fav_on" );
					SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add((Dictionary<string, object>)www.m_Dict["res"]);
					m_userData.is_lock = 0;

					if( m_orgIcon != null ) {
						m_orgIcon.SetDispLockIcon( false );
						if( onChangeFaveOff != null) onChangeFaveOff( m_orgIcon );
					}
				}
			});

			// The request path ends with the card id and the target state, so "/0" unlocks.
			StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "card/set_lock/" + m_userData.id + "/0", true));
		}
		// お気に入り登録
		else
		{   SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( "0202" );
			m_www.SetCallBackOnSuccess( (www)=> {
				if(www.m_Dict["status"].ToString()=="OK"){
					SetLoadSprite( (Image)m_imgLockBtn.targetGraphic, "Sprite/Card/CardInfo3", "fav_off" );
					SingletonMonoBehaviour<DB_T_UserCard>.Instance.Add((Dictionary<string, object>)www.m_Dict["res"]);
					m_userData.is_lock = 1;

					if( m_orgIcon != null ) {
						m_orgIcon.SetDispLockIcon( true );
						if( onChangeFaveOn != null) onChangeFaveOn( m_orgIcon );
					}
				}
			});

			// Same request as for unlocking, with "/1" asking for the locked state.
			StartCoroutine(m_www.Access(GameDefine.URL_DOMAIN_API + "card/set_lock/" + m_userData.id + "/1", true));
		}
	}

	/// <summary>
	/// A value below borderDown turns purple, a value above borderUp turns orange, and anything
	/// else is white. borderDown is checked first, so it wins if both conditions hold.
	/// </summary>
	public void SetParamColor( Text text, int now, int borderUp, int borderDown ) {
		if( borderDown > now ) {
			text.color = new Color( 0.6f, 0.4f, 1.0f );
		} else if( now > borderUp ) {
			text.color = new Color( 1.0f, 0.5f, 0.1f );
		} else {
			text.color = Color.white;
		}
	}
}

/*
 * Shows the detail panel for one collection card: its number, name, profile, voice line and one
 * tab per unlocked rarity step. Open or SetData loads the master record and starts UpdateDisp,
 * which shows a loading image until the card's own display update ends. RewardShow and RewardEnd
 * wrap the same load in a white fade. Tapping the card toggles it between a normal and an
 * enlarged, rotated pose. Page switches pass the new index to PageSwitchCallback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CollectionCardInfo : SwitchInfomation
{
	//ページ更新時のコールバック
	public System.Action< bool, int >	PageSwitchCallback;
	/// <summary>
	/// PageSwitchCallback gets the direction and the already-updated page index; InfoCloseCallback
	/// gets the page index when the panel closes.
	/// </summary>
	public System.Action<int>			InfoCloseCallback;

	public Sprite	loadingImg;

	private Fade	fade;
	private CardObject		card;
	private RectTransform			cardImgTrans;
	private Transform				window;
	private Text					textID;
	private Text					textUnitName;
	private Text					textProfile;
	private Text					textVoice;
	private GameObject[]			rareStar;
	private Button[]				typeBtn;
	/// <summary>
	/// isGetLevelReward decides whether the voice text is shown; levelcapStep decides how many
	/// rarity tabs appear.
	/// </summary>
	private bool					isGetLevelReward;
	private int						levelcapStep;

	private bool					isZoomCard;

	protected override void Awake()
	{
		// Caches children by hierarchy path, so renaming Window, Information, its text children,
		// the StarNN objects or BtnType01 to BtnType03 breaks these lookups.
		window = transform.Find( "Window" );

		card = window.Find( "Card" ).GetComponent< CardObject >();
		cardImgTrans = card.transform.Find( "Image" ).GetComponent< RectTransform >();

		Transform		info = transform.Find( "Window/Information" );

		textID = info.Find( "ID" ).GetComponent< Text >();
		textUnitName = info.Find( "Name" ).GetComponent< Text >();
		textProfile = info.Find( "Profile" ).GetComponent< Text >();
		textVoice = info.Find( "Serif" ).GetComponent< Text >();

		Transform		rare = info.Find( "Rare" );

		// One star per child of Rare, found by two-digit name: five children look up Star01 to
		// Star05.
		rareStar = new GameObject[ rare.childCount ];

		for( int i = 0; i < rare.childCount; ++i )
		{
			rareStar[ i ] = rare.Find( "Star" + ( i + 1 ).ToString( "D2" ) ).gameObject;
		}

		typeBtn = new Button[ 3 ];

		for( int i = 0; i < 3; ++i )
		{
			typeBtn[ i ] = window.Find( string.Format( "BtnType{0:D2}", i + 1 ) ).GetComponent< Button >();
		}

		RectTransform	rightArrow = window.Find( "RightArrow" ).GetComponent< RectTransform >();
		RectTransform	leftArrow = window.Find( "LeftArrow" ).GetComponent< RectTransform >();

		// With -1 iterations and PingPong, each arrow keeps swinging between its start and 430 or
		// -430 on x.
		Go.to
		(
			rightArrow,
			0.5f,
			new GoTweenConfig()
				.anchoredPosition( new Vector2( 430.0f, 0.0f ) )
				.setIterations( -1, GoLoopType.PingPong )
				.setEaseType( GoEaseType.SineIn )
		);

		Go.to
		(
			leftArrow,
			0.5f,
			new GoTweenConfig()
				.anchoredPosition( new Vector2( -430.0f, 0.0f ) )
				.setIterations( -1, GoLoopType.PingPong )
				.setEaseType( GoEaseType.SineIn )
		);

		isGetLevelReward = false;
		isZoomCard = false;
		levelcapStep = 0;

		fade = gameObject.AddComponent< Fade >();
	}

	void Start()
	{
		// Tapping the card toggles zoom, and long press does nothing. The panel hides itself after
		// setup, so it appears only through Open or RewardShow.
		card.btn.longPressCallback = null;
		card.btn.clickCallback = OnCardScaling;

		gameObject.SetActive( false );
	}

	//スクロールリストから表示用(情報読み込みは、外側でやってから渡す)
	public void SetData( CollectionData cardData, int dataIndex, bool isGetLevelReward, int levelcapStep )
	{
		// pageNum is set before the load, so later page switches step from this index.
		pageNum = dataIndex;
		StartCoroutine( SetData( cardData.card_id, isGetLevelReward, levelcapStep ) );
	}

	//IDから直に詳細を呼ぶ時用
	IEnumerator SetData( int cardID, bool isGetLevelReward, int levelcapStep = -1 )
	{
		M_CardRecord		masterData = DB_M_Card.Instance.Get( cardID );

		card.SetMasterData( masterData );
		this.isGetLevelReward = isGetLevelReward;
		// Passing -1 keeps the previous levelcapStep.
		if( levelcapStep != -1 ) { this.levelcapStep = levelcapStep; }

		yield return StartCoroutine( UpdateDisp() );
	}

	public void Open( int cardId, int dataIndex, bool isGetLevelReward, int levelcap_step )
	{
		pageNum = dataIndex;

		gameObject.SetActive( true );

		// Turning the window off and on again runs its components' OnDisable and OnEnable.
		window.gameObject.SetActive( false );
		window.gameObject.SetActive( true );

		StartCoroutine( SetData( cardId, isGetLevelReward, levelcap_step ) );
	}

	public IEnumerator RewardShow( int dataIndex )
	{
		pageNum = dataIndex;

		// Activates the panel but keeps the window hidden if the panel was inactive, then fades to
		// white over 0.5 s. RewardEnd later shows the window, loads the card, fades back and
		// restores the mask colour.
		bool	flag = gameObject.activeSelf;

		gameObject.SetActive( true );

		if( !flag )
		{
			window.gameObject.SetActive( false );
		}

		fade.SetMaskColor( Color.white );
		fade.FadeOut( 0.5f, 0.0f );

		yield return new WaitForSeconds( 0.5f );
	}

	public IEnumerator RewardEnd( int cardId, bool isGetLevelReward, int levelcap_step )
	{
		window.gameObject.SetActive( true );

		yield return StartCoroutine( SetData( cardId, isGetLevelReward, levelcap_step ) );


		fade.FadeIn( 0.5f, 0.0f );

		yield return new WaitForSeconds( 0.5f );

		fade.ResetMaskColor();
	}

	//▲▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼  ボタンイベント  ▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▼▲

	public void OnBackBtn()
	{
		// While zoomed, back only shrinks the card. Otherwise the close callback runs, the panel
		// fades out and is hidden, and the fade is then reversed.
		SoundManager.Instance.PlaySE( "0203" );

		//カードが画面占有の時は、まず小さくする
		if( isZoomCard ){

			SoundManager.Instance.PlaySE( "0207" );
			OnCardScaling( -1 );
		}
		else{
			if( InfoCloseCallback != null ) { InfoCloseCallback( pageNum ); }
			fade.FadeOut( 0.5f, 0.0f );
			fade.SetOnComp( () =>
				{
					window.gameObject.SetActive( false );
					gameObject.SetActive( false );
					fade.FadeIn( 0.5f, 0.0f );
				} );
		}
	}

	//ページ左右移動
	public override void PageSwitch( bool next )
	{
		// The index changes even without a callback; the sound plays only when one is set.
		pageNum += next ? 1 : -1;

		if( PageSwitchCallback != null )
		{
			PageSwitchCallback( next, pageNum );
			SoundManager.Instance.PlaySE( "0207" );
		}
	}

	//画像読み込みとかダイアログのセット
	IEnumerator UpdateDisp()
	{
		const float scale = 162.00f / 110.40f;	//何なのコレ…常数だろうか？

		// The zoomed pose is set both before and after card.UpdateDisp, so the loading image and
		// the final image both keep it.
		card.SetImage( loadingImg );

		if( isZoomCard ){
			cardImgTrans.anchoredPosition = new Vector2( 234.0f, 108.0f );
			cardImgTrans.localScale       = new Vector3( scale, scale, 1.0f );
		}

		yield return StartCoroutine( card.UpdateDisp() );

		if( isZoomCard ){
			cardImgTrans.anchoredPosition = new Vector2( 234.0f, 108.0f );
			cardImgTrans.localScale       = new Vector3( scale, scale, 1.0f );
		}

		M_CardRecord			masterCardRec = card.m_masterData;
		M_CardLibraryRecord		masterCardLibRec = DB_M_CardLibrary.Instance.Get( masterCardRec.id );
		textID.text			= "No." + masterCardLibRec.sort_id;
		textUnitName.text	= masterCardRec.name;
		// Names longer than 12 characters use font size 25; all others use 29.
		if( masterCardRec.name.Length > 12){	//その他は29
			textUnitName.fontSize = 25;
		}else{
			textUnitName.fontSize = 29;
		}
		textProfile.text	= masterCardLibRec.explanation;

		//覚えた時だけセリフ表示、覚える前は条件を次のレベルキャップ
		//武器以外のフォトカは、カードの状態では覚えない(が、最大Lvが１なので、そっちで覚える)
		if( isGetLevelReward || masterCardRec.max_level == 1 ){
			// The voice text appears once the level reward is obtained or when max level is 1;
			// otherwise a fixed level-100 unlock note is shown.
			textVoice.text		= masterCardLibRec.message;
		}else{
			textVoice.text		= "レベル" + 100 + "で開放";	//1段くらい解放してますので
		}

		// levelcapStep 0 shows tab 1 only, 1 shows tabs 1 and 2, and 2 or more shows all three.
		// Tab 1 is then made non-interactable, as OnBtnType does for the chosen tab.
		for( int i = 0; i < 3; ++i ) {
			// レベルアップしたレアリティまでタブを表示する
			if( levelcapStep + 1 > i ) {
				typeBtn[ i ].gameObject.SetActive( true );
			} else {
				typeBtn[ i ].gameObject.SetActive( false );
			}
			typeBtn[ i ].interactable	= true;
			typeBtn[ i ].enabled		= true;
		}

		typeBtn[ 0 ].interactable = false;

		// All rarity stars end up hidden.
		for( int i = 0; i < rareStar.Length; i++ ) {
			rareStar[ i ].SetActive( false );
		}
	}

	// ボイスの再生
	public void OnPlayVoice( int voiceID )
	{
	}

	// カードの画像を切り替える
	public void OnSwitchImage( int imageID )
	{
	}

	private void OnCardScaling( int id )
	{
		// Toggles zoom; id is ignored. Shrinking tweens the button back to no rotation, position
		// and scale, and the image to x 51 at scale 0.7, then makes the image the first sibling.
		// Zooming rotates both 90 degrees, enlarges them and then puts the image at sibling index
		// 3.
		isZoomCard = !isZoomCard;
		Image	btnImg = card.transform.Find( "Button" ).GetComponent< Image >();

		if( !isZoomCard ){

			Go.to(
				btnImg.rectTransform,
				0.1f,
				new GoTweenConfig()
					.localRotation( new Vector3( 0.0f, 0.0f, 0.0f ) )
					.anchoredPosition( new Vector3( 0.0f, 0.0f, 0.0f ) )
					.scale( new Vector3( 1.0f, 1.0f, 1.0f ) )
				);

			Go.to(
				cardImgTrans,
				0.1f,
				new GoTweenConfig()
					.localRotation( new Vector3( 0.0f, 0.0f, 0.0f ) )
					.anchoredPosition( new Vector3( 51.0f, 0.0f, 0.0f ) )
					.scale( new Vector3( 0.7f, 0.7f, 1.0f ) )
					.onComplete( ( t ) =>
						{
							cardImgTrans.SetAsFirstSibling();
						}
					)
				);
		}
		else{

			const float scale = 162.00f / 110.40f;	//何なのコレ…常数だろうか？

			Go.to(
				cardImgTrans,
				0.1f,
				new GoTweenConfig()
					.localRotation( new Vector3( 0.0f, 0.0f, 90.0f ) )
					.anchoredPosition( new Vector3( 234.0f, 108.0f, 0.0f ) )
					.scale( new Vector3( scale, scale, 1.0f ) )
				);

			Go.to(
				btnImg.rectTransform,
				0.1f,
				new GoTweenConfig()
					.localRotation( new Vector3( 0.0f, 0.0f, 90.0f ) )
					.anchoredPosition( new Vector3( 234.0f, 0.0f, 0.0f ) )
					.scale( new Vector3( 2.1f, 2.1f, 1.0f ) )	//ボタン回転しないといけないから、スケール直値で入れてます
					.onComplete( ( t ) =>
						{
							cardImgTrans.transform.SetSiblingIndex( 3 );
						}
					)
				);
		}

		SoundManager.Instance.PlaySE( "0207" );
	}

	public void OnBtnType( int type )
	{
		// type is 1-based. For type 2, the second button is disabled, the others are enabled, and
		// the card is redrawn with that type.
		for( int i = 0; i < typeBtn.Length; ++i ) {
			if( i + 1 == type ) {
				typeBtn[ i ].interactable = false;
				SoundManager.Instance.PlaySE( "se_2010" );
				StartCoroutine( card.UpdateDisp( type ) );
			} else {
				typeBtn[ i ].interactable = true;
			}
		}
	}
}

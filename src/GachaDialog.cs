/*
 * Drives a gacha confirmation dialog. SubAwake caches the title, message and done button and wires
 * the done and close buttons. One of the Init overloads then fills the text and callbacks before
 * Open shows the dialog. The done button routes its action through the inherited collbackClose
 * field, while the point-display overloads hang their callback directly on the window's button.
 */
using UnityEngine;
using UnityEngine.UI;

/// @file GachaDialog.cs
/// @brief ガチャ用ダイアログへのインターフェース用ス


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class GachaDialog
/// @brief ガチャダイアログ
public class GachaDialog : DialogBase
{
	private Text		title;			///< タイトル
	private Text		text;			///< 本文
	private Button		doneButton;		///< 実行ボタン

	/// <summary>
	/// Set only by the first Init overload, and copied into collbackClose only when doneButton is
	/// pressed.
	/// </summary>
	private System.Action		gachaCallback = null;		// ガシャコールバック

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
        this.title = transform.FindChild ("Window").FindChild ("Title").GetComponent<Text> ();
        this.text = transform.FindChild ("Window").FindChild ("Message").GetComponent<Text> ();

        this.doneButton = transform.Find("Window/Button").GetComponent<Button>();
        Button closeButton = transform.Find("Window/Close").GetComponent<Button>();

        if(null != this.doneButton)
        {
            // Assigning gachaCallback just before Close means a done press replaces whatever Init
            // left in collbackClose, normally the combined no/close actions, with the yes action.
            this.doneButton.onClick.AddListener(() => { 
                this.collbackClose = this.gachaCallback; this.Close(); 
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
                });
        }

        if(null != closeButton)
        {
            // Unlike the done button, this leaves collbackClose as Init set it, so the no and
            // close callbacks stay attached.
            closeButton.onClick.AddListener(()=> { this.Close(); SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203"); });
        }
	}
	
    /// <summary>
    /// コールバック有りのダイアログにする。
    /// </summary>
    public void Init( string gachaTitle, string message, System.Action yesCallback = null, System.Action noCallback = null, System.Action closeCallback = null )
    {
		this.title.text = gachaTitle;
		this.text.text = message;
		this.gachaCallback = yesCallback;
		// Delegate addition makes one multicast action. If only closeCallback is given, null +
		// closeCallback is just closeCallback; if both are null the field becomes null.
		this.collbackClose = noCallback + closeCallback;
	}
	/// <summary>
	/// Fills the cost and balance labels and picks the button sprite from isCoinGacha. It does not
	/// touch collbackClose or gachaCallback.
	/// </summary>
	public void Init( string title, string message, bool isCoinGacha, int cardNum, int needCount, System.Action callback )
	{
        this.title.text = title;
        this.text.text = message;

        Text usePointBase	= window.transform.Find ("UsePointBase").GetComponent<Text> ();
        Text usePoint		= window.transform.Find ("UsePoint").GetComponent<Text> ();

        Text havePointBase	= window.transform.Find ("HavePointBase").GetComponent<Text> ();
        Text havePoint		= window.transform.Find ("HavePoint").GetComponent<Text> ();
        Image btnImage      = window.transform.Find ("Button/Image").GetComponent<Image>();
        // Hides the button's text child, so the button shows only the sprite chosen below.
        window.transform.Find ("Button/Image/Text").gameObject.SetActive(false);

        // 使用ポイント設定
        usePointBase.text	= cardNum + "回：";
        // With cardNum 10 and needCount 300, the labels read 10回： and 300.
        usePoint.text		= needCount.ToString();

		// 所持ポイント
		T_UserDataRecord	userData = SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine();
		// Coin gachas show GetCoin() and sprite hikubotan_0; otherwise the record's point value
		// and hikubotan_1 are used.
		if( isCoinGacha == true )
        {
			havePointBase.text = "所持" + GameDefine.PECULIAR_WORD_COIN + "：";
			havePoint.text = userData.GetCoin().ToString();
            btnImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/hikubotan", "hikubotan_0");
		}
		else
		{
			havePointBase.text = "所持フレンドポイント：";
			havePoint.text = userData.point.ToString();
            btnImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/hikubotan", "hikubotan_1");
        }

        // Adds callback as one more onClick listener on window's Button child, next to any
        // listener SubAwake attached; every call adds another.
        window.transform.Find("Button").GetComponent<Button>().onClick.AddListener(()=> { callback(); });
	}

	/// <summary>
	/// Tutorial variant: it does the same lookups but blanks every cost and balance label, so
	/// isCoinGacha only decides the button sprite.
	/// </summary>
	public void InitTuto( string title, string message, bool isCoinGacha, int cardNum, int needCount, System.Action callback )
	{
        this.title.text = title;
        this.text.text = message;

        Text usePointBase	= window.transform.Find ("UsePointBase").GetComponent<Text> ();
        Text usePoint		= window.transform.Find ("UsePoint").GetComponent<Text> ();

        Text havePointBase	= window.transform.Find ("HavePointBase").GetComponent<Text> ();
        Text havePoint		= window.transform.Find ("HavePoint").GetComponent<Text> ();
        Image btnImage      = window.transform.Find ("Button/Image").GetComponent<Image>();
        window.transform.Find ("Button/Image/Text").gameObject.SetActive(false);

        // 使用ポイント設定
        usePointBase.text	= string.Empty;
        usePoint.text		= string.Empty;

		// 所持ポイント
		if( isCoinGacha == true )
        {
			havePointBase.text = string.Empty;
			havePoint.text = string.Empty;
            btnImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/hikubotan", "hikubotan_0");
		}
		else
		{
			havePointBase.text = string.Empty;
			havePoint.text = string.Empty;
            btnImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Gacha/hikubotan", "hikubotan_1");
        }

        window.transform.Find("Button").GetComponent<Button>().onClick.AddListener(()=> { callback(); });
    }

    /// <summary>
    /// ダイアログを開く.
    /// </summary>
    public override void Open()
    {
		base.Open();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204");
    }

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	public void Close( int param = 0 )
	{
        // Because Close(int) is declared here, the parameterless this.Close() calls in the
        // listeners resolve to it. Disabling the Button component stops further presses from
        // firing onClick while the base close runs.
        doneButton.enabled = false;
		base.Close();
	}

    /// <summary>
    /// 閉じるボタンの活性設定
    /// </summary>
    public void SetEnableCloseBtn( bool enable )
    {
        // Toggles the whole Window/Close object, hiding the button rather than just making it
        // unclickable.
        transform.Find ("Window/Close").gameObject.SetActive( enable );
    }
}

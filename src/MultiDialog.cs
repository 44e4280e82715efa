/*
 * Two-choice dialog. Each of the A, B and close buttons puts its own stored action (acb, bcb or
 * ccb) into collbackClose before Close. Init builds the body text and button labels. Open runs its
 * own scale and fade tweens instead of the base open, and SetButtonEnable greys out one choice.
 */
using UnityEngine;
using UnityEngine.UI;

/// @file MultiDialog.cs
/// @brief 複数ボタン用ダイアログへのインターフェース用ス


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
public class MultiDialog : DialogBase
{
	private Text	text = null;			///< 本文
	private Text	textBtnA = null;		///< Aボタンの文字列
	private Text	textBtnB = null;		///< Bボタンの文字列

	private Button		aButton;		///< Aボタン
	private Button		bButton;		///< Bボタン
	private Button		closeButton;	///< 閉じるボタン

	private System.Action acb = null;		// Aボタンコールバック
	private System.Action bcb = null;		// Bボタンコールバック
	private System.Action ccb = null;		// Cボタンコールバック

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
		this.text = transform.FindChild("Window").FindChild("Message").GetComponent<Text>();

        this.aButton = transform.FindChild("Window").FindChild("BtnA").GetComponent<Button>();
		// The first Text found under the button serves as its label.
		this.textBtnA = aButton.gameObject.GetComponentInChildren<Text>();

		this.bButton = transform.FindChild("Window").FindChild("BtnB").GetComponent<Button>();
		this.textBtnB = bButton.gameObject.GetComponentInChildren<Text>();

		this.closeButton = transform.FindChild("Window").FindChild("Close/Btn").GetComponent<Button>();

		if(null != this.aButton)
		{
			this.aButton.onClick.AddListener(() => { this.collbackClose = this.acb; this.Close();  SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");});
		}
		if(null != this.bButton)
		{
			this.bButton.onClick.AddListener(() => { this.collbackClose = this.bcb; this.Close();  SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");});
		}
		if(null != this.closeButton)
		{
			this.closeButton.onClick.AddListener(() => { this.collbackClose = this.ccb; this.Close();  SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");});
		}
	}
	
	/// <summary>
	/// スタック式の一般的なダイアログにする。
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="title">タイトル</param>
	/// <param name="caution">注釈</param>
	public void Init(string message, string title, string caution, 
		System.Action aCallback = null, System.Action bCallback = null, string txtBtnA = "", string txtBtnB = "")
	{
		title = TextConvert.AddLinefeed(title, 20);
		message = TextConvert.AddLinefeed(message, 28);
		caution = TextConvert.AddLinefeed(caution, 28);
		// The title gets line breaks at 20 and the message and caution at 28. Title and message
		// are joined by a newline but caution is appended directly, so T, M, C gives T, a newline,
		// then MC.
		text.text = title + "\n" + message + caution;

		this.acb = aCallback;
		this.bcb = bCallback;

		// An empty string keeps the label the prefab already has.
		if(txtBtnA != string.Empty) this.textBtnA.text = txtBtnA;
		if(txtBtnB != string.Empty) this.textBtnB.text = txtBtnB;
	}

	/// <summary>
	/// ダイアログを開く.
	/// </summary>
	public override void Open()
	{
		// Skips base.Open. The window scales from 0 to 1 in 0.1 s with a BackOut ease, while the
		// mask is activated and fades from clear to 75% black over 0.2 s.
		RectTransform rectTransform;

		UnityEngine.UI.Image fadeSpr = mask.GetComponent<UnityEngine.UI.Image>();
		rectTransform = window.GetComponent<RectTransform>();

		rectTransform.localScale = new Vector3( 0, 0, 1 );
		Go.to ( rectTransform, 0.1f, new GoTweenConfig()
			.addTweenProperty(new ScaleTweenProperty(new Vector3(1, 1, 1), false))
			.setEaseType( GoEaseType.BackOut )
		);

		mask.SetActive(true);
		fadeSpr.color = new Color( 0, 0, 0, 0 );
			
		Go.to ( fadeSpr, 0.2f, new GoTweenConfig()
			.addTweenProperty(new ColorTweenProperty("color", new Color(0, 0, 0, 0.75f), false))
		);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0205");
	}

	/// <summary>
	/// ボタンの活性状態を設定する.
	/// </summary>
	public void SetButtonEnable( int btnID, bool enable )
	{
		Button		useBtn = null;
		Text		useText = null;
		// ID 1 selects button A and any other value selects B. interactable blocks clicks, and the
		// label turns white or grey to match.
		if( btnID == 1 )
		{
			useBtn = this.aButton;
			useText = this.textBtnA;
		}
		else
		{
			useBtn = this.bButton;
			useText = this.textBtnB;
		}

		// 有効性を設定する。
		useBtn.interactable = enable;

		// 色を変更する
		if( enable == true )
		{
			useText.color = Color.white;
		}
		else
		{
			useText.color = Color.gray;
		}
	}
}

/*
 * Shows the cards a gacha produced. SubAwake adds WWW_Array and Fade components, caches the three
 * buttons and the list root, and wires the buttons while leaving them disabled. Init stores the
 * callbacks and picks which buttons are visible. UpdateDisp asks the server which cards are new
 * and builds one icon per nonzero id. SetAbleButton turns input on, and the close and back paths
 * fade out and destroy the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// @file GachaResultDialog.cs
/// @brief ガチャ結果ダイアログへのインターフェース用ス


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class GachaResultDialog
/// @brief ガチャダイアログ
public class GachaResultDialog : DialogBase
{
	protected Fade fade = null;
	private WWW_Array www = null;

	private Button				closeButton;		///< 閉じるボタン
	private Button				retryButton;		///< もう一回ボタン
	private Button				backButton;			///< 戻るボタン

	private System.Action closeCallback = null;		// 閉じるコールバック
	private System.Action retryCallback = null;		// もう一度ボタンコールバック
	private System.Action backCallback = null;		// もとにもどすコールバック

	Transform				listRoot;
	private GameObject IconPrefab;

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
		this.www = gameObject.AddComponent<WWW_Array>();
		this.fade = gameObject.AddComponent<Fade>();

		this.closeButton = this.transform.FindChild("Window").FindChild("Close").GetComponent<Button>();
		this.retryButton = this.transform.FindChild("Window").FindChild("Retry").GetComponent<Button>();
		this.backButton = this.transform.FindChild("Window").FindChild("Back").GetComponent<Button>();
		listRoot = this.transform.FindChild("Window").FindChild("ListRoot");

		// Loaded once in SubAwake and cloned for every icon UpdateDisp creates.
		IconPrefab = Resources.Load<GameObject>( "com/Sprite/Card/RectCardIcon" );

		if (null != this.closeButton)
		{
			this.closeButton.onClick.AddListener(() => 
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
					if (this.closeCallback != null) { this.closeCallback(); }
					// closeCallback runs before CloseDialog starts, so it fires before the
					// fade-out.
					StartCoroutine(this.CloseDialog(false, null));
				});
			// All three buttons start disabled and ignore clicks until SetAbleButton(true).
			this.closeButton.enabled = false;
		}
		if (null != this.retryButton)
		{
			this.retryButton.onClick.AddListener(() =>
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
					// Retry only plays the sound and fires retryCallback; the dialog stays open.
					if (this.retryCallback != null) { this.retryCallback(); }
				});
			this.retryButton.enabled = false;
		}
		if (null != this.backButton)
		{
			this.backButton.onClick.AddListener(() => 
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");
					if (this.backCallback != null) { this.backCallback(); }
					StartCoroutine(this.CloseDialog(false, null));
				});
			this.backButton.enabled = false;
		}
	}

	/// <summary>
	/// ガチャ結果ダイアログを閉じる。
	/// </summary>
	/// <param name="retry">If set to <c>true</c> retry.</param>
	/// <param name="callback">コールバック</param>
	private IEnumerator CloseDialog(bool retry, System.Action callback = null)
	{
		// Fades out and waits 0.5 s, then runs callback and requests destruction of the dialog's
		// GameObject. Both button paths pass retry false and no callback.
		fade.FadeOut();
		yield return new WaitForSeconds(0.5f);
		if (callback != null) { callback(); }
		Object.Destroy(gameObject);
		if (retry == false)
		{
			fade.FadeIn();
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// ダイアログの初期化
	/// </summary>
	/// <param name="card_id">Card identifier.</param>
	public void Init(int[] card_id, Sprite sprBtn, System.Action retryCallbackFunc = null, System.Action backCallbackFunc = null, System.Action closeCallbackFunc = null)
	{
		this.retryCallback = retryCallbackFunc;
		this.backCallback = backCallbackFunc;
		this.closeCallback = closeCallbackFunc;

		// A non-null closeCallbackFunc hides retry and back; otherwise only close is hidden, so
		// exactly one of the two layouts is shown.
		if(closeCallbackFunc != null)
		{
			// 一回切りのガチャの場合、リトライ関係のボタンを非アクティブにする。
			this.retryButton.gameObject.SetActive(false);
			this.backButton.gameObject.SetActive(false);
		}
		else
		{
			// 通常の場合、閉じるボタンのみ非アクティブにする。
			this.closeButton.gameObject.SetActive(false);
		}

		// A supplied sprite replaces the retry button's image and hides its text label.
		if(sprBtn != null )
		{
			this.retryButton.transform.Find("Image").GetComponent<Image>().sprite = sprBtn;
			this.retryButton.transform.Find("Image/Text").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ガチャ結果のカードリストを更新する
	/// </summary>
	/// <param name="card_id">Card identifier.</param>
	public IEnumerator UpdateDisp( int[] card_id )
	{
		window.transform.localScale = Vector3.one;

		// Joins the nonzero ids with underscores: {101, 0, 205} gives 101_205.
		string param = string.Empty;
		for(var i=0;i<card_id.Length;i++)
		{
			if(card_id[i] != 0 )
			{
				if(param != string.Empty ) param += "_";
				param += card_id[i];
			}
		}

		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/check_card_get/"+param, true));

		IList	list_bought = (IList)www.m_Dict["card_get"];
		// Any status other than OK leaves the list without icons.
		if (www.m_Dict["status"].ToString() == "OK")
		{
			// Indexes card_get by position among the nonzero entries of card_id, matching the
			// request; zero entries get no icon.
			var j = 0;
			for(var i=0;i<card_id.Length;i++)
			{
				if(card_id[i] == 0) continue;
				// Convert.ToBoolean turns the entry into the flag that switches on the icon's New
				// child.
				bool	newFlg = System.Convert.ToBoolean(list_bought[j++]);

				GameObject node = Object.Instantiate(IconPrefab);
				node.transform.SetParent(listRoot);
				node.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
				node.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1.5f);
				RectCardIcon rectCardIcon = node.GetComponent<RectCardIcon>();
				rectCardIcon.CardIcon.SetMasterData(SingletonMonoBehaviour<DB_M_Card>.Instance.Get(card_id[i]));
				// Icons are built one at a time, each waiting for its own UpdateDisp before the
				// next is instantiated.
				yield return StartCoroutine(rectCardIcon.CardIcon.UpdateDisp(false));
				rectCardIcon.CardIcon.SetDispEditStateRarlity(true);
				rectCardIcon.CardIcon.SetButtonEnable(false);

				if(newFlg == true)
				{
					rectCardIcon.CardIcon.transform.FindChild("New").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// 全ボタンの操作可能状態を変更する。
	/// </summary>
	public void SetAbleButton(bool value)
	{
		// Toggles the Button components only; a button hidden with SetActive(false) in Init stays
		// hidden.
		this.closeButton.enabled = value;
		this.retryButton.enabled = value;
		this.backButton.enabled = value;
	}
}

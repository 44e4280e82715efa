using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// @file DialogBase.cs
/// @brief ダイアログの基底


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class DialogBase
/// @brief ダイアログ基底
/// <summary>
/// The dialog prefab holds a "Window" (the panel that grows in and shrinks out) and a "Mask"
/// (a full-screen Image that dims what is behind). Close shrinks the window, clears the mask,
/// destroys the dialog and then runs collbackClose.
/// </summary>
public class DialogBase : MonoBehaviour
{
	protected GameObject	window;			///< ウィンドウ
	protected GameObject	mask;			///< マスク
	/// <summary>
	/// Runs once the close has finished; buttons set it just before Close.
	/// </summary>
	protected System.Action	collbackClose;	///< 閉じた後のコールバック

	const float OPEN_TIME = 0.1f;
	const float MASK_TIME = 0.2f;
	const float CLOSE_TIME = 0.1f;

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	void Awake()
	{
		window = transform.Find("Window").gameObject;
		mask = transform.Find("Mask").gameObject;

		SubAwake();
	}

	///---------------------------------------------------------------------------
	/// @brief 派生先の初期化
	public virtual void SubAwake()
	{
	}

	/// <summary>
	/// ダイアログを開く.
	/// </summary>
	public virtual void Open()
	{
		// マスクの初期設定
		Image maskImg = mask.GetComponent<Image>();

		// ウィンドウの初期設定
		RectTransform windowRect = window.GetComponent<RectTransform>();
		windowRect.localScale = new Vector3(0.0f, 0.0f, 1.0f);

		// ウィンドウの大きさを変更する
		Go.to(windowRect, OPEN_TIME, new GoTweenConfig()
			.addTweenProperty(new ScaleTweenProperty(new Vector3(1.0f, 1.0f, 1.0f), false))
			.setEaseType(GoEaseType.BackOut)
			);
		// The mask starts clear and dims to 75% black.
		mask.SetActive(true);
		maskImg.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		Go.to(maskImg, MASK_TIME, new GoTweenConfig()
			.addTweenProperty(new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, 0.75f), false))
			);
	}

	/// <summary>
	/// ダイアログを閉じる.
	/// </summary>
	public virtual void Close()
	{
		StartCoroutine(_Close());
	}

	/// <summary>
	/// 閉じる演出. Ends after the dialog is gone and collbackClose has run, so a caller that
	/// waits on it can open the next dialog.
	/// </summary>
	protected IEnumerator _Close()
	{
		Image maskImg = mask.GetComponent<Image>();
		RectTransform windowRect = window.GetComponent<RectTransform>();

		Go.to(windowRect, CLOSE_TIME, new GoTweenConfig()
			.addTweenProperty(new ScaleTweenProperty(new Vector3(0.0f, 0.0f, 1.0f), false))
			.setEaseType(GoEaseType.QuadIn)
			);
		Go.to(maskImg, CLOSE_TIME, new GoTweenConfig()
			.addTweenProperty(new ColorTweenProperty("color", new Color(0.0f, 0.0f, 0.0f, 0.0f), false))
			);
		yield return new WaitForSeconds(CLOSE_TIME);

		Go.killAllTweensWithTarget(windowRect);
		Go.killAllTweensWithTarget(maskImg);
		Destroy(gameObject);

		System.Action callback = collbackClose;
		collbackClose = null;
		if (callback != null)
		{
			callback();
		}
	}
}

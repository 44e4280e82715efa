/*
 * Item detail dialog. Init reads the user record at the DB singleton's m_indexMine index and
 * writes two GetCoin counts into the window; the close button closes it with a sound.
 */
using UnityEngine;
using UnityEngine.UI;

/// @file ItemDetailDialog.cs
/// @brief アイテム詳細用ダイアログへのインターフェース用ス


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class ItemDetailDialog
/// @brief アイテム詳細ダイアログ
public class ItemDetailDialog : DialogBase
{
    private Button		closeButton;		///< 閉じるボタン

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
		this.closeButton = window.transform.Find("Close").GetComponent<Button>();

     	if(null != this.closeButton)
      	{
			this.closeButton.onClick.AddListener(() => { this.Close();  SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");});
       	}
	}
	
    /// <summary>
    /// ダイアログの初期化
    /// </summary>
    public void Init()
    {
		// GetCoin(0) goes to NotBuyItemNum and GetCoin(1) to BuyItemNum, each suffixed with 個, so
		// a count of 5 shows 5個. The labels are found here rather than cached in SubAwake.
		T_UserDataRecord	userData	= SingletonMonoBehaviour<DB_T_UserData>.Instance.Get( SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine );
		Transform		parent		= base.gameObject.transform.Find( "Window" );
		
		// 所持情報
		parent.Find ("NotBuyItemNum").GetComponent<Text>().text = userData.GetCoin(0) + "個";
		parent.Find ("BuyItemNum").GetComponent<Text>().text = userData.GetCoin(1) + "個";
    }

    /// <summary>
    /// ダイアログを開く.
    /// </summary>
    public override void Open()
    {
		base.Open();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204");
    }
}

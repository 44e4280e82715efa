/*
 * Information dialog: Init sets a category tab icon, builds a CreateInfoView in the scroll content
 * with onNodeClick as its click handler, and stores both callbacks. The close button hands
 * callback to collbackClose before closing. Clicking a node that carries a gacha jump calls
 * detailCallback with GachaScene.
 */
using UnityEngine;
using UnityEngine.UI;

/// @file InformationDialog.cs
/// @brief ヘルプ用ダイアログへのインターフェース用ス


///---------------------------------------------------------------------------
/// クラス定義
///---------------------------------------------------------------------------
/// @class InformationDialog
/// @brief ヘルプダイアログ
public class InformationDialog : DialogBase
{
	private static string infoViewPrefabPath = "ja/LocalTex/Share/Dialog/CreateInfoView";
	public GameObject infoViewPrefab = null;		// 煽りのprefab
	public GameObject infoView = null;				// 煽り
	private System.Action<SCENE_INDEX> detailCallback;

	private Button		closeButton;		///< 閉じるボタン
    private System.Action callback;

	///---------------------------------------------------------------------------
	/// @brief 起動時に呼ばれるメソッド
	public override void SubAwake()
	{
        this.closeButton = window.transform.Find("Close").GetComponent<Button>();

        if(null != this.closeButton)
        {
            // callback goes into collbackClose just before Close, so Init's value is what that
            // field holds during the close.
            this.closeButton.onClick.AddListener(() => { this.collbackClose = callback; this.Close();  SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");});
        }
	}
	
	/// <summary>
	/// スタック式の一般的なダイアログにする。
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="callbackFunc">コールバック</param>
	public void Init(int category, string message, System.Action<SCENE_INDEX> detailCallbackFunc, System.Action callbackFunc = null)
	{
		this.detailCallback = detailCallbackFunc;

		Image image = this.transform.FindChild("Window").FindChild("CategoryIcon").GetComponent<Image>();
		// Categories 1, 2 and 3 map to tab_info, tab_update and tab_event; any other value keeps
		// the icon already on the prefab.
		if(category == 1){
			image.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Menu", "tab_info");
		}else if(category == 2){
			image.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Menu", "tab_update");
		}else if(category == 3){
			image.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Menu", "tab_event");
		}

		infoViewPrefab = (GameObject)Resources.Load(infoViewPrefabPath);
		infoView = (GameObject)GameObject.Instantiate(infoViewPrefab);
		infoView.transform.SetParent(transform, false);
		infoView.transform.SetParent(transform.FindChild("Window").FindChild("Scrollarea").FindChild("Content"), false);
		// Passing onNodeClick here is what routes node clicks back to this dialog.
		infoView.GetComponent<CreateInfoView>().Init(transform.FindChild("Window").FindChild("Scrollarea").FindChild("Content"), "Sprite/info/", 0, onNodeClick);
		infoView.GetComponent<CreateInfoView>().CreateNode(message);

        callback = callbackFunc;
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
	/// Acts only when the node's first parameter is jump and the first comma-separated token of the
	/// second is gacha, as in jump plus gacha,5. Every other node is ignored.
	/// </summary>
	public void onNodeClick( int id )
	{
		INFO_OBJ_PARAM	infoObj = infoView.GetComponent<CreateInfoView>().GetObjData( id );
		if( infoObj.paramStr[0] == "jump" )
		{
			string[]	param = infoObj.paramStr[1].Split( ',' );
			if( param[0] == "gacha" )
			{
				// ガチャ実施場所へ飛ぶ。

				// ガチャシーンへ進む。
				detailCallback( SCENE_INDEX.GachaScene );
			}
		}
	}
}

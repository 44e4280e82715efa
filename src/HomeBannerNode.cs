/*
 * Holds the link data and image for one banner, filled by SetData and acted on when the banner is
 * tapped. Link type 1 changes scene and hands link_param to the next scene through
 * GameWork.TempWork. Type 2 opens link_url with Application.OpenURL.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// ホーム画面バナーパーツ
/// </summary>
public class HomeBannerNode : MonoBehaviour
{
	private int m_type;
	private string m_url;
	private string m_param;
	private Image m_image;
	public RectTransform rextTran;

	private void Awake()
    {
		// -1 matches no case in OnBtn, so a tap before SetData does nothing.
		m_type = -1;
		m_url = null;
		m_image = GetComponent<Image>();
		rextTran = GetComponent<RectTransform>();
    }

	//-----------------------------.

	public void SetData(System.Collections.Generic.Dictionary<string, object> data)
	{
		m_type = Convert.ToInt32(data["link_type"]);
		m_url = data["link_url"].ToString();
		m_param = data["link_param"].ToString();

		// The sprite arrives later through the callback, and image_version is passed to the cache
		// loader along with the path.
		StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadCacheAsync("Sprite/banner/" + data["category"] + "/" + data["image_name"], Convert.ToInt32(data["image_version"]), ( spr ) => {
			m_image.sprite = spr;
		}));
	}

	public void OnBtn(){
		switch(m_type){
		case 1://シーン遷移
            SoundManager.Instance.PlaySE ("0202", false, 0f);
			GameObject mainGameObj = GameObject.Find("GameMainObject");
			if(mainGameObj != null){
				MainSceneBase mainScene = mainGameObj.GetComponent<MainSceneBase>();
				GameWork.TempWork.m_bannerParam = m_param;
				mainScene.CallCnageScene(m_url);
			}
			Debug.Log (m_url);
			break;
		case 2://外部リンク
			Application.OpenURL (m_url);
			break;
		}
	}
}

/*
 * Sets up one area button: for a real area it loads the area icon, makes the long-press button
 * report the area ID on click, resets scale and position, and clears the name label. An ID of -1
 * only blanks the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaButton : MonoBehaviour
{
	public int areaID;

	/// <summary>
	/// The icon path pads the ID to two digits, so area 5 loads AreaIcon05.
	/// </summary>
	public void Init(int areaID, System.Action<int> onClick)
	{
		// Areaの存在確認
		if (areaID != -1)
		{
			// エリアアイコンの表示
			StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Quest/AreaIcon/" + string.Format("AreaIcon{0:D2}", areaID), (spr)=>
				{
					transform.Find("Image").GetComponent<Image>().sprite = spr;
					Go.to(transform.Find("Image").GetComponent<Image>(), 0.1f, new GoTweenConfig().colorProp("color", Color.white));
				}));
			
			// ボタンイベント
			gameObject.GetComponent<LongPressButton>().param = areaID;
			gameObject.GetComponent<LongPressButton>().clickCallback = onClick;

			// サイズ初期化
			var rt = gameObject.GetComponent<RectTransform>();
			rt.localScale = new Vector3(1, 1, 1);
			rt.anchoredPosition3D = new Vector3(0, 0, 0);

			// Alpha starts at zero so the load callback's 0.1 second tween to white fades the icon
			// in.
			transform.Find("Image").GetComponent<Image>().color = new Color(1, 1, 1, 0);

			// エリア名非表示
			gameObject.transform.FindChild("AreaName").GetComponent<Text>().text = string.Empty;
		} else {
			transform.Find("Image").GetComponent<Image>().color = Color.clear;
		}
	}
}

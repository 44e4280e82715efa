using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クレジットダイアログ
/// Lists the credits text line by line under the scroll content, one CreditLine node per line.
/// A line is tab separated and starts with the kind of node:
/// "One\ttext" (CreditLineOne), "L\ttext" (CreditLineL) or "LR\tleft\tright" (CreditLineLR).
/// </summary>
public class CreditDialog : DialogBase
{
	public TextAsset	creditText;		///< クレジット本文
	public Transform	content;		///< 行を並べる親
	public GameObject	lineOnePrefab;
	public GameObject	lineLPrefab;
	public GameObject	lineLRPrefab;
	private Button		closeButton;	///< 閉じるボタン

	public override void SubAwake()
	{
		closeButton = window.transform.Find("Close").GetComponent<Button>();
		closeButton.onClick.AddListener(() => { this.Close(); SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203"); });
	}

	public void Init()
	{
		foreach (string line in creditText.text.Split('\n'))
		{
			string[] cols = line.TrimEnd('\r').Split('\t');
			switch (cols[0])
			{
			case "One":
				AddLine(lineOnePrefab).GetComponent<CreditLineOne>().Set(cols[1]);
				break;
			case "L":
				AddLine(lineLPrefab).GetComponent<CreditLineL>().Set(cols[1]);
				break;
			case "LR":
				AddLine(lineLRPrefab).GetComponent<CreditLineLR>().Set(cols[1], cols[2]);
				break;
			}
		}
	}

	private GameObject AddLine(GameObject prefab)
	{
		GameObject obj = (GameObject)Instantiate(prefab);
		obj.transform.SetParent(content, false);
		return obj;
	}
}

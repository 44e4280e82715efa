using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダウンロード画面のゲージ
/// The gauge Image is of type Filled; the text shows the same rate in percent.
/// </summary>
public class DownLoadingInfo : MonoBehaviour
{
	public Image imgGauge;
	public Text textPercent;

	public void Init()
	{
		UpdateGauge(0.0f);
	}

	/// <summary>
	/// rate is 0 to 1, e.g. 0.25 fills a quarter and shows "25%".
	/// </summary>
	public void UpdateGauge(float rate)
	{
		imgGauge.fillAmount = rate;
		textPercent.text = (int)(rate * 100.0f) + "%";
	}
}

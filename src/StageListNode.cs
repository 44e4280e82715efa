using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストのステージ一覧の一行
/// Keeps its stage id for the button callback; the extra info (the AP cost) fades in and out.
/// </summary>
public class StageListNode : MonoBehaviour
{
	public Text textCost;
	public CanvasGroup extraInfo;

	public System.Action<int> callback;

	private int m_stageID;
	private bool m_isDispExtraInfo = false;

	public void SetData(M_QuestStageRecord rec)
	{
		m_stageID = rec.id;
		textCost.text = rec.need_cost.ToString();

		SetDispExtraInfo(false, 0.0f);
	}

	public void OnBtn()
	{
		if (callback != null)
		{
			callback(m_stageID);
		}
	}

	public bool IsDispExtraInfo()
	{
		return m_isDispExtraInfo;
	}

	public void SetDispExtraInfo(bool disp, float time)
	{
		m_isDispExtraInfo = disp;
		float alpha = disp ? 1.0f : 0.0f;
		Go.killAllTweensWithTarget(extraInfo);
		if (time <= 0.0f)
		{
			extraInfo.alpha = alpha;
		}
		else
		{
			Go.to(extraInfo, time, new GoTweenConfig().addTweenProperty(new FloatTweenProperty("alpha", alpha)));
		}
	}
}

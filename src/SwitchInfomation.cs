using UnityEngine;

/// <summary>
/// 情報の切り替え
/// Base of the information views that step through a list (CardInfo, CardListController,
/// CollectionCardInfo). pageNum is where the view stands in that list; the arrow buttons wired
/// to PageSwitch step it.
/// </summary>
public class SwitchInfomation : MonoBehaviour
{
	public int pageNum = 0;

	protected virtual void Awake()
	{
	}

	/// <summary>
	/// ページ切り替え: steps pageNum by one. Subclasses step their own way and show the new page.
	/// </summary>
	public virtual void PageSwitch(bool next)
	{
		pageNum += next ? 1 : -1;
	}
}

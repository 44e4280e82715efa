using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one box at a time, chosen by its tab. Each tab's position in boxes is the id passed to
/// SwitchBox.
/// </summary>
public class Tabview : MonoBehaviour {
	[System.Serializable]
	public class TabBox
	{
		public GameObject tab;
		public GameObject box;
	}
	
	[SerializeField]
	private TabBox[] boxes;

    public int defaultElementNo;
	/// <summary>
	/// 0:Disp 1:都度ばたん
	/// </summary>
	public int selectDisp;
	void Awake()
	{
		//tab押下イベントの登録
		FuncButton btn = null;
		for (int i = 0; i < boxes.Length; ++i)
		{
			// FuncButton is reused if the tab already has one, otherwise it is added. Its param
			// carries the index to onTabPress.
			btn = boxes[i].tab.GetComponent<FuncButton>();
			if ( btn == null) {
				btn = boxes[i].tab.AddComponent<FuncButton>();
			}
			btn.param = i;
			btn.callback = onTabPress;
		}

        // The default box is opened in Awake, so boxes and defaultElementNo must be set in the
        // inspector.
        SwitchBox(defaultElementNo);
	}
	
	/// <summary>
	/// Tab button callback
	/// </summary>
	/// <param name="ElementID">The ID of Tab and Box elements to switch to.</param>
	public void onTabPress(int ElementID)
	{
        SoundManager.Instance.PlaySE("0207");
		SwitchBox(ElementID);
	}
	
	/// <summary>
	/// Switchs the box.
	/// </summary>
	/// <param name="ElementID">Element I.</param>
	public void SwitchBox(int ElementID)
	{
		for(int i = 0; i < boxes.Length; ++i)
		{
			//アクティブ状態にしているBoxだけが開き、その他のボックスは全て閉じる仕様
			boxes[i].box.SetActive(i == ElementID);

			// In mode 1, the selected tab's Button is disabled and greyed, and every other tab is
			// re-enabled at full colour.
			if (selectDisp == 1) {
				Button btn = boxes[i].tab.GetComponent<Button> ();
				if (i == ElementID) {
					btn.enabled = false;
					btn.targetGraphic.color = new Color (0.5f, 0.5f, 0.5f);
				} else {
					btn.enabled = true;
					btn.targetGraphic.color = new Color (1.0f, 1.0f, 1.0f);
				}
			}
		}
	}

	/// <summary>
	/// 内部要素の数を返します.
	/// </summary>
	/// <returns>要素数.</returns>
	public int GetLength()
	{
		return this.boxes.Length;
	}

	/// <summary>
	/// Boxを返します
	/// </summary>
	/// <returns>The box.</returns>
	/// <param name="id">Identifier.</param>
	public GameObject GetBox(int id)
	{
		// Only the upper bound is checked, so a negative id still indexes the array.
		return (id < GetLength())? boxes[id].box: null;
	}

	/// <summary>
	/// Tabを返します
	/// </summary>
	/// <returns>The tab.</returns>
	/// <param name="id">Identifier.</param>
	public GameObject GetTab(int id)
	{
		return (id < GetLength())? boxes[id].tab: null;
	}

    /// <summary>
    /// ボタンを返します
    /// </summary>
    /// <param name="tabId">Tab identifier.</param>
    public Button GetButton( int tabId )
    {
        return (tabId < GetLength())? boxes[tabId].tab.GetComponent<Button>(): null;
    }

}

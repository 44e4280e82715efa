using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページャー処理
/// </summary>
public class Pager : MonoBehaviour {
    //参照データ
    int nowIndex = 0;//何番目の要素が表示されているのか
    /// <summary>
    /// Direct children captured once in Awake; each child is one page. Children added later are not
    /// pages.
    /// </summary>
    List<GameObject> childList;//子要素のリスト

    //Editor
    [SerializeField]
    GameObject leftArrow;//左矢印
    [SerializeField]
    GameObject rightArrow;//右矢印
    [SerializeField]
    int contentCount = 3;//１ページあたりに表示する数
    /* プロパティ系 */
    /// <summary>
    /// 現在表示しているページが何番目のページか
    /// </summary>
    /// <value>The now index.</value>
    public int NowIndex
    {
        get { return nowIndex; }
        set { nowIndex = value; }
    }
    /// <summary>
    /// １ページあたりに表示する項目数 
    /// ※アイテムの数が多い＞設定（X）
    /// ※アイテムの数が多い＜設定（O）
    /// ※名前、値段、アイコンなどのUIも含めます
    /// ※メインページのボタンBOXのHeightで調整できます。
    /// </summary>
    /// <value>The content count.</value>
    public int ContentCount
    {
        get { return contentCount; }
        set { contentCount = value; }
    }

    private void Awake()
    {
        //自身の子要素を取得して、リストに入れる
        childList = new List<GameObject>();
        for (int i = 0; i < this.transform.childCount; i++) {
            Transform parent = this.transform.GetChild(i);
            childList.Add(parent.gameObject);
        }
    }

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}
    /// <summary>
    /// 前のページを表示
    /// </summary>
    public void Prev()
    {
        int beforeIndex = nowIndex - 1;
        // Stays at 0 when already on the first page.
        nowIndex = beforeIndex < 0 ? nowIndex : beforeIndex;
        UpdateChildlen(nowIndex);
    }
    /// <summary>
    /// 次のページを表示
    /// </summary>
    public void Next()
    {
        int afterIndex = nowIndex + 1;
        // Stays on the last page; with no children, nowIndex is unchanged.
        nowIndex = afterIndex > childList.Count - 1 ? nowIndex : afterIndex;
        UpdateChildlen(nowIndex);
    }
    /// <summary>
    /// 矢印と対応するページの表示を更新
    /// </summary>
    public void UpdateChildlen(int nowIndex)
    {
        UpdatePageActive(nowIndex);
        UpdateArrowActive(nowIndex);
    }
    /// <summary>
    /// 矢印と対応するページの表示を更新(デフォルトナンバー)
    /// </summary>
    public void UpdateChildlen()
    {
        UpdatePageActive(NowIndex);
        UpdateArrowActive(NowIndex);
    }
    /// <summary>
    /// 子オブジェクトのアクティブ状態を更新する
    /// </summary>
    void UpdatePageActive(int nowIndex)
    {
        for (int i = 0; i < childList.Count; i++) {
            if (nowIndex == i) childList[i].SetActive(true);
            else childList[i].SetActive(false);
        }
    }
    /// <summary>
    /// 非表示・表示をセットする
    /// </summary>
    public void SetActiveState(int maxPage)
    {
        // One page or fewer hides the arrows and every page but the first. The first page's active
        // state is left as it is.
        if (!CanDispPager(maxPage)) {
            SetArrowActive(false);
            for (int i = 1; i < childList.Count; i++) {
                childList[i].SetActive(false);
            }
        } else {
            // Only the first page is activated here; other pages keep their current state and the
            // arrows are not adjusted to the index.
            childList[0].SetActive(true);
            SetArrowActive(true);
            NowIndex = 0;//ページを戻す
        }
        
    }
    /// <summary>
    /// 矢印のアクティブ状態を切り替える
    /// </summary>
    public void SetArrowActive(bool enable) {
        rightArrow.SetActive(enable);
        leftArrow.SetActive(enable);
    }
    /// <summary>
    /// 矢印のアクティブ状態を更新する
    /// </summary>
    void UpdateArrowActive(int nowIndex)
    {
        SetArrowActive(true);
        //右端のとき、右矢印を非表示
        if (childList.Count - 1 == nowIndex) {
            rightArrow.SetActive(false);
            leftArrow.SetActive(true);
        }
        //左端のとき、左矢印を非表示
        if (nowIndex == 0) {
            rightArrow.SetActive(true);
            leftArrow.SetActive(false);
        }
    }
    /// <summary>
    /// ページャーを使用してもよい状態か
    /// </summary>
    public bool CanDispPager(int dispPageNumber) {
        // Example: 2 gives true; 1 or 0 gives false.
        if (dispPageNumber > 1) return true;
        else                   return false;
    }
    /// <summary>
    /// 自身の持っているページ数を返す
    /// ＊親が作ったページ数を知る
    /// </summary>
    /// <returns></returns>
    public int GetTotalPageNum() {
        return childList.Count;
    }
}

/*
 * Shows one dot per page, each an Animator whose "enable" flag is true only for the selected
 * index. Awake loads the dot prefab, InitIndicator creates the dots as children, and SetIndex
 * moves the highlight.
 */
using UnityEngine;

public class Indicator : MonoBehaviour {

	GameObject IndicatorPointPrefab;
	Animator[] PointAnimator;

	int pointNum;

	// Use this for initialization
	void Awake ()
	{
		IndicatorPointPrefab = (GameObject)Resources.Load("ja/LocalTex/Gacha/IndicatorPoint");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	//-------------------------
	//インジケーターの初期化
	//-------------------------
	public void InitIndicator(int num, int selectIndex = 0)
	{
		// Creates num dots in order; the dot at selectIndex starts enabled.
		PointAnimator = new Animator[num];
		pointNum = num;
		for(int i=0; i<num; i++)
		{
			GameObject obj = (GameObject)Instantiate(IndicatorPointPrefab);
			obj.transform.SetParent(this.transform, false);
			PointAnimator[i] = obj.GetComponent<Animator>();
			PointAnimator[i].SetBool("enable", (selectIndex == i));
		}
	}

	//------------------------------
	//選択位置を変更する
	//------------------------------
	public void SetIndex(int selectIndex)
	{
		for(int i=0; i<pointNum; i++)
		{
			// An index outside 0 to pointNum-1 leaves every dot disabled.
			PointAnimator[i].SetBool("enable", (selectIndex == i));
		}
	}

}

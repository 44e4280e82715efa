/*
 * Shows the player's card box. On start it polls the local user-data table until the player's own
 * record appears. If the local card table has no rows for that user, it downloads decks and cards
 * from the server first. It then fills the card list, the card count text and the sort label.
 * Clicking a card plays a short tween chosen by the card's tribe id, and confirming the sort
 * dialog rebuilds the list and then refreshes the sort label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CardBoxScene : MainSceneBase
{
	/// <summary>
	/// Added in SceaneAwake so it exists before SceaneStart reads m_Dict after Access completes.
	/// </summary>
	private WWW_Array					www;							// WWW通信
	private List<T_UserCardRecord>		rec_UserCard;
	private T_UserDataRecord			rec_UserData;
	public CardListPanelController		cardListCtrl;					// カードリスト
	private int							cardNumMax;						// カード保持上限
	private int							cardNum;						// カード所持枚数
	
	//------------------------
	// awake
	// プレハブから取得時の初期化に関する部分
	//------------------------
	protected override void SceaneAwake()
	{
		www					= gameObject.AddComponent<WWW_Array>();
	}
	
	//------------------------
	// Start
	// プレハブで初期化し終わった状態で呼び出される
	//------------------------
	protected override IEnumerator SceaneStart()
	{
		// ユーザーデータ取得
		do
		{
			// Retried once per frame; nothing below runs until Get returns a record for
			// m_indexMine.
			rec_UserData = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
			yield return 1;
		} while(rec_UserData == null);
		cardNumMax	= rec_UserData.card_num_max;
		
		// カードデータベースにデータがなければ
		if(SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetGroupCount(rec_UserData.id) == 0)
		{
			// Runs only when the cache holds no cards for this user. The response must carry
			// "deck" and "card" lists.
			yield return StartCoroutine( www.Access(GameDefine.URL_DOMAIN_API + "user/get_user_deck/", true) );
			// Both tables are emptied before refilling, so old rows never mix with the downloaded
			// lists.
			SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AllRemove();
			SingletonMonoBehaviour<DB_T_UserCard>.Instance.AllRemove();
			SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AddList( (System.Collections.IList)www.m_Dict["deck"] );
			SingletonMonoBehaviour<DB_T_UserCard>.Instance.AddList( (System.Collections.IList)www.m_Dict["card"] );
		}
		
		// カードデータベース取得		
		rec_UserCard	= SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByGroup(rec_UserData.id);
		// Count of rows grouped under this user id, e.g. 40 cards against a cardNumMax of 100 go
		// to GetCardNumText as (40, 100).
		cardNum			= rec_UserCard.Count;
		//カード保持上限テキスト更新
		Text subText = (Text)GameObject.Find("SubWindow").transform.GetChild(0).GetComponent<Text>();
		// The label is the first child of SubWindow; if that child has no Text, the update is
		// skipped.
		if(subText){ subText.text = ComFunc.GetCardNumText(cardNum, cardNumMax); }
		
		// Sets the sort name from GameWork.CardSort before the list is first shown.
		UpdateSortText();
		// カードリスト設定
		cardListCtrl.SetUserCard(rec_UserCard, null, false);
		// カードボタンコールバック
		cardListCtrl.SetClickCallback( onCardClick );
		// 戻るボタンのシーンインデックスを取得
		GetHeader().SetBackButtonScene(SCENE_INDEX.CardScene);
		yield return null;
	}
	
	//------------------------
	// Update
	// 表示してから、毎フレームごとによびだされる
	// シーンが変わると呼び出されなくなる
	//------------------------
	protected override void SceaneUpdate()
	{
	}
	
	//------------------------
	// OnDestroy
	// シーンが終了直前に呼ばれる
	//------------------------
	protected override void SceaneOnDestroy()
	{
	}
	
	//------------------------ イベント
	public void onBackButton()
	{
		ChangeScene(SCENE_INDEX.CardScene, true);
	}
	
	// カードボタン
	public void onCardClick(int userCardId)
	{
		// データ存在確認
		if( rec_UserCard != null )
		{
			// Only rec_UserCard is null-checked; obj is used as returned for this id.
			CardIconObject obj = cardListCtrl.GetCardObjByUserCardID( userCardId );
			// Tribes 1, 5 and 7 bounce the parent; 2 and 3 shake the icon itself; 4, 6 and 8 rock
			// the parent. Any other id plays no animation.
			switch(obj.m_masterData.tribe_id)
			{
			case 1:	// 武
			case 5:	// 科
			case 7:	// レジェンド
				IconAct_Jump(obj.transform.parent);
				break;
				
			case 2:	// 魔法
			case 3:	// 妖術
				IconAct_Abareru(obj.transform);
				break;
			
			case 4:	// 占
			case 6:	// 経
			case 8:	// メカ
				IconAct_GataGoto(obj.transform.parent);
				break;
			};
		}
	}
	
	// ソートボタン
	public void onSortButton()
	{
		SingletonMonoBehaviour<DialogManager>.Instance.CardSort(GameObject.Find("OverUI"), onSortEnter);
	}
	
	// ソート呼び出し側
	public void onSortEnter()
	{
		// Label text is refreshed only after the list rebuild finishes.
		StartCoroutine("UpdateSort");
	}
	
	// ソート実際の処理
	private IEnumerator UpdateSort()
	{
		// リストを一旦けす
		yield return StartCoroutine( cardListCtrl.ListFlash(true, null) );
		UpdateSortText();
	}
	
	// ソート名をアップデート
	private void UpdateSortText()
	{
		// Needs an active object named SortType with a child named Text.
		GameObject obj = (GameObject)GameObject.Find("SortType").transform.FindChild("Text").gameObject;
		Text text = (Text)obj.GetComponent<Text>();
		text.text = GameWork.CardSort.GetSortTypeText();
	}
	
	//------------------------ アイコン仲間選択用飛び出るやつー
	private void IconAct_Jump(Transform obj)
	{
		// Each step starts in the previous onComplete and reuses its target: 0.1 s down to scale
		// 0.7, 0.5 s ease-out up to 1.3, 0.3 s back to 1.0, 0.9 s in all.
		Go.to( obj, 0.1f, new GoTweenConfig().scale( 0.7f ).setEaseType(GoEaseType.Linear)
					.onComplete( (tw1)=>
					{
						GoTween in_tween1 = (GoTween)tw1;
						Go.to(in_tween1.target, 0.5f, new GoTweenConfig().scale( 1.3f ).setEaseType(GoEaseType.ExpoOut)
									.onComplete( (tw2)=>
									{
										GoTween in_tween2 = (GoTween)tw2;
										Go.to( in_tween2.target, 0.3f, new GoTweenConfig().scale( 1.0f ).setEaseType(GoEaseType.Linear) );
									}));
					}));
	}
	
	private void IconAct_GataGoto(Transform obj)
	{
		// Tilts to +20 degrees, swings to -20, then waits 0.5 s and returns to 0 over 0.5 s, 1.2 s
		// in all.
		Go.to( obj, 0.1f, new GoTweenConfig().localRotation( Quaternion.Euler(0f, 0f, 20.0f) ).setEaseType(GoEaseType.Linear)
					.onComplete( (tw1)=>
					{
						GoTween in_tween1 = (GoTween)tw1;
						Go.to(in_tween1.target, 0.1f, new GoTweenConfig().localRotation( Quaternion.Euler(0f, 0f, -20.0f) ).setEaseType(GoEaseType.Linear)
									.onComplete( (tw2)=>
									{
										GoTween in_tween2 = (GoTween)tw2;
										Go.to( in_tween2.target, 0.5f, new GoTweenConfig().localRotation( Quaternion.Euler(0f, 0f, 0.0f) ).setEaseType(GoEaseType.Linear).setDelay(0.5f) );
									}));
					}));
	}
	
	private void IconAct_Abareru(Transform obj)
	{
		// Five 0.1 s moves of local position end at (0, 0, 0), so the icon finishes at its
		// parent's origin whatever offset it had before.
		Go.to( obj, 0.1f, new GoTweenConfig().localPosition( new Vector3(10.0f, 0.0f, 0.0f) ).setEaseType(GoEaseType.Linear)
						 .onComplete( (tw1)=>
						 {
							GoTween in_tween1 = (GoTween)tw1;
							Go.to( in_tween1.target, 0.1f, new GoTweenConfig().localPosition( new Vector3(-10.0f, -10.0f, 0.0f) ).setEaseType(GoEaseType.Linear)
									.onComplete( (tw2)=>
									{
										GoTween in_tween2 = (GoTween)tw2;
										Go.to( in_tween2.target, 0.1f, new GoTweenConfig().localPosition( new Vector3(10.0f, 10.0f, 0.0f) ).setEaseType(GoEaseType.Linear)
												.onComplete( (tw3)=>
												{
													GoTween in_tween3 = (GoTween)tw3;
													Go.to( in_tween3.target, 0.1f, new GoTweenConfig().localPosition( new Vector3(-10.0f, -10.0f, 0.0f) ).setEaseType(GoEaseType.Linear)
															.onComplete( (tw4)=>
															{
																GoTween in_tween4 = (GoTween)tw4;
																Go.to( in_tween4.target, 0.1f, new GoTweenConfig().localPosition( new Vector3(0.0f, 0.0f, 0.0f) ).setEaseType(GoEaseType.Linear)
																		 .onComplete( (tw5)=>
																		 {
																		 }));
															}));
												}));
									}));
						 }));
	}
	
	
	
}

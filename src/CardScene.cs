using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードメニューのシーン
/// </summary>
public class CardScene : MainSceneBase
{
	public HomeCharacter homeCharacter;
	#region base implementation

	/// <summary>
	/// Card screens use image resource level 1001, and icons are switched out of deck mode.
	/// </summary>
	protected override void SceaneAwake(){
		// カードのリソースレベル変更
		CardIconObject.isDeckMode = false;
		CardIconObject.resLevelImage = 1001;
		CardObject.resLevelImage = 1001;

	}

	protected override IEnumerator SceaneStart()
	{
		// メニューBGM
		yield return StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlayBGMAsync("MD21", false));
		
		//! フェード終了時のコールバック登録
		m_fade.SetOnComp(() => {
			StartCoroutine(homeCharacter.Open());
		});

		// キューで　フェードインが再生されているのでここでは何もしない
		yield return null;
	}
	
	protected override void SceaneUpdate(){
		
	}
	protected override void SceaneOnDestroy(){

		// 個人アセットの破棄
		string sceneName = m_changeScene.ToString();
		// Level 1001 is restored to 1000 and its sprites released only when the next scene's name
		// contains neither "Card" nor "Deck". Card and deck scenes keep them loaded.
		if(sceneName.IndexOf("Card") == -1 && sceneName.IndexOf("Deck") == -1)
		{
			//親状態に戻す
			CardIconObject.resLevelImage = 1000;
			CardObject.resLevelImage = 1000;
			// レベル削除
			SingletonMonoBehaviour<SpriteMng>.Instance.AllReleaseLevel(1001);
		}
	}

	protected override void SceaneOnGUI(){
		
	}
	#endregion

	#region ボタンのコールバック

	/// <summary>
	/// デッキが押されたとき
	/// </summary>
	public void onDeckButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
		ChangeScene(SCENE_INDEX.DeckScene, true);
	}

	/// <summary>
	/// カード詳細が押されたとき
	/// </summary>
	public void onCatButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
		ChangeScene(SCENE_INDEX.CardCatScene, true);
	}
	
	/// <summary>
	/// 進化が押されたとき
	/// </summary>
	public void onEvoButton()
	{
		Debug.Log("そんなボタンは無い");
	}

	/// <summary>
	/// 売却が押されたとき
	/// </summary>
	public void onSellButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
		ChangeScene(SCENE_INDEX.CardSellScene, true);
	}

	/// <summary>
	/// BOXが押されたとき
	/// </summary>
	public void onBoxButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
		ChangeScene(SCENE_INDEX.CardBoxScene, true);
	}

	/// <summary>
	/// カードコレクションが押されたとき
	/// </summary>
	public void onCollectionButton()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202", false, 0f);
		ChangeScene(SCENE_INDEX.CardCollectionScene, true);
	}
	#endregion
}

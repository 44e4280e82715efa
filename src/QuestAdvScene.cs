/*
 * Plays the adventure script picked in GameWork.TempWork, then records it as played and leaves the
 * scene. SceaneAwake reads the adventure id and next scene and adds a WWW_Array. SceaneStart finds
 * the script file, going Home when there is no record, runs AdvStart, registers onAdvComplete and
 * disables the canvas raycaster. advMain advances every frame through SceaneUpdate. On completion
 * AdvComplete posts the played flag and marks it locally. It then either advances the tutorial
 * state or shows queued messages before changing scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/*-------------------------------------------------------------------------*
  QuestAdvScene
 *-------------------------------------------------------------------------*/
public class QuestAdvScene : MainSceneBase
{
	//-----------------------------------------------------------------------
	//アドベンチャーメイン
	public AdvMain advMain;
	int advID;
	SCENE_INDEX nextScene;
	WWW_Array www;
	/// <summary>
	/// Disabled during playback so the canvas takes no pointer input, and re-enabled by
	/// SetEndPopup.
	/// </summary>
	GraphicRaycaster grUICanvas;
	
	//-----------------------------------------------------------------------
	protected override void SceaneAwake()
	{
		advID = GameWork.TempWork.m_questAdvID;
		nextScene = GameWork.TempWork.m_questAdvNextScene;
		www = gameObject.AddComponent<WWW_Array>();
		grUICanvas = GameObject.Find("Canvas").GetComponent<GraphicRaycaster>();
	}
	
	//-----------------------------------------------------------------------
	protected override IEnumerator SceaneStart()
	{
		string fileName = string.Empty;
		// No adventure record means nothing to play, so the scene goes straight Home.
		M_QuestAdvRecord rec = DB_M_QuestAdv.Instance.Get((int)GameWork.TempWork.m_questAdvID);
		if(rec == null)
		{
			ChangeScene(SCENE_INDEX.HomeScene, true);
			yield break;
		}
		fileName = rec.file_name;
		
		yield return StartCoroutine(advMain.AdvStart(fileName));

		// アドベンチャー終了
		advMain.completeFunc = onAdvComplete;
		
		// Playback is driven by AdvUpdate, so canvas raycasting is turned off until SetEndPopup.
		grUICanvas.enabled = false;
		yield return null;
	}
	
	//-----------------------------------------------------------------------
	protected override void SceaneUpdate()
	{
		advMain.AdvUpdate();
	}
	
	//-----------------------------------------------------------------------
	protected override void SceaneOnDestroy()
	{
		// Three message slots are cleared on exit, but m_BaseHpUpMess is not cleared here.
		GameWork.TempWork.m_GetSpRewardMess = string.Empty;
		GameWork.TempWork.m_NewDungeonMess = string.Empty;
		GameWork.TempWork.m_NewAreaMess = string.Empty;
		
		GameWork.Save();
	}
	
	/*-------------------------------------------------------------
	OnGUI
	-------------------------------------------------------------*/
	protected override void SceaneOnGUI()
	{
	}

	/////////////////////////////////////////////////////////////////
	// Event
	
	//-----------------------------------------------------------------------
	public void onHomeButton()
	{
		ChangeScene(SCENE_INDEX.HomeScene, true);
	}
	
	//-----------------------------------------------------------------------
	public void onAdvComplete()
	{
		StartCoroutine(AdvComplete());
	}
	private IEnumerator AdvComplete(){
		
		//----------------------------------
		//アドベンチャー再生済み
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "story/set_played/" + advID + "/" + GameWork.BattleWork.m_questType, true));
		
		DB_T_UserQuestAdv.Instance.SetPlayed(DB_T_UserData.Instance.m_indexMine, advID);

		// チュートリアルかもしれないから、チュートリアル状態を確認
		
		T_UserDataRecord ud = DB_T_UserData.Instance.GetMine();
		// While the tutorial is uncleared, five separate ifs are checked in turn. The chain is
		// PROLOG_ADV_1, 2, 3, then BATTLE_START_01, with END_ADV_1 to GACHA and END_ADV_2 to
		// DATA_DL. Each update runs unawaited and goes to nextScene on success or TitleScene on
		// failure. If no state matches, the scene does not change.
		if(!ud.CheckTutoClear())
		{
			if(GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_1))  //プロローグを見てたら
			{
				// チュートリアル中

				StartCoroutine(DB_T_UserData.Instance.UpdateTutoState(www, TUTO_STATE.PROLOG_ADV_2, () => { ChangeScene(nextScene, true); }, () => { ChangeScene(SCENE_INDEX.TitleScene, true); } ));
			}
			if(GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_2))  //プロローグを見てたら
			{
				// チュートリアル中

				StartCoroutine(DB_T_UserData.Instance.UpdateTutoState(www, TUTO_STATE.PROLOG_ADV_3, () => { ChangeScene(nextScene, true); }, () => { ChangeScene(SCENE_INDEX.TitleScene, true); } ));
			}
			if(GameWork.PlayerData.IsTutoExec(TUTO_STATE.PROLOG_ADV_3))  //プロローグを見てたら
			{
				// チュートリアル中

				StartCoroutine(DB_T_UserData.Instance.UpdateTutoState(www, TUTO_STATE.BATTLE_START_01, () => { ChangeScene(nextScene, true); }, () => { ChangeScene(SCENE_INDEX.TitleScene, true); } ));
			}
			if(GameWork.PlayerData.IsTutoExec(TUTO_STATE.END_ADV_1))
			{
				// チュートリアル中

					StartCoroutine(DB_T_UserData.Instance.UpdateTutoState(www, TUTO_STATE.GACHA, () => { ChangeScene(nextScene, true); }, () => { ChangeScene(SCENE_INDEX.TitleScene, true); } ));
			}
			if(GameWork.PlayerData.IsTutoExec(TUTO_STATE.END_ADV_2))
			{
				// チュートリアル中

				StartCoroutine(DB_T_UserData.Instance.UpdateTutoState(www, TUTO_STATE.DATA_DL, () => { ChangeScene(nextScene, true); }, () => { ChangeScene(SCENE_INDEX.TitleScene, true); } ));
			}
		}
		else
		{
			// When a popup opens, its close callback takes over the scene change.
			if(SetEndPopup()){
				yield break;
			}
			// シーン遷移
			ChangeScene(nextScene, true);
		}
	}
	
	/*---------------------------------------------------------------------
	エンドポップを表示します。
	---------------------------------------------------------------------*/
	private bool SetEndPopup(){
		// Shows at most one message per call, in the order special reward, new area, new dungeon,
		// base HP. Closing a popup clears that message and calls this again, and once none remain
		// it changes scene. With a reward and a new area queued, two popups appear before the
		// transition.
		bool ret = false;
		
		// Raycasting is restored even when no popup is shown, so the dialogs can receive taps.
		grUICanvas.enabled = true;

		if( GameWork.TempWork.m_GetSpRewardMess != string.Empty )
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("PopupRoot"), GameWork.TempWork.m_GetSpRewardMess, () => {
				GameWork.TempWork.m_GetSpRewardMess = string.Empty;
				if( !SetEndPopup() ){
					ChangeScene(nextScene, true);
				}
			}, string.Empty);
			ret = true;
		}
		else if( GameWork.TempWork.m_NewAreaMess != string.Empty )
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("PopupRoot"), GameWork.TempWork.m_NewAreaMess, () => {
				GameWork.TempWork.m_NewAreaMess = string.Empty;
				if( !SetEndPopup() ){
					ChangeScene(nextScene, true);
				}
			}, string.Empty);
			ret = true;
		}
		else if( GameWork.TempWork.m_NewDungeonMess != string.Empty )
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("PopupRoot"), GameWork.TempWork.m_NewDungeonMess, () => {
				GameWork.TempWork.m_NewDungeonMess = string.Empty;
				if( !SetEndPopup() ){
					ChangeScene(nextScene, true);
				}
			}, string.Empty);
			ret = true;
		}
		else if( GameWork.TempWork.m_BaseHpUpMess != string.Empty )
		{
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("PopupRoot"), GameWork.TempWork.m_BaseHpUpMess, () => {
				GameWork.TempWork.m_BaseHpUpMess = string.Empty;
				if( !SetEndPopup() ){
					ChangeScene(nextScene, true);
				}
			}, string.Empty);
			ret = true;
		}
		
		return ret;
	}
}

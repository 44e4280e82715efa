/*
 * Event page for a quest event. SetData reads the event's server data and loads its category
 * sprites. Open fills in points, the next reward and the story button state, then fades the page
 * in; Close fades it out and moves it off screen. The reward and story buttons share one slide-in
 * window and list container, which OnBtnBack empties, while the rule and outline buttons share one
 * overlay. Open and the buttons use fields that only SetData fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EventPageDialog : MonoBehaviour
{
	public QuestScene questScene;
	public Image imgBackScreen;
	public RectTransform tranRewardWindw;
	public Text textNowPoint;
	public Text textNeedPoint;
	public Text textRewardName;
	public Image imgMask;
	public GameObject gobjBackBtn;
	public PresentIcon iconReward;
	public RectTransform rtranContent;
	public Image imageOverImage;
	public Image imageBtnOutline;
	/// <summary>
	/// Resting position of the reward window, captured in Start; the slide-in tween is offset from
	/// it and the back tween returns to it.
	/// </summary>
	private Vector3 m_orgPosRewardWindw;
	private Fade m_fade;

	private int m_areaID;
	private string m_questCategory;
	private int m_nowPoint;
	private Dictionary<string, object> m_dictRewards;
	private Sprite m_sprOutline;
	private Sprite m_sprRule;

	/// <summary>
	/// Set to 1 from is_after, which switches the quest button to replaying the epilogue;
	/// m_epilogueAdvID is read only in that case.
	/// </summary>
	private int m_isafter;
	private int m_epilogueAdvID;

	public void Start()
	{
		m_orgPosRewardWindw = tranRewardWindw.localPosition;
		tranRewardWindw.gameObject.SetActive(false);
		imgMask.gameObject.SetActive(false);
		m_fade = GameObject.Find("GameMainObject").GetComponent<Fade>();
		// The overlay is moved under the scene's OverUI object, centred there and started hidden.
		imageOverImage.transform.SetParent(GameObject.Find("OverUI").transform);
		imageOverImage.transform.localPosition = new Vector3(0f, 0f, 0f);
		imageOverImage.gameObject.SetActive(false);
	}

	public void Update()
	{
		// A tap that lands on the mask behind an open window counts as pressing back.
		if (GameInput.GetOnDown() && GameInput.GetHitObject() == imgMask.gameObject)
		{
			OnBtnBack();
		}
	}
	
	/// <summary>
	/// Expects the m_qe, t_u_qe, m_qe_point_reward and is_after keys; a missing key or mistyped
	/// value throws before any sprite loads.
	/// </summary>
	public IEnumerator SetData(Dictionary<string, object> dict)
	{
		// データ取得
		var dictM = (Dictionary<string, object>)dict["m_qe"];
		var dictT = (Dictionary<string, object>)dict["t_u_qe"];

		// パラメータ取得
		m_areaID = Convert.ToInt32(dictM["area_id"]);
		m_questCategory = dictM["quest_category"].ToString();
		m_nowPoint = Convert.ToInt32(dictT["point"]);
		m_dictRewards = (Dictionary<string, object>)(dict["m_qe_point_reward"]);
		m_isafter = Convert.ToInt32(dict["is_after"]);

		// テクスチャ取得
		{
			// バックスクリーン
			IEnumerator coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Quest/Event/EventBackScreen_" + m_questCategory);
			// Sprites load one after another; the value the load coroutine yielded last is used as
			// the SpriteMng index of the loaded sprite.
			yield return StartCoroutine(coroutine);
			imgBackScreen.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData((int)coroutine.Current);

			// アウトライン下地
			coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Quest/Event/EventOutlineBtn_" + m_questCategory);
			yield return StartCoroutine(coroutine);
			imageBtnOutline.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData((int)coroutine.Current);

			// アウトライン
			coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Quest/Event/EventOutline_" + m_questCategory);
			yield return StartCoroutine(coroutine);
			m_sprOutline = SingletonMonoBehaviour<SpriteMng>.Instance.GetData((int)coroutine.Current);
			coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Quest/Event/EventRule_" + m_questCategory);
			yield return StartCoroutine(coroutine);
			m_sprRule = SingletonMonoBehaviour<SpriteMng>.Instance.GetData((int)coroutine.Current);
		}
		
		// エピローグ処理
		if (m_isafter == 1)
		{
			GameObject.Find("BtnQuest/Image").GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Quest/epilogue", "epilogue_0");
			m_epilogueAdvID = Convert.ToInt32(dictM["epilogue_adv_id"]);
		}
	}

	public void Open()
	{
		// ポイント
		textNowPoint.text = m_nowPoint.ToString();
		int needPoint = 0;
		bool isFound = false;
		// Takes the first reward, in enumeration order, whose point exceeds the current total;
		// e.g. with 120 points and entries at 100 then 150, the 150 reward is shown with 30 still
		// needed.
		foreach (var pair in m_dictRewards)
		{
			var dict = (Dictionary<string, object>)pair.Value;
			needPoint = Convert.ToInt32(dict["point"]);

			if (needPoint > m_nowPoint)
			{
				int type = Convert.ToInt32(dict["present_type"]);
				int val = Convert.ToInt32(dict["present_val"]);
				iconReward.Set(type, val);
				
				textRewardName.text = dict["set_name"].ToString();
				textNeedPoint.text = (needPoint - m_nowPoint).ToString();
				isFound = true;
				break;
			}
		}

		// おしまいの演出
		if (!isFound)
		{
			// With no reward above the total, every reward has been reached, so the end label,
			// zero needed and the clear mark are shown.
			textRewardName.text = "おしまい";
			textNeedPoint.text = "0";
			iconReward.icon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoad("LocalTex/Quest/Event/mark");
		}

		// ストーリーボタンの表示
		bool hasStory = false;
		bool hasNew = false;
		var stories = SingletonMonoBehaviour<DB_T_UserQuestAdv>.Instance.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		foreach (var t_record in stories)
		{
			M_QuestAdvRecord m_record = SingletonMonoBehaviour<DB_M_QuestAdv>.Instance.Get(t_record.quest_adv_id);
			// A record counts as a story when its master type is 4 and it is released; any such
			// record not yet played turns on the new badge.
			if (m_record.type == 4 && t_record.released == 1)
			{
				hasStory = true;
				if (t_record.played == 0)
				{
					hasNew = true;
				}
			}
		}

		if (hasStory)
		{
			GameObject.Find("BtnStory/Image/new").SetActive(hasNew);
		}
		else
		{
			// With no stories the badge is hidden, the button gets the off sprite and it stops
			// taking clicks.
			GameObject.Find("BtnStory/Image/new").SetActive(false);
			GameObject.Find("BtnStory/Image").GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Quest/QuestEventUI", "story_off");
			GameObject.Find("BtnStory").GetComponent<Button>().enabled = false;
		}

		// The page is shown and hidden by moving it between x 0 and x 2000 rather than by
		// deactivating it.
		base.transform.localPosition = new Vector3(0f, 0f, 0f);
		m_fade.FadeIn(0.5f);
	}

	public void Close()
	{
		// The handler is registered before the fade starts, so the page moves off screen only once
		// the fade ends.
		m_fade.SetOnComp(()=>{
			base.transform.localPosition = new Vector3(2000f, 0f, 0f);
		});
		m_fade.FadeOut(0.5f);
	}

	public void OnBtnQuest()
	{
		// エピローグ処理
		if (m_isafter == 1)
		{
			var data = SingletonMonoBehaviour<DB_M_QuestAdv>.Instance.Get(m_epilogueAdvID);
			// On yes, GameWork gets the adventure ID, QuestScene as the return scene and the quest
			// category, and the scene changes to the adventure scene.
			SingletonMonoBehaviour<DialogManager>.Instance.YesNo(
				GameObject.Find("OverUI"),
				data.title + "\n\nを再生しますか？",
				()=>{
					// パラメータ設定
					GameWork.TempWork.m_questAdvID = data.id;
					GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.QuestScene;
					GameWork.BattleWork.m_questType = m_questCategory;

					// シーンチェンジ
					questScene.CallCnageScene(SCENE_INDEX.QuestAdvScene);
				},
				null
			);
		}
		else
		{
			// エリア選択
			questScene.AreaButtonClick(m_areaID);
			Close();
		}
	}

	public void OnBtnReward()
	{
		var pos = m_orgPosRewardWindw;
		// The window slides 490 units left of its resting position over 0.2 seconds.
		pos.x -= 490f;

		imgMask.gameObject.SetActive(true);
		tranRewardWindw.gameObject.SetActive(true);
		Go.to(tranRewardWindw, 0.2f, new GoTweenConfig().anchoredPosition(pos));

		gobjBackBtn.SetActive(true);

		// リストの追加
		foreach (var pair in m_dictRewards)
		{
			// One node per reward, marked cleared when the total has reached its point; nodes stay
			// in rtranContent until OnBtnBack's tween completes and destroys them.
			var dict = (Dictionary<string, object>)pair.Value;

			GameObject rewardNode = Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("LocalTex/Quest/QuestEventRewardNode"));
			rewardNode.transform.SetParent(rtranContent, false);
			rewardNode.transform.Find("Title").GetComponent<Text>().text = dict["set_name"].ToString();
			rewardNode.transform.Find("Point").GetComponent<Text>().text = dict["point"].ToString() + "P";
			rewardNode.transform.Find("PresentIcon").GetComponent<PresentIcon>().Set(Convert.ToInt32(dict["present_type"]), Convert.ToInt32(dict["present_val"]));

			if (m_nowPoint >= Convert.ToInt32(dict["point"]))
			{
				rewardNode.transform.Find("ClearIcon").GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoad("LocalTex/Quest/Event/mark");
			}
			else
			{
				rewardNode.transform.Find("ClearIcon").gameObject.SetActive(false);
			}
		}
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
	}

	public void OnBtnRule()
	{
		imgMask.gameObject.SetActive(true);
		imageOverImage.gameObject.SetActive(true);

		// With the back button hidden, the overlay is dismissed through OnBtnCloseOverImage, which
		// hides both mask and overlay.
		gobjBackBtn.SetActive(false);

		imageOverImage.transform.Find("Image").GetComponent<Image>().sprite = m_sprRule;

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
	}
	
	public void OnBtnStory()
	{
		var pos = m_orgPosRewardWindw;
		pos.x -= 490f;
		
		imgMask.gameObject.SetActive(true);
		tranRewardWindw.gameObject.SetActive(true);
		Go.to(tranRewardWindw, 0.2f, new GoTweenConfig().anchoredPosition(pos));
		
		gobjBackBtn.SetActive(true);

		//****************************************
		// ストーリー一覧の表示
		//****************************************
		var stories = SingletonMonoBehaviour<DB_T_UserQuestAdv>.Instance.GetByGroup(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine);
		// Uses the same story test as Open; each node's FuncButton passes its adventure ID to
		// OnBtnEventAdv, and unplayed stories show the New mark.
		foreach (var t_record in stories)
		{
			// マスターを取得する.
			M_QuestAdvRecord m_record = SingletonMonoBehaviour<DB_M_QuestAdv>.Instance.Get(t_record.quest_adv_id);

			// ストーリーであれば
			if (m_record.type == 4 && t_record.released == 1)
			{
				GameObject rewardNode = Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("LocalTex/Story/StoryNode2"));
				rewardNode.transform.SetParent(rtranContent, false);
				var btn = rewardNode.AddComponent<FuncButton>();
				btn.callback = OnBtnEventAdv;
				btn.param = t_record.quest_adv_id;
				rewardNode.transform.GetComponentInChildren<Text>().text = m_record.title;
				rewardNode.transform.Find("Image/VoiceIcon").gameObject.SetActive(false);
				rewardNode.transform.Find("Image").GetComponent<Image>().sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Common/menu_bord00", "story_sub");
				
				if(t_record.played == 0)
				{
					rewardNode.transform.FindChild("Image/New").gameObject.SetActive(true);
				}
			}
		}
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
	}

	public void OnBtnOutline()
	{
		imgMask.gameObject.SetActive(true);
		imageOverImage.gameObject.SetActive(true);
		
		gobjBackBtn.SetActive(false);
		
		imageOverImage.transform.Find("Image").GetComponent<Image>().sprite = m_sprOutline;
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0202");
	}

	public void OnBtnBack()
	{
		// The window slides back over 0.1 seconds; only when that tween completes are the list
		// nodes destroyed and the window and mask hidden.
		if (tranRewardWindw.gameObject.activeSelf == true)
		{
			Go.to(tranRewardWindw, 0.1f, new GoTweenConfig().anchoredPosition(m_orgPosRewardWindw).onComplete((x) =>
			{
				foreach (Transform child in rtranContent)
				{
					Destroy(child.gameObject);
				}
				tranRewardWindw.gameObject.SetActive(false);
				imgMask.gameObject.SetActive(false);
			}));
		}
		// This runs whether or not the window was open, so with only an overlay showing, back just
		// hides this button and plays the sound.
		gobjBackBtn.SetActive(false);
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203");
	}
	
	/// <summary>
	/// Same confirmation and scene change as the epilogue path in OnBtnQuest, for any story picked
	/// from the list.
	/// </summary>
	public void OnBtnEventAdv(int advID)
	{
		var data = SingletonMonoBehaviour<DB_M_QuestAdv>.Instance.Get(advID);
		SingletonMonoBehaviour<DialogManager>.Instance.YesNo(
			GameObject.Find("OverUI"),
			data.title + "\n\nを再生しますか？",
			()=>{
				// パラメータ設定
				GameWork.TempWork.m_questAdvID = advID;
				GameWork.TempWork.m_questAdvNextScene = SCENE_INDEX.QuestScene;
				GameWork.BattleWork.m_questType = m_questCategory;

				// シーンチェンジ
				questScene.CallCnageScene(SCENE_INDEX.QuestAdvScene);
			},
			null
		);
	}
	
	public void OnBtnCloseOverImage()
	{
		imgMask.gameObject.SetActive(false);
		imageOverImage.gameObject.SetActive(false);
	}
}

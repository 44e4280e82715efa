/*
 * Shows a character bust-up with a speech bubble. Each tap on the bubble steps to the next line of
 * the scene's group from DB_M_HomeCharacter. Start hides the bubble and fades the portrait in once
 * its sprite loads. Open shows the next record, loading and playing its voice when one is set, and
 * fetches the group again to start over after the last line. Close shrinks the bubble away and
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class HomeCharacter : MonoBehaviour {
    [Tooltip("どのシーンか")] 
    public string scene;
    [Tooltip("立ち絵ファイル名")]
    public string bustup_file_name;

    public Image bustup;
    public Text message;
    public GameObject fukidasi;
	private List<M_HomeCharacterRecord> records = null;
	private M_HomeCharacterRecord nowRecord = null;
	private int playCount = 0;
	private bool isUpdating = false;

	IEnumerator Start () {
		fukidasi.transform.localScale = new Vector3 (0.0f, 0.0f, 1.0f);
		playCount = 0;
		isUpdating = false;

	    // With an empty file name, no portrait is loaded and the image is left as it is.
	    if(bustup_file_name != string.Empty)
	    {
			// Start transparent so the tween fades the portrait from clear to white once the
			// sprite arrives.
			bustup.color = Color.clear;

			yield return StartCoroutine( SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/QuestAdv/Bustup/" + bustup_file_name, ( spr ) => {
				bustup.sprite = spr;
				Go.to(bustup , 0.3f, new GoTweenConfig().colorProp("color",Color.white));
			}) );	    
	    }

		yield return null;
	}

	private void Update () {
	}

	public IEnumerator Open () {
		// Taps are ignored while a line is being prepared. The flag is cleared in the tween
		// callback of a voiced line, or at once for a line without voice.
		if(isUpdating){
			yield break;
		}
		isUpdating = true;

		//再生中のボイスを止める
		if(nowRecord != null && SoundManager.Instance.IsPlayVoiceID(nowRecord.voice)){
			SoundManager.Instance.StopVoice(nowRecord.voice);
		}

		// On first use, or after the last record, the group is fetched again and playback restarts
		// at the first line.
		if(records == null || playCount >= records.Count) {
			records = DB_M_HomeCharacter.Instance.GetGroup(scene);
			playCount = 0;
			nowRecord = null;
		}

		//今回のレコード取得
		nowRecord = records[playCount];

		//ボイスあり
		if(nowRecord.voice != string.Empty){

			string voice = "Home/" + nowRecord.voice;

			// Collapse the bubble before loading, so the new text only appears as the bubble pops
			// back in.
			fukidasi.transform.localScale = new Vector3 (0.0f, 0.0f, 1.0f);

			yield return StartCoroutine( SoundManager.Instance.LoadVoiceAsync(voice) );

			message.text = nowRecord.message;

			Go.to(fukidasi.transform , 0.3f, new GoTweenConfig().scale(1f).setDelay(0f).setEaseType(GoEaseType.BackOut).onComplete((AbstractGoTween) => {
				SoundManager.Instance.PlayVoice(voice, false);

				playCount++;
				isUpdating = false;
			}));
		}
		else{
			//メッセージだけ
			message.text = nowRecord.message;

			playCount++;
			isUpdating = false;
		}


	}

	public void OnClickFukidasi () {
		StartCoroutine( Open() );
	}

	public void Close () {
		Go.to(fukidasi.transform , 0.1f, new GoTweenConfig().scale(0f).setDelay(0f).setEaseType(GoEaseType.QuadIn).onComplete((AbstractGoTween) => {
			fukidasi.SetActive(false);
		}));
	}
}

/*
 * Lets the player look up another user by the code typed into the input field, shows that user's
 * name, level and start date, then sends a friend request for them. The search coroutine stores
 * the found user's id in searchID, and the request button reads it, so a request needs a
 * successful search first. A failed search resets searchID to 0. Both server calls go through the
 * single WWW_Array component added on awake, and each reads its m_Dict status afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FriendSearchScene : MainSceneBase {

	private WWW_Array www;

	/// <summary>
	/// Id of the last user found; 0 means there is no valid search result, and onRequestButton
	/// refuses to send a request.
	/// </summary>
	private int searchID;
 
	protected override void SceaneAwake () {

		www = gameObject.AddComponent<WWW_Array>();

		searchID = 0;
	}

	
	protected override IEnumerator SceaneStart () {
		yield return null;
	}

	protected override void  SceaneUpdate ()
	{
	}

	protected override void  SceaneOnDestroy ()
	{
	}

	protected override void  SceaneOnGUI ()
	{
	}


	public void onIDCopyButton () {

	}

	public void onSearchButton () {

		string userID = GameObject.Find("FriendIDInput").transform.FindChild("InputText").GetComponent<Text>().text;

		Debug.Log("ユーザー検索 : " + userID);

		// An empty code shows a dialog and returns before any server call.
		if(userID.Length <= 0){
			 SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "コードが入力されていません", () => {}, string.Empty);

			return;
		}
		
		StartCoroutine(SearchUser(userID));
	}


	private IEnumerator SearchUser (string userID) {

		GameObject infoRoot = GameObject.Find("UserInfo");

		Text name = infoRoot.transform.FindChild("NameValue").GetComponent<Text>();
		Text level = infoRoot.transform.FindChild("LevelValue").GetComponent<Text>();
		Text date = infoRoot.transform.FindChild("StartDateValue").GetComponent<Text>();
		Text comment = infoRoot.transform.FindChild("CommentValue").GetComponent<Text>();

		yield return StartCoroutine(www.Access(
			GameDefine.URL_DOMAIN_API+"user/get_data/"+userID,
			true)
		);


		Debug.Log(GameDefine.URL_DOMAIN_API+"user/get_data/"+userID);

		if((string)www.m_Dict["status"] == "OK"){
			Dictionary<string , object> dic = (Dictionary<string , object>)www.m_Dict["res"];

			name.text = (string)dic["name"];
			level.text = (string)dic["level"];
			date.text = (string)dic["insert_date"];
			comment.text = "コメントああああああああああああああああああああああああ";
			// Convert.ToInt32 accepts the id whether it arrives as a string or as a number.
			searchID = System.Convert.ToInt32(dic["id"]);
		}else{

			// Clearing the fields and searchID keeps an earlier result from being shown or used
			// for a request.
			name.text = string.Empty;
			level.text = string.Empty;
			date.text = string.Empty;
			comment.text = string.Empty;

			searchID = 0;

			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "ユーザーが見つかりませんでした", () => {}, string.Empty);
		}
	}

	public void onRequestButton () {

		if(searchID == 0){
			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "ユーザーを検索してください", () => {}, string.Empty);

		}else{

			Debug.Log("申請");

			StartCoroutine(requestExex());
		}
	}

	private IEnumerator requestExex () {

		yield return StartCoroutine(www.Access(
			GameDefine.URL_DOMAIN_API+"friend/request/"+searchID.ToString(),
			true)
		);
		
		if((string)www.m_Dict["status"] == "OK"){

			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "申請しました", () => {}, string.Empty);

		}else{

			SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), "申請に失敗しました", () => {}, string.Empty);
		}

	}

	public void onFriendButton () {
		ChangeScene(SCENE_INDEX.FriendScene , true);
	}

	public void onCheckButton () {
		ChangeScene(SCENE_INDEX.Dummy , true);
	}

}

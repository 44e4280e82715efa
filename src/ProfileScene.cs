/*
 * Profile screen. On start it reloads the user's decks and cards from the server, replacing both
 * local tables, then fills the UserProfile panel and points the header's back button at the menu.
 * The name and comment buttons open input dialogs whose text is posted to the server. An accepted
 * value updates both the panel and the local user record, and known error codes show a message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ProfileScene : MainSceneBase
{
	/// <summary>
	/// One request helper, added in SceaneAwake, serves every request this scene makes.
	/// </summary>
	private WWW_Array www;
	private UserProfile m_userPrifile;

//------------------------------------------------
// [CLASS] Main Methods
//------------------------------------------------

	protected override void SceaneAwake()
	{
		www = this.gameObject.AddComponent<WWW_Array>();
	}

	protected override IEnumerator SceaneStart()
	{
        //Server側
        yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/get_user_deck/"));

        // Both tables are emptied before refilling, so records absent from the response do not
        // remain.
        SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AllRemove();
        SingletonMonoBehaviour<DB_T_UserCard>.Instance.AllRemove();

        SingletonMonoBehaviour<DB_T_UserDeck>.Instance.AddList(www.m_Dict["deck"] as IList);
        SingletonMonoBehaviour<DB_T_UserCard>.Instance.AddList(www.m_Dict["card"] as IList);

        m_userPrifile = GameObject.Find("UserProfile").GetComponent<UserProfile>();

		// UserProfile.SetData looks up the leader card in DB_T_UserCard, so the tables must be
		// refilled first.
		yield return StartCoroutine(m_userPrifile.SetData(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine));

		// ヘッダーオブジェクトの取得＋初期化処理。
        GetHeader().SetBackButtonScene(SCENE_INDEX.MenuScene);

        yield return null;
	}

	protected override void SceaneOnDestroy()
	{
	}

	public void onNameButton()
	{
		// The last argument, 10, matches the 10-character limit in the prompt; the entered text
		// goes to NameChange.
		SingletonMonoBehaviour<DialogManager>.Instance.Input(
			GameObject.Find("OverUI"),
			"名前変更",
			"※10文字以内で入力してください。",
			string.Empty,
			(str) =>
			{
				NameChange(str);
			},
			10
		);
	}

	public void NameChange(string name)
	{
		StartCoroutine(_NameChangeCroutine(name));
	}

	private IEnumerator _NameChangeCroutine(string name)
	{
		string res = string.Empty;
		string enc = name;
		Debug.Log(enc);
		www.AddField("name", enc);
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/set_name", true));

		// On OK, res holds the stored name, which is written to the panel and to the local user
		// record.
		if (www.m_Dict["status"].ToString() == "OK")
		{
			res = www.m_Dict["res"].ToString();
			m_userPrifile.m_name.text = res;
			SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine).name = res;
		}
		else
		{
			// Otherwise res is an error code: 10001 shows an unexpected-error message, 20001 a
			// forbidden-word message and 20002 an empty-name message; any other code shows
			// nothing.
			switch (Convert.ToInt32(www.m_Dict["res"]))
			{
				case 10001:
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"),
					"予期せぬエラーが発生しました",
					() => {},
					string.Empty
					); 
					break;
				
				case 20001:
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), 
					"使用できない単語が含まれています",
					()=>{},
					string.Empty
					); 
					break;
				
				case 20002:
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"),
						"名前を入力してください",
						()=>{},
						string.Empty
					); 
					break;
			}
		}

		yield return 0;
	}

	public void onCommentButton()
	{
		// Same flow as the name change with a 26-character limit, which SetComment shows as two
		// lines of 13.
		SingletonMonoBehaviour<DialogManager>.Instance.Input(
			GameObject.Find("OverUI"),
			"コメント変更",
			"※26文字以内で入力してください。",
			string.Empty,
			(str) =>
			{
				CommentChange(str);
			},
			26
		);
	}

	public void CommentChange(string comment)
	{
		StartCoroutine(_CommentChangeCroutine(comment));
	}

	private IEnumerator _CommentChangeCroutine(string comment)
	{
		string res = string.Empty;
		string enc = comment;
		www.AddField("comment", enc);
		yield return StartCoroutine(www.Access(GameDefine.URL_DOMAIN_API + "user/set_comment", true));

		if (www.m_Dict["status"].ToString() == "OK")
		{
			res = www.m_Dict["res"].ToString();
			// SetComment is used rather than setting the text directly, so long comments get the
			// 13-character line break.
			m_userPrifile.SetComment(res);
			SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(SingletonMonoBehaviour<DB_T_UserData>.Instance.m_indexMine).comment = res;
		}
		else
		{
			// Same codes as the name change, with 20002 asking for a comment instead.
			switch (Convert.ToInt32(www.m_Dict["res"]))
			{
				case 10001:
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"),
						"予期せぬエラーが発生しました",
						()=>{},
						string.Empty
					); 
					break;
				
				case 20001:
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"), 
						"使用できない単語が含まれています",
						()=>{},
						string.Empty
					); 
					break;
				
				case 20002:
					SingletonMonoBehaviour<DialogManager>.Instance.Normal(GameObject.Find("OverUI"),
						"コメントを入力してください",
						()=>{},
						string.Empty
					); 
					break;
			}
		}

		yield return 0;
	}
}

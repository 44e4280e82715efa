/*
 * Profile panel showing a user's name, rank, comment and leader card; Start caches the child
 * components, so SetData and SetComment rely on it having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UserProfile : MonoBehaviour
{
	public Text m_name;
	private Text m_comment;
	private ImageNumber m_rank;

	private T_UserDataRecord m_userRecord;
	
	private RectTransform m_leaderCardArea;

	void Start()
	{
		m_name		= transform.Find("UserData/Name").GetComponent<Text>();
		m_comment	= transform.Find("UserData/Comment").GetComponent<Text>();
		m_rank		= transform.Find("UserData/Rank").GetComponent<ImageNumber>();
		
		m_leaderCardArea = transform.Find("LeaderCardArea").GetComponent<RectTransform>();
	}

	void Update() {}

	public IEnumerator SetData(int userID)
	{
		m_userRecord = SingletonMonoBehaviour<DB_T_UserData>.Instance.Get(userID);

		m_name.text = m_userRecord.name;
		m_rank.Setvalue(m_userRecord.level);

		SetComment(m_userRecord.comment);

		// The leader card is found by user and card ID and spawned into LeaderCardArea; SetData
		// finishes only after that card's display has updated.
		T_UserCardRecord ucard = (SingletonMonoBehaviour<DB_T_UserCard>.Instance.GetByID(userID, m_userRecord.leader_card_id));
		CardObject cardObj = GameObject.Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/Card")).GetComponent<CardObject>();
		cardObj.SetFitParent(m_leaderCardArea);
		cardObj.SetUserData(ucard);
		yield return StartCoroutine(cardObj.UpdateDisp());
	}

	public void SetComment(string comment)
	{
		// コメントは13文字で改行
		if (comment != null && comment.Length > 13)
		{
			// E.g. a 20-character comment becomes its first 13 characters, a line break and the
			// remaining 7; a null comment or one of 13 or fewer is shown unchanged.
			comment = comment.Substring(0, 13) + "\n" + comment.Substring(13, comment.Length - 13);
		}
		m_comment.text = comment;
	}

	//指定のプロフィール設定ユーザー取得用Getter
	public int GetUserID()
	{
		// Returns 0 until SetData has loaded a record.
		if (m_userRecord != null)
		{
			return m_userRecord.id;
		}
		else
		{
			return 0;
		}
	}
}

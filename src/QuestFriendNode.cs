/*
 * Fills a friend entry on the quest screen: a background chosen by friend state, plus rank, name,
 * friend points, the friend's leader card icon and stats, and its leader skill. The dictionary
 * overload unpacks the data and forwards to the typed overload, which does all the display work.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestFriendNode : MonoBehaviour {

	/// <summary>
	/// Requires the keys "leader_card", "user_data", "is_friend" and "fr_pt"; the last two are
	/// converted to int.
	/// </summary>
	public void SetUserData(Dictionary<string, object> userData)
    {
        T_UserCardRecord cardData = new T_UserCardRecord((Dictionary<string, object>)userData["leader_card"]);
        T_UserDataRecord user_data = new T_UserDataRecord((Dictionary<string, object>)userData["user_data"]);

        SetUserData(user_data, cardData, System.Convert.ToInt32(userData["is_friend"]), System.Convert.ToInt32(userData["fr_pt"]), true);
    }

    public void SetUserData(T_UserDataRecord userRec, T_UserCardRecord userCardRec , int isFriend, int friendPt, bool isQusetMode)
    {
        M_LeaderSkillRecord skillRecord = null;
        Image friendImage = this.GetComponent<Image>();
        string spriteName = string.Empty;

        // Only isFriend 1 picks the friend background; any other value picks the other sprite from
        // the same pack.
        if (isFriend == 1)
            spriteName = "QuestFriend_1";
        else
            spriteName = "QuestFriend_3";

        friendImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Quest/QuestFriend", spriteName, -1);


        transform.FindChild("FriendRankValue").GetComponent<ImageNumber>().Setvalue(userRec.level);
        transform.FindChild("Friendname").GetComponent<Text>().text = userRec.name;
        transform.FindChild("FriendptValue").GetComponent<Text>().text = friendPt.ToString();

        Transform unit = transform.FindChild("Unit");
        RectTransform cardArea = unit.FindChild("CardIconArea").GetComponent<RectTransform>();
        // A new card icon is created and fitted into CardIconArea on each call.
        CardIconObject cardObj = ((GameObject)Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/CardIcon", -1))).GetComponent<CardIconObject>();
        cardObj.SetFitParent(cardArea);
        cardObj.SetUserData(userCardRec);
        StartCoroutine(cardObj.UpdateDisp(true));

        unit.FindChild("HpValue").GetComponent<ImageNumber>().Setvalue(userCardRec.prm_hp);
        unit.FindChild("AtkValue").GetComponent<ImageNumber>().Setvalue(userCardRec.prm_atk);
        unit.FindChild("MpValue").GetComponent<ImageNumber>().Setvalue(userCardRec.prm_mp);
        unit.FindChild("IntValue").GetComponent<ImageNumber>().Setvalue(userCardRec.prm_int);

        TextMarquee description = unit.FindChild("SkillDescription").GetComponent<TextMarquee>();
        Text skillName = unit.Find("SkillName").GetComponent<Text>();
        skillName.text = string.Empty;

        // The skill name is shown in a yellow tint only when leader_skill_id is non-zero and a
        // master record is found; otherwise the placeholder label is shown in white with empty
        // marquee text.
        bool isLeader = false;
        if(userCardRec.leader_skill_id != 0)
        {
            skillRecord = SingletonMonoBehaviour<DB_M_LeaderSkill>.Instance.Get(userCardRec.leader_skill_id);
            if(skillRecord != null)
            {
                skillName.text = skillRecord.name.ToString();
                skillName.color = new Color(1f, 0.941f, 0.298f);
                description.SetText(skillRecord.description.ToString());
                isLeader = true;
            }
        }
        if(!isLeader)
        {
            // 255f / 255f is 1, so this color is white.
            skillName.color = new Color(255f / 255f, 1, 255f / 255f);
            skillName.text = "なし";
            description.SetText(string.Empty);
        }
    }

}

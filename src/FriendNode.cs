/*
 * Fills one friend-list row from a server user dictionary: name, comment, level and a relative
 * last-login time. A coroutine adds the leader card icon with its card name and leader skill.
 * Awake caches the row's child widgets, so it has to run before SetUserData. The row has a normal
 * and a request layout; SetRequestMode swaps between them, and IsRequestMode reads the current one
 * back from the request panel's active flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class FriendNode : MonoBehaviour
{

    private Text userNameText;
    private Text userCommentText;
    private Text cardNameText;
    private Text leaderSkillText;
    private ImageNumber userLevelText;
    private Text userLoginText;

    private GameObject iconRoot;
    private GameObject iconPrefab;

    private GameObject modeNormal;
    private GameObject modeRequest;
    private Image baseImg;


    /// <summary>
    /// Instance IDs of the Permit, Denial and Deteil buttons, set in Awake, used to tell which of
    /// this row's buttons a GameObject is.
    /// </summary>
    public int instID_Permit;
    public int instID_Denial;
    public int instID_Deteil;
    /// <summary>
    /// Stays 0 unless the data holds a "frirnd_req" entry.
    /// </summary>
    public uint friendReqID;
    public int userID;

    void Awake()
    {
        userNameText = transform.FindChild("Name").GetComponent<Text>();
        userCommentText = transform.FindChild("ModeRequest/Comment").GetComponent<Text>();
        cardNameText = transform.FindChild("CardName").GetComponent<Text>();
        leaderSkillText = transform.FindChild("LeaderSkill").GetComponent<Text>();
        userLevelText = transform.FindChild("RankValue").GetComponent<ImageNumber>();
        userLoginText = transform.FindChild("LoginValue").GetComponent<Text>();

        iconRoot = transform.FindChild("IconRoot").gameObject;
        // The card icon prefab is loaded here and instantiated per row in LoadIcon.
        iconPrefab = (GameObject)Resources.Load("com/Sprite/Card/CardIcon");

        modeNormal = transform.FindChild("ModeNormal").gameObject;
        
        baseImg = this.GetComponent<Image>();

        modeRequest = transform.FindChild("ModeRequest").gameObject;
        instID_Permit = modeRequest.transform.FindChild("Permit").gameObject.GetInstanceID();
        instID_Denial = modeRequest.transform.FindChild("Denial").gameObject.GetInstanceID();
        instID_Deteil = transform.FindChild("ModeNormal/Deteil").gameObject.GetInstanceID();

        // Rows start in the normal layout.
        modeRequest.SetActive(false);

        friendReqID = 0;
        userID = 0;
    }

    public void SetUserData(Dictionary<string, object> userData)
    {
        T_UserDataRecord userRec = new T_UserDataRecord((Dictionary<string, object>)userData["user_data"]);
        userID =   userRec.id;

        // The request id is read only when this key is present; otherwise friendReqID keeps its
        // current value.
        if (userData.ContainsKey("frirnd_req"))
        {
            Dictionary<string, object> reqDic = (Dictionary<string, object>)userData["frirnd_req"];
            friendReqID = (Convert.ToUInt32(reqDic["id"]));
        }

        //-----------------
        // 最終ログイン時間
        int loginTimeStamp;
        
        // A last_login_date of 0 or less falls back to insert_date.
        if (userRec.last_login_date > 0){
            loginTimeStamp = userRec.last_login_date;
        }else{
            loginTimeStamp = userRec.insert_date;
        }
        DateTime loginDate = UnixTimestamp2Datetime(loginTimeStamp);

        TimeSpan ts = DateTime.Now - loginDate;
        string dispStr = string.Empty;

        // Integer division picks the largest whole unit. For example, 1500 minutes gives hour 25,
        // day 1 and year 0, so the text is 1日前; under one minute gives 0分前.
        int min = (int)ts.TotalMinutes;
        int hour = min / 60;
        int day = hour / 24;
        int year = day / 365;
        if (year > 0)
        {
            dispStr = year.ToString() + "年前";
        }else if (day > 0) {
            dispStr = day.ToString() + "日前";
        }else if (hour > 0) {
            dispStr = hour.ToString() + "時間前";
        }else{
            dispStr = min.ToString() + "分前";
        }

        //-----------------------
        // テキスト
        userNameText.text = userRec.name;
        userCommentText.text = userRec.comment;
        userLevelText.Setvalue(userRec.level);

        userLoginText.text = "最終ログイン"+ dispStr;
        //-----------------
        // アイコン
        StartCoroutine("LoadIcon", userData);
    }

    /// <summary>
    /// Builds the leader card icon and reads the card name and leader skill from its m_masterData
    /// only after UpdateDisp has finished.
    /// </summary>
    IEnumerator LoadIcon(Dictionary<string, object> userData)
    {
        T_UserCardRecord userCardRec = new T_UserCardRecord((Dictionary<string, object>)userData["leader_card"]);

        CardIconObject cardIconObj = ((GameObject)Instantiate(iconPrefab)).GetComponent<CardIconObject>();
        cardIconObj.SetFitParent(iconRoot.GetComponent<RectTransform>());

        cardIconObj.SetUserData(userCardRec);
        yield return StartCoroutine(cardIconObj.UpdateDisp(true));

        cardNameText.text = cardIconObj.m_masterData.name;
        M_LeaderSkillRecord skillRec = SingletonMonoBehaviour<DB_M_LeaderSkill>.Instance.Get((UInt32)cardIconObj.m_masterData.leader_skill_id);
        // When no leader skill record exists, なし is shown in white.
        if(skillRec != null){
            leaderSkillText.text = skillRec.name;
        }else{
            leaderSkillText.text = "なし";
            leaderSkillText.color = new Color(1f, 1f, 1f);
        }
        yield return true;
    }

    DateTime UnixTimestamp2Datetime(long timestamp)
    {   
        // Adds the seconds to the epoch, then the local offset (Now − UtcNow), giving local time
        // that SetUserData can compare with DateTime.Now.
        System.DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0);

        // 現在の時刻と世界標準時刻の差を取得
        System.TimeSpan tz = (DateTime.Now - DateTime.UtcNow);

        DateTime date = UNIX_EPOCH.AddSeconds(timestamp) + tz;

        return date;
    }

    public void SetRequestMode(bool enable)
    {
        modeNormal.SetActive(!enable);
        modeRequest.SetActive(enable);
        if(enable){
            baseImg.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Friend/Friend", "Friend_8");
        }else{
            baseImg.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Friend/Friend", "Friend_7");
        }
    }

    public bool IsRequestMode()
    {
        // The mode is not stored separately; the request panel's active flag is the state.
        return modeRequest.activeSelf;
    }
}

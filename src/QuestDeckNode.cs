/*
 * Shows one deck: its name, its leader card with leader skill, up to fourteen more card icons, and
 * totals of mana cost and action types. SetData builds all child objects and keeps both the deck
 * and a fixed slot array. A long press on a card opens a card info dialog, and that dialog's page
 * switching reads the deck's card list again through userDeckRecord.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class QuestDeckNode : MonoBehaviour
{

    /// <summary>
    /// Pairs a displayed slot object with the card shown in it; userCardRecord stays null for empty
    /// slots.
    /// </summary>
    public struct cardObject
    {
        public GameObject gameObject;
        public T_UserCardRecord userCardRecord;
    };

    public cardObject[] cardObjects;
    public T_UserDeckRecord userDeckRecord;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetData(T_UserDeckRecord deck, bool edit)
    {
        List<T_UserCardRecord> cardList = deck.GetCardList();

        GameObject RectCardIconObj = SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/RectCardIcon", -1);
        RectCardIcon RectCard;

        Transform tRoot = gameObject.transform.FindChild("Panel").transform;
        Transform tSubWindow = gameObject.transform.FindChild("SubWindow").transform;

        // There are fifteen slots: slot 0 is the leader and slots 1 to 14 are icons. With a 5-card
        // deck, icons 1 to 4 get cards and 5 to 14 stay empty; cards past index 14 are not shown
        // but still count in the totals below.
        cardObjects = new cardObject[15];
        userDeckRecord = deck;

        tRoot.FindChild("DeckName").GetComponent<Text>().text = deck.deck_name;

        RectTransform leaderArea = tRoot.FindChild("LeaderCardArea").GetComponent<RectTransform>();
        CardObject leaderCardObj = ((GameObject)Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/Card", -1))).GetComponent<CardObject>();

        leaderCardObj.SetFitParent(leaderArea);

        // The first card of the list is the leader; with no cards the leader frame is still
        // created and the skill shows the placeholder label.
        if (cardList.Count > 0)
        {
            T_UserCardRecord leaderCard = cardList[0];
            if(leaderCard != null)
            {
                M_LeaderSkillRecord m_leaderSkill = SingletonMonoBehaviour<DB_M_LeaderSkill>.Instance.Get(leaderCard.leader_skill_id);
                if(m_leaderSkill != null)
                {
                    SetLeaderSkillInfo(tRoot, m_leaderSkill.name, m_leaderSkill.description);
                }
                else
                {
                    SetLeaderSkillInfo(tRoot);
                }
                leaderCardObj.SetUserData(leaderCard);
                cardObjects[0].userCardRecord = cardList[0];
                // The slot index is the button param, so OnLongPress can look the card up by its
                // position in the list.
                leaderCardObj.btn.param = 0;
                leaderCardObj.btn.longPressCallback = OnLongPress;
            }
        }
        else
        {
            SetLeaderSkillInfo(tRoot);
        }

        cardObjects[0].gameObject = leaderCardObj.gameObject;
        StartCoroutine(leaderCardObj.UpdateDisp(-1));

        Transform cardList_obj = tRoot.FindChild("CardList");

        for (int i = 1; i < cardObjects.Length; i++)
        {
            RectCard = ((GameObject)Instantiate(RectCardIconObj)).GetComponent<RectCardIcon>();
            RectCard.transform.SetParent(cardList_obj, false);
            cardObjects[i].gameObject = RectCard.gameObject;
            if (i < cardList.Count)
            {
                RectCard.CardIcon.SetUserData(cardList[i]);
                RectCard.CardIcon.btn.param = i;
                RectCard.CardIcon.btn.longPressCallback = OnLongPress;
                RectCard.CardIcon.SetDispEditStateRarlity(true);
                StartCoroutine(RectCard.CardIcon.UpdateDisp(true));

                cardObjects[i].userCardRecord = cardList[i];
            }
            else
            {
                StartCoroutine(RectCard.CardIcon.UpdateDisp(true));
            }
        }

        int totalCost = 0;
        int[] actionType = new int[4];

        // Sums the cost of every card and counts each action type; action_type_id must be 1 to 4,
        // since it indexes actionType after subtracting 1.
        for (int i = 0; i < cardList.Count; i++)
        {
            M_CardRecord masterCard = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(cardList[i].card_id);
            totalCost += masterCard.cost;
            actionType[masterCard.action_type_id - 1]++;
        }
        tSubWindow.Find("ManaIcon/ManaNum").GetComponent<ImageNumber>().Setvalue(totalCost);
        tSubWindow.Find("AtkkerIcon/AtkkerText").GetComponent<ImageNumber>().Setvalue(actionType[0]);
        tSubWindow.Find("ShooterIcon/ShooterText").GetComponent<ImageNumber>().Setvalue(actionType[1]);
        tSubWindow.Find("HealerIcon/HealerText").GetComponent<ImageNumber>().Setvalue(actionType[2]);
        tSubWindow.Find("BoosterIcon/BoosterText").GetComponent<ImageNumber>().Setvalue(actionType[3]);


    }

    /// <summary>
    /// An empty name or the placeholder label shows the placeholder in white with no description;
    /// otherwise the given name and description are shown and the text color is left as it is.
    /// </summary>
    private void SetLeaderSkillInfo(Transform tranBase, string skillName = "", string description = ""){
        if(skillName == string.Empty || skillName == "なし")
        {
            tranBase.FindChild("SkillName").GetComponent<Text>().text = "なし";
            tranBase.FindChild("SkillName").GetComponent<Text>().color = new Color(1, 1, 1);
            tranBase.FindChild("SkillDescription").GetComponent<Text>().text = string.Empty;
        }else{
            tranBase.FindChild("SkillName").GetComponent<Text>().text = skillName;
            tranBase.FindChild("SkillDescription").GetComponent<Text>().text = description;
        }
    }


    /// <summary>
    /// Does nothing while a card info dialog is already shown; id is the slot index, which matches
    /// the card's position in the list.
    /// </summary>
    void OnLongPress(int id)
    {
        if (CardInfo.isDisp)
            return;
        List<T_UserCardRecord> cardList = userDeckRecord.GetCardList();

        T_UserCardRecord card = cardList[id];
        CardInfo cardInfo = SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), card, null, null);
        cardInfo.SetSwitchInfo(id, SwithInfoPage);
    }

    /// <summary>
    /// Maps the dialog's page number to a card index through MathSup.Repeat with the card count,
    /// then shows that card along with its index.
    /// </summary>
    void SwithInfoPage(CardInfo cardInfo)
    {
        List<T_UserCardRecord> cardList = userDeckRecord.GetCardList();

        int num = MathSup.Repeat(cardInfo.pageNum, cardList.Count);
        cardInfo.SetData(cardList[num], null, null, num);
    }

}

/*
 * Shows the details of one user-owned card. SubAwake instantiates the card prefab under
 * CardImageRoot once, and every later Init call reuses that instance. Init looks up the card and
 * skill master records by the ids on the user record, refreshes the card image through a
 * coroutine, and writes cost, name, rarity, action type, the four stats and the skill text into
 * the serialized UI fields. onCloseButton calls Close without setting collbackClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ユーザーカードダイアログ
/// </summary>
public class UserCardDialog : DialogBase
{
    private T_UserCardRecord userCardRec;
    private M_CardRecord cardRec;
    private M_SkillRecord skillRec;

    private GameObject CardImage;

    public Transform CardImageRoot;
    public Text ManaText;
    public Text NameText;
    public Text RarityText;
    public Image TypeImage;
    public Text TypeText;
    public Text rangeText;
    public Image AuraImage;
    public Image TribeImage;
    public Text HpText;
    public Text AtkText;
    public Text MpText;
    public Text IntText;
    public Text SkillName;
    public Text SkillDescription;

    public GameObject UserCardPrefab;

    /// <summary> ウインドウ初期化 </summary>
    public override void SubAwake()
    {
        this.CardImage = Instantiate(UserCardPrefab);
        this.CardImage.transform.SetParent(CardImageRoot, false);
    }

    public void Init(T_UserCardRecord _userCardRec)
    {
        // Indexed directly by action_type_id, so only ids 0 to 4 are valid and any other value
        // throws. For example, id 2 shows シューター.
        String[] actionTypeText = { "なし", "アタッカー", "シューター", "ブースター", "ヒーラー" };

        this.userCardRec = _userCardRec;

        // 必要データ保持
        this.cardRec = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(this.userCardRec.card_id);
        this.skillRec = SingletonMonoBehaviour<DB_M_Skill>.Instance.Get(this.userCardRec.skill_id_1);

        // UpdateDisp runs as a coroutine on this dialog, so deactivating the dialog's GameObject
        // also stops the card refresh.
        this.CardImage.GetComponent<UGUICard>().SetUserData(_userCardRec);
        StartCoroutine(this.CardImage.GetComponent<UGUICard>().UpdateDisp());

        this.ManaText.text = this.cardRec.cost.ToString();
        this.NameText.text = this.cardRec.name;
        this.RarityText.text = this.cardRec.rarity.ToString();
        this.TypeText.text = actionTypeText[this.cardRec.action_type_id];

        // 基礎パラメータ
        this.HpText.text = this.userCardRec.prm_hp.ToString();
        this.AtkText.text = this.userCardRec.prm_atk.ToString();
        this.MpText.text = this.userCardRec.prm_mp.ToString();
        this.IntText.text = this.userCardRec.prm_int.ToString();

        // 特技風説明文
        if (null == this.skillRec)
        {
            this.SkillName.text = "なし";
            this.SkillDescription.text = string.Empty;
        }
        else
        {
            this.SkillName.text = this.skillRec.name;
            this.SkillDescription.text = this.skillRec.description;
        }
    }

    public override void Open()
    {
        // 親処理
        base.Open();

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204", false, 0f);
    }

    // ×ボタン
    public void onCloseButton()
    {
        this.Close();
    }

} // class UserCardDialog

/*
 * Shows one card. Awake finds the child UI parts by fixed paths, wires the button and leaves the
 * card blank. Callers then give it master data (SetMasterData) or user data (SetUserData, which
 * also fetches the master record by card_id). Running UpdateDisp as a coroutine then fills in mana
 * cost, rarity stars, frame, type and tribe icons, and loads the character art asynchronously.
 * SetBlank hides the art and frame, and SetGrayOut overlays the filter and disables the collider.
 * SetFit scales the card from its 256x358 base size to any RectTransform.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

///<summary>
///カードオブジェクト
///</summary>
public class CardObject : MonoBehaviour
{
	//CardIcon
	public M_CardRecord			m_masterData;
	public T_UserCardRecord		m_userData;
	public GameUnitObject		m_unit;
	/// <summary>
	/// When true, UpdateDisp still fills every part but hides the art and frame as its last step;
	/// Awake resets it to false.
	/// </summary>
	public bool					m_forceBlank;

	private ImageNumber			m_numMana;
	private Image				m_imgChara;
	private Image				m_imgFrame;
	private Image				m_imgTypeIcon;
	private Image				m_imgTribeIcon;
	private Image				m_imgSkillIcon;
	private Image				m_imgAbilityIcon;
	/// <summary>
	/// Ten star images, Star01 to Star10; UpdateDisp shows the first `rarity` of them.
	/// </summary>
	private Image[]				m_rareStar;
	private GameObject			m_gobjFillter;
	private BoxCollider2D		m_col;
	private LongPressButton		m_btn;

	public LongPressButton btn { get { return m_btn; } }

	/*** GAMEOBJECT_METHOD ***/
	void Awake()
	{
		// Every one of these child paths must exist, otherwise GetComponent is called on a null
		// result and Awake throws.
		m_numMana			= transform.FindChild("CardBase/ManaNum")		.GetComponent<ImageNumber>();
		m_imgChara			= transform.FindChild("Image")					.GetComponent<Image>();
		m_imgFrame			= transform.FindChild("CardBase")				.GetComponent<Image>();
		m_imgTypeIcon		= transform.FindChild("CardBase/TypeIcon")		.GetComponent<Image>();
		m_imgTribeIcon		= transform.FindChild("CardBase/TribeIcon")		.GetComponent<Image>();
		m_imgSkillIcon		= transform.FindChild("CardBase/SkillIcon")		.GetComponent<Image>();
		m_imgAbilityIcon	= transform.FindChild("CardBase/AbilityIcon")	.GetComponent<Image>();
		m_rareStar			= new Image[10];
		for(int i=0; i<10; i++)
		{
			// The D2 format pads the number, so i=0 finds Star01 and i=9 finds Star10.
			m_rareStar[i]	= transform.FindChild(
								string.Format("CardBase/Rare/Star{0:D2}", i+1)
								).GetComponent<Image>();
		}
		m_gobjFillter		= transform.FindChild("Filter").gameObject;

		m_col				= GetComponent<BoxCollider2D>();
		m_btn				= transform.FindChild("Button").GetComponent<LongPressButton>();
		// A long-press handler already assigned to the button is kept, while the click handler is
		// always replaced.
		if(m_btn.longPressCallback == null)
		{
			m_btn.longPressCallback	= OnLongPress;
		}
		m_btn.clickCallback			= OnClick;
		// The card starts ungrayed and blank, so nothing shows until UpdateDisp runs with master
		// data.
		SetGrayOut(false);
		SetBlank(true);
		m_forceBlank = false;
	}
	void Start()
	{
	}
	void Update()
	{
	}

	public void SetMasterData(M_CardRecord masterData)
	{
		m_masterData = masterData;
	}
	public void SetUserData(T_UserCardRecord userData)
	{
		m_userData	= userData;
		// Overwrites any record given earlier through SetMasterData with the one matching the user
		// card's card_id.
		m_masterData = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(userData.card_id);
	}
	public void SetUnit(GameUnitObject unit)
	{
		m_unit = unit;
	}

	/**
	 * ユーザーデータに従ってカードを更新
	 */
	public static int resLevelImage = 1000;

	/// <summary>
	/// Must run through StartCoroutine because the art loads asynchronously; imageType goes to
	/// GetImageName on the user record if there is one, otherwise on the master record; with no
	/// master data the card is only blanked.
	/// </summary>
	public IEnumerator UpdateDisp(int imageType = -1)
	{
		if(null != m_masterData)
		{
			SetBlank(false);

			//マナコスト設定
			m_numMana.Setvalue(m_masterData.cost);

			//星画像の設定
			Sprite sprStar = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack(
				"Sprite/Card/star",
				"rare_" + m_masterData.rarity + "_s"
				);

			for(int i=0; i<10; i++)
			{
				// A star shows only if the star sprite was found; for example rarity 3 shows
				// Star01 to Star03 and hides the other seven.
				if((m_masterData.rarity > i) && (sprStar != null))
				{
					m_rareStar[i].gameObject.SetActive(true);
					m_rareStar[i].sprite= sprStar;
				}
				else
				{
					m_rareStar[i].gameObject.SetActive(false);
				}
			}

			//枠画像の設定
			int frameRank = 1;
			// Rarity 1 to 2 gives frame rank 1, 3 to 4 gives rank 2, 5 and above rank 3; for
			// example aura_id 2 with rarity 4 loads CardParts_Frame_L_2_2.
			if(2 >= m_masterData.rarity)
			{
				frameRank = 1;
			}
			else if(4 >= m_masterData.rarity)
			{
				frameRank = 2;
			}
			else
			{
				frameRank = 3;
			}
			int imgNo = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack(
				"Sprite/Common/Common",
				string.Format("CardParts_Frame_L_{0}_{1}",  m_masterData.aura_id, frameRank));
			m_imgFrame.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(imgNo);

			//属性アイコン設定
			string type_name = string.Format("type_{0:D2}", m_masterData.action_type_id);
			// Only NEAR cards get a range suffix: close, middle and far append _1, _2 and _3 to
			// the type_NN name, and any other range leaves it bare.
			if(m_masterData.action_type_id == (int)CARD_TYPE.NEAR)
			{
				switch(m_masterData.atk_range_id)
				{
					case (int)eAttackRange.Relation_Range_Close:  { type_name += "_1"; } break;
					case (int)eAttackRange.Relation_Range_Middle: { type_name += "_2"; } break;
					case (int)eAttackRange.Relation_Range_Far:    { type_name += "_3"; } break;
					default: break;
				}
			}

			imgNo = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack(
						"Sprite/Card/type_icon", 
						type_name);
			m_imgTypeIcon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(imgNo);

			//種族アイコン設定
			imgNo = SingletonMonoBehaviour<SpriteMng>.Instance.LoadPack(
						"Sprite/Card/CardParts", 
						string.Format("CardParts_Tribe{0:D2}", m_masterData.tribe_id));
			m_imgTribeIcon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(imgNo);
			m_imgTribeIcon.SetNativeSize();
			//スキルアイコン設定(未使用)
			m_imgSkillIcon.gameObject.SetActive(false);
			//アビリティアイコン設定(未使用)
			m_imgAbilityIcon.gameObject.SetActive(false);

			//カード画像
			string imageName;
			if(m_userData != null)
			{
				imageName = m_userData.GetImageName(imageType);
			}
			else
			{
				imageName = m_masterData.GetImageName(imageType);
			}

			IEnumerator coroutine = SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync("Sprite/Card/Card" + imageName, null, resLevelImage);
			yield return StartCoroutine(coroutine);
			// The loader's last yielded value is the sprite index; on -1 the previous art stays,
			// though its color is still reset to white below.
			int spriteIndex =(int) coroutine.Current;
			if(spriteIndex != -1) {
				m_imgChara.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetData(spriteIndex);
				m_imgChara.SetNativeSize();
				m_imgChara.transform.localPosition = new Vector3(51f,0f,0f);
				m_imgChara.transform.localScale = new Vector3(0.69f, 0.69f, 1f);
			}

			m_imgChara.color = Color.white;

			// This runs last so a force-blanked card still has all its parts set and only needs
			// SetBlank(false) to show.
			if(m_forceBlank)	{	SetBlank(true);		}
		}
		else
		{
			SetBlank(true);
		}
	}

	/**
	 * カード画像の差し替え
	 * カードの武具変更システムや戦闘中のカードバトル時に使用
	 */
	public void SetImage(Sprite sprite, int sizeType = 0)
	{
		// Replaces the art without UpdateDisp; sizeType 0 and 1 set size and position, any other
		// value keeps the current ones, and the frame is hidden in every case.
		m_imgChara.sprite = sprite;

		switch(sizeType)
		{
		case 0:	//共闘キャラ用サイズ
			m_imgChara.rectTransform.sizeDelta = new Vector2(365f, 512f);
			m_imgChara.transform.localPosition = Vector3.zero;
			break;

		case 1:	//戦闘中専用サイズ
			m_imgChara.rectTransform.sizeDelta = new Vector2(512f, 512f);
			m_imgChara.transform.localPosition = new Vector2(51f, 0);
			break;
		}

		m_imgChara.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
		m_imgChara.gameObject.SetActive(true);
		m_imgFrame.gameObject.SetActive(false);
	}

	///<summary>
	///グレーアウト設定
	///</summary>
	public void SetGrayOut(bool value)
	{
		m_gobjFillter.SetActive(value);
		// The collider is off while grayed so the card can't be hit; IsGrayOut reads only the
		// filter, so SetActiveCol doesn't change its answer.
		m_col.enabled = !value;
	}

	///<summary>
	///グレーアウト判定
	///</summary>
	public bool IsGrayOut()
	{
		return m_gobjFillter.activeSelf;
	}

	///<summary>
	///コライダ制御する
	///</summary>
	public void SetActiveCol(bool value)
	{
		m_col.enabled = value;
	}

	///<summary>
	///親Rectサイズにフィットさせる
	///</summary>
	public void SetFitParent(RectTransform rectTran)
	{
		// Passing false keeps local values rather than world position, so the scale SetFit sets is
		// relative to the new parent.
		transform.SetParent(rectTran, false);
		SetFit(rectTran);
	}

	///<summary>
	///指定したサイズにフィットさせる
	///</summary>
	public void SetFit(RectTransform rectTran)
	{
		if(null != rectTran)
		{
			Vector3 scale = new Vector3();
			// For example a 128x179 rect gives scale 0.5 by 0.5; a null rect leaves the scale as
			// it was.
			scale.x = rectTran.sizeDelta.x / BASE_W; 
			scale.y = rectTran.sizeDelta.y / BASE_H; 
			scale.z = 1.0f;

			transform.localScale = scale;
		}
	}

	///<summary>
	///SetBlank
	///</summary>	
	public void SetBlank(bool value)
	{
		if(value)
		{
			m_imgChara	.gameObject.SetActive(false);
			m_imgFrame	.gameObject.SetActive(false);
		}
		else
		{
			m_imgChara	.gameObject.SetActive(true);
			m_imgFrame	.gameObject.SetActive(true);
		}
	}

	/*** LongPress ***/
	public void OnLongPress(int id)
	{
		// Only cards with user data open the information dialog, placed under the scene object
		// named OverUI.
		if(m_userData != null)
		{
			SingletonMonoBehaviour<DialogManager>.Instance.CardInformation(GameObject.Find("OverUI"), m_userData);
		}
	}

	/*** Click ***/
	public void OnClick(int id)
	{
		//IconClickではカード詳細は表示しない
	}

	/*** Const ***/
	private const int BASE_W = 256;
	private const int BASE_H = 358;
}

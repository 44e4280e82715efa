/*
 * Fills an icon according to a gift type. Card gifts get a new card icon built from the master
 * record whose id is value, fitted inside the image. The other known types swap the image's sprite
 * for one from a sprite pack. Level-cap items look their record up by value. Unknown types change
 * nothing.
 */
using UnityEngine;

public class PresentIcon : MonoBehaviour
{
	public UnityEngine.UI.Image icon;

	public void Set(int type, int value)
	{
		switch(type)
		{
		case (int)edt_Term.ArcListServer.GiftData.eGiftType.card:
		{
			M_CardRecord cardRec = SingletonMonoBehaviour<DB_M_Card>.Instance.Get(value);
			// Every call adds a new card icon instance, scaled into the icon's rect, with its
			// buttons off; its UpdateDisp runs as a coroutine on this component.
			GameObject obj = (GameObject)Instantiate(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/CardIcon"));
		
			CardIconObject cardIcon = obj.GetComponent<CardIconObject>();
			cardIcon.SetFitParent(this.icon.rectTransform);
			cardIcon.SetMasterData(cardRec);
			cardIcon.SetButtonEnable(false);
			cardIcon.SetDispEditStateRarlity(true);
			StartCoroutine(cardIcon.UpdateDisp(true));
		}
		break;

		case (int)edt_Term.ArcListServer.GiftData.eGiftType.money:
		{
			//資金繰り
			icon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Common/Common", "money");
		}
		break;

		case (int)edt_Term.ArcListServer.GiftData.eGiftType.levelcapMaterialItem1:
		{
			icon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Common/Common", "Common_7");
		}
		break;

		case (int)edt_Term.ArcListServer.GiftData.eGiftType.levelcapAddItem:
		{
			icon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Common/Common", "Common_26");
		}
		break;

		case (int)edt_Term.ArcListServer.GiftData.eGiftType.levelcapItem:
		{
			M_LevelcapItemRecord lvcap = SingletonMonoBehaviour<DB_M_LevelcapItem>.Instance.Get(System.Convert.ToInt32(value));
			// The sprite name joins the record's type and rarity, so type 2 with rarity 3 gives
			// "item2_3".
			icon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Card/ui_levelcap", "item" + lvcap.type + "_" + lvcap.rarity);
		}
		break;

		case (int)edt_Term.ArcListServer.GiftData.eGiftType.pointIcon:
		{
			icon.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Colosseum/Colosseum_01", "point_icon");
		}
		break;

		// Unknown gift types leave the icon as it was.
		default:
		break;
		}
	}
}

/*
 * Fills one present row from a T_UserPresentRecord. It formats the insert date, picks the name and
 * icon by item type, shows the comment, and wires the long-press receive button so that a click
 * passes the present id up through receiveCallback. The presentID it stores is the value
 * PresentDialog.DeleteNode matches on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PresentNode : MonoBehaviour
{
    public int presentID; // プレゼントID
    public Image iconImage; // 報酬アイコン
    public Text dateText; // 日付テキスト
    public Text itemNameText; // アイテム名
    public Text commentText; // コメント

    public LongPressButton receiveButton; // 受け取りボタン

    public Action<int> receiveCallback; // 受け取り決定コールバック

    /// <summary>
    /// Adds the seconds to the 1970 epoch and then shifts the result by the difference between
    /// local time and UTC as measured now. For example, 0 in a UTC+9 zone gives 1970-01-01 09:00.
    /// </summary>
    private DateTime UnixTimestamp2Datetime(long timestamp)
    {
        var unixBaseTime = new DateTime(1970, 1, 1, 0, 0, 0); // UnixBaseTime(1970/1/1 0:00)
        var localTimeDifference = DateTime.Now - DateTime.UtcNow; // ローカル時刻との差
        var datetime = unixBaseTime.AddSeconds(timestamp)  + localTimeDifference; // Datetimeに変換
        return datetime;
    }

    public void SetPresentData( T_UserPresentRecord present )
    {
        DateTime date = this.UnixTimestamp2Datetime(present.insert_date);
        // Hour and minute are zero-padded to two digits, so 9:05 shows as "09時05分", while month
        // and day are not padded.
        dateText.text = date.Year.ToString() + "年　" + date.Month.ToString() + "月" + date.Day.ToString() + "日　" + date.Hour.ToString("D2") + "時" + date.Minute.ToString("D2") + "分";
        // Type 1 shows a card icon built from the card master record. Types 2, 4, 5, 7 and 8 show
        // the amount with a fixed word or unit and a packed sprite. Type 6 builds its sprite name
        // from the item's type and rarity, so type 2 with rarity 3 gives "item2_3". Type 9 loads
        // its icon asynchronously. Any other type leaves the name and icon as they were.
        switch( present.item_type )
        {
            case 1:
                {
                    M_CardRecord card = SingletonMonoBehaviour<DB_M_Card>.Instance.Get( present.item_value );
                    itemNameText.text = card.name;
					
					GameObject obj = Instantiate<GameObject>(SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/CardIcon"));
					CardIconObject objManager = obj.GetComponent<CardIconObject>();
					objManager.SetFitParent(iconImage.rectTransform);
					objManager.SetMasterData(card); // マスターデータセット
					objManager.SetButtonEnable(false);
					objManager.SetDispEditStateRarlity(true);
					// UpdateDisp runs as a coroutine on this node, so the card icon may finish
					// drawing after SetPresentData returns.
					StartCoroutine( objManager.UpdateDisp(true) );
                }
                break;
            case 2:
                {
                    itemNameText.text = present.item_value + "G";
                    iconImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Common/Common", "money");
                }
                break;
			case 4:
				{
					itemNameText.text = GameDefine.PECULIAR_WORD_COIN + present.item_value + "個"; 
					iconImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Common/Common", "Common_7");
				}
				break;
			case 5:
				{
					itemNameText.text = GameDefine.PECULIAR_WORD_FRIEND_PT + present.item_value + "Ｐ"; 
                    iconImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("Sprite/Common/Common", "Common_26");
                }
				break;
			case 6:
				{
					M_LevelcapItemRecord itemRecord = SingletonMonoBehaviour<DB_M_LevelcapItem>.Instance.Get( System.Convert.ToInt32( present.item_value ) );
					iconImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( "Sprite/Card/ui_levelcap", "item"+itemRecord.type+"_" +itemRecord.rarity );
                    itemNameText.text = itemRecord.name;
				}
				break;
            case 7:
                {
                    itemNameText.text = GameDefine.PECULIAR_WORD_COLOSSEUM_PT + present.item_value + "Ｐ";
                    iconImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( "LocalTex/Colosseum/Colosseum_01", "point_icon" );
                }
				break;
            case 8:
                {
                    itemNameText.text = GameDefine.PECULIAR_WORD_EVENT_PT + present.item_value + "Ｐ";
                    iconImage.sprite = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack("LocalTex/Colosseum/Colosseum_01", "point_icon");
                }
				break;
            case 9:
				{
					M_ItemRecord itemRecord = SingletonMonoBehaviour<DB_M_Item>.Instance.Get((present.item_value));
					itemNameText.text = itemRecord.name;
					StartCoroutine( SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync(itemRecord.GetIconPath(), (spr) => iconImage.sprite = spr ));
				}
                break;
            default:
                break;
        }

        commentText.text = present.comment;

        // The button's param is the present id, so the click callback receives the id and not the
        // row's position.
        receiveButton.param = present.id;
        receiveButton.clickCallback = onReceiveButton;

        presentID = present.id;
    }

    public void onReceiveButton( int id )
    {
        if (receiveCallback != null)
        {
            receiveCallback(id);
        }
    }
}

/*
 * Dungeon entry button. Init only stores the ID and callback. The first Update where no text is
 * cached looks up the dungeon record, shows its name and fades in its icon. A click plays a sound
 * and then passes the ID back.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonButton : MonoBehaviour 
{
	public int dungeonID;
	public System.Action<int> callback;

	private Text text;
	private Image image;
	
	public void OnClick()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207");
		callback(dungeonID);
	}
	
	public void Init(int dungeonID, System.Action<int> callback)
	{
		this.dungeonID = dungeonID;
		this.callback = callback;
	}

	private void Update()
	{
		// テキストの参照が無ければ
		if (text == null)
		{
			var data = SingletonMonoBehaviour<DB_M_QuestDungeon>.Instance.Get(dungeonID);

			text = GetComponentInChildren<Text>();
			text.text = data.name;

			image = GetComponentInChildren<Image>();
			image.color = Color.clear;

			// The icon number comes from the record's view_type, not the dungeon ID, so a
			// view_type of 3 loads DungeonIcon03.
			StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync(string.Format("Sprite/Quest/DungeonIcon/DungeonIcon{0:D2}", data.view_type), (s) =>
			{
				image.sprite = s;
				Go.to(image, 0.05f, new GoTweenConfig().colorProp("color", Color.white));
			}));
		}
	}
}

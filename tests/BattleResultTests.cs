using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The tutorial's scripted first battle (BattleMainTutoScene with BattleTutorial's guide) and the battle result
/// (BattleResultScene), against the server stand-in.
/// </summary>
public class BattleResultTests : Play
{
	// ---------------------------------------------------------------- the battle result

	[Fact]
	public void AWonQuestShowsItsRewardsLevelUpAndHelperThenSendsOneFriendRequestAndPlaysTheStory()
	{
		UserState user = ReturningUser("resultplayer", 255);
		UserState helper = Helper();
		// Stage 1 (cost 3) gives 30 exp and 150 money; 80 of the 100 exp of level 1 are there already.
		user.data.exp = 80;
		int moneyBefore = user.data.money;
		BattleState battle = Server.StartBattle(user, 1, 1, helper.data.id, "normal");
		battle.drops = new List<BattleReward>
		{
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.CARD, value = 2 },
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.MONEY, value = 30 },
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.LEVELCAP, value = 3 },
			new BattleReward { type = (int)BattleStageRewardRecord.REWARD_TYPE.ITEM, value = 2 },
		};
		RegisterResultPrefabs();
		Login();
		GameWork.BattleWork.m_isEnable = true;
		GameWork.BattleWork.m_win = 1;
		GameWork.BattleWork.m_turn = 4;
		GameWork.BattleWork.m_battleID = (uint)battle.battle_id;
		GameWork.BattleWork.m_questStageID = 1;
		GameWork.BattleWork.m_useCoin = 0;
		GameWork.BattleWork.m_questType = "normal";

		LoadScene("BattleResultScene", BuildResultScene);
		Until(() => Text("Exp/TextAddPoint") == "+30");
		Assert.Equal("Meadow Road", Text("DungeonName/Text"));

		// Left alone, the gauge fills twice (the level up), the drops pop in and the money counts them.
		Image touch = GameObject.Find("TouchIcon").GetComponent<Image>();
		Until(() => touch.enabled, 30f);
		Assert.Equal("180", Text("Money/TextMoney"));
		Assert.Equal("<size=13>次のランクまで残り  </size>190", Text("Exp/TextNextPoint/Text"));
		Transform drops = GameObject.Find("DropIcon").transform;
		Assert.Equal(4, drops.childCount);
		Assert.Equal(2, drops.GetChild(0).GetComponent<CardIconObject>().m_masterData.id);
		Assert.Equal("30", drops.GetChild(1).GetComponent<MoneyIcon>().textValue.text);
		// The level-cap item and the item show their icon, without a number.
		Assert.False(drops.GetChild(2).GetComponent<MoneyIcon>().textValue.enabled);
		Assert.False(drops.GetChild(3).GetComponent<MoneyIcon>().textValue.enabled);
		Assert.Equal("item_002", Path.GetFileName(drops.GetChild(3).GetComponent<MoneyIcon>().icon.sprite.name));
		Assert.Equal(new Vector3(-79f, 25f, 0f), drops.GetChild(1).localPosition);

		// A touch shows the level up, the next one the helper.
		Tap();
		Until(() => Text("Level/NewVal") == "2");
		Assert.Equal("1", Text("Level/OldVal"));
		Tap();
		Until(() => GameObject.Find("Friend") != null);
		Assert.Equal("Helper", Text("QuestFriendNode/Friendname"));

		BattleResultScene scene = Object.FindObjectOfType<BattleResultScene>();
		scene.OnBtnFrendYes();
		NormalDialog sent = null;
		Until(() => (sent = Object.FindObjectOfType<NormalDialog>()) != null);
		Assert.Equal("Helperにフレンド申請しました。", sent.transform.Find("Window/Message").GetComponent<Text>().text);
		sent.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();

		// The story after stage 1 comes next.
		Until(() => SceneManager.GetActiveScene().name == "QuestAdvScene");
		Assert.Equal(4, GameWork.TempWork.m_questAdvID);
		FriendRequestState request = Assert.Single(Server.State.friend_requests);
		Assert.Equal(new[] { user.data.id, helper.data.id }, new[] { request.from_user_id, request.to_user_id });
		Assert.Equal(2, user.data.level);
		Assert.Equal(moneyBefore + 180, user.data.money);
		Assert.Contains(user.cards, c => c.card_id == 2);
		Assert.Equal(3, Assert.Single(user.levelcap_items).item_id);
		Assert.Equal(2, Assert.Single(user.reward_items).item_id);
	}

	// ---------------------------------------------------------------- users

	/// <summary>A user known to the server and saved on this device at a tutorial state, with the master data.</summary>
	UserState ReturningUser(string socialId, int tutoState)
	{
		UserState user = new UserState();
		user.social_id = socialId;
		UserRecord data = user.data;
		data.id = data.user_id = Server.State.next_user_id++;
		data.user_code = (100000000 + data.id).ToString();
		data.name = "Player";
		data.comment = string.Empty;
		data.vital = data.vital_max = 20;
		data.level = 1;
		data.base_hp = 100;
		data.money = 1000;
		data.card_num_max = 100;
		data.deck_num = 3;
		data.friend_num_max = 20;
		data.tuto_state = tutoState;
		data.last_vital_update = GameServer.Now();
		Server.State.users.Add(user);

		UserData userData = new UserData();
		userData.m_id = data.id;
		userData.m_social_id = user.social_id;
		new SaveDataCtroler<UserData>("UserData").Save(userData);
		SaveData save = new SaveData();
		save.m_PlayerData.m_tutoState = tutoState;
		save.m_AppVersion.m_versionMaster = Server.MasterVersion;
		save.m_AppVersion.m_versionResource = Server.ResourceVersion;
		new SaveDataCtroler<SaveData>("GameData").Save(save);

		string master = Path.Combine(Application.persistentDataPath, "master");
		Directory.CreateDirectory(master);
		foreach (string file in Directory.GetFiles(Server.MasterDir, "*.xml"))
		{
			File.WriteAllText(Path.Combine(master, Path.GetFileNameWithoutExtension(file) + ".dat"),
				Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, File.ReadAllBytes(file)));
		}
		return user;
	}

	/// <summary>Another user, not a friend, whose first deck is led by a Stone Guard.</summary>
	UserState Helper()
	{
		UserState helper = new UserState();
		helper.social_id = "helper";
		helper.data.id = helper.data.user_id = Server.State.next_user_id++;
		helper.data.user_code = (100000000 + helper.data.id).ToString();
		helper.data.name = "Helper";
		helper.data.comment = string.Empty;
		helper.data.level = 5;
		helper.data.friend_num_max = 20;
		Server.State.users.Add(helper);
		UserCard card = Server.AddCard(helper, 2);
		helper.decks.Add(new UserDeck { id = Server.State.next_user_deck_id++, user_data_id = helper.data.id, deck_id = 1, deck_name = "Deck", user_card_id_1 = card.id });
		return helper;
	}

	/// <summary>The title logs the user in.</summary>
	static void Login()
	{
		LoadScene("TitleScene");
		Until(() => SingletonMonoBehaviour<UserDataAccessor>.Instance.IsSuccess());
	}

	/// <summary>A touch that begins, for one frame.</summary>
	static void Tap()
	{
		Input.Touches.Add(new Touch { phase = TouchPhase.Began });
		EngineLoop.RunFrame();
		Input.Touches.Clear();
	}

	static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null ? go.GetComponent<Text>().text : null;
	}

	// ---------------------------------------------------------------- what the scene files and prefabs hold

	/// <summary>The objects of the result scene's file that its code looks up.</summary>
	static void BuildResultScene()
	{
		Make("Result/Title", typeof(RectTransform));
		Make("Result/BG", typeof(RectTransform), typeof(Image));
		Make("Result/DungeonName/Text", typeof(RectTransform), typeof(Text));
		Make("Result/Money/TextMoney", typeof(RectTransform), typeof(Text));
		Make("Result/Exp/TextAddPoint", typeof(Text));
		Make("Result/Exp/GaugeNextPoint", typeof(Image));
		Number("Result/Exp/NumImageRank");
		Make("Result/Exp/TextNextPoint/Text", typeof(Text));
		Make("Result/Exp/TextNextPoint", typeof(TextDrumRoll));
		Make("Result/DropIcon");
		Make("Result/TouchIcon", typeof(Image));
		foreach (string value in new[] { "Level", "Vaital", "FriendVal" })
		{
			Make("LevelUp/Window/" + value + "/OldVal", typeof(Text));
			Make("LevelUp/Window/" + value + "/NewVal", typeof(Text));
		}
		Make("RankUpTitle", typeof(RectTransform));
		Make("FavExp", typeof(RectTransform));
		FriendNode(Make("Friend/QuestFriendNode", typeof(RectTransform)));
		Make("Popup");
		Make("Tutorial", typeof(BattleTutorial));
	}

	/// <summary>What QuestFriendNode looks up, under root.</summary>
	static void FriendNode(GameObject root)
	{
		Child(root, "", typeof(Image));
		Number(root, "FriendRankValue");
		Child(root, "Friendname", typeof(Text));
		Child(root, "FriendptValue", typeof(Text));
		Child(root, "Unit/CardIconArea", typeof(RectTransform));
		foreach (string path in new[] { "HpValue", "AtkValue", "MpValue", "IntValue" })
		{
			Number(root, "Unit/" + path);
		}
		Child(root, "Unit/SkillDescription/Text", typeof(Text));
		Child(root, "Unit/SkillDescription", typeof(RectTransform), typeof(TextMarquee));
		Child(root, "Unit/SkillName", typeof(Text));
		Child(root, "", typeof(QuestFriendNode));
	}

	/// <summary>The dialogs, the card icon and the drop icon.</summary>
	static void RegisterResultPrefabs()
	{
		GameObject normal = Prefab("ja/LocalTex/Share/Dialog/NormalDialog");
		Child(normal, "Window", typeof(RectTransform));
		Child(normal, "Mask", typeof(Image));
		Child(normal, "Window/Message", typeof(Text));
		Child(normal, "Window/Close", typeof(Image), typeof(Button));
		Child(normal, "Window/Close2", typeof(Image), typeof(Button));
		normal.AddComponent<NormalDialog>();

		GameObject icon = Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Card/CardIcon", typeof(RectTransform));
		foreach (string path in new[] { "CardBase/ManaNum", "CardBase/Param/AtkNum", "CardBase/Param/HpNum", "CardBase/Param/MpNum", "CardBase/Param/IntNum", "CardBase/EditState" })
		{
			Number(icon, path);
		}
		foreach (string path in new[] { "CardBase", "CardBase/Param", "Image", "CardBase/TypeIcon", "CardBase/EditIcon", "LockIcon", "CardBase/TribeIcon", "CardBase/BadIcon", "CardBase/SkillIcon", "CardBase/AbilityIcon" })
		{
			Child(icon, path, typeof(Image));
		}
		for (int i = 1; i <= 10; i++)
		{
			Child(icon, string.Format("CardBase/Rare/Star{0:D2}", i), typeof(Image));
		}
		Child(icon, "Filter");
		Child(icon, "Button", typeof(Image), typeof(Button), typeof(LongPressButton));
		Child(icon, "", typeof(BoxCollider2D), typeof(CardIconObject));

		GameObject money = Prefab(GameDefine.RESOURCE_ROOT_COM + "Sprite/Battle/MoneyIcon", typeof(RectTransform));
		MoneyIcon moneyIcon = money.AddComponent<MoneyIcon>();
		moneyIcon.textValue = Child(money, "Text", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		moneyIcon.icon = Child(money, "Icon", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
	}

	/// <summary>An ImageNumber with its digit image.</summary>
	static void Number(string path)
	{
		Make(path + "/Digit", typeof(Image));
		Make(path, typeof(ImageNumber));
	}

	static void Number(GameObject root, string path)
	{
		Child(root, path + "/Digit", typeof(Image));
		Child(root, path, typeof(ImageNumber));
	}

	/// <summary>An object standing for a prefab: kept inactive in Resources.Prefabs, so that its copies start active.</summary>
	static GameObject Prefab(string path, params Type[] components)
	{
		GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		go.SetActive(false);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		Resources.Prefabs[path] = go;
		return go;
	}

	/// <summary>The object at a path under root (made as needed; "" is root), with the components asked for.</summary>
	static GameObject Child(GameObject root, string path, params Type[] components)
	{
		Transform t = root.transform;
		foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			Transform found = t.Find(name);
			if (found == null)
			{
				found = new GameObject(name).transform;
				found.SetParent(t, false);
			}
			t = found;
		}
		foreach (Type type in components)
		{
			if (t.gameObject.GetComponent(type) == null)
			{
				t.gameObject.AddComponent(type);
			}
		}
		return t.gameObject;
	}
}

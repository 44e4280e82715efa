using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The colosseum of a returning player: ColosseumScene reads colosseum/get_colosseum_data and the decks, shows the
/// ranks the user may enter and the trades, trades points for a present and starts a colosseum battle.
/// </summary>
public class ColosseumTests : Play
{
	UserState m_user;

	// ---------------------------------------------------------------- tests

	[Fact]
	public void RanksAndTradesShowAndATradeSpendsThePointsForAPresent()
	{
		ColosseumScene scene = EnterColosseum(120);
		Assert.Equal("120P", GameObject.Find("HavePoint").GetComponent<Text>().text);
		// Silver asks for level 10: the level 1 user is not offered it.
		Assert.Equal(new[] { "Bronze", "Bronze Duo" }, Nodes(scene.battleRankList).Select(n => n.GetComponent<ColosseumBattleRankNode>().textName.text));
		Assert.Equal(new[] { "50P", "100P" }, Nodes(scene.tradeList).Select(n => n.GetComponent<ColosseumTradeNode>().textNeedpt.text));

		// The first category shows only its own ranks.
		scene.OnBattleListBtn();
		Assert.Equal(new[] { true, false }, Nodes(scene.battleRankList).Select(n => n.gameObject.activeSelf));

		scene.OnTradeListBtn();
		Nodes(scene.tradeList)[1].GetComponent<ColosseumTradeNode>().OnBtn();
		Assert.Equal("プレゼントBOXに送りました。", DialogMessage());
		Assert.Equal("20P", GameObject.Find("HavePoint").GetComponent<Text>().text);
		Assert.Equal(20, m_user.colosseum.point);
		T_UserPresentRecord present = Assert.Single(m_user.presents);
		Assert.Equal(new[] { 4, 1 }, new[] { present.item_type, present.item_value });
	}

	[Fact]
	public void ATradeWithTooFewPointsIsRefused()
	{
		ColosseumScene scene = EnterColosseum(60);
		scene.OnTradeListBtn();
		Nodes(scene.tradeList)[1].GetComponent<ColosseumTradeNode>().OnBtn();
		Assert.Equal("ポイントが足りません。", DialogMessage());
		Assert.Equal("60P", GameObject.Find("HavePoint").GetComponent<Text>().text);
		Assert.Equal(60, m_user.colosseum.point);
		Assert.Empty(m_user.presents);
	}

	[Fact]
	public void TheChosenRankOfTheSecondCategoryAndTheSecondDeckStartTheBattle()
	{
		ColosseumScene scene = EnterColosseum(0);
		scene.OnClickRight();
		scene.OnBattleListBtn();
		Transform duo = Nodes(scene.battleRankList)[1];
		Assert.True(duo.gameObject.activeSelf);
		duo.GetComponent<ColosseumBattleRankNode>().OnBtn();
		GameObject.Find("DeckDialog/DeckSelector").GetComponent<DeckSelector>().onArrowRight();
		scene.OnBattleStart();
		Until(() => SceneManager.GetActiveScene().name == "BattleMain");

		BattleState battle = m_user.battle;
		Assert.Equal(new[] { 2, 2, 20 }, new[] { battle.battle_type, battle.deck_id, battle.point });
		Assert.Equal(new[] { 3, 2 }, new[] { m_user.colosseum.last_battle_cnt_1, m_user.colosseum.last_battle_cnt_2 });
		Assert.Equal(2u, GameWork.BattleWork.m_battleType);
		Assert.Equal((uint)battle.battle_id, GameWork.BattleWork.m_battleID);
		Assert.Equal(2, GameWork.CardSelect.m_deckID);

		// BattleMain builds the user's side from colosseum/conti's deck: the second deck, led by card 2.
		BattleMainScene main = null;
		Until(() => (main = Object.FindObjectOfType<BattleMainScene>()) != null && main.m_PlayerState != null && main.m_PlayerState[0] != null);
		Assert.Equal(new[] { 2 }, main.m_PlayerState[0].m_deck.Concat(main.m_PlayerState[0].m_have).Select(c => c.card_id));
	}

	[Fact]
	public void NoBattleLeftInTheCategoryIsRefused()
	{
		ColosseumScene scene = EnterColosseum(0);
		m_user.colosseum.last_battle_cnt_1 = 0;
		scene.OnBattleListBtn();
		Nodes(scene.battleRankList)[0].GetComponent<ColosseumBattleRankNode>().OnBtn();
		scene.OnBattleStart();
		Until(() => SceneManager.GetActiveScene().name == "ErrorScene");
		Assert.Null(m_user.battle);
	}

	// ---------------------------------------------------------------- the player and the scene

	/// <summary>
	/// A returning player (tutorial seen, master data on the device) of level 1 with point colosseum points and two
	/// decks; the title logs in, then ColosseumScene is loaded and waited for until its decks show.
	/// </summary>
	ColosseumScene EnterColosseum(int point)
	{
		m_user = ServerUser("socialPlayer");
		m_user.data.deck_num = 2;
		Server.Decks(m_user);
		m_user.decks[0].user_card_id_1 = Server.AddCard(m_user, 1).id;
		m_user.decks[1].user_card_id_1 = Server.AddCard(m_user, 2).id;
		Server.Colosseum(m_user).point = point;
		SaveOnDevice(m_user, 255, false);
		WriteMasters();

		RegisterPrefabs();
		TitleLogin();

		ScenePlayer.Install();
		ScenePlayer.SceneObjects = scene => { if (scene == "ColosseumScene") BuildColosseum(); };
		ScenePlayer.SceneScript = Wire;
		SceneManager.LoadScene("ColosseumScene");
		Until(() => GameObject.Find("DeckDialog/DeckSelector/ScrollArea/DeckNodeRoot") != null
			&& GameObject.Find("DeckDialog/DeckSelector/ScrollArea/DeckNodeRoot").transform.childCount == 2);
		return Object.FindObjectOfType<ColosseumScene>();
	}

	/// <summary>The list's nodes (the list may be closed, as it is at the start).</summary>
	static Transform[] Nodes(ColosseumBattleRankList list)
	{
		return Enumerable.Range(0, list.rtranContent.childCount).Select(i => list.rtranContent.GetChild(i)).ToArray();
	}

	/// <summary>The message of the dialog that comes up, which is then closed.</summary>
	static string DialogMessage()
	{
		NormalDialog dialog = null;
		Until(() => (dialog = Object.FindObjectOfType<NormalDialog>()) != null);
		string message = dialog.transform.Find("Window/Message").GetComponent<Text>().text;
		dialog.transform.Find("Window/Close").GetComponent<Button>().onClick.Invoke();
		Until(() => dialog == null);
		return message;
	}

	/// <summary>The fields the scene's file sets.</summary>
	static void Wire(MonoBehaviour script)
	{
		ColosseumScene scene = script as ColosseumScene;
		if (scene == null)
		{
			return;
		}
		scene.battleRankList = GameObject.Find("BattleRankList").GetComponent<ColosseumBattleRankList>();
		scene.tradeList = GameObject.Find("TradeList").GetComponent<ColosseumTradeList>();
		scene.deckSelectorObject = GameObject.Find("DeckDialog/DeckSelector").GetComponent<DeckSelector>();
		scene.deckDialog = GameObject.Find("DeckDialog").transform;
		scene.textHavePoint = GameObject.Find("HavePoint").GetComponent<Text>();
		scene.imgCountGauge = GameObject.Find("CountGauge").GetComponent<Image>();
		scene.imgBoard = GameObject.Find("Board").GetComponent<Image>();
		scene.inputMaskBattleOpen = GameObject.Find("InputMask").GetComponent<Image>();
	}

	/// <summary>The objects of the colosseum scene's file that the scene's code looks up.</summary>
	static void BuildColosseum()
	{
		Header();

		Make("HavePoint", typeof(Text));
		Make("CountGauge", typeof(Image));
		Make("Board", typeof(Image));
		Make("InputMask", typeof(Image));
		List<ColosseumBattleRankList>("BattleRankList");
		List<ColosseumTradeList>("TradeList");

		Make("DeckDialog/ArrowRight", typeof(RectTransform));
		Make("DeckDialog/ArrowLeft", typeof(RectTransform));
		Make("DeckDialog/DeckSelector/ScrollArea/DeckNodeRoot", typeof(RectTransform));
		Make("DeckDialog/DeckSelector/Indicator", typeof(RectTransform), typeof(Indicator));
		Make("DeckDialog/DeckSelector", typeof(RectTransform), typeof(DeckSelector));
	}

	static void List<T>(string name) where T : ColosseumBattleRankList
	{
		Make(name + "/Window/Content", typeof(RectTransform));
		Make(name + "/Window", typeof(RectTransform));
		T list = Make(name, typeof(RectTransform), typeof(T)).GetComponent<T>();
		list.rtranWindow = GameObject.Find(name + "/Window").GetComponent<RectTransform>();
		list.rtranContent = GameObject.Find(name + "/Window/Content").GetComponent<RectTransform>();
	}

	/// <summary>The prefabs the colosseum loads (DialogManager loads its dialogs when it starts).</summary>
	static void RegisterPrefabs()
	{
		NormalDialogPrefab();

		GameObject rank = Prefab("ja/LocalTex/Colosseum/BattleRankNode", typeof(RectTransform));
		ColosseumBattleRankNode rankNode = rank.AddComponent<ColosseumBattleRankNode>();
		rankNode.textName = Child(rank, "Name", typeof(Text)).GetComponent<Text>();
		rankNode.textGetpt = Child(rank, "Getpt", typeof(Text)).GetComponent<Text>();
		GameObject trade = Prefab("ja/LocalTex/Colosseum/TradeNode", typeof(RectTransform));
		ColosseumTradeNode tradeNode = trade.AddComponent<ColosseumTradeNode>();
		tradeNode.textName = Child(trade, "Name", typeof(Text)).GetComponent<Text>();
		tradeNode.textNeedpt = Child(trade, "Needpt", typeof(Text)).GetComponent<Text>();
		Prefab("ja/LocalTex/Gacha/IndicatorPoint", typeof(RectTransform), typeof(Animator));

		DeckNodePrefab();
		CardPrefabs();
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects that the scene files and prefabs hold and the game looks up, as the tests build them: the repository
/// holds no prefab, so a test registers in Resources.Prefabs, by the path the game loads, an inactive object with them.
/// </summary>
public abstract partial class Play
{
	protected const string DIALOG_PATH = "ja/LocalTex/Share/Dialog/";

	/// <summary>An object standing for a prefab: kept inactive in Resources.Prefabs, so that its copies start active.</summary>
	protected static GameObject Prefab(string path, params Type[] components)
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

	/// <summary>The same, built by build.</summary>
	protected static GameObject Prefab(string path, Action<Transform> build)
	{
		GameObject go = Prefab(path);
		build(go.transform);
		return go;
	}

	/// <summary>Make below root, where "" is root itself.</summary>
	protected static GameObject Child(GameObject root, string path, params Type[] components)
	{
		if (path.Length > 0)
		{
			return Make(root, path, components);
		}
		foreach (Type type in components)
		{
			if (root.GetComponent(type) == null)
			{
				root.AddComponent(type);
			}
		}
		return root;
	}

	protected static GameObject Child(Transform parent, string path, params Type[] components)
	{
		return Child(parent.gameObject, path, components);
	}

	/// <summary>An ImageNumber with its digit image.</summary>
	protected static GameObject Number(string path)
	{
		Make(path + "/Digit", typeof(Image));
		return Make(path, typeof(ImageNumber));
	}

	/// <summary>The same under root; the digit is set, as the copies may start inactive.</summary>
	protected static GameObject Number(GameObject root, string path)
	{
		Image digit = Child(root, path + "/Digit", typeof(Image)).GetComponent<Image>();
		GameObject number = Child(root, path, typeof(ImageNumber));
		number.GetComponent<ImageNumber>().imageOrigin = digit;
		return number;
	}

	/// <summary>OverUI's Header (under the OverUI at overUI), with the parts its script looks up.</summary>
	protected static void Header()
	{
		Header("OverUI");
	}

	protected static void Header(string overUI)
	{
		string header = overUI + "/Header";
		Make(header + "/EventButton");
		Make(header + "/BackButton", typeof(Image), typeof(Button));
		Make(header + "/Level/NextExp/ExpText", typeof(Text));
		Make(header + "/Level/NextExp/BaseText", typeof(Text));
		Make(header + "/Level/Bar", typeof(Image));
		Number(header + "/Level/LevelNum");
		Make(header + "/Coin/Text", typeof(Text));
		Make(header + "/ActionGauge/Bar", typeof(Image));
		Make(header + "/ActionGauge/Text", typeof(Text));
		Make(header + "/ActionGauge/Heal", typeof(Text));
		Make(header, typeof(RectTransform), typeof(Header));
	}

	// ---------------------------------------------------------------- dialogs

	/// <summary>The frame of a dialog prefab: a Window and a Mask.</summary>
	protected static void DialogFrame(Transform root)
	{
		Child(root, "Window", typeof(RectTransform));
		Child(root, "Mask", typeof(Image));
	}

	/// <summary>A dialog prefab of the shared dialogs (DIALOG_PATH), with its frame.</summary>
	protected static GameObject DialogPrefab(string name)
	{
		GameObject dialog = Prefab(DIALOG_PATH + name, typeof(RectTransform));
		DialogFrame(dialog.transform);
		return dialog;
	}

	protected static GameObject NormalDialogPrefab()
	{
		GameObject dialog = DialogPrefab("NormalDialog");
		Child(dialog, "Window/Message", typeof(Text));
		Child(dialog, "Window/Close", typeof(Image), typeof(Button));
		Child(dialog, "Window/Close2", typeof(Image), typeof(Button));
		dialog.AddComponent<NormalDialog>();
		return dialog;
	}

	protected static GameObject YesNoDialogPrefab()
	{
		GameObject dialog = DialogPrefab("YNDialog");
		Child(dialog, "Window/Message", typeof(Text));
		Child(dialog, "Window/Yes/Text", typeof(Text));
		Child(dialog, "Window/No/Text", typeof(Text));
		Child(dialog, "Window/Yes", typeof(Image), typeof(Button));
		Child(dialog, "Window/No", typeof(Image), typeof(Button));
		dialog.AddComponent<YesNoDialog>();
		return dialog;
	}

	protected static GameObject InputDialogPrefab()
	{
		GameObject dialog = DialogPrefab("InputDialog");
		Child(dialog, "Window/Subject", typeof(Text));
		Child(dialog, "Window/Caution", typeof(Text));
		Child(dialog, "Window/InputField", typeof(InputField));
		Child(dialog, "Window/Enter", typeof(Image), typeof(Button));
		Child(dialog, "Window/Close", typeof(Image), typeof(Button));
		dialog.AddComponent<InputDialog>();
		return dialog;
	}

	// ---------------------------------------------------------------- cards

	/// <summary>The object name under parent ("" is parent itself) as CardIconObject and CardObject look it up, with
	/// script (CardIconObject when none is given).</summary>
	protected static GameObject CardIcon(GameObject parent, string name = "CardIcon", Type script = null)
	{
		GameObject icon = Child(parent, name);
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
		Child(icon, "HelpText", typeof(Text));
		Child(icon, "Button", typeof(Image), typeof(Button), typeof(LongPressButton));
		Child(icon, "", typeof(BoxCollider2D), script ?? typeof(CardIconObject));
		return icon;
	}

	/// <summary>The card prefabs of com/Sprite/Card the card lists load: CardIcon, RectCardIcon and Card.</summary>
	protected static void CardPrefabs()
	{
		CardIcon(Prefab("com/Sprite/Card/CardIcon", typeof(RectTransform)), "");
		GameObject rect = Prefab("com/Sprite/Card/RectCardIcon", typeof(RectTransform));
		CardIcon(Child(rect, "CardIcon", typeof(RectTransform)), "");
		rect.AddComponent<RectCardIcon>();
		CardIcon(Prefab("com/Sprite/Card/Card", typeof(RectTransform)), "", typeof(CardObject));
	}

	/// <summary>The deck node prefab (QuestDeckNode) of the deck selectors.</summary>
	protected static void DeckNodePrefab()
	{
		GameObject deck = Prefab("com/Sprite/Card/DeckNode", typeof(RectTransform));
		foreach (string path in new[] { "Panel/DeckName", "Panel/SkillName", "Panel/SkillDescription" })
		{
			Child(deck, path, typeof(Text));
		}
		Child(deck, "Panel/LeaderCardArea", typeof(RectTransform));
		Child(deck, "Panel/CardList", typeof(RectTransform));
		foreach (string path in new[] { "ManaIcon/ManaNum", "AtkkerIcon/AtkkerText", "ShooterIcon/ShooterText", "HealerIcon/HealerText", "BoosterIcon/BoosterText" })
		{
			Number(deck, "SubWindow/" + path);
		}
		deck.AddComponent<QuestDeckNode>();
	}

	/// <summary>What QuestFriendNode looks up, under root.</summary>
	protected static void FriendNode(GameObject root)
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
}

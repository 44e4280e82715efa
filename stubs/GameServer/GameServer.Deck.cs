// Stand-in for the game's server: the user's cards and decks (user/get_user_deck, user/set_deck_one),
// and AddCard, which gives a user a card of the master data (for the paths that hand out cards, and for tests).
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GameServerStandIn
{
	public partial class ServerState
	{
		public int next_user_card_id = 1;
		public int next_user_deck_id = 1;
	}

	public partial class UserState
	{
		/// <summary>The user's cards.</summary>
		public List<T_UserCardRecord> cards = new List<T_UserCardRecord>();
		/// <summary>The user's decks, made on first use, data.deck_num of them.</summary>
		public List<T_UserDeckRecord> decks = new List<T_UserDeckRecord>();

		public T_UserCardRecord FindCard(int id)
		{
			return id == 0 ? null : cards.Find(c => c.id == id);
		}

		/// <summary>Whether a card sits in any slot of any deck.</summary>
		public bool InDeck(int userCardId)
		{
			return decks.Exists(d => System.Array.IndexOf(d.Slots(), userCardId) >= 0);
		}
	}

	/// <summary>The slots user_card_id_1 to _20 of the game's T_UserDeckRecord, by index.</summary>
	public static class DeckSlots
	{
		public const int SLOTS = 20;

		/// <summary>The user card ids of slots 1 to 20 (0: empty).</summary>
		public static int[] Slots(this T_UserDeckRecord deck)
		{
			int[] slots = new int[SLOTS];
			for (int i = 0; i < SLOTS; i++)
			{
				slots[i] = (int)typeof(T_UserDeckRecord).GetField("user_card_id_" + (i + 1)).GetValue(deck);
			}
			return slots;
		}

		/// <summary>Sets slot index (0 to 19).</summary>
		public static void SetSlot(this T_UserDeckRecord deck, int index, int userCardId)
		{
			typeof(T_UserDeckRecord).GetField("user_card_id_" + (index + 1)).SetValue(deck, userCardId);
		}
	}

	public partial class GameServer
	{
		private List<M_CardRecord> m_masterCards;

		/// <summary>A card of the master data m_card.xml, or null.</summary>
		public M_CardRecord MasterCard(int cardId)
		{
			if (m_masterCards == null)
			{
				m_masterCards = ReadMaster<M_CardRecord>("m_card");
			}
			return m_masterCards.Find(c => c.id == cardId);
		}

		/// <summary>The records of a table of MasterDir (empty when there is no file).</summary>
		public List<T> ReadMaster<T>(string table)
		{
			string path = Path.Combine(MasterDir, table + ".xml");
			if (!File.Exists(path))
			{
				return new List<T>();
			}
			using (StreamReader reader = new StreamReader(path))
			{
				return (List<T>)new XmlSerializer(typeof(List<T>)).Deserialize(reader);
			}
		}

		/// <summary>Gives a user a new card of the master data at a level (its parameters grow with it), counted in card_num.</summary>
		public T_UserCardRecord AddCard(UserState user, int cardId, int level = 1)
		{
			M_CardRecord master = MasterCard(cardId);
			T_UserCardRecord card = new T_UserCardRecord();
			card.id = State.next_user_card_id++;
			card.user_data_id = user.data.id;
			card.card_id = cardId;
			card.image_number = 1;
			card.leader_skill_id = master.leader_skill_id;
			card.insert_date = Now();
			card.update_date = card.insert_date;
			user.cards.Add(card);
			user.data.card_num = user.cards.Count;
			SetLevel(user, card, level, TotalExp(level));
			return card;
		}

		/// <summary>The user's decks, made as the user's deck_num asks the first time.</summary>
		public List<T_UserDeckRecord> Decks(UserState user)
		{
			while (user.decks.Count < user.data.deck_num)
			{
				T_UserDeckRecord deck = new T_UserDeckRecord();
				deck.id = State.next_user_deck_id++;
				deck.user_data_id = user.data.id;
				deck.deck_id = user.decks.Count + 1;
				deck.deck_name = "Deck " + deck.deck_id;
				deck.insert_date = Now();
				deck.update_date = deck.insert_date;
				user.decks.Add(deck);
			}
			return user.decks;
		}

		/// <summary>deck: the user's decks; card: the user's cards.</summary>
		[Route("api/user/get_user_deck")]
		private Reply UserGetUserDeck(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			List<object> decks = new List<object>();
			foreach (T_UserDeckRecord deck in Decks(req.User))
			{
				decks.Add(ToMap(deck));
			}
			List<object> cards = new List<object>();
			foreach (T_UserCardRecord card in req.User.cards)
			{
				cards.Add(ToMap(card));
			}
			return Answer(Map("deck", decks, "card", cards));
		}

		/// <summary>
		/// user/set_deck_one/deck id/slot index/user card id: sets one slot (0 empties it; the leader's slot 0 can't be
		/// emptied). A card already in another slot of the deck leaves it; another card of the same master card is refused.
		/// </summary>
		[Route("api/user/set_deck_one/*/*/*")]
		private Reply UserSetDeckOne(Request req)
		{
			if (req.User == null)
			{
				return SessionError();
			}
			int deckId = IntArg(req, 3);
			int index = IntArg(req, 4);
			int userCardId = IntArg(req, 5);
			T_UserDeckRecord deck = Decks(req.User).Find(d => d.deck_id == deckId);
			T_UserCardRecord card = req.User.FindCard(userCardId);
			if (deck == null || index < 0 || index >= DeckSlots.SLOTS || (userCardId != 0 && card == null) || (userCardId == 0 && index == 0))
			{
				return Answer(Map("status", "NG"));
			}
			int[] slots = deck.Slots();
			for (int i = 0; i < slots.Length; i++)
			{
				T_UserCardRecord other = req.User.FindCard(slots[i]);
				if (i == index || other == null || card == null)
				{
					continue;
				}
				if (other.id == card.id)
				{
					deck.SetSlot(i, 0);
				}
				else if (other.card_id == card.card_id)
				{
					return Answer(Map("status", "NG"));
				}
			}
			deck.SetSlot(index, userCardId);
			deck.update_date = Now();
			return Answer(Map("status", "OK", "data", Map("user_deck", ToMap(deck))));
		}
	}
}

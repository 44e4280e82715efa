/*
 * Pages sideways through a list of decks. SetDeckData builds one QuestDeckNode per deck under
 * NodeRoot, points every card button's click at onCardClick with its slot number, and sets up the
 * Indicator. Pages sit 960 units apart, and a deck is shown by tweening NodeRoot's x to -960 times
 * its index. The arrow buttons, or a drag on ScrollArea longer than 200 units, call DeckScroll.
 * DeckScroll clamps the index, toggles the arrows at the ends, plays a sound and moves the
 * indicator. The click and long-press callbacks report the selected deck's id, the slot and its
 * user card.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Assertions;

public class DeckSelector : MonoBehaviour
{
	GameObject DeckNodePrefab;

	Transform NodeRoot;
	Indicator IndicatorCtrl;
	QuestDeckNode[] deckNode;
	/// <summary>
	/// Position in deckNode, not a deck id; GetSelectDeckIndex converts it to the deck_id.
	/// </summary>
	int SelectDeckIndex;
	int DeckNum;
	/// <summary>
	/// Both callbacks are null after Awake, so callers assign them afterwards; a null callback
	/// makes the matching handler do nothing.
	/// </summary>
	public CardClickCallback cardClickCallback;
	public CardLongPressCallback cardLongPressCallback;
	public delegate void CardClickCallback(int deckID, int cardIdx, T_UserCardRecord userCard);
	public delegate void CardLongPressCallback(int deckID, int cardIdx, T_UserCardRecord userCard);
	Vector2 touchPos;
	bool isDeckScroll;

	GameObject rightArrowBtn;
	GameObject leftArrowBtn;

	//-----------------------------------------
	//DeckNodeを取得
	//-----------------------------------------
	public QuestDeckNode GetDeckNode(int idx)
	{
		return deckNode[idx];
	}
	//-----------------------------------------
	//選択デッキIDを返す
	//-----------------------------------------
	public int GetSelectDeckIndex()
	{
		// Gives the deck_id of the selected node, so SetDeckData must have run first.
		return deckNode[SelectDeckIndex].userDeckRecord.deck_id;
	}


	// Use this for initialization
	void Awake ()
	{
		NodeRoot = transform.FindChild("ScrollArea/DeckNodeRoot");
		DeckNodePrefab = SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad("Sprite/Card/DeckNode");
		IndicatorCtrl = transform.FindChild("Indicator").GetComponent<Indicator>();
		cardClickCallback = null;
		cardLongPressCallback = null;

		// The arrows are found by name across the whole scene, and either one may be missing;
		// every use checks for null first.
		rightArrowBtn = GameObject.Find("ArrowRight");
		leftArrowBtn = GameObject.Find("ArrowLeft");

		if(rightArrowBtn != null)
		{
			// The right arrow swings to x -5 and the left to x 5 and back, forever, 0.5 s each
			// way.
			Go.to(rightArrowBtn.GetComponent<RectTransform>(),
				  0.5f,
				  new GoTweenConfig()
				  .anchoredPosition(new Vector2(-5f,0f))
				  .setIterations(-1, GoLoopType.PingPong)
				  .setEaseType(GoEaseType.SineIn)
				  );
		}

		if(leftArrowBtn != null)
		{
			Go.to(leftArrowBtn.GetComponent<RectTransform>(),
				  0.5f,
				  new GoTweenConfig()
				  .anchoredPosition(new Vector2(5f,0f))
				  .setIterations(-1, GoLoopType.PingPong)
				  .setEaseType(GoEaseType.SineIn)
				  );
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//-----------------------------
		//ボタン操作を動的に有効にする 
		//-----------------------------
		if(GameInput.GetOnDown())
		{
			if(GameInput.GetHitObject() != null)
			{
				// A drag counts only if the press started on the object named ScrollArea.
				if(GameInput.GetHitObject().name == "ScrollArea")
				{
					touchPos = GameInput.GetPos();
					isDeckScroll = true;
				}
			}
		}

		if(GameInput.GetOnUp())
		{
			if(isDeckScroll == true)
			{
				Vector2 pos = GameInput.GetPos();

				// 40000 is 200 squared, so a release more than 200 units from the press pages,
				// toward the next deck when it ends left of the start; for example a press at x
				// 500 and release at x 250 goes forward, while a shorter move snaps back to the
				// current page.
				if((touchPos - pos).sqrMagnitude>40000)
				{
					DeckScroll(pos.x < touchPos.x); // drag
				}
				else
				{
					isDeckScroll = false;

					Vector3 p = NodeRoot.localPosition;
					p.x = -960*SelectDeckIndex;
					Go.to(NodeRoot, 0.2f, new GoTweenConfig().localPosition(p).setEaseType(GoEaseType.SineOut));
				}
			}
		}
	}

	///<summary>
	///デッキデータの初期化
	///</summary>
	public void SetDeckData(List<T_UserDeckRecord> deck, int selectIdx = 0)
	{
		// Old nodes are destroyed first so calling this again replaces the decks instead of
		// stacking them.
		if(deckNode != null)
		{
			//生成されていたDeckNodeを削除
			for(int i=0; i<deckNode.Length; i++)
			{
				Object.Destroy(deckNode[i].gameObject);
			}
			deckNode = null;
		}

		deckNode = new QuestDeckNode[deck.Count];
		// selectIdx is used as given for both the view position and the indicator.
		SelectDeckIndex = selectIdx;
		DeckNum = deck.Count;

		for(int i=0; i<deck.Count; i++)
		{
			GameObject obj = (GameObject)Instantiate(DeckNodePrefab);
			obj.transform.SetParent(this.NodeRoot, false);
			deckNode[i] = obj.GetComponent<QuestDeckNode>();
			deckNode[i].SetData(deck[i], true);

			//リーダーカード
			CardObject card = deckNode[i].cardObjects[0].gameObject.GetComponent<CardObject>();
			card.btn.clickCallback = onCardClick;
			card.btn.param = 0;

			//通常カード
			for(int j=1; j<deckNode[i].cardObjects.Length; j++)
			{
				RectCardIcon cardIcon = deckNode[i].cardObjects[j].gameObject.GetComponent<RectCardIcon>();
				cardIcon.CardIcon.btn.clickCallback = onCardClick;
				cardIcon.CardIcon.btn.param = j;
			}
		}

		IndicatorCtrl.InitIndicator(DeckNum, SelectDeckIndex);

		// A nonzero starting deck is scrolled into view; at deck 0 the left arrow is hidden
		// instead, and with one deck or none the right arrow is hidden too.
		if(SelectDeckIndex != 0)
		{
			Vector3 localPos = NodeRoot.localPosition;
			localPos.x = SelectDeckIndex * -960;
			Go.to(NodeRoot, 0.1f, new GoTweenConfig().localPosition(localPos).setEaseType(GoEaseType.SineOut));
		}
		else
		{
			if(leftArrowBtn != null)
			{	leftArrowBtn.SetActive(false);	}
		}

		if(deck.Count <= 1)
		{
			if(rightArrowBtn != null)
			{	rightArrowBtn.SetActive(false);	}
		}
	}


	//-----------------------------------------
	//デッキを選択する
	//-----------------------------------------
	void ChangeDeck(int index, bool isAnimation = true)
	{
		// Moves the view to index without changing SelectDeckIndex, while the indicator follows
		// SelectDeckIndex.
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207");

		Vector3 vec = NodeRoot.localPosition;
		vec.x = index * -960;

		if(isAnimation)
		{
			Go.to(NodeRoot, 0.2f, new GoTweenConfig().localPosition(vec).setEaseType(GoEaseType.SineOut));
		}
		else
		{
			NodeRoot.localPosition = vec;
		}

		IndicatorCtrl.SetIndex(SelectDeckIndex);
	}

	//-----------------------------------------
	//矢印ボタン
	//-----------------------------------------
	public void onArrowLeft()
	{
		// Left goes to the previous deck, right to the next.
		DeckScroll(false);
	}
	public void onArrowRight()
	{
		DeckScroll(true);
	}

	//-----------------------------------------
	//カードを選択した時のアクション
	//-----------------------------------------
	public void onCardClick(int cardIdx)
	{
		if(cardClickCallback != null)
		{
			// cardIdx indexes cardObjects of the deck on screen, matching the slot number set in
			// SetDeckData.
			cardClickCallback(
					deckNode[SelectDeckIndex].userDeckRecord.deck_id,
					cardIdx,
					deckNode[SelectDeckIndex].cardObjects[cardIdx].userCardRecord);
		}
	}

	//-----------------------------------------
	//カード長押し
	//-----------------------------------------
	public void onCardLongPress(int cardIdx)
	{
		// Reports the same three values as onCardClick.
		if(cardLongPressCallback != null)
		{
			cardLongPressCallback(
					deckNode[SelectDeckIndex].userDeckRecord.deck_id,
					cardIdx,
					deckNode[SelectDeckIndex].cardObjects[cardIdx].userCardRecord);
		}
	}

	//-----------------------------------------
	//カードを削除にする
	//-----------------------------------------
	public void cardForceBlank(int deckIndex, int cardIndex)
	{
		// The leader slot has its CardObject on the slot itself, the others keep a CardIconObject
		// on their first child; the flag takes effect the next time that card's display updates.
		if(cardIndex == 0)
		{	deckNode[deckIndex].cardObjects[cardIndex].gameObject.transform.GetComponent<CardObject>().m_forceBlank = true;			}
		else
		{	deckNode[deckIndex].cardObjects[cardIndex].gameObject.transform.GetChild(0).GetComponent<CardIconObject>().m_forceBlank = true;	}
	}

	//-----------------------------------------
	//デッキスクロール
	//-----------------------------------------
	void DeckScroll(bool add)
	{
		int oldSelectDeckIndex = SelectDeckIndex;

		//前のデッキ
		if(add==false && SelectDeckIndex > 0)
		{	
			SelectDeckIndex--;
			if(SelectDeckIndex == 0 && leftArrowBtn != null)
			{
				leftArrowBtn.SetActive(false);
			}
			if(rightArrowBtn != null && rightArrowBtn.activeSelf == false)
			{
				rightArrowBtn.SetActive(true);
			}
		}

		//次のデッキ
		if(add==true && DeckNum-1 > SelectDeckIndex)
		{
			SelectDeckIndex++;
			if(SelectDeckIndex == DeckNum-1 && rightArrowBtn != null)
			{
				rightArrowBtn.SetActive(false);
			}
			if(leftArrowBtn != null && leftArrowBtn.activeSelf == false)
			{
				leftArrowBtn.SetActive(true);
			}
		}
		
		Vector3 localPos = NodeRoot.localPosition;
		localPos.x = -960*SelectDeckIndex;
		Go.to(NodeRoot, 0.2f, new GoTweenConfig().localPosition(localPos).setEaseType(GoEaseType.SineOut));
		// The sound plays only when the index actually changed.
		if(oldSelectDeckIndex != SelectDeckIndex)
		{	SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0207"); }

		IndicatorCtrl.SetIndex(SelectDeckIndex);
		// Ends the drag, so the next release does nothing until another press on ScrollArea.
		isDeckScroll = false;
	}
}

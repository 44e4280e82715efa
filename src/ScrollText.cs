/*
 * Scrolls a list of rich-text messages right to left across a window. Open fades the window in and
 * slides it to y -30, and only then lets Update run. Update is a phase machine: 0 puts the text at
 * the right edge, 1 scrolls it and turns <blink> tags into blinking color tags, and 2 picks the
 * next message or finishes. Phase 10 waits textInterval between messages, and 20 waits 2 s and
 * then closes if isAutoClose is set. Close fades and slides the window back and stops Update.
 * SetText replaces the message list.
 */
using UnityEngine;

using UnityEngine.UI;

public class ScrollText : MonoBehaviour {

	public float scrollSpeed = 50f;

	public GameObject window;
	public RectTransform rtScrollArea;
	public RectTransform rtText;

	public bool isLoop;
	public float textInterval;
	public bool isAutoClose = true;

	public string defaultColor = "#FFFFFF";

	Vector2 textSize;
	string[] textList;
	int viewIndex;
	Vector2 pos;
	Vector2 posFrom;
	Vector2 posTo;
	bool enable;

	Color bgColor;

	int phase;
	float timeCount;

	void Awake()
	{
		viewIndex = 0;
		phase = 0;

		// An initial one-message list, replaced by whatever SetText passes later.
		SetText(new string[]{"TEXT<color=#FFFF00>YELLOW</color><color=#FF0000><blink>REDBLINK</blink></color>ENDTEXT"});
	}

	// Use this for initialization
	void Start () {
		Image window_img = window.GetComponent<Image>();
		RectTransform rt = window.GetComponent<RectTransform>();

		rt.anchoredPosition = new Vector2(0, 0);

		bgColor = window_img.color;
		// The real background color is saved and the window made transparent until Open fades it
		// back in.
		window_img.color = Color.clear;

		enable = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(enable == false)
		{
			return;
		}

		string text;
		string tmp = string.Empty;
		string blink = string.Empty;
		string colorString = string.Empty;
		int start = -1;
		int end = -1;

		switch(phase)
		{
		case 0:
			pos.x = rtScrollArea.sizeDelta.x;
			phase++;
			break;

		case 1:
			// blinkの宣言があれば、文字を点滅させタグを<color=#FF0000>に変更して表示
			timeCount += Time.deltaTime;
			if(timeCount > 1.0f) timeCount -= 1.0f;
			// Over each one-second cycle the alpha is FF for the first 0.75 s and 00 after; for
			// example timeCount 0.8 gives 80, so "00".
			blink = ((int)(timeCount * 100) < 75) ? "FF" : "00";

			text = textList[viewIndex];
			do{
				// Each pass rewrites the first <blink>...</blink> pair as a color tag holding the
				// enclosing color plus that alpha, for example inside <color=#FF0000> it becomes
				// <color=#FF0000FF>; 7 and 8 are the tag lengths, and the loop stops once no pair
				// is left.
				start = text.IndexOf("<blink>");
				end = text.IndexOf("</blink>");
	
				if(start >= 0 && end >= 0)
				{
					colorString = GetTextColor(text, start);

					tmp = text.Substring(start + 7, end - start - 7);
					text = text.Substring(0, start) + "<color=" + colorString + blink + ">" + tmp + "</color>" + text.Substring(end + 8);
				}
				else
				{
					start = -1;
					end = -1;
				}

			}while(start != -1);

			// Wrapping everything in defaultColor gives untagged text a color too.
			tmp = "<color=" + defaultColor + ">" + text + "</color>";
			rtText.GetComponent<Text>().text = tmp;

			textSize = rtText.sizeDelta;
			posFrom.x = rtScrollArea.sizeDelta.x;
			// The message is done when its right edge passes the area's left edge, i.e. x at or
			// below minus the text width.
			posTo.x = -textSize.x;

			pos.x -= scrollSpeed * Time.deltaTime;

			// スクロール
			rtText.localPosition = new Vector3(pos.x, pos.y, rtText.localPosition.z);

			// 終了
			if(pos.x <= posTo.x)
			{
				timeCount = 0f;
				phase++;
			}
			break;

		case 2:
			// With isLoop the index may run past the end; phase 10 wraps it, so with three
			// messages index 3 becomes 0.
			if(++viewIndex < textList.Length || isLoop)
			{
				phase = 10;
			}
			else
			{
				phase = 20;
				timeCount = 0;
			}
			break;

		case 10:
			timeCount += Time.deltaTime;
			if(timeCount >= textInterval)
			{
				viewIndex %= textList.Length;
				timeCount = 0;
				phase = 0;
			}
			break;

		case 20:
			timeCount += Time.deltaTime;
			if(timeCount >= 2.0f)
			{
				if(isAutoClose)
				{
					Close();
				}
				phase++;
			}
			break;

		// Final idle phase; nothing shown here leaves it.
		case 21:
			break;
		}
	}

	public void Open()
	{
		Image window_img = window.GetComponent<Image>();
		RectTransform rt = window.GetComponent<RectTransform>();
		float duration = 0.5f;

		Go.to(window_img, duration, new GoTweenConfig()
			.colorProp("color", bgColor));

		Go.to(rt, duration, new GoTweenConfig()
			.anchoredPosition(new Vector2(0, -30))
			.setEaseType(GoEaseType.CircOut)
			.onComplete((tween)=>{
				// Scrolling starts only after the slide finishes.
				enable = true;
				rt.anchoredPosition = new Vector2(0, -30);
			}));
	}

	public void Close()
	{
		Image window_img = window.GetComponent<Image>();
		RectTransform rt = window.GetComponent<RectTransform>();
		float duration = 0.5f;

		Go.to(window_img, duration, new GoTweenConfig()
			.colorProp("color", Color.clear)
			.onComplete((tween)=>{
				enable = false;
			}));

		Go.to(rt, duration, new GoTweenConfig()
			.anchoredPosition(new Vector2(0, 0))
			.setEaseType(GoEaseType.CircIn));
	}

	public void SetText(string[] txt)
	{
		textList = txt;
	}

	/// <summary>
	/// Finds the color of the &lt;color=...&gt; tag whose span contains position; it keeps the last
	/// tag start at or before position, examining at most 10 tags. Then, if position lies before
	/// that tag's first &lt;/color&gt;, it returns the text between "&lt;color=" and "&gt;" with
	/// quotes removed, otherwise defaultColor. For example
	/// "A&lt;color=#FF0000&gt;&lt;blink&gt;x..." with position 16 gives "#FF0000".
	/// </summary>
	private string GetTextColor(string text, int position)
	{
		string colorString = defaultColor;
		string block;
		int cnt = 0;
		int foundPos = 0;
		int pos = 0;
		int pos_close = 0;
		int retry = 0;

		// pos → textにおける位置
		// pos_close → 最初に見つかった閉じタグの位置

		cnt = -1;
		while(true)
		{
			// cnt holds an absolute index, and searching from cnt+1 moves past the previous match.
			foundPos = text.Substring(cnt + 1).IndexOf("<color=");

			cnt = cnt + 1 + foundPos;

			if(foundPos >= 0 && cnt <= position)
			{
				pos = cnt;
			}

			// break条件
			if(foundPos == -1 || cnt >= position)
			{
				break;
			}

			// 無限ループ防止
			if(++retry >= 10)
			{
				break;
			}
		}

		if(pos >= 0)
		{
			pos_close = pos + text.Substring(pos).IndexOf("</color>");

			// カラーの裏にいるか？
			if((pos <= position) && (position <= pos_close))
			{
				block = text.Substring(pos + 7);
				colorString = block.Substring(0, block.IndexOf('>')).Replace("\"", string.Empty);
			}
		}

		return colorString;
	}
}

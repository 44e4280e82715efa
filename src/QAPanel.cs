/*
 * One FAQ entry with question and answer texts found in Awake. SetQA writes them as Q. and A.
 * items, while Set writes a centred heading above an answer.
 */
using UnityEngine;
using UnityEngine.UI;

public class QAPanel : MonoBehaviour
{
	private Text questionText;
	private Text answerText;

	void Awake()
	{
		questionText = transform.FindChild("Question").GetComponent<Text>();
		answerText = transform.FindChild("Answer").GetComponent<Text>();
	}

	public void SetQA(string question, string answer, float width)
	{
		// The Q. and A. labels use a size 24 rich-text tag above text that TextConvert wraps to
		// the given width.
		questionText.text = "<size=\"24\">Q.</size>\n";
		questionText.text += TextConvert.AddLinefeed(questionText, question, width);

		answerText.text = "<size=\"24\">A.</size>\n";
		answerText.text += TextConvert.AddLinefeed(answerText, answer, width);
	}

	public void Set(string question, string answer, float width)
	{
		questionText.text = "■" + question;
		questionText.alignment = TextAnchor.MiddleCenter;
		questionText.fontSize = 26;
		answerText.text = TextConvert.AddLinefeed(answerText, answer, width);
	}
}

/*
 * Shows an amount as text beside an icon; SetIconLevelcapItem puts a level-cap item sprite at 0.7
 * scale and hides the text, and SetValue shows the text again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyIcon : MonoBehaviour
{
	public Text textValue;
	public int numValue = 0;

	public Image icon;

	public void SetValue(int value)
	{
		numValue = value;
		textValue.text = value.ToString();
		textValue.enabled = true;
	}
	public void SetIconLevelcapItem(Sprite spr)
	{
		icon.sprite = spr;
		icon.SetNativeSize();
		icon.rectTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
		textValue.enabled = false;
	}
}

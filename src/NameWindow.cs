/*
 * Shows a speaker name in the first child's Text, which Awake clears, and uses font size 20
 * instead of 26 for names longer than seven characters.
 */
using UnityEngine;
using UnityEngine.UI;

public class NameWindow : MonoBehaviour {
    Text nameText;

    // Use this for initialization
    void Awake () {
        nameText = transform.GetChild(0).GetComponent<Text>();
        nameText.text = string.Empty;
	}

    public void SetName(string name)
    {
        nameText.text = name;

        if (name.Length > 7)
        {
            nameText.fontSize = 20;
        }else
        {
            nameText.fontSize = 26;

        }
    }

    public void Enable(bool flag)
    {
        gameObject.SetActive(flag);
    }
}

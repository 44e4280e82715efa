/*
 * Loads a node prefab and caches the scroll content root, the scroll area's height and the layout
 * spacing on Awake. AddNode creates a name and text entry under the content and adds its text
 * height plus spacing to a running total. It then shifts the content up so the newest entry stays
 * at the bottom of the visible area. The close handler hides the window and plays a sound effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogWindow : MonoBehaviour {
    GameObject nodePrefab;
    RectTransform nodeRoot;

    float logHeight;//Nodeを積んだときのLogの高さ
    float scrollAreaHeight;//ScrollAreaの高さ
    float nodeSpan;//ノードの間隔

	// Use this for initialization
	void Awake () {
        nodePrefab = Resources.Load<GameObject>("ja/LocalTex/Adv/UI/LogWindow/Node");
        nodeRoot = transform.Find("ScrollArea/Content").GetComponent<RectTransform>();
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);

        logHeight = 0.0f;
        RectTransform areaRT = transform.Find("ScrollArea").GetComponent<RectTransform>();
        scrollAreaHeight = areaRT.rect.height;

        Debug.Log("scroll area height : " + scrollAreaHeight);

        VerticalLayoutGroup vlg = nodeRoot.GetComponent<VerticalLayoutGroup>();
        nodeSpan = vlg.spacing;
	}

    public void AddNode(string name, string text)
    {
        GameObject obj = Instantiate<GameObject>(nodePrefab);
        obj.transform.SetParent(nodeRoot);
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.anchoredPosition3D = new Vector3(0.0f, 0.0f, 0.0f);
        rt.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        obj.transform.FindChild("Name").GetComponent<UnityEngine.UI.Text>().text = name;
        Text txt = obj.transform.FindChild("Text").GetComponent<Text>();
        txt.text = text;

        logHeight += txt.preferredHeight + nodeSpan;
        // Gives the layout group the text's height for this node, so nodes stack with the same
        // heights that logHeight sums.
        rt.GetComponent<LayoutElement>().minHeight = txt.preferredHeight;

        // The content only scrolls once the stacked log is taller than the area: logHeight 500 and
        // scrollAreaHeight 400 give offset 100, which raises the content by 100.
        float offset = logHeight < scrollAreaHeight ? 0.0f : logHeight - scrollAreaHeight;
        nodeRoot.anchoredPosition = Vector2.up * offset;//移動
    }

    public void Enable(bool flag)
    {
        gameObject.SetActive(flag);
    }

    /// <summary>
    /// 閉じるボタンがおされた
    /// </summary>
    public void onCloseButton()
    {
        Enable(false);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203", false);
    }
}

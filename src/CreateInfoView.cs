/*
 * Turns a tagged message into UI nodes under the transform given to Init. Plain text becomes
 * copies of InfoDetailTextNode, and image tags become planes whose Image is loaded through
 * SpriteMng. CreateNode walks the message, and SetInfoText and SetInfoImage each fill the
 * m_infoObj slot at m_setObjCounter and advance it. Init must run first, because both methods need
 * the parent transform, path root and load type.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class CreateInfoView : MonoBehaviour
{
  public GameObject InfoDetailTextNode;
  public const int INFO_OBJ_MAX = 32;
  private int m_imgLoadType;
  private Transform m_setTranceform;
  private TextAnchor m_alignment;
  private int m_setObjCounter;
  private Action<int> m_imgButtonCallback;
  /// <summary>
  /// Holds 32 slots, one per node; CreateNode resets the counter to 0 before filling them.
  /// </summary>
  private INFO_OBJ_PARAM[] m_infoObj = new INFO_OBJ_PARAM[32];
  private string m_imagePathRoot = string.Empty;

  public INFO_OBJ_PARAM GetObjData(int idx)
  {
    return this.m_infoObj[idx];
  }

  public void Init(Transform tr, string path, int imgLoadType, Action<int> callback = null)
  {
    this.m_setTranceform = tr;
    this.m_imagePathRoot = path;
    this.m_imgLoadType = imgLoadType;
    this.m_imgButtonCallback = callback;
  }

  public void SetInfoText(string message)
  {
    // Empty text uses no slot, so back-to-back tags create no empty nodes.
    if (message.Length <= 0)
      return;
    this.m_infoObj[this.m_setObjCounter].type = E_INFO_OBJ_TYPE.TEXT;
    this.m_infoObj[this.m_setObjCounter].obj = UnityEngine.Object.Instantiate<GameObject>(this.InfoDetailTextNode);
    RectTransform parentRect = this.m_setTranceform.GetComponent<RectTransform>();
    this.m_infoObj[this.m_setObjCounter].obj.transform.SetParent(this.m_setTranceform, false);
    Text textCmp = this.m_infoObj[this.m_setObjCounter].obj.GetComponent<Text>();
    float width = parentRect.rect.width;
    // Wraps the text to the parent's rect width and uses the alignment most recently set by
    // CreateNode.
    message = TextConvert.AddLinefeed(textCmp, message, width);
    textCmp.text = message;
    textCmp.alignment = this.m_alignment;
    ++this.m_setObjCounter;
  }

  public void SetInfoImage(string[] paramStr)
  {
    this.m_infoObj[this.m_setObjCounter].type = E_INFO_OBJ_TYPE.IMG;
    // paramStr[0] is the image path and is not stored, so a tag with three values keeps two.
    this.m_infoObj[this.m_setObjCounter].paramStr = new string[paramStr.Length - 1];
    for (int index = 0; index < paramStr.Length - 1; ++index)
      this.m_infoObj[this.m_setObjCounter].paramStr[index] = paramStr[index + 1];
    this.m_infoObj[this.m_setObjCounter].obj = GameObject.CreatePrimitive(PrimitiveType.Plane);
    Transform parent = this.m_setTranceform;
    this.m_infoObj[this.m_setObjCounter].obj.transform.SetParent(parent, false);
    this.m_infoObj[this.m_setObjCounter].obj.AddComponent<Image>();
    // StartCoroutine runs ImageLoad up to its first yield at once, so ImageLoad reads the Image
    // from this slot before the counter below is incremented.
    if (this.m_imgLoadType == 0)
      this.StartCoroutine(this.ImageLoad(this.m_imgLoadType, paramStr[0]));
    else
      this.StartCoroutine(this.ImageLoad(this.m_imgLoadType, paramStr[0]));
    // A non-null second value makes the image clickable, and FuncButton passes this slot index to
    // Init's callback, which GetObjData can resolve.
    if (paramStr[1] != null)
    {
      this.m_infoObj[this.m_setObjCounter].obj.AddComponent<Button>();
      this.m_infoObj[this.m_setObjCounter].obj.AddComponent<FuncButton>();
      FuncButton funcButton = this.m_infoObj[this.m_setObjCounter].obj.GetComponent<FuncButton>();
      funcButton.callback = this.m_imgButtonCallback;
      funcButton.param = this.m_setObjCounter;
    }
    ++this.m_setObjCounter;
  }

  public IEnumerator ImageLoad(int loadType, string imgPath)
  {
    Image imgCmp = this.m_infoObj[this.m_setObjCounter].obj.GetComponent<Image>();
    if (loadType == 0)
      yield return this.StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadCacheAsync(this.m_imagePathRoot + imgPath, 0, new Action<Sprite>((Sprite spr) => imgCmp.sprite = spr), 0));
    else
      yield return this.StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync(this.m_imagePathRoot + imgPath, new Action<Sprite>((Sprite spr) => imgCmp.sprite = spr), 0));
  }

  /// <summary>
  /// Splits the message at the nearest of "&lt;img", "&lt;al=\"" and "&lt;/al&gt;"; int.MaxValue
  /// marks a tag as absent.
  /// </summary>
  public void CreateNode(string message)
  {
    this.m_setObjCounter = 0;
    this.m_alignment = TextAnchor.UpperLeft;
    string rest = message;
    int cutPos = 0;
    while (true)
    {
      int tagPos;
      int imgPos = rest.IndexOf("<img");
      int alignPos = rest.IndexOf("<al=\"");
      int alignEndPos = rest.IndexOf("</al>");
      if (imgPos == -1)
        imgPos = int.MaxValue;
      if (alignPos == -1)
        alignPos = int.MaxValue;
      if (alignEndPos == -1)
        alignEndPos = int.MaxValue;
      // Example: `<al="center">Hi</al>` sets UpperCenter here. The closing tag then emits "Hi"
      // centered and returns to UpperLeft.
      if (alignPos < imgPos && alignPos < alignEndPos)
      {
        this.SetInfoText(rest.Substring(0, alignPos));
        // The first of left, center or right from the align tag onward wins; none found means right.
        int leftPos = rest.IndexOf("left", alignPos) == -1 ? int.MaxValue : rest.IndexOf("left", alignPos);
        int centerPos = rest.IndexOf("center", alignPos) == -1 ? int.MaxValue : rest.IndexOf("center", alignPos);
        int rightPos = rest.IndexOf("right", alignPos) == -1 ? int.MaxValue : rest.IndexOf("right", alignPos);
        if (leftPos < centerPos && leftPos < rightPos)
          this.m_alignment = TextAnchor.UpperLeft;
        else if (centerPos < leftPos && centerPos < rightPos)
          this.m_alignment = TextAnchor.UpperCenter;
        else
          this.m_alignment = TextAnchor.UpperRight;
        tagPos = rest.IndexOf(">");
        // A newline directly after the tag's ">" is dropped as well, so the next text node does
        // not start with an empty line.
        cutPos = rest.IndexOf(">\n") != tagPos ? tagPos + 1 : tagPos + 2;
        rest = rest.Substring(cutPos, rest.Length - cutPos);
      }
      else if (alignEndPos < imgPos && alignEndPos < alignPos)
      {
        this.SetInfoText(rest.Substring(0, alignEndPos));
        this.m_alignment = TextAnchor.UpperLeft;
        tagPos = rest.IndexOf("</al>");
        cutPos = rest.IndexOf("</al>\n") != tagPos ? tagPos + 5 : tagPos + 6;
        rest = rest.Substring(cutPos, rest.Length - cutPos);
      }
      else if (imgPos != int.MaxValue)
      {
        int paramCount = 0;
        string[] imgParams = new string[3];
        int linefeedLength = 0;
        // A newline just before an image tag is left out of the preceding text. This is not
        // checked when the tag is at index 0 or 1.
        if (imgPos > 1 && rest.Substring(imgPos - 1, 1) == "\n")
          linefeedLength = 1;
        this.SetInfoText(rest.Substring(0, imgPos - linefeedLength));
        tagPos = imgPos;
        // Example: for `<img "a.png" "x">`, the first pass reads a.png and the second reads x. The
        // third pass finds ">" before any quote and stops, so imgParams is {a.png, x, null}.
        for (int paramIndex = 0; paramIndex < 3; ++paramIndex)
        {
          cutPos = tagPos + 1;
          rest = rest.Substring(cutPos, rest.Length - cutPos);
          tagPos = rest.IndexOf("\"");
          // With no quote left, tagPos becomes 255, so a ">" before index 255 ends the list.
          if (tagPos == -1)
            tagPos = 255;
          if (rest.IndexOf(">") < tagPos)
            break;
          cutPos = tagPos + 1;
          rest = rest.Substring(cutPos, rest.Length - cutPos);
          tagPos = rest.IndexOf("\"");
          imgParams[paramCount] = rest.Substring(0, tagPos);
          ++paramCount;
        }
        this.SetInfoImage(imgParams);
        tagPos = rest.IndexOf(">");
        cutPos = rest.IndexOf(">\n") != tagPos ? tagPos + 1 : tagPos + 2;
        rest = rest.Substring(cutPos, rest.Length - cutPos);
      }
      else
      {
        // When no tags are left, the remainder becomes the last text node and parsing stops.
        this.SetInfoText(rest.Substring(0, rest.Length));
        break;
      }
    }
  }
}

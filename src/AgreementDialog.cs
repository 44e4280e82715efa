/*
 * Shows a tabbed dialog of agreement texts fetched from the server. Init stores the shared
 * WWW_Array and starts SetUp. SetUp requests the agreement list, then for each entry downloads its
 * text, labels the matching tab and fills the matching box, all while the mask is active but drawn
 * clear. Only after every download does it open the dialog and, 0.2 seconds later, reveal the
 * texts. SetUp relies on tabView, which SubAwake looks up. Closing starts an information-list
 * request on the same WWW_Array and then closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/*-------------------------------------------------------------------------*
  AgreementDialog

 *-------------------------------------------------------------------------*/
public class AgreementDialog : DialogBase
{
	private Button	closeButton;
	/// <summary>
	/// Supplied by Init; SetUp reads its m_List after each Access finishes, and CloseSetUp sends
	/// its request through it.
	/// </summary>
	private WWW_Array wwwArray;
	private Tabview tabView;
	
	/*-----------------------------------------------------------------------*/
	public override void SubAwake()
	{
		closeButton = window.transform.Find("Close").GetComponent<Button>();
		// The FuncButton passes an int that onCloseButton ignores.
		closeButton.gameObject.AddComponent<FuncButton>().callback = onCloseButton;
		tabView = transform.FindChild("Window").FindChild("Tabview").GetComponent<Tabview>();
	}
	
	public void Init(WWW_Array www)
	{
		wwwArray = www;
		StartCoroutine(SetUp());
	}
	
	/*-----------------------------------------------------------------------*/
	public void onCloseButton(int dummy)
	{
		StartCoroutine("CloseSetUp");
		Close();
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0203", false, 0f);
	}

	public IEnumerator CloseSetUp(){
		yield return StartCoroutine(wwwArray.Access (GameDefine.URL_DOMAIN_API + "information/get_list/", true));
	}
	
	public IEnumerator SetUp(){
		// マスク処理の開始
		mask.gameObject.SetActive(true);
		Image maskImg = mask.GetComponent<Image>();
		Color currentColor = maskImg.color;
		// The mask is switched on but made fully transparent while loading; currentColor is put
		// back once every tab is filled.
		maskImg.color = Color.clear;
		
		// 規約一覧取得
		yield return StartCoroutine(wwwArray.Access (GameDefine.URL_DOMAIN_API + "information/get_agreement_list", true));

		// Each m_List entry is a list whose [0] is the tab title and [1] the resource path. Entry
		// i fills tab i and box i, so the tab view needs at least as many tabs and boxes as
		// entries.
		for (int i = 0; i < wwwArray.m_List.Count; i++) {
			IList info = wwwArray.m_List[i] as IList;

			Text text = tabView.GetBox(i).transform.FindChild("TextArea/Text").GetComponent<Text>();
			text.text = string.Empty;
			
			// Downloads run one after another, so the dialog opens only after the sum of all
			// download times.
			WWW www = new WWW(GameDefine.URL_DOMAIN + "res/" + info[1]);
			yield return www;
			
			string str = info [0].ToString ();
			// Titles longer than six characters are split after the sixth, so "ABCDEFGHI" becomes
			// "ABCDEF\nGHI". Titles of six or fewer are left unchanged.
			if(str.Length > 6){
				var strs = new[]{ str.Substring(0,6), str.Substring(6, str.Length-6) };
				str = strs[0]+"\n"+strs[1];
			}
			
			GameObject tab = tabView.GetTab(i);
			tab.transform.FindChild("Image/Text").GetComponent<Text>().text = str;

			Graphic targetGraphic = tab.transform.Find("Image").GetComponent<Graphic>();
			// The first tab's image starts at gray 0.5, and every other tab starts white.
			targetGraphic.color = i == 0 ? new Color(0.5f,0.5f,0.5f) : new Color(1f,1f,1f);
			Button button = tabView.GetButton(i);
			// The button's own transition is turned off and its old graphic hidden. The tab Image
			// becomes the target of both the button and the added ButtonAnimation.
			button.transition = Selectable.Transition.None;
			button.targetGraphic.color = Color.clear;
			button.targetGraphic = targetGraphic;
			ButtonAnimation btnAnim = tab.AddComponent<ButtonAnimation>();
			btnAnim.targetGraphic = targetGraphic;
			
			//テキストを追加
			text.text = TextConvert.AddLinefeed(text, www.text, text.rectTransform.rect.width);
			// The wrapped text stays hidden until the dialog is open.
			text.enabled = false;
		}
		
		maskImg.color = currentColor;
		Open();
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("0204", false, 0f);
		yield return new WaitForSeconds(0.2f);
		// After opening, each text is reset to its local origin and enabled again.
		for (int i = 0; i < wwwArray.m_List.Count; i++) {
			Text text = tabView.GetBox(i).transform.FindChild("TextArea/Text").GetComponent<Text>();
			text.rectTransform.localPosition = new Vector3(0f,0f,0f);
			text.enabled = true;
		}
		
		yield return null;
	}
}

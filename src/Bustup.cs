using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

/*--------------------------------------------------------------------------
Bustup
 One portrait slot of BustupManager: an Image on this object. Hidden means the image is
 disabled and transparent; a slot that finishes hiding is free again (charID = CHAR_NONE).
--------------------------------------------------------------------------*/
public class Bustup : MonoBehaviour {
	//----------------------------------------------
	//constant
	const int CHAR_NONE = -1;							//キャラなし
	/// <summary>
	/// Prefix joined to the path given to SetImage.
	/// </summary>
	const string IMAGE_DIR = "Sprite/Adv/Bustup/";		//画像の場所 (SpriteMng)

	//----------------------------------------------
	//public
	public int charID = CHAR_NONE;		//表示中のキャラ
	public string imgPath = string.Empty;	//表示中の画像
	public bool isAnime = false;		//登場アニメ中 (BustupManagerが管理)
	public bool isLoading = false;		//画像読み込み中

	public Image img;
	public RectTransform rt;

	private bool isDisp = false;

	/*-------------------------------------------------------------
	Awake
	-------------------------------------------------------------*/
	void Awake() {
		img = GetComponent<Image>();
		rt = GetComponent<RectTransform>();
	}

	/*-------------------------------------------------------------
	表示中か
	-------------------------------------------------------------*/
	public bool IsActiv(){
		return isDisp;
	}

	/*-------------------------------------------------------------
	色
	-------------------------------------------------------------*/
	public void SetColor(Color color){
		img.color = color;
	}

	/*-------------------------------------------------------------
	座標
	-------------------------------------------------------------*/
	public void SetPosition(Vector3 pos){
		rt.localPosition = pos;
	}

	/*-------------------------------------------------------------
	表示・非表示
	 Fades the alpha in or out over time (at once when time is 0) and then calls onComplete.
	 After hiding, the slot is released.
	-------------------------------------------------------------*/
	public void SetDisp(bool disp, float time, Action onComplete){
		Color col = img.color;
		col.a = disp ? 1.0f : 0.0f;

		// Set at once, before any fade ends, so IsActiv reports the target state.
		isDisp = disp;
		// Stops a fade still running so it no longer drives the colour against this one.
		Go.killAllTweensWithTarget(img);
		if( disp && !img.enabled ){
			// 非表示からは透明から出す
			img.color = new Color(col.r, col.g, col.b, 0.0f);
			img.enabled = true;
		}

		// Zero or negative time applies the colour at once and calls onComplete before returning.
		if( time <= 0.0f ){
			img.color = col;
			OnDispComplete(disp, onComplete);
			return;
		}
		Go.to( img, time, new GoTweenConfig().colorProp("color", col, false).onComplete(delegate(AbstractGoTween tween){
			OnDispComplete(disp, onComplete);
		}));
	}

	private void OnDispComplete(bool disp, Action onComplete){
		// The slot is freed only after the hide has finished, never when it starts.
		if( !disp ){
			img.enabled = false;
			charID = CHAR_NONE;
		}
		if( onComplete != null ){
			onComplete();
		}
	}

	/*-------------------------------------------------------------
	画像設定
	 Loads path (see BustupManager.GetImagePath) and shows it; isLoading holds until then.
	-------------------------------------------------------------*/
	public void SetImage(string path, Action onComplete){
		imgPath = path;
		isLoading = true;
		// Loads may overlap; only the one for the latest path is applied.
		StartCoroutine(LoadImage(path, onComplete));
	}

	private IEnumerator LoadImage(string path, Action onComplete){
		Sprite spr = null;
		yield return StartCoroutine(SingletonMonoBehaviour<SpriteMng>.Instance.LoadAsync(IMAGE_DIR + path, (s) => { spr = s; }));

		// A later SetImage has replaced this one.
		if( imgPath != path ){
			yield break;
		}
		// SetNativeSize resizes the image to the sprite's own pixel size. A superseded load leaves
		// isLoading to the newer one.
		img.sprite = spr;
		img.SetNativeSize();
		isLoading = false;
		if( onComplete != null ){
			onComplete();
		}
	}
}

/*
 * Drives a full-screen Image under the Canvas as a fade mask, reusing "Canvas/FadeObject" or
 * instantiating the Fade prefab. FadeIn tweens its alpha to 0 and then hides it, and FadeOut
 * tweens alpha to 1 and keeps it shown. m_isUpdate tracks a running tween, and one callback
 * registered through SetOnComp runs once when a tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour {
	private Texture2D m_blackTexture;
	private MODE   m_mode;
	private Color m_colMask;
	private Image m_MaskImage;
	private bool m_isUpdate;
	private System.Action m_onCompFunc;

	enum MODE{
		FADE_IN = 0,
		FADE_OUT
    };
	/*
	 *************************************************************************************
	 * アニメ処理メイン
	 *************************************************************************************
	 * 
	 */
	public void Awake() {
		m_mode = MODE.FADE_IN;
		GameObject mask = GameObject.Find("Canvas/FadeObject");
		if (mask == null) {
			mask = Instantiate (SingletonMonoBehaviour<GameObjMng>.Instance.GetLoad ("Prefab/Fade")) as GameObject;
			mask.transform.SetParent (GameObject.Find ("Canvas").transform, false);
			mask.transform.SetAsLastSibling ();
			mask.transform.localScale = new Vector3 (1.2f, 1.2f, 1.0f);
			mask.name = "FadeObject";
			// Only the instantiated mask is recolored; a reused one keeps its color, and both
			// fades read just the rgb of m_colMask.
			m_colMask = new Color(0.0f, 0.0f, 0.0f);
			m_MaskImage = mask.GetComponent<Image> ();
			m_MaskImage.color = m_colMask;
		} else {
			m_MaskImage = mask.GetComponent<Image> ();
		}
		m_isUpdate = false;
		m_onCompFunc = null;
	}

	/// <summary>
	/// フェード実行中.
	/// </summary>
	/// <returns><c>true</c>, if update was ised, <c>false</c> otherwise.</returns>
	public bool IsUpdate(){
		return m_isUpdate;
	}

	/// <summary>
	/// 黒くなっている時.
	/// </summary>
	/// <returns><c>true</c>, if update was ised, <c>false</c> otherwise.</returns>
	public bool IsMask(){
		// True from FadeOut until the next FadeIn, and also during any running tween.
		if (m_mode == MODE.FADE_OUT || IsUpdate()) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// フェードイン処理
	/// </summary>
	/// <param name="waiteTime">Waite time.</param>
	public void FadeIn(float waiteTime = 0.5f, float delay = 0.0f){
		m_mode = MODE.FADE_IN;
		// A zero duration hides the mask at once without calling the registered callback, which
		// stays set until a later tween completes.
		if(waiteTime == 0.0f){
			m_MaskImage.enabled = false;
		}else{
			m_isUpdate = true;
			m_MaskImage.enabled = true;
			Go.to (m_MaskImage, waiteTime, new GoTweenConfig ()
				.colorProp ("color", new Color (m_colMask.r, m_colMask.g, m_colMask.b, 0f), false)
				.setEaseType (GoEaseType.BackOut)
				.setDelay (delay)
				.onComplete(delegate(AbstractGoTween AbstractGoTween){
					// Disabling the image after it reaches alpha 0 stops it from covering the
					// screen.
					m_MaskImage.enabled = false;
					m_isUpdate = false;
					if(m_onCompFunc != null){
						m_onCompFunc();
						m_onCompFunc = null;
					}
				}));
		}
	}
	/// <summary>
	/// フェードアウト実行
	/// </summary>
	public void FadeOut(float waiteTime = 0.5f, float delay = 0.0f){
		m_mode = MODE.FADE_OUT;
		m_MaskImage.enabled = true;
		if(waiteTime == 0.0f){
			// A zero duration shows an opaque mask at once with no tween and no callback.
			m_MaskImage.color = new Color (m_colMask.r, m_colMask.g, m_colMask.b, 1f);
		}else{
			m_isUpdate = true;
			// Each fade-out starts from alpha 0, whatever the mask showed before.
			m_MaskImage.color = new Color (m_colMask.r, m_colMask.g, m_colMask.b, 0f);
			Go.to (m_MaskImage, waiteTime, new GoTweenConfig ()
				.colorProp ("color", new Color (m_colMask.r, m_colMask.g, m_colMask.b, 1f), false)
				.setEaseType (GoEaseType.BackOut)
				.setDelay (delay)
				.onComplete(delegate(AbstractGoTween AbstractGoTween){
					// The image stays enabled at full alpha, so the screen remains covered.
					m_isUpdate = false;
					if(m_onCompFunc != null){
						m_onCompFunc();
						m_onCompFunc = null;
					}
				}));
		}
	}

	/// <summary>
	/// フェード完了時に呼び出す関数を登録する.
	/// </summary>
	/// <param name="func">Func.</param>
	public void SetOnComp(System.Action func){
		// Replaces any earlier callback; the tween completion handler runs it and clears it.
		m_onCompFunc = func;
	}

	/// <summary>
	/// フェード色を変更する.
	/// </summary>
	public void SetMaskColor(Color col){
		m_colMask.r = col.r;
		m_colMask.g = col.g;
		m_colMask.b = col.b;
		// Keeps the current alpha, so calling this mid-fade changes only the tint.
		m_MaskImage.color = new Color (m_colMask.r, m_colMask.g, m_colMask.b, m_MaskImage.color.a);
	}

	/// <summary>
	/// フェード色を黒にする.
	/// </summary>
	public void ResetMaskColor(){
		SetMaskColor (new Color (0.0f, 0.0f, 0.0f));
	}
}

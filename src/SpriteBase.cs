using UnityEngine;
public class SpriteBase {

	/// <summary>
	/// Shared by all instances, so ids count up in creation order. D2 pads to at least two digits:
	/// id 7 becomes "panel_07" and id 100 becomes "panel_100".
	/// </summary>
	private static int m_count = 0;

	public Vector2		m_pos;			// 位置
	public float		m_cntPos;		// 残カウント
	public Vector2		m_tgtPos;		// 目的の位置
	public float		m_depth;		// 奥行き
	public Vector2		m_spd;			// 速さ
	public float		m_scale;		// 拡縮
	public float		m_tgtScale;		// 拡縮目標値
	public float		m_cntScale;		// 拡縮の残カウント
	public float		m_alpha;		// 透明度
	public float		m_tgtAlpha;		// 透明度目標値
	public float		m_cntAlpha;		// 透明度変更の残カウント
	public Color		m_color = Color.white;		// 色Color

	public GameObject	m_gObj;			// spriteization
	public SpriteRenderer	m_srender;	// sprite render

	public int			m_id;			// ID
	public string		m_name;			// 名前

	public SpriteBase()
	{
		
	}

	/// <summary>
	/// 簡易クローン
	/// </summary>
	public SpriteBase Clone()
	{
		SpriteBase dest = new SpriteBase();
		dest.m_pos    = this.m_pos;
		dest.m_tgtPos = this.m_tgtPos;
		dest.m_cntPos = this.m_cntPos;
		dest.m_scale  = this.m_scale;
		return dest;
	}
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="pos">位置</param>
	public void Init(Vector2 pos)
	{
		m_id = m_count;
		m_name = string.Format("panel_{0:D2}", m_id);

		m_pos = pos;
		m_tgtPos = m_pos;
		m_cntPos = 0;
		m_depth = 0;
		m_scale = 1;
		m_tgtScale = m_scale;
		m_cntScale = 0;
		// Alpha uses a 0 to 255 scale, which Update divides by 255 for the material color.
		m_alpha = 255;
		m_tgtAlpha = 0;
		m_cntAlpha = 0;
		m_count++;
	}

	public void SetSprite() {

		m_gObj = new GameObject();
		m_gObj.name = m_name;
		// UIカメラの"GUI"レイヤー
		m_gObj.layer = 8;

		//座標位置セット
		Vector2 screenPos = SingletonMonoBehaviour<GUICamera>.Instance.ScreenToWorldPoint(new Vector3(m_pos.x, m_pos.y, 8f));
		m_gObj.transform.localPosition = screenPos;
		
		m_srender = m_gObj.AddComponent<SpriteRenderer>();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public virtual void Update()
	{
		// 位置
		if (m_cntPos != 0) {
			UpdatePos();
		}
		
		// 拡縮
		if (m_cntScale != 0) {
			UpdateScale();
		}
		// 透明度
		if (m_cntAlpha != 0) {
			UpdateAlpha();
		}

		//座標位置
		m_gObj.transform.localPosition = SingletonMonoBehaviour<GUICamera>.Instance.ScreenToWorldPoint(new Vector3(m_pos.x, m_pos.y, m_depth));
		//拡大率
		m_gObj.transform.localScale = new Vector3(m_scale , m_scale , 1f);
		//Alpha
		m_color.a = m_alpha/255f;
		// Reading Renderer.material gives this renderer its own material instance, so the color
		// change affects only this sprite.
		m_gObj.GetComponent<Renderer>().material.color = m_color;
	}

	// 位置
	/// <summary>
	/// 位置更新
	/// </summary>
	public void UpdatePos()
	{
		if (m_cntPos > 1) {
			// Position moves m_spd * deltaTime * 30 per frame while the counter drops by deltaTime
			// * 30. When the counter reaches 1 or less, the sprite snaps to m_tgtPos, which
			// absorbs any shortfall or overshoot.
			m_pos += m_spd * Time.deltaTime * 30;
		}
		else {
			m_pos = m_tgtPos;
			m_cntPos = 0;
			return;
		}
		
		m_cntPos -= Time.deltaTime*1.0f*30f;
	}
	
	
	/// <summary>
	/// 設定
	/// </summary>
	/// <param name="pos">位置</param>
	public void SetPos(Vector2 pos){
		m_pos = pos;
	}
	/// <summary>
	/// 設定
	/// </summary>
	/// <param name="x">x位置</param>
	/// <param name="y">y位置</param>
	public void SetPos(float x, float y){
		m_pos.x = x;
		m_pos.y = y;
	}
	
	/// <summary>
	/// 移動先設定
	/// </summary>
	/// <param name="x">x目標値</param>
	/// <param name="y">y目標値</param>
	/// <param name="cnt">残カウント</param>
	public void SetTgtPos(float x, float y, int cnt){
		m_tgtPos.x = x;
		m_tgtPos.y = y;
		m_cntPos = cnt;
		// m_spd is the step for one count. For example, going from 0 to 30 with cnt 30 gives a
		// step of 1. With cnt 0 the float division gives a non-finite value, but it is never used
		// because a zero count skips UpdatePos.
		m_spd = (m_tgtPos - m_pos) / cnt;
		if(m_cntPos == 0){
			SetPos(m_tgtPos);
		}
	}

	// 拡縮
	/// <summary>
	/// 拡縮移動先設定
	/// </summary>
	/// <param name="tgtScale">目標fスケール</param>
	/// <param name="cnt">残カウント</param>
	public void SetTgtScale(float tgtScale, int cnt){
		m_tgtScale = tgtScale;
		m_cntScale = cnt;
		if(m_cntScale == 0){
			m_scale = m_tgtScale;
		}
	}
	/// <summary>
	/// 更新
	/// </summary>
	public void UpdateScale()
	{
		float move = m_tgtScale - m_scale;
		// A negative count selects constant-speed mode: the step per frame is 0.025 * |cnt|, so
		// cnt -4 moves 0.1 per frame. The counter is not decreased here, and only increases are
		// stepped; a target below the current value snaps at once.
		if (m_cntScale <= -1) {
			// 等速移動
			float speed = 0.025f * Mathf.Abs(m_cntScale);
			
			if (move > speed) {
				m_scale += speed;
				move -= speed;
			}else{
				m_scale = m_tgtScale;
				move = 0;
			}
		}else{
			// A positive count eases the value, covering 1/count of the remaining gap each frame.
			// At a count of 1 or less it snaps to the target.
			if (m_cntScale > 1){
				move *= 1.0f /m_cntScale;
				m_scale += move;
			}else{
				m_scale = m_tgtScale;
				move = 0;
			}
			
			m_cntScale -= Time.deltaTime*1.0f*30f;
		}
		// 終了
		if(move == 0){
			m_cntScale = 0;
		}
	}

	/// <summary>
	/// スケール設定
	/// </summary>
	/// <param name="scale">設定スケール</param>
	public void SetScale(float scale){
		m_scale = scale;
	}

	// 色関連
	/// <summary>
	/// 色取得
	/// </summary>
	public Color GetColor(){
		return m_color;
	}
	
	/// <summary>
	/// 設定（0~255指定）
	/// </summary>
	/// <param name="r">The red component.</param>
	/// <param name="g">The green component.</param>
	/// <param name="b">The blue component.</param>
	public void SetColor(float r, float g, float b){
		// Takes values from 0 to 255 and stores them in Unity's 0 to 1 range. Alpha is left
		// unchanged.
		m_color.r = r / 255;
		m_color.g = g / 255;
		m_color.b = b / 255;
	}

	// 透過度
	/// <summary>
	/// 更新
	/// </summary>
	public void UpdateAlpha()
	{
		float move = m_tgtAlpha - m_alpha;
		// Same two modes as UpdateScale. A negative count steps upward at 0.025 * |cnt| per frame,
		// and a fade down snaps at once.
		if (m_cntAlpha <= -1) {
			// 等速移動
			float speed = 0.025f * Mathf.Abs(m_cntAlpha);
			
			if (move > speed) {
				m_alpha += speed;
				move -= speed;
			}else{
				m_alpha = m_tgtAlpha;
				move = 0;
			}
		}else{
			if (m_cntAlpha > 1){
				move *= 1.0f /m_cntAlpha;
				m_alpha += move;
			}else{
				m_alpha = m_tgtAlpha;
				move = 0;
			}
			
			m_cntAlpha -= Time.deltaTime*1.0f*30f;
		}
		// 終了
		if(move == 0){
			m_cntAlpha = 0;
		}
	}
	
	/// <summary>
	/// 透明度取得
	/// </summary>
	public float GetAlpha(){
		Debug.Log("alpha"+m_alpha);
		return m_alpha;
	}

	/// <summary>
	/// 設定
	/// </summary>
	/// <param name="alpha">透明度</param>
	public void SetAlpha(float alpha){
		m_alpha = alpha;
	}
	/// <summary>
	/// 透明度移動先設定
	/// </summary>
	/// <param name="tgtAlpha">目標値</param>
	/// <param name="cnt">残カウント</param>
	public void SetTgtAlpha(float tgtAlpha, float cnt){
		m_tgtAlpha = tgtAlpha;
		m_cntAlpha = cnt;
		if(m_cntAlpha == 0){
			SetAlpha(m_tgtAlpha);
		}
	}

	// 表示・非表示
	/// <summary>
	/// trueか否かを返す
	/// </summary>
	public bool IsVisible()
	{
		return m_gObj.GetComponent<Renderer>().enabled;
	}
	
	/// <summary>
	/// 表示・非表示を設定
	/// </summary>
	/// <param name="enabled">if set to <c>true</c> 表示する。</param>
	public virtual void SetVisible(bool enabled)
	{
		m_gObj.GetComponent<Renderer>().enabled = enabled;
	}

}

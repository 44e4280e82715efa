/*
 * Spawns short-lived blinking lights over the background from a pool of 32 Images. Start loads
 * three sprites, builds the pool and a table of 24 base positions. Update then calls SenNewNode
 * after random waits of 0 to 0.5 seconds. Each spawn takes the first disabled Image, places it
 * near a random table entry and uses Go tweens to make it blink two or three times while rising.
 * Disabling it when the rise ends returns it to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGLightEffect : MonoBehaviour {
	private Sprite[]		m_sprLight;
	private int				m_typeNum;
	private Image[]			m_lightObj;
	private int				m_lightObjNum;
	private float			m_intervalTimer;
	private Vector3[]		m_posTbl;

	// Use this for initialization
	void Start () {
		// 画像生成
		m_sprLight = new Sprite[3];
		// The sprite index chosen later also sets the blink period and whether the light pulses in
		// scale.
		for( int i = 0 ; i < m_sprLight.Length ; i++ ) {
			m_sprLight[i] = SingletonMonoBehaviour<SpriteMng>.Instance.GetLoadPack( "Sprite/Effect/light0000", "light0000_"+i, -1 );
		}
		// オブジェクト生成
		m_lightObj = new Image[32];
		// An enabled Image means its slot is in use, so at most 32 lights show at once.
		for( int i = 0 ; i < m_lightObj.Length ; i++ ) {
			GameObject objImage	= new GameObject();
			objImage.transform.SetParent( this.gameObject.transform );
			m_lightObj[i] = objImage.AddComponent<Image>();
			m_lightObj[i].enabled = false;
		}

		// ポジション格納
		m_posTbl = new Vector3[24];
		m_posTbl[0] = new Vector3( -383, 143, 0 );
		m_posTbl[1] = new Vector3( 12, 185, 0 );
		m_posTbl[2] = new Vector3( 47, -31, 0 );
		m_posTbl[3] = new Vector3( -28, -146, 0 );
		m_posTbl[4] = new Vector3( 140, -11, 0 );
		m_posTbl[5] = new Vector3( 329, 36, 0 );
		m_posTbl[6] = new Vector3( 267, -150, 0 );
		m_posTbl[7] = new Vector3( 449, 179, 0 );
		m_posTbl[8] = new Vector3( -53, -108, 0 );
		m_posTbl[9] = new Vector3( -371, -46, 0 );
		m_posTbl[10] = new Vector3( -444, 17, 0 );
		m_posTbl[11] = new Vector3( -120, 68, 0 );
		m_posTbl[12] = new Vector3( 72, 161, 0 );
		m_posTbl[13] = new Vector3( -444, -240, 0 );
		m_posTbl[14] = new Vector3( -300, -240, 0 );
		m_posTbl[15] = new Vector3( -155, -240, 0 );
		m_posTbl[16] = new Vector3( -70, -240, 0 );
		m_posTbl[17] = new Vector3( 25, -240, 0 );
		m_posTbl[18] = new Vector3( 121, -240, 0 );
		m_posTbl[19] = new Vector3( 247, -240, 0 );
		m_posTbl[20] = new Vector3( 361, -240, 0 );
		m_posTbl[21] = new Vector3( 438, -240, 0 );
		m_posTbl[22] = new Vector3( 0, -240, 0 );
		m_posTbl[23] = new Vector3( -198, -240, 0 );
		// Starting at zero makes the first Update spawn a light at once.
		m_intervalTimer = 0;

	}

	// Update is called once per frame
	void Update () {
		m_intervalTimer -= Time.deltaTime;
		if( 0 >= m_intervalTimer ) {
			SenNewNode();
			m_intervalTimer = Random.Range( 0.0f, 0.5f );
		}
	}

	// 新しいエフェクトセット
	private void SenNewNode() {
		// While GameInput.GetOn() is true nothing spawns, but Update still redraws the wait.
		if( GameInput.GetOn() ) {
			return;
		}

		Color colClear = new Color( 1, 1, 1, 0 );
		float[] timeRatePack = new float[] {2, 2.5f, 3};
		float timeRate;
		for( int i = 0 ; i < m_lightObj.Length ; i++ ) {
			if( false == m_lightObj[i].enabled ) {
				// Tweens still running from this slot's previous light are killed so they cannot
				// fight the new ones.
				Go.killAllTweensWithTarget( m_lightObj[i].rectTransform );
				Go.killAllTweensWithTarget( m_lightObj[i] );
				var pos = ( Vector2 )m_posTbl[ Random.Range( 0, m_posTbl.Length ) ];
				pos.x = Random.Range(pos.x - 50, pos.x + 50);
				int typeNum = Random.Range( 0, m_sprLight.Length );
				// Integer Random.Range excludes its upper bound, so typeNum is 0 to 2 and there
				// are 2 or 3 blinks.
				int durationNum = Random.Range( 2, 4 );

				m_lightObj[i].rectTransform.localScale = new Vector3( 0.5f, 0.5f, 1 );
				m_lightObj[i].rectTransform.localPosition = pos;
				m_lightObj[i].sprite = m_sprLight[typeNum];
				// SetNativeSize sizes the rect to the sprite, and the 0.5 scale set above halves
				// it.
				m_lightObj[i].SetNativeSize();
				m_lightObj[i].color = colClear;
				m_lightObj[i].enabled = true;
				timeRate = timeRatePack[typeNum];

				//点滅回数
				for (int j = 0; j < durationNum; ++j)
				{
					if (typeNum == 0) {
						// Only type 0 pulses: it grows back to 0.5 in the first half of each blink
						// and shrinks to 0.3 in the second.
						Go.to( m_lightObj[i].rectTransform, 1.0f * timeRate, new GoTweenConfig().scale( new Vector3( 0.5f, 0.5f, 1 ), false ).setDelay( j * 2 * timeRate ) );
						Go.to( m_lightObj[i].rectTransform, 1.0f * timeRate, new GoTweenConfig().scale( new Vector3( 0.3f, 0.3f, 1 ), false ).setEaseType(GoEaseType.QuadIn).setDelay( (1 + j * 2) * timeRate ) );
					}
					// 点滅する
					Go.to( m_lightObj[i], 1.0f * timeRate, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuadOut).setDelay( j * 2 * timeRate ).onComplete((AbstractGoTween ab) => {
						// Each blink fades in for timeRate seconds, and its completion fades out
						// for the same time, filling a 2 × timeRate slot.
						var tween = ( GoTween )ab;
						// 消えていく
						Go.to( ( Image )tween.target, 1.0f * timeRate, new GoTweenConfig().colorProp("color", colClear, false).setEaseType(GoEaseType.QuadIn) );
					}) );
				}
				// For type 1 with 3 blinks, the light rises 300 units over 3 × 2 × 2.5 = 15
				// seconds, matching the total blink time.
				pos.y += 100 * durationNum;
				Go.to( m_lightObj[i].rectTransform, durationNum * 2 * timeRate, new GoTweenConfig().localPosition( pos, false ).setEaseType(GoEaseType.Linear).onComplete((AbstractGoTween AbstractGoTween) => {
					var tween = ( GoTween )AbstractGoTween;
					RectTransform rt = (RectTransform)tween.target;
					Image image = rt.GetComponent<Image>();
					image.enabled = false;
				}) );
				// One light is spawned per call at most, and none if all 32 are enabled.
				break;
			}
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

// アタッチオブジェクトにImageが必要
// TextureタイプはSprite(2D and UI)に設定してください
// ImageのType filled or SlicedをFilledにしてください
public class ImageGauge : MonoBehaviour
{
	private Image m_image;	// このスクリプトをアタッチしたオブジェクトのImageを入れておく
	private int m_max;		// MAX値を決めておく
	private int m_num;		// 現在値
	private float m_allTime = 10f;

	// Use this for initialization
	void Start ()
	{
		// Start resets the max to 1 and the value to 0, and m_image is only set here, so call Init
		// and SetNum after Start.
		m_image = GetComponent<Image>();
		m_max = 1;
		m_num = 0;
	}

	// 初期化
	public void Init( int max, int num )
	{
		SetMax( max );
		// 保存値と異なる値にしておき、SetNumで必ずゲージを反映させる
		m_num = ~num;
		SetNum( num, 0, true);
	}

	// 最大値の初期化
	public void SetMax(int max)
	{
		m_max = max;
	}

	/// <summary>
	/// ゲージをセットする
	/// </summary>
	/// <param name="num">新しい値</param>
	/// <param name="delay">更新するまでにかかる時間</param>
	/// <param name="isAnime">アニメーション状に変化させるか否か</param>
	public void SetNum( int num, float delay, bool isAnime = true )
	{
		// An unchanged value does nothing, even if a different delay is passed.
		if (m_num != num)
		{
			m_num = num;

			float endFillAmount = (float)m_num / (float)m_max;
			float time;
			if (isAnime)
			{
				// Duration is proportional to the distance moved: the full gauge takes m_allTime
				// (10 s), so 0.2 to 0.7 takes 5 s. It is measured from the current fillAmount,
				// which may be mid-tween.
				time = (m_image.fillAmount - endFillAmount) * m_allTime;
				if (0 > time)
				{
					time = -time;
				}

				if (time == 0f)
				{
					// Zero distance still gets a minimal tween so the new fill is applied through
					// the same path.
					time = 0.01f;
				}
			}
			else
			{
				time = 0.01f;
			}
			
			Go.killAllTweensWithTarget(m_image);
			Go.to(m_image, time,
				  new GoTweenConfig()
					.floatProp("fillAmount", endFillAmount)
					.setDelay( delay )
				 );
		}
	}
    
	// 編集中かどうか
	public bool IsUpdate()
	{
		// Also true while a tween is still waiting out its delay.
		return Go.tweensWithTarget(m_image).Count >0 ;
	}

	// fillAmount : ゲージ量
}

/*
 * Plays, pauses and stops every ParticleSystem found under this object as one unit, gathered once
 * in Awake. Play with a nonzero delay stops them all and lets Update count the delay down before
 * starting them. Update destroys the object once no system is playing or paused and no delay is
 * pending.
 */
using UnityEngine;

public class PtclAControler : MonoBehaviour {

	//パーティクルシステム保持配列
	private ParticleSystem[] m_PS;

	//終了後にDestroy
	private bool m_isComDestroy;

	//再生までのDelaytime
	private float m_delay;

	private void Awake()
	{
		//子コンポーネントからパーティクルシステムを取得する
		m_PS = GetComponentsInChildren<ParticleSystem>();
		// Starts true and nothing in this class clears it, so the object always removes itself
		// after playback ends.
		m_isComDestroy = true;
		m_delay = 0.0f;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		//delayの処理
		if(m_delay > 0.0f)
		{
			m_delay -= Time.deltaTime;
			if(m_delay <= 0.0f)
			{
				// Clamping to exactly 0 lets Play(0.0f) take the immediate branch and lets the
				// destroy check below, which needs m_delay == 0, pass.
				m_delay = 0.0f;
				Play(0.0f);
			}
		}

		//終了後Destroyフラグがたってるなら再生終了後にゲームオブジェクトを破棄する
		if(m_isComDestroy && m_delay == 0.0f && !IsPlaying() && !IsPause())
		{
			GameObject.Destroy(gameObject);
		}
	}

	public void Play(float delay)
	{
		// Only an exact 0 plays at once; any other value, negative included, stops the systems and
		// stores it as the countdown.
		if(delay == 0.0f)
		{
			//保持しているパーティクルを再生する
			for(int i=0;i<m_PS.Length;i++)
			{
				m_PS[i].Play();
			}
		}
		else
		{
			//一旦止めて、、、
			for(int i=0;i<m_PS.Length;i++)
			{
				m_PS[i].Stop();
			}
			m_delay = delay;
		}
	}

	public bool IsPlaying()
	{
		for(int i=0;i<m_PS.Length;i++)
		{
			// True as soon as any one system is playing, so the group counts as finished only when
			// all have stopped.
			if(m_PS[i].isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	public void Pause()
	{
		for(int i=0;i<m_PS.Length;i++)
		{
			m_PS[i].Pause();
		}
	}

	public bool IsPause()
	{
		for(int i=0;i<m_PS.Length;i++)
		{
			if(m_PS[i].isPaused)
			{
				return true;
			}
		}
		return false;
	}

	public void Stop()
	{
		for(int i=0;i<m_PS.Length;i++)
		{
			m_PS[i].Stop();
		}
	}
}

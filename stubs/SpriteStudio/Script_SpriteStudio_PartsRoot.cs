// Stand-in for SpriteStudio 5 Player's Script_SpriteStudio_PartsRoot (an animation renderer): the
// animation state only, drawing nothing. There is no animation data, so every animation is taken
// as FrameCount frames long at FramePerSecond (times the play rate): a play of N times ends
// N * FrameCount frames after it starts, on a frame update, and then calls FunctionPlayEnd.
// No animation is known by name (AnimationGetIndexNo gives -1), and labels and frame offsets are
// not applied.
using UnityEngine;

public class Script_SpriteStudio_PartsRoot : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE = -1,
	}

	// Returning false destroys the animation's object.
	public delegate bool FunctionCallBackPlayEnd(GameObject objectControl);

	public const int FrameCount = 10;
	public const float FramePerSecond = 30.0f;

	public Material[] TableMaterial;

	public FunctionCallBackPlayEnd FunctionPlayEnd;

	private int m_animationNo = 0;
	private int m_playTimes = 0;
	private float m_rateSpeed = 1.0f;
	private float m_frame = 0.0f;
	private int m_loopsDone = 0;
	private bool m_isPlaying = false;
	private bool m_isPaused = false;
	private int m_mainLoopCount = 0;
	private float m_rateOpacity = 1.0f;

	public int AnimationNo
	{
		get { return m_animationNo; }
	}

	// 0 plays until stopped.
	public int PlayTimes
	{
		get { return m_playTimes; }
	}

	public float FrameNoNow
	{
		get { return m_frame; }
	}

	// Frame updates made since the object started.
	public int MainLoopCount
	{
		get { return m_mainLoopCount; }
	}

	public float RateOpacity
	{
		get { return m_rateOpacity; }
		set { m_rateOpacity = value; }
	}

	public int AnimationGetIndexNo(string AnimationName)
	{
		return -1;
	}

	// -1 (and 0 for the rate) keep the current value of that setting.
	public bool AnimationPlay(int No = -1, int TimesPlay = -1, int FrameInitial = -1, float RateSpeed = 0.0f, PlayStyle KindStylePlay = PlayStyle.NO_CHANGE, string LabelStart = "", int FrameOffsetStart = int.MinValue, string LabelEnd = "", int FrameOffsetEnd = int.MaxValue)
	{
		if (No >= 0)
			m_animationNo = No;
		if (TimesPlay >= 0)
			m_playTimes = TimesPlay;
		if (RateSpeed != 0.0f)
			m_rateSpeed = RateSpeed;
		m_frame = FrameInitial >= 0 ? System.Math.Min(FrameInitial, FrameCount - 1) : 0.0f;
		m_loopsDone = 0;
		m_isPlaying = true;
		m_isPaused = false;
		return true;
	}

	public void AnimationStop()
	{
		m_isPlaying = false;
		m_isPaused = false;
	}

	public bool AnimationPause(bool FlagSwitch)
	{
		if (!m_isPlaying)
			return false;
		m_isPaused = FlagSwitch;
		return true;
	}

	public bool AnimationCheckPlay()
	{
		return m_isPlaying;
	}

	public bool AnimationCheckPause()
	{
		return m_isPaused;
	}

	private void Update()
	{
		m_mainLoopCount++;
		if (!m_isPlaying || m_isPaused)
			return;

		m_frame += Time.deltaTime * FramePerSecond * System.Math.Abs(m_rateSpeed);
		while (m_frame >= FrameCount)
		{
			m_frame -= FrameCount;
			m_loopsDone++;
			if (m_playTimes > 0 && m_loopsDone >= m_playTimes)
			{
				m_frame = FrameCount - 1;
				m_isPlaying = false;
				if (FunctionPlayEnd != null && !FunctionPlayEnd(gameObject))
					Destroy(gameObject);
				return;
			}
		}
	}
}

using System.Collections.Generic;

/// <summary>
/// BGMのループ位置
/// Loop points in seconds by BGM name. A name without an entry loops the whole clip: it starts
/// again from 0 when it stops at its end.
/// </summary>
public class BGM_LOOP
{
	private class LoopPos
	{
		public float m_start;
		public float m_end;
	}

	// The per-track loop points are not in the repository; tracks without one loop whole.
	private Dictionary<string, LoopPos> m_loopTable = new Dictionary<string, LoopPos>();

	public float GetBgmLoopPosStart(string name)
	{
		LoopPos pos;
		if (m_loopTable.TryGetValue(name, out pos))
		{
			return pos.m_start;
		}
		return 0.0f;
	}

	public float GetBgmLoopPosEnd(string name)
	{
		LoopPos pos;
		if (m_loopTable.TryGetValue(name, out pos))
		{
			return pos.m_end;
		}
		return float.MaxValue;
	}
}

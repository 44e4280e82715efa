/// <summary>
/// BGMのループ位置
/// Loop points in seconds by BGM name. The per-track loop points are not in the repository, so every track
/// loops the whole clip: it starts again from 0 when it stops at its end.
/// </summary>
public class BGM_LOOP
{
	public float GetBgmLoopPosStart(string name)
	{
		return 0.0f;
	}

	public float GetBgmLoopPosEnd(string name)
	{
		return float.MaxValue;
	}
}

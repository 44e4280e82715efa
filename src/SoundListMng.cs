using UnityEngine;
using System.Collections.Generic;

//------------------------------------
//サウンドリスト管理
//------------------------------------
/// <summary>
/// Clip slots of SoundManager's SE, BGM and voice lists. Each list names its folder under
/// "Sound/" in m_rootDirName before calling base.Awake. When every slot is used, a new clip
/// takes the slot of the oldest clip at or below m_baseLevel, so the two BGM slots hold the
/// playing track and the one before it.
/// </summary>
public class SoundListMng<T> : ResourcesMng<T, AudioClip> where T : MonoBehaviour
{
	// 読み込むフォルダ(例 "Sound/SE/")
	protected string m_rootDirName = string.Empty;
	/// <summary>
	/// Level released at every scene change (MainSceneBase.ChangeSceneExec): the default -1 loads
	/// and the level 0 ones of PlaySEAsync/PlayVoiceAsync; the keep levels above it stay.
	/// </summary>
	public int m_baseLevel = 0;

	// 読み込んだ順のスロット
	private List<int> m_loadOrder = new List<int>();

	//初期化
	protected new void Awake()
	{
		SetRootDir(m_rootDirName);
		base.Awake();
	}

	protected override int GetEmptyIndex()
	{
		int index = base.GetEmptyIndex();
		if (index == -1)
		{
			// 一番古いものを入れ替える
			foreach (int i in m_loadOrder)
			{
				if (m_pBuf[i].m_enable && m_pBuf[i].m_level <= m_baseLevel)
				{
					ReleaseData(i);
					index = i;
					break;
				}
			}
		}
		if (index != -1)
		{
			m_loadOrder.Remove(index);
			m_loadOrder.Add(index);
		}
		return index;
	}

	//全開放
	public void AllRelease()
	{
		for (int i = 0; i < WORK_MAX; ++i)
		{
			if (m_pBuf[i].m_enable)
			{
				ReleaseData(i);
			}
		}
	}
}

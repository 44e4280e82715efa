using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

//------------------------------------
//リソース管理の基底
//------------------------------------
/// <summary>
/// Holds loaded resources in WORK_MAX slots. A slot keeps the name it was loaded by, so loading
/// the same name again returns the same slot. Each slot has a keep level: AllReleaseLevel(level)
/// releases every slot whose level is at or below the given one, so the default -1 slots go at
/// every scene change and the higher keep levels (GameDefine.RE_KEEP_LEVEL_*) stay until released
/// by their own level.
/// </summary>
public class ResourcesMng<T, TRes> : SingletonMonoBehaviour<T> where T : MonoBehaviour where TRes : UnityEngine.Object
{
	//------------------------------------
	//一つ分のデータ
	//------------------------------------
	public class ResWork
	{
		public TRes		m_data;
		public string	m_name;
		/// <summary>
		/// Pack (sprite sheet) the data came from; empty for a single resource.
		/// </summary>
		public string	m_packName;
		public int		m_level;
		public bool		m_enable;

		public ResWork()
		{
			Clear();
		}

		public void Clear()
		{
			m_data = null;
			m_name = string.Empty;
			m_packName = string.Empty;
			m_level = -1;
			m_enable = false;
		}

		//データのセット
		public void SetData(TRes data, string name, int level, string packName)
		{
			m_data = data;
			m_name = name;
			m_level = level;
			m_packName = (packName == null) ? string.Empty : packName;
			m_enable = true;
		}
	}

	//非同期読み込み待ち
	private class QueueWork
	{
		public string m_name;
		public Action<TRes> m_onComp;
		public int m_level;

		public QueueWork(string name, Action<TRes> onComp, int level)
		{
			m_name = name;
			m_onComp = onComp;
			m_level = level;
		}
	}

	/// <summary>
	/// Slot count; derived classes set it in their constructor or before base.Awake.
	/// </summary>
	protected int WORK_MAX = 64;
	protected ResWork[] m_pBuf;

	// 読み込み時にnameの前につけるフォルダ
	protected string m_rootDir = string.Empty;

	private Queue<QueueWork> m_queueLoad = new Queue<QueueWork>();
	private bool m_isQueueLoading = false;

	//初期化
	protected void Awake()
	{
		m_pBuf = new ResWork[WORK_MAX];
		for (int i = 0; i < WORK_MAX; ++i)
		{
			m_pBuf[i] = new ResWork();
		}
	}

	public void SetRootDir(string dir)
	{
		m_rootDir = dir;
	}

	//------------------------------------
	//パス
	//------------------------------------
	/// <summary>
	/// Path under Resources: the folders of GameDefine.RESOUSE_COM_FOLDER sit under "com/", the
	/// rest (LocalTex, ...) under the language root, e.g. "Sprite/Card/Card001" gives
	/// "com/Sprite/Card/Card001" and "LocalTex/Load/Loading" gives "ja/LocalTex/Load/Loading".
	/// </summary>
	protected string GetResourcePath(string name)
	{
		string path = m_rootDir + name;
		string top = path.Split('/')[0];
		if (Array.IndexOf(GameDefine.RESOUSE_COM_FOLDER, top) != -1)
		{
			return GameDefine.RESOURCE_ROOT_COM + path;
		}
		return GameDefine.RESOURCE_ROOT + path;
	}

	//------------------------------------
	//スロット
	//------------------------------------
	protected virtual int GetEmptyIndex()
	{
		for (int i = 0; i < WORK_MAX; ++i)
		{
			if (m_pBuf[i].m_enable == false)
			{
				return i;
			}
		}
		return -1;
	}

	protected int GetIndex(string name)
	{
		for (int i = 0; i < WORK_MAX; ++i)
		{
			if (m_pBuf[i].m_enable && m_pBuf[i].m_packName == string.Empty && m_pBuf[i].m_name == name)
			{
				return i;
			}
		}
		return -1;
	}

	private int GetPackIndex(string fileName, string name)
	{
		for (int i = 0; i < WORK_MAX; ++i)
		{
			if (m_pBuf[i].m_enable && m_pBuf[i].m_packName == fileName && m_pBuf[i].m_name == name)
			{
				return i;
			}
		}
		return -1;
	}

	// 読み込み済みを再利用する時は高い方のレベルで残す
	private void KeepLevel(int index, int level)
	{
		if (m_pBuf[index].m_level < level)
		{
			m_pBuf[index].m_level = level;
		}
	}

	// 空きスロットに登録
	private int SetWork(TRes data, string name, int level, string packName)
	{
		int index = GetEmptyIndex();
		if (index == -1)
		{
			Debug.LogError(typeof(T).Name + " WORK_MAX over! name:" + name);
			return -1;
		}
		m_pBuf[index].SetData(data, name, level, packName);
		return index;
	}

	//------------------------------------
	//読み込み
	//------------------------------------
	public int Load(string name, int level = -1)
	{
		int index = GetIndex(name);
		if (index != -1)
		{
			KeepLevel(index, level);
			return index;
		}

		TRes data = Resources.Load<TRes>(GetResourcePath(name));
		if (data == null)
		{
			Debug.LogWarning(typeof(T).Name + " Load Failed! name:" + GetResourcePath(name));
			return -1;
		}
		return SetWork(data, name, level, null);
	}

	/// <summary>
	/// Loads over a frame; the last value the coroutine yields is the slot index (-1 on failure),
	/// read by the caller through Current after it ends.
	/// </summary>
	public IEnumerator LoadAsync(string name, Action<TRes> onComp = null, int level = -1)
	{
		int index = GetIndex(name);
		if (index == -1)
		{
			yield return null;

			// 待っている間に読まれていたらそれを使う
			index = GetIndex(name);
			if (index == -1)
			{
				index = Load(name, level);
			}
		}
		if (index != -1)
		{
			KeepLevel(index, level);
			if (onComp != null)
			{
				onComp(m_pBuf[index].m_data);
			}
		}
		yield return index;
	}

	/// <summary>
	/// One resource of a pack: the sprite sheet under Resources whose sub-assets are named
	/// e.g. "battle2_13".
	/// </summary>
	public int LoadPack(string fileName, string name, int level = -1)
	{
		int index = GetPackIndex(fileName, name);
		if (index != -1)
		{
			KeepLevel(index, level);
			return index;
		}

		string path = GetResourcePath(fileName);
		TRes data = null;
		foreach (TRes res in Resources.LoadAll<TRes>(path))
		{
			if (res.name == name)
			{
				data = res;
				break;
			}
		}

		if (data == null)
		{
			Debug.LogWarning(typeof(T).Name + " LoadPack Failed! file:" + path + " name:" + name);
			return -1;
		}
		return SetWork(data, name, level, fileName);
	}

	/// <summary>
	/// Loads a resource kept by the server (banners and the like) into the cache under
	/// persistentDataPath, once per version, and reads the cached file through FileLoadThread.
	/// </summary>
	public IEnumerator LoadCacheAsync(string name, int version, Action<TRes> onComp, int level = -1)
	{
		int index = GetIndex(name);
		if (index == -1)
		{
			string cachePath = Application.persistentDataPath + "/" + GameDefine.RESOURCE_ROOT_CACHE
				+ Path.GetDirectoryName(name) + "/" + Path.GetFileNameWithoutExtension(name) + "_" + version + Path.GetExtension(name);
			if (!File.Exists(cachePath))
			{
				WWW www = new WWW(GameDefine.URL_DOMAIN_RES + GameDefine.RESOURCE_ROOT_CACHE + name + "?v=" + version);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
					File.WriteAllBytes(cachePath, www.bytes);
				}
				else
				{
					Debug.LogWarning(typeof(T).Name + " LoadCacheAsync Failed! name:" + name + " " + www.error);
				}
			}

			TRes data = null;
			if (File.Exists(cachePath))
			{
				FileLoadThread.LoadTask task = SingletonMonoBehaviour<FileLoadThread>.Instance.AddTask(cachePath);
				while (task.IsLoading())
				{
					yield return null;
				}
				if (task.state == FileLoadThread.TASK_STATE.SUCCESS)
				{
					data = CreateData(task.buf, Path.GetFileNameWithoutExtension(name));
				}
			}

			index = GetIndex(name);
			if (index == -1 && data != null)
			{
				index = SetWork(data, name, level, null);
			}
		}
		if (index != -1)
		{
			KeepLevel(index, level);
			if (onComp != null)
			{
				onComp(m_pBuf[index].m_data);
			}
		}
		yield return index;
	}

	// ファイルのデータから生成(画像とテキストのみ)
	private TRes CreateData(byte[] buf, string name)
	{
		if (typeof(TRes) == typeof(Texture2D) || typeof(TRes) == typeof(Sprite))
		{
			Texture2D tex = new Texture2D(2, 2);
			if (!tex.LoadImage(buf))
			{
				return null;
			}
			tex.name = name;
			if (typeof(TRes) == typeof(Texture2D))
			{
				return tex as TRes;
			}
			Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			spr.name = name;
			return spr as TRes;
		}
		if (typeof(TRes) == typeof(TextAsset))
		{
			TextAsset text = new TextAsset(Encoding.UTF8.GetString(buf));
			text.name = name;
			return text as TRes;
		}
		return null;
	}

	//------------------------------------
	//読み込み待ち行列
	//------------------------------------
	/// <summary>
	/// Queues a LoadAsync; queued loads run one after another.
	/// </summary>
	public void AddQueueLoadAsync(string name, Action<TRes> onComp = null, int level = -1)
	{
		m_queueLoad.Enqueue(new QueueWork(name, onComp, level));
		if (!m_isQueueLoading)
		{
			StartCoroutine(UpdateQueueLoad());
		}
	}

	public void ClearQueueLoadAsync()
	{
		m_queueLoad.Clear();
	}

	private IEnumerator UpdateQueueLoad()
	{
		m_isQueueLoading = true;
		while (m_queueLoad.Count > 0)
		{
			QueueWork work = m_queueLoad.Dequeue();
			yield return StartCoroutine(LoadAsync(work.m_name, work.m_onComp, work.m_level));
		}
		m_isQueueLoading = false;
	}

	//------------------------------------
	//取得
	//------------------------------------
	public TRes GetData(int index)
	{
		if (index < 0 || index >= WORK_MAX)
		{
			return null;
		}
		return m_pBuf[index].m_data;
	}

	public TRes GetData(string name)
	{
		return GetData(GetIndex(name));
	}

	public TRes GetLoad(string name, int level = -1)
	{
		return GetData(Load(name, level));
	}

	public TRes GetLoadPack(string fileName, string name, int level = -1)
	{
		return GetData(LoadPack(fileName, name, level));
	}

	//------------------------------------
	//開放
	//------------------------------------
	public virtual void ReleaseData(int index)
	{
		m_pBuf[index].Clear();
	}

	/// <summary>
	/// Releases every slot whose level is at or below level (e.g. -1 releases the scene's own
	/// loads, 1002 also those of the tutorial battle).
	/// </summary>
	public void AllReleaseLevel(int level)
	{
		for (int i = 0; i < WORK_MAX; ++i)
		{
			if (m_pBuf[i].m_enable && m_pBuf[i].m_level <= level)
			{
				ReleaseData(i);
			}
		}
	}
}

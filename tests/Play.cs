using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a fresh persistentDataPath, with the game server stand-in on a free port when it
/// asks for one; at its end every object is destroyed, as at the end of a run.
/// </summary>
public abstract partial class Play : IDisposable
{
	protected readonly string m_dir;
	GameServerStandIn.GameServer m_server;

	protected Play()
	{
		m_dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(m_dir, "persistent"));
	}

	protected GameServerStandIn.GameServer Server
	{
		get
		{
			if (m_server == null)
			{
				m_server = new GameServerStandIn.GameServer(Path.Combine(m_dir, "server"));
				m_server.Start(0);
				Environment.SetEnvironmentVariable("WWW_HOST", m_server.Host);
			}
			return m_server;
		}
	}

	/// <summary>Loads a scene as the player does; build makes the objects that the scene's file would hold.</summary>
	protected static void LoadScene(string name, Action build = null)
	{
		ScenePlayer.Install();
		ScenePlayer.SceneObjects = scene =>
		{
			if (scene == name && build != null)
			{
				build();
			}
		};
		SceneManager.LoadScene(name);
		EngineLoop.RunFrame();
	}

	/// <summary>The object at a path such as "Canvas/Window/Text" (made as needed), with the components asked for.</summary>
	protected static GameObject Make(string path, params Type[] components)
	{
		return Make(null, path, components);
	}

	/// <summary>The same below root (which may be inactive, as a prefab is).</summary>
	protected static GameObject Make(GameObject root, string path, params Type[] components)
	{
		Transform parent = root != null ? root.transform : null;
		GameObject go = null;
		foreach (string name in path.Split('/'))
		{
			Transform found = parent != null ? parent.Find(name) : (GameObject.Find(name) != null ? GameObject.Find(name).transform : null);
			go = found != null ? found.gameObject : new GameObject(name);
			if (parent != null)
			{
				go.transform.SetParent(parent, false);
			}
			parent = go.transform;
		}
		foreach (Type type in components)
		{
			if (go.GetComponent(type) == null)
			{
				go.AddComponent(type);
			}
		}
		return go;
	}

	protected static void Until(Func<bool> done, float seconds = 20f)
	{
		Assert.True(EngineLoop.RunUntil(done, seconds), "timed out");
	}

	/// <summary>A user the server knows, as user/create makes one, named and at tutoState (255: the tutorial cleared).</summary>
	protected GameServerStandIn.UserState ServerUser(string socialId, string name = "Player", int tutoState = 255)
	{
		GameServerStandIn.UserState user = Server.NewUser(socialId);
		user.data.name = name;
		user.data.tuto_state = tutoState;
		return user;
	}

	/// <summary>What an earlier run left on this device for user: its id and social id, and the game's save at tutoState
	/// with the server's master and resource versions (unless versions is false), then changed by more.</summary>
	protected void SaveOnDevice(GameServerStandIn.UserState user, int tutoState, bool versions = true, Action<SaveData> more = null)
	{
		UserData userData = new UserData();
		userData.m_id = user.data.id;
		userData.m_social_id = user.social_id;
		new SaveDataCtroler<UserData>("UserData").Save(userData);
		SaveData save = new SaveData();
		save.m_PlayerData.m_tutoState = tutoState;
		if (versions)
		{
			save.m_AppVersion.m_versionMaster = Server.MasterVersion;
			save.m_AppVersion.m_versionResource = Server.ResourceVersion;
		}
		if (more != null)
		{
			more(save);
		}
		new SaveDataCtroler<SaveData>("GameData").Save(save);
	}

	/// <summary>A user known to the server at tutoState, saved on this device (the home tutorial seen once the tutorial
	/// is cleared, then changed by more) with all the master data.</summary>
	protected GameServerStandIn.UserState ReturningUser(string socialId, int tutoState = 255, Action<SaveData> more = null)
	{
		GameServerStandIn.UserState user = ServerUser(socialId, "Player", tutoState);
		SaveOnDevice(user, tutoState, true, save =>
		{
			save.m_PlayerData.m_tutoFlgHome = tutoState == 255;
			if (more != null)
			{
				more(save);
			}
		});
		WriteMasters();
		return user;
	}

	/// <summary>The server's master data as the master update leaves it on this device: the tables named, or all.</summary>
	protected void WriteMasters(params string[] tables)
	{
		string master = Path.Combine(Application.persistentDataPath, "master");
		Directory.CreateDirectory(master);
		if (tables.Length == 0)
		{
			tables = Directory.GetFiles(Server.MasterDir, "*.xml").Select(Path.GetFileNameWithoutExtension).ToArray();
		}
		foreach (string table in tables)
		{
			byte[] xml = File.ReadAllBytes(Path.Combine(Server.MasterDir, table + ".xml"));
			File.WriteAllText(Path.Combine(master, table + ".dat"), Encrypt.EncryptRJ256(GameDefine.ENC_KEY, GameDefine.ENC_IV, xml));
		}
	}

	/// <summary>The title logs the saved user in.</summary>
	protected static void TitleLogin()
	{
		LoadScene("TitleScene");
		Until(() => SingletonMonoBehaviour<UserDataAccessor>.Instance.IsSuccess());
	}

	/// <summary>The title of a first start, which makes a new user and goes on to FirstEntryScene; the user's id.</summary>
	protected int StartTitle()
	{
		Server.ToString();
		LoadScene("TitleScene");
		Until(() => SceneManager.GetActiveScene().name == "FirstEntryScene");
		return GameWork.UserData.m_id;
	}

	/// <summary>Runs routine on owner to its end.</summary>
	protected static void Run(MonoBehaviour owner, IEnumerator routine)
	{
		bool done = false;
		owner.StartCoroutine(Then(routine, () => done = true));
		Until(() => done);
	}

	static IEnumerator Then(IEnumerator routine, Action end)
	{
		yield return routine;
		end();
	}

	public void Dispose()
	{
		EngineLoop.Shutdown();
		// The game's statics outlive a scene; a new run starts them as the process does.
		WWW_Array.isVerCheck = 0;
		WWW_Wrapper.m_state = WWW_Wrapper.STATE.WAIT;
		ScenePlayer.SceneObjects = null;
		Resources.Prefabs.Clear();
		if (m_server != null)
		{
			m_server.Stop();
			Environment.SetEnvironmentVariable("WWW_HOST", null);
		}
		try { Directory.Delete(m_dir, true); } catch (IOException) { }
	}
}

using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a fresh persistentDataPath, with the game server stand-in on a free port when it
/// asks for one; at its end every object is destroyed, as at the end of a run.
/// </summary>
public abstract class Play : IDisposable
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

using System;
using System.IO;
using UnityEngine;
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

	protected static void Until(Func<bool> done, float seconds = 20f)
	{
		Assert.True(EngineLoop.RunUntil(done, seconds), "timed out");
	}

	public void Dispose()
	{
		EngineLoop.Shutdown();
		if (m_server != null)
		{
			m_server.Stop();
			Environment.SetEnvironmentVariable("WWW_HOST", null);
		}
		try { Directory.Delete(m_dir, true); } catch (IOException) { }
	}
}

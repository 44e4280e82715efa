/*
 * Starts the title twice: the first start must create exactly one server user and save it on the
 * device, and the second, after an engine shutdown, must log in as that user.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
	[Fact]
	public void FirstStartCreatesTheUserAndTheSecondLogsInAsTheSameUser()
	{
		Assert.Equal(0, Server.State.users.Count);
		int id = StartTitle();

		Assert.Equal(1, Server.State.users.Count);
		Assert.Equal(Server.State.users[0].data.id, id);
		Assert.Equal(Server.State.users[0].social_id, GameWork.UserData.m_social_id);
		Assert.Equal(id, SingletonMonoBehaviour<DB_T_UserData>.Instance.GetMine().id);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save/UserData")));
		EngineLoop.Shutdown();

		// Reusing the save means no second server user is created, so the count stays at one.
		Assert.Equal(id, StartTitle());
		Assert.Equal(1, Server.State.users.Count);
	}
}

// Stand-in for the Unity player: starts the scene of build index 0 and runs frames until
// Application.Quit.
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static int Main(string[] args)
	{
		ScenePlayer.Install();
		SceneManager.LoadScene(0);
		while (!EngineLoop.QuitRequested)
		{
			EngineLoop.RunFrame();
		}
		EngineLoop.Shutdown();
		return 0;
	}
}

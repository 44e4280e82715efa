// Stand-in for Unity's UnityEngine.SceneManagement: Scene, SceneManager (loads at the end of the frame), LoadSceneMode.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		string m_name;

		internal Scene(string name)
		{
			m_name = name;
		}

		public string name
		{
			get { return m_name ?? ""; }
		}
	}

	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	public class SceneManager
	{
		static Scene s_active = new Scene("");

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		// The load happens at the end of the current frame: every root not kept by DontDestroyOnLoad is destroyed.
		public static void LoadScene(string sceneName)
		{
			EngineLoop.QueueSceneLoad(sceneName);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			string[] names = EngineLoop.SceneNames;
			string name = sceneBuildIndex >= 0 && sceneBuildIndex < names.Length ? names[sceneBuildIndex] : "";
			EngineLoop.QueueSceneLoad(name);
		}

		internal static void SetActiveScene(string name)
		{
			s_active = new Scene(name);
		}

		internal static void RaiseSceneLoaded()
		{
			UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
			if (handlers == null)
				return;
			foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
			{
				try
				{
					h(s_active, LoadSceneMode.Single);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}

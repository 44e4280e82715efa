// Stand-in for Unity's UnityEngine.SceneManagement: Scene, SceneManager (loads at the end of the frame), LoadSceneMode.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		string m_name;
		int m_buildIndex;

		internal Scene(string name, int buildIndex)
		{
			m_name = name;
			m_buildIndex = buildIndex;
		}

		public string name
		{
			get { return m_name ?? ""; }
		}

		public int buildIndex
		{
			get { return m_buildIndex; }
		}
	}

	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	public class SceneManager
	{
		static Scene s_active = new Scene("", -1);

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return s_active;
		}

		// The load happens at the end of the current frame: every root not kept by DontDestroyOnLoad is destroyed.
		public static void LoadScene(string sceneName)
		{
			int index = Array.IndexOf(EngineLoop.SceneNames, sceneName);
			EngineLoop.QueueSceneLoad(sceneName, index);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			string[] names = EngineLoop.SceneNames;
			string name = sceneBuildIndex >= 0 && sceneBuildIndex < names.Length ? names[sceneBuildIndex] : "";
			EngineLoop.QueueSceneLoad(name, sceneBuildIndex);
		}

		internal static void SetActiveScene(string name, int index)
		{
			s_active = new Scene(name, index);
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

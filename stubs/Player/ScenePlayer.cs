// Stand-in for the Unity player's part in loading a scene: what each scene of this game holds for
// the shared code (scene files are not in the repository), and the scene's own script.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class ScenePlayer
{
	// Scenes whose script is named otherwise than the scene.
	static readonly Dictionary<string, string> s_sceneScripts = new Dictionary<string, string>
	{
		{ "BattleMain", "BattleMainScene" },
		{ "BattleMainTuto", "BattleMainTutoScene" },
		{ "DeckSceneTuto", "DeckTutoScene" },
	};

	/// <summary>Called after the shared objects and before the scene's script, with the scene's name:
	/// a test builds there the objects that the scene's file would hold.</summary>
	public static Action<string> SceneObjects;

	/// <summary>Called with the scene's script before its Awake (its object is inactive meanwhile): a test sets
	/// there the fields that the scene's file sets. Install clears it.</summary>
	public static Action<MonoBehaviour> SceneScript;

	// The build list is SCENE_INDEX in order; every loaded scene gets its objects.
	public static void Install()
	{
		SceneScript = null;
		EngineLoop.SceneNames = Enum.GetNames(typeof(SCENE_INDEX));
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		GameObject canvas = new GameObject("Canvas");
		canvas.transform.SetParent(new GameObject("GUI").transform, false);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<GraphicRaycaster>();
		// Fade and Loading find these in the scene before they fall back on their prefabs.
		GameObject fade = new GameObject("FadeObject");
		fade.transform.SetParent(canvas.transform, false);
		fade.AddComponent<Image>();
		GameObject loading = new GameObject("LoadingObject");
		loading.transform.SetParent(canvas.transform, false);
		foreach (string text in new[] { "Title", "Text" })
		{
			GameObject tips = new GameObject(text);
			tips.transform.SetParent(loading.transform, false);
			tips.AddComponent<Text>();
		}
		// MainSceneBase reads the input through the scene's GUI camera.
		GameObject camera = new GameObject("GUICamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<GUICamera>();
		if (SceneObjects != null)
		{
			SceneObjects(scene.name);
		}

		string name;
		if (!s_sceneScripts.TryGetValue(scene.name, out name))
		{
			name = scene.name;
		}
		Type script = typeof(MainSceneBase).Assembly.GetType(name);
		if (script == null || !typeof(MonoBehaviour).IsAssignableFrom(script))
		{
			Debug.Log("Scene " + scene.name + " has no script here; it loads empty.");
			return;
		}
		// The scene files hold the script on "GameMainObject" (units, dialogs and banners find the scene by that name).
		GameObject main = new GameObject("GameMainObject");
		Action<MonoBehaviour> setFields = SceneScript;
		main.SetActive(setFields == null);
		MonoBehaviour mb = (MonoBehaviour)main.AddComponent(script);
		if (setFields != null)
		{
			setFields(mb);
			main.SetActive(true);
		}
	}
}

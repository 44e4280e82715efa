// Stand-in for Unity's UnityEngine.Application: paths, platform, frame rate, OpenURL, Quit, LoadLevel.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Application
	{
		static int s_targetFrameRate = -1;

		// The folder named by PERSISTENT_DATA_PATH, or ./persistent; created on first use.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = "persistent";
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.Japanese; }
		}

		public static string version
		{
			get { return "1.0.0"; }
		}

		public static string unityVersion
		{
			get { return "5.6.0f3"; }
		}

		public static int targetFrameRate
		{
			get { return s_targetFrameRate; }
			set { s_targetFrameRate = value; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			EngineLoop.OpenedURLs.Add(url);
		}

		public static void Quit()
		{
			EngineLoop.RequestQuit();
		}

		[Obsolete("Use SceneManager.GetActiveScene")]
		public static string loadedLevelName
		{
			get { return SceneManager.GetActiveScene().name; }
		}

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(string name)
		{
			SceneManager.LoadScene(name);
		}

		[Obsolete("Use SceneManager.LoadScene")]
		public static void LoadLevel(int index)
		{
			SceneManager.LoadScene(index);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
	}

}

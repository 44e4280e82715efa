// Stand-in for Unity's UnityEngine.Application: paths, platform, frame rate, OpenURL, Quit, loadedLevelName.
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
			// The platform is always LinuxPlayer in this stub, while Unity reports the platform
			// the player actually runs on.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static SystemLanguage systemLanguage
		{
			// The language is always Japanese here, while Unity reads it from the operating
			// system.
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

		/// <summary>
		/// Nothing is opened: the URL is logged and added to EngineLoop.OpenedURLs for tests to
		/// inspect.
		/// </summary>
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
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		LinuxPlayer = 13,
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Spanish = 34,
	}

}

// Stand-in for Unity's UnityEngine.Resources. There is no art here: art types come back as blank placeholders
// named after the path; a TextAsset is read from the folder RESOURCES_PATH (default ./Resources) if a file exists;
// anything else (a prefab) is null, as Unity gives for a missing asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };

		/// <summary>Stand-in only: the repository holds no prefab, so a test registers here, by path, the
		/// objects that a prefab would hold; Load gives them back (a prefab registered as an inactive object).</summary>
		public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object prefab;
			if (Prefabs.TryGetValue(path, out prefab))
				return prefab;
			return LoadTextAsset(path);
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object prefab;
			if (Prefabs.TryGetValue(path, out prefab) && systemTypeInstance.IsInstanceOfType(prefab))
				return prefab;
			if (systemTypeInstance == typeof(Object))
				return LoadTextAsset(path);
			if (typeof(TextAsset).IsAssignableFrom(systemTypeInstance))
				return LoadTextAsset(path);
			return Placeholder(path, systemTypeInstance);
		}

		// Only text files can be listed (there is no art): the TextAssets in the folder, for TextAsset or Object.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> ret = new List<T>();
			if (typeof(T) != typeof(Object) && !typeof(T).IsAssignableFrom(typeof(TextAsset)))
				return ret.ToArray();
			string dir = Path.Combine(ResourcesRoot(), path);
			if (!Directory.Exists(dir))
				return ret.ToArray();
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Array.IndexOf(s_textExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0)
					continue;
				TextAsset t = new TextAsset();
				t.m_bytes = File.ReadAllBytes(file);
				t.name = Path.GetFileNameWithoutExtension(file);
				ret.Add((T)(Object)t);
			}
			return ret.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		// A blank art asset of the asked type; null for other types.
		internal static Object Placeholder(string path, Type type)
		{
			Object o = null;
			if (type == typeof(Sprite))
				o = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
			else if (type == typeof(Texture2D) || type == typeof(Texture))
				o = new Texture2D(1, 1);
			else if (type == typeof(AudioClip))
				o = new AudioClip();
			else if (type == typeof(Material))
				o = new Material(Shader.Find("Sprites/Default"));
			else if (type == typeof(RuntimeAnimatorController))
				o = new RuntimeAnimatorController();
			if (o != null)
				o.name = Path.GetFileName(path);
			return o;
		}

		static string ResourcesRoot()
		{
			string root = Environment.GetEnvironmentVariable("RESOURCES_PATH");
			return string.IsNullOrEmpty(root) ? "Resources" : root;
		}

		static TextAsset LoadTextAsset(string path)
		{
			string root = ResourcesRoot();
			foreach (string ext in s_textExtensions)
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file))
				{
					TextAsset t = new TextAsset();
					t.m_bytes = File.ReadAllBytes(file);
					t.name = Path.GetFileName(path);
					return t;
				}
			}
			return null;
		}
	}
}

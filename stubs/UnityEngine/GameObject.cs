// Stand-in for Unity's UnityEngine.GameObject: name, active state, Find, Add/GetComponent(s), tag, layer, transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		string m_tag = "Untagged";
		int m_layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineLoop.Register(this);
		}

		// For Instantiate: no Transform yet, no lifecycle.
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			EngineLoop.Register(this);
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_tag; }
			// Any string is stored here; Unity throws when the tag is not defined.
			set { m_tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
		}

		public int layer
		{
			get { return m_layer; }
			// Any int is stored here; Unity accepts only layers 0 to 31 and reports an error
			// otherwise.
			set { m_layer = value; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed)
					return false;
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
				return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now)
				EngineLoop.ActivationChanged(this, now);
		}

		// Find --------------------------------------------------------------

		// By name, or by a path "a/b/c" ("/a/b" from a root); active objects only.
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.m_transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.m_parent;
					if (t == null || t.name != parts[i])
					{
						ok = false;
						break;
					}
				}
				if (ok && fromRoot && t.m_parent != null)
					ok = false;
				if (ok)
					return go;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unity also adds a collider and gives the mesh its primitive shape; here no collider
			// is added and the mesh is empty.
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			return go;
		}

		// Components --------------------------------------------------------

		public Component AddComponent(Type componentType)
		{
			return EngineLoop.AddComponent(this, componentType);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)EngineLoop.AddComponent(this, typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T)
					return (T)(object)c;
			return default(T);
		}

		static void Collect<T>(GameObject go, List<T> into)
		{
			foreach (Component c in go.m_components)
				if (!c.m_destroyed && c is T)
					into.Add((T)(object)c);
		}

		static void CollectInChildren<T>(GameObject go, List<T> into, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			Collect(go, into);
			foreach (Transform child in go.m_transform.m_children.ToArray())
				CollectInChildren(child.m_gameObject, into, includeInactive);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> ret = new List<T>();
			CollectInChildren(this, ret, includeInactive);
			return ret.ToArray();
		}

	}

}

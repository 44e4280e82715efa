// Stand-in for Unity's UnityEngine.Object: Unity's null rule, Instantiate, Destroy, DontDestroyOnLoad, FindObject(s)OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextInstanceID;

		int m_instanceID = --s_nextInstanceID;
		string m_name = "";
		internal bool m_destroyed;

		public Object()
		{
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_instanceID;
		}

		public override string ToString()
		{
			return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override int GetHashCode()
		{
			return m_instanceID;
		}

		// A destroyed object compares equal to null, as in Unity.
		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		// Instantiate -------------------------------------------------------

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)ObjectCloner.Clone(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)ObjectCloner.Clone(original, null, true, position, rotation);
		}

		// Destroy -----------------------------------------------------------

		// Destroys at the end of the frame (or after t seconds).
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj))
				return;
			EngineLoop.QueueDestroy(obj, t);
		}

		[Obsolete("use Object.Destroy instead.")]
		public static void DestroyObject(Object obj, float t = 0f)
		{
			Destroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (IsNull(go) && target is Component && !IsNull(target))
				go = ((Component)target).gameObject;
			if (IsNull(go))
				return;
			// A child's root is marked here; Unity instead logs a warning that DontDestroyOnLoad
			// only works for root objects.
			Transform root = go.transform;
			while (root.parent != null)
				root = root.parent;
			root.gameObject.m_dontDestroyOnLoad = true;
		}

		// Find --------------------------------------------------------------

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineLoop.FindAll(type, false))
				return o;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return EngineLoop.FindAll(type, false).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> all = EngineLoop.FindAll(typeof(T), false);
			T[] ret = new T[all.Count];
			for (int i = 0; i < all.Count; i++)
				ret[i] = (T)all[i];
			return ret;
		}

		internal Object ShallowClone()
		{
			Object o = (Object)MemberwiseClone();
			o.m_instanceID = --s_nextInstanceID;
			o.m_destroyed = false;
			return o;
		}
	}
}

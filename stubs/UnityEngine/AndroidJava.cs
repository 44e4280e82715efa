// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass/AndroidJavaRunnable: no Java here, every call does nothing
// (an AndroidJavaObject asked for comes back as another empty one).
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		static T Empty<T>(string name)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(name);
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Empty<T>(methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Empty<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Empty<T>(fieldName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Listeners added from code are not serialized (Instantiate does not copy them), as in Unity.
		[NonSerialized]
		internal List<Delegate> m_calls = new List<Delegate>();

		public void RemoveAllListeners()
		{
			m_calls.Clear();
		}

		internal void Add(Delegate call)
		{
			m_calls.Add(call);
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in m_calls.ToArray())
				call();
		}
	}

	// Abstract in Unity; usable here.
	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_calls.ToArray())
				call(arg0);
		}
	}
}

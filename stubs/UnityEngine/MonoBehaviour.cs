// Stand-in for Unity's UnityEngine.MonoBehaviour (lifecycle found by reflection, coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Lifecycle state kept by EngineLoop.
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineLoop.FindMethod(GetType(), methodName, value != null ? 1 : -1);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : new object[0];
			IEnumerator routine = m.Invoke(this, args) as IEnumerator;
			if (routine == null)
				return null;
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutines(this, c => ReferenceEquals(c, routine));
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal EngineLoop.Wait m_wait;
		internal int m_waitFrame;
		internal float m_waitUntil;
		internal Coroutine m_waitFor;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A yield that waits while keepWaiting is true; as an IEnumerator it runs inside the coroutine that yields it.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	// Everything here completes at once: isDone is true.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone
		{
			get { return true; }
		}
	}
}

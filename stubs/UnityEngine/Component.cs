// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: only the members the game calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject
		{
			get { return m_gameObject; }
		}

		public Transform transform
		{
			get { return m_gameObject == null ? null : m_gameObject.transform; }
		}

		public override string name
		{
			get { return m_gameObject == null ? base.name : m_gameObject.name; }
			set { if (m_gameObject == null) base.name = value; else m_gameObject.name = value; }
		}

		public string tag
		{
			get { return m_gameObject.tag; }
		}

		public T GetComponent<T>()
		{
			return m_gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				EngineLoop.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && m_gameObject != null && !m_destroyed && m_gameObject.activeInHierarchy; }
		}
	}
}

// Stand-in for Unity's UnityEngine.Transform and UnityEngine.RectTransform: hierarchy, child paths, position, rotation, scale, rect.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform()
		{
		}

		internal virtual Vector3 GetLocalPosition()
		{
			return m_localPosition;
		}

		internal virtual void SetLocalPosition(Vector3 v)
		{
			m_localPosition = v;
		}

		// Local values --------------------------------------------------------

		public Vector3 localPosition
		{
			get { return GetLocalPosition(); }
			set { SetLocalPosition(value); }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		// World values: world = parent world + parent rotation * (parent scale * local) ------

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Multiplies the scales axis by axis and ignores rotation; Unity derives lossyScale
			// from the world matrix, so under a rotated parent with non-uniform scale the two can
			// differ.
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return Matrix4x4.TRS(position, rotation, lossyScale); }
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Quaternion q = Quaternion.Inverse(rotation);
				Vector3 s = lossyScale;
				return Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Div(1f, s.x), Div(1f, s.y), Div(1f, s.z)))
					* Matrix4x4.TRS(q * (Vector3.zero - position), q, Vector3.one);
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public void LookAt(Transform target)
		{
			if (target != null)
				LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// Hierarchy -----------------------------------------------------------

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, m_parent))
				return;
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("SetParent: the new parent is a child of " + name);
				return;
			}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null)
				parent.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				if (parent == null)
					m_localScale = ws;
				else
				{
					Vector3 ps = parent.lossyScale;
					m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				}
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive)
				EngineLoop.ActivationChanged(gameObject, nowActive);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent)
				if (ReferenceEquals(t, parent))
					return true;
			return false;
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count)
				throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}

		// Path "a/b/c" below this transform; inactive children included, as in Unity.
		public Transform Find(string n)
		{
			// A null path gives null here; Unity throws ArgumentNullException.
			if (n == null)
				return null;
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in t.m_children)
				{
					if (c.name == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		[Obsolete("FindChild has been deprecated. Use Transform.Find instead")]
		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here; Unity reorders it among the scene's root
			// objects.
			if (m_parent == null)
				return;
			List<Transform> list = m_parent.m_children;
			list.Remove(this);
			if (index < 0)
				index = 0;
			if (index > list.Count)
				index = list.Count;
			list.Insert(index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		// Index-based, as Unity's: children may move during the loop.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_children.Count; i++)
				yield return m_children[i];
		}

		internal virtual void CopyFrom(Transform src)
		{
			m_localPosition = src.m_localPosition;
			m_localRotation = src.m_localRotation;
			m_localScale = src.m_localScale;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_sizeDelta = new Vector2(100f, 100f);
		Vector2 m_anchoredPosition;
		float m_z;

		// The point of the parent rect that anchoredPosition is measured from.
		Vector2 AnchorReference()
		{
			RectTransform pr = m_parent as RectTransform;
			if (pr == null)
				return Vector2.zero;
			Rect r = pr.rect;
			Vector2 min = new Vector2(r.x + r.width * m_anchorMin.x, r.y + r.height * m_anchorMin.y);
			Vector2 max = new Vector2(r.x + r.width * m_anchorMax.x, r.y + r.height * m_anchorMax.y);
			return min + Vector2.Scale(max - min, m_pivot);
		}

		Vector2 ParentSize()
		{
			RectTransform pr = m_parent as RectTransform;
			return pr == null ? Vector2.zero : pr.rect.size;
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 r = AnchorReference();
			return new Vector3(r.x + m_anchoredPosition.x, r.y + m_anchoredPosition.y, m_z);
		}

		internal override void SetLocalPosition(Vector3 v)
		{
			Vector2 r = AnchorReference();
			m_anchoredPosition = new Vector2(v.x - r.x, v.y - r.y);
			m_z = v.z;
		}

		public Vector2 anchoredPosition
		{
			get { return m_anchoredPosition; }
			set { m_anchoredPosition = value; }
		}

		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(m_anchoredPosition.x, m_anchoredPosition.y, m_z); }
			set
			{
				m_anchoredPosition = new Vector2(value.x, value.y);
				m_z = value.z;
			}
		}

		public Vector2 sizeDelta
		{
			get { return m_sizeDelta; }
			set { m_sizeDelta = value; }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = Vector2.Scale(ParentSize(), m_anchorMax - m_anchorMin) + m_sizeDelta;
				return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
			}
		}

		internal override void CopyFrom(Transform src)
		{
			base.CopyFrom(src);
			RectTransform rt = src as RectTransform;
			if (rt == null)
				return;
			m_anchorMin = rt.m_anchorMin;
			m_anchorMax = rt.m_anchorMax;
			m_pivot = rt.m_pivot;
			m_sizeDelta = rt.m_sizeDelta;
			m_anchoredPosition = rt.m_anchoredPosition;
			m_z = rt.m_z;
		}
	}
}

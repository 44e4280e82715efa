// Stand-in part of Unity's Object.Instantiate: copies a GameObject with its children and components.
// Fields are copied as Unity serializes them (public or [SerializeField], of serializable types; the stand-ins'
// own fields too), and references to objects inside the copied hierarchy are remapped to their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		sealed class RefComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object x, Object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(Object o)
			{
				return RuntimeHelpers.GetHashCode(o);
			}
		}

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			if (srcGo == null && original is Component)
				srcGo = ((Component)original).gameObject;
			if (srcGo == null)
			{
				// A member-by-member copy: lists and class objects stay shared with the original,
				// where Unity gives the copy its own serialized data.
				Object copy = original.ShallowClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefComparer());
			GameObject clone = CloneTree(srcGo, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);

			Transform src = srcGo.transform;
			Transform dst = clone.transform;
			if (parent != null)
			{
				dst.m_parent = parent;
				parent.m_children.Add(dst);
				if (worldSpace)
				{
					dst.position = src.position;
					dst.rotation = src.rotation;
				}
			}
			else
			{
				// As Unity: a root copy takes the original's world position, rotation and scale.
				Vector3 wp = src.position;
				dst.m_localRotation = src.rotation;
				dst.m_localScale = src.lossyScale;
				dst.position = wp;
			}
			if (position.HasValue)
				dst.position = position.Value;
			if (rotation.HasValue)
				dst.rotation = rotation.Value;
			clone.name = srcGo.name + "(Clone)";
			// A prefab registered in Resources.Prefabs is kept inactive out of the scene; its copy starts active, as a prefab's does.
			if (Resources.Prefabs.ContainsValue(srcGo))
				clone.m_activeSelf = true;

			if (clone.activeInHierarchy)
				EngineLoop.ActivateTree(clone);
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, true);
			go.m_activeSelf = src.m_activeSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			foreach (Component c in src.m_components)
			{
				if (c.m_destroyed)
					continue;
				Component nc;
				if (c is Transform)
				{
					Transform t = c is RectTransform ? new RectTransform() : new Transform();
					t.CopyFrom((Transform)c);
					go.m_transform = t;
					nc = t;
				}
				else
				{
					try
					{
						nc = (Component)Activator.CreateInstance(c.GetType(), true);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException ?? e);
						continue;
					}
					if (c is Behaviour)
						((Behaviour)nc).m_enabled = ((Behaviour)c).m_enabled;
					if (nc is MonoBehaviour)
						EngineLoop.RegisterBehaviour((MonoBehaviour)nc);
				}
				nc.m_gameObject = go;
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.m_transform.m_children)
			{
				if (child.m_gameObject.m_destroyed)
					continue;
				GameObject cc = CloneTree(child.m_gameObject, map);
				cc.m_transform.m_parent = go.m_transform;
				go.m_transform.m_children.Add(cc.m_transform);
			}
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerializedField(f))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
				return false;
			bool declaredHere = f.DeclaringType.Assembly == typeof(Object).Assembly;
			if (!f.IsPublic && !declaredHere && !f.IsDefined(typeof(SerializeField), true))
				return false;
			// Backing fields of auto-properties are skipped even when marked [field:
			// SerializeField], which Unity serializes.
			if (f.Name.EndsWith(">k__BackingField") && !declaredHere)
				return false;
			return IsSerializableType(f.FieldType, 0);
		}

		static bool IsSerializableType(Type t, int depth)
		{
			if (depth > 3)
				return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), depth + 1);
			// Nested lists, and arrays of lists, pass this check; Unity serializes no collection
			// whose elements are themselves collections.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
				return true;
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
				return false;
			if (t.Assembly == typeof(object).Assembly || t.Assembly.GetName().Name.StartsWith("System"))
				return false;
			return t.IsSerializable;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null; Unity's serializer would give a null field of a
			// [Serializable] class a new default instance.
			if (v == null)
				return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string)
				return v;
			// The copy gets a fresh event with no listeners; Unity keeps listeners set in the
			// Inspector, which these stubs cannot hold.
			if (v is UnityEventBase)
				return Activator.CreateInstance(t, true);
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (v is IList && t.IsGenericType)
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
				return v;
			if (depth > 7)
				return null;
			// A [Serializable] class or struct of the game: copied by value.
			object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
				? FormatterServices.GetUninitializedObject(t)
				: Activator.CreateInstance(t, true);
			for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
			{
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized)
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					if (!IsSerializableType(f.FieldType, 0))
						continue;
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				}
			}
			return copy;
		}
	}
}

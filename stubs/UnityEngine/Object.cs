// Stand-in for Unity's Object: names, destruction with Unity's "== null" for destroyed objects,
// Instantiate (a copy of the object with its children and components, references inside the copy
// pointing into the copy), DontDestroyOnLoad and the Find methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;

		[NonSerialized] internal bool destroyed;
		[NonSerialized] readonly int instanceId = nextId++;
		[NonSerialized] string objectName = "";

		/// <summary>
		/// The name stays readable after Destroy in this stub, whereas Unity throws when the name
		/// of a destroyed object is read.
		/// </summary>
		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// Equals compares references only, so a destroyed object is not Equal to null in this
		/// stub, unlike Unity, whose Equals follows the same rule as ==.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			Loop.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Loop.Live())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsAssignableFrom(typeof(GameObject)))
					found.Add(go);
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
						found.Add(c);
			}
			return found.ToArray();
		}

		#region Instantiate

		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, null, false, t => { t.position = position; t.rotation = rotation; });
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; });
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, null, false, t => { t.position = position; t.rotation = rotation; });
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return (Object)CopyValue(original, new Dictionary<Object, Object>(), true);

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CloneTree(source, map, made);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			if (parent != null)
				copy.transform.SetParent(parent, worldPositionStays);
			if (place != null)
				place(copy.transform);
			Loop.Created(made);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject copy = new GameObject(source.name, source.transform.GetType());
			made.Add(copy);
			map[source] = copy;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelfValue = source.activeSelf;
			Transform sourceTransform = source.transform, copyTransform = copy.transform;
			map[sourceTransform] = copyTransform;
			copyTransform.CopyLocal(sourceTransform);
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour)
					((Behaviour)componentCopy).enabledValue = ((Behaviour)c).enabled;
				copy.Attach(componentCopy);
				map[c] = componentCopy;
			}
			foreach (Transform child in sourceTransform.children.ToList())
			{
				GameObject childCopy = CloneTree(child.gameObject, map, made);
				childCopy.transform.SetParent(copyTransform, false);
			}
			return copy;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type, bool engineType)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					bool engine = t.Assembly == typeof(Object).Assembly;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
						continue;
					if (!engine && f.FieldType.IsInterface)
						continue;
					yield return f;
				}
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType(), false))
			{
				object value = f.GetValue(from);
				if (value != null && f.FieldType.IsGenericType && !(value is IList))
					continue;
				f.SetValue(to, CopyValue(value, map, false));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool top)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			Object unityObject = value as Object;
			if (unityObject != null && !top)
			{
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, false), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					copy.Add(CopyValue(item, map, false));
				return copy;
			}
			Type type = value.GetType();
			if (top || type.IsSerializable && type.Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		#endregion
	}
}

// What a saved scene holds, in its plainest form: Wiring.Root makes a root object with the
// project's component, and Wiring.Fill gives every inspector reference that the builder leaves empty
// an object of its own (a child named after the field, with that component), as the scene's
// author wired it. Prefabs, arrays the code counts, and values the code reads are set by the
// builders in SceneRegistry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

#pragma warning disable SYSLIB0050

public static class Wiring
{
	/// <summary>A root object with the component; the builder then sets what the code reads.</summary>
	public static T Root<T>(string name, Action<T> setup = null) where T : Component
	{
		GameObject go = new GameObject(name);
		T component = go.AddComponent<T>();
		if (setup != null)
			setup(component);
		return component;
	}

	/// <summary>A child object with the component.</summary>
	public static T Child<T>(Component parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>Fills every empty reference of the components under these roots.</summary>
	public static void Fill(params Component[] roots)
	{
		Dictionary<Type, Component> shared = new Dictionary<Type, Component>();
		foreach (Component root in roots)
			foreach (Component c in root.GetComponents<Component>())
				if (!shared.ContainsKey(c.GetType()))
					shared[c.GetType()] = c;
		foreach (Component root in roots)
			foreach (Component c in root.gameObject.GetComponentsInChildren<Component>(true).ToList())
				FillComponent(c, shared, 0);
	}

	static bool Inspected(FieldInfo f)
	{
		return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null);
	}

	static void FillComponent(Component c, Dictionary<Type, Component> shared, int depth)
	{
		Assembly game = typeof(GlobalState).Assembly;
		for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!Inspected(f))
					continue;
				// Set already, where a destroyed object counts as empty, as Unity's "== null" has it.
				object current = f.GetValue(c);
				if (current is UnityEngine.Object ? (UnityEngine.Object)current : current != null)
					continue;
				object value = Make(f, c, shared, depth);
				if (value != null)
					f.SetValue(c, value);
			}
	}

	static object Make(FieldInfo f, Component owner, Dictionary<Type, Component> shared, int depth)
	{
		Type type = f.FieldType;
		if (type == typeof(string))
			return "";
		if (type.IsArray)
			return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type);
		if (type == typeof(GameObject))
		{
			// A prefab is the builder's to give; an empty one would be copied as nothing.
			if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || depth > 3)
				return null;
			GameObject go = new GameObject(f.Name);
			go.transform.SetParent(owner.transform, false);
			return go;
		}
		if (typeof(Transform).IsAssignableFrom(type))
		{
			GameObject go = new GameObject(f.Name);
			go.transform.SetParent(owner.transform, false);
			return go.transform;
		}
		if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth <= 3)
		{
			Component existing;
			if (shared.TryGetValue(type, out existing))
				return existing;
			GameObject go = new GameObject(f.Name);
			go.transform.SetParent(owner.transform, false);
			Component made = go.AddComponent(type);
			FillComponent(made, shared, depth + 1);
			return made;
		}
		if (!typeof(UnityEngine.Object).IsAssignableFrom(type) && type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
			return Activator.CreateInstance(type);
		return null;
	}
}

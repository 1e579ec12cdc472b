// How the engine calls a script's methods by name (the lifecycle messages, SendMessage, Invoke,
// StartCoroutine by name): any access level, inherited ones included. An exception is logged and the
// engine carries on, as Unity does.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly ConcurrentDictionary<Tuple<Type, string, bool>, MethodInfo> cache = new ConcurrentDictionary<Tuple<Type, string, bool>, MethodInfo>();

		static MethodInfo Find(Type type, string name, bool hasArg)
		{
			return cache.GetOrAdd(Tuple.Create(type, name, hasArg), key =>
			{
				for (Type t = key.Item1; t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == key.Item2 && !m.IsGenericMethodDefinition && m.GetParameters().Length == (key.Item3 ? 1 : 0))
							return m;
				// A message with an argument reaches a method without parameters, as in Unity.
				return key.Item3 ? Find(key.Item1, key.Item2, false) : null;
			});
		}

		/// <summary>Calls the method if the object has it; true if it did.</summary>
		internal static bool Call(object target, string name, bool hasArg, object arg)
		{
			MethodInfo m = Find(target.GetType(), name, hasArg);
			if (m == null)
				return false;
			Run(target, m, hasArg, arg);
			return true;
		}

		/// <summary>Calls the method and returns what it returns (null if it has no such method).</summary>
		internal static object Invoke(object target, string name, bool hasArg, object arg)
		{
			MethodInfo m = Find(target.GetType(), name, hasArg);
			return m == null ? null : Run(target, m, hasArg, arg);
		}

		static object Run(object target, MethodInfo m, bool hasArg, object arg)
		{
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				Errors.Add(e.InnerException);
				return null;
			}
		}
	}

	/// <summary>The exceptions the scripts threw and the engine logged; the host may look at them.</summary>
	public static class Errors
	{
		static readonly ConcurrentQueue<Exception> logged = new ConcurrentQueue<Exception>();

		internal static void Add(Exception e) { logged.Enqueue(e); }

		/// <summary>Takes the exceptions logged since the last call.</summary>
		public static Exception[] Take()
		{
			var taken = new System.Collections.Generic.List<Exception>();
			Exception e;
			while (logged.TryDequeue(out e))
				taken.Add(e);
			return taken.ToArray();
		}
	}
}

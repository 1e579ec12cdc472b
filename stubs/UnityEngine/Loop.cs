// The engine's player loop, standing in for Unity's: the live objects, the lifecycle messages called
// by name (Awake, OnEnable, Start before the first Update, Update, LateUpdate, OnDisable, OnDestroy),
// OnGUI once a frame, Invoke, the destroy queue at the end of the frame, and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Loop
	{
		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static int nextOrder;
		internal static int building;
		internal static int assetMode;
		internal static bool inFrame;
		internal static Action pendingLoad;

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due;
			public float repeat;
		}

		internal static IEnumerable<GameObject> Live()
		{
			return live.Where(g => !g.destroyed).ToList();
		}

		internal static void Register(GameObject go)
		{
			go.order = nextOrder++;
			if (assetMode > 0)
				go.isAsset = true;
			else
				live.Add(go);
		}

		static bool Running(Component c)
		{
			return !c.destroyed && !c.gameObject.isAsset && building == 0 && c.gameObject.activeInHierarchy;
		}

		internal static void ComponentAdded(Component c)
		{
			if (Running(c))
				Wake(c);
		}

		/// <summary>Awake, then OnEnable, for an object that has become active (or been built).</summary>
		static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null)
				return;
			if (!b.awoken)
			{
				b.awoken = true;
				if (b is MonoBehaviour)
					Messages.Call(b, "Awake", false, null);
			}
			if (b.enabledValue && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnabled = true;
				if (b is MonoBehaviour)
					Messages.Call(b, "OnEnable", false, null);
			}
		}

		static void Sleep(Behaviour b)
		{
			if (!b.onEnabled)
				return;
			b.onEnabled = false;
			if (b is MonoBehaviour)
			{
				Messages.Call(b, "OnDisable", false, null);
			}
		}

		internal static void Created(List<GameObject> made)
		{
			if (building > 0)
				return;
			foreach (GameObject go in made)
				if (!go.isAsset && go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (Running(c))
							Wake(c);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (go.isAsset || building > 0)
				return;
			foreach (Component c in go.components.ToList())
			{
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed)
					continue;
				if (active)
					Wake(b);
				else
				{
					Sleep(b);
					if (b is MonoBehaviour)
						Coroutines.Stop((MonoBehaviour)b, r => true);
				}
			}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					ActivationChanged(child.gameObject, active);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!Running(b))
				return;
			if (b.enabledValue)
				Wake(b);
			else
				Sleep(b);
		}

		/// <summary>Builds a scene or prefab: Awake and OnEnable wait until the builder has set the inspector values.</summary>
		internal static void Build(Action builder)
		{
			int first = nextOrder;
			building++;
			try
			{
				builder();
			}
			finally
			{
				building--;
			}
			if (building == 0)
				Created(live.Where(g => g.order >= first && !g.destroyed).OrderBy(g => g.order).ToList());
		}

		#region Frame

		internal static void Frame(float deltaTime)
		{
			inFrame = true;
			Time.Advance(deltaTime);
			foreach (Behaviour b in Behaviours())
				if (!b.started && b.onEnabled && b is MonoBehaviour && !b.destroyed && b.isActiveAndEnabled)
				{
					b.started = true;
					object result = Messages.Invoke(b, "Start", false, null);
					if (result is System.Collections.IEnumerator)
						((MonoBehaviour)b).StartCoroutine((System.Collections.IEnumerator)result);
				}
			foreach (Behaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Messages.Call(b, "Update", false, null);
			RunInvokes();
			Coroutines.Resume(false);
			foreach (Behaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Messages.Call(b, "LateUpdate", false, null);
			// Unity calls OnGUI at least twice a frame, for layout and repaint events, while this
			// loop calls it once.
			foreach (Behaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Messages.Call(b, "OnGUI", false, null);
			Coroutines.Resume(true);
			inFrame = false;
			EndOfFrame();
		}

		static List<Behaviour> Behaviours()
		{
			List<Behaviour> all = new List<Behaviour>();
			foreach (GameObject go in live.ToList())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (c is Behaviour)
							all.Add((Behaviour)c);
			return all;
		}

		static void EndOfFrame()
		{
			List<KeyValuePair<Object, float>> due = toDestroy.Where(p => p.Value <= Time.time).ToList();
			foreach (KeyValuePair<Object, float> pair in due)
			{
				toDestroy.Remove(pair);
				if (!pair.Key.destroyed)
					DestroyNow(pair.Key);
			}
			live.RemoveAll(g => g.destroyed);
			if (pendingLoad != null)
			{
				Action load = pendingLoad;
				pendingLoad = null;
				load();
			}
		}

		#endregion

		#region Invoke

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.due <= Time.time + 1e-4f).ToList())
			{
				if (!invokes.Contains(i))
					continue;
				if (i.target.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.repeat > 0)
					i.due += i.repeat;
				else
					invokes.Remove(i);
				Messages.Call(i.target, i.method, false, null);
			}
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj is GameObject && ((GameObject)obj).isAsset || obj is Component && ((Component)obj).gameObject.isAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToList())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList())
					if (!(c is Transform))
						DestroyComponent(c);
				go.transform.destroyed = true;
				go.destroyed = true;
				if (go.transform.parentValue != null)
					go.transform.parentValue.children.Remove(go.transform);
				return;
			}
			Component component = obj as Component;
			// Destroying a Transform destroys its whole GameObject here, while Unity refuses, logs
			// an error and leaves the object alive.
			if (component is Transform)
				DestroyNow(component.gameObject);
			else if (component != null)
				DestroyComponent(component);
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed)
				return;
			Behaviour b = c as Behaviour;
			if (b != null)
			{
				Sleep(b);
				if (b is MonoBehaviour)
				{
					Coroutines.Stop((MonoBehaviour)b, r => true);
					CancelInvoke((MonoBehaviour)b, null);
					if (b.awoken)
						Messages.Call(b, "OnDestroy", false, null);
				}
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		#endregion

		/// <summary>Destroys every live object that is not kept by DontDestroyOnLoad.</summary>
		internal static void ClearScene()
		{
			foreach (GameObject go in live.ToList())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
					DestroyNow(go);
			live.RemoveAll(g => g.destroyed);
		}

		/// <summary>Builds an asset (a prefab) that Instantiate copies and that never runs itself.</summary>
		internal static GameObject BuildAsset(Func<GameObject> builder)
		{
			assetMode++;
			try
			{
				return builder();
			}
			finally
			{
				assetMode--;
			}
		}

		/// <summary>Forgets every object and pending call: a fresh start, used between tests.</summary>
		internal static void Reset()
		{
			// Again while the goners' OnDisable or OnDestroy made new objects (a singleton asked for).
			while (live.Any(g => !g.destroyed && g.transform.parent == null))
				foreach (GameObject go in live.ToList())
					if (!go.destroyed && go.transform.parent == null)
						DestroyNow(go);
			live.Clear();
			toDestroy.Clear();
			invokes.Clear();
			Coroutines.Clear();
			pendingLoad = null;
		}
	}
}

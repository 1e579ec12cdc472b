// Stand-in for the iTween tweening library: MoveTo, MoveAdd, ScaleTo, RotateTo and ValueTo, with linear easing.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A component added to the tweened object: it moves, scales or rotates the object, or counts a value,
/// from where it is to the end value over "time" seconds (1 by default) after "delay" seconds (0 by
/// default), calls its "onstart", "onupdate" and "oncomplete" methods by name with SendMessage
/// ("...target" objects, this one by default; "...params" as the argument), and destroys itself when
/// done. A tween that begins stops a running one of the same kind on the object.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutQuad, easeInOutQuad, easeInOutQuart, easeInExpo, easeOutExpo, easeInOutExpo, easeInBack, easeOutBack, easeInOutBack }

	/// <summary>Only "none" is used: every tween plays once.</summary>
	public enum LoopType { none }

	enum Kind { Move, MoveAdd, Scale, Rotate, Value }

	[NonSerialized] Kind kind;
	[NonSerialized] Hashtable args;
	[NonSerialized] float delay;
	[NonSerialized] float time;
	[NonSerialized] float elapsed;
	[NonSerialized] bool running;
	[NonSerialized] bool done;
	[NonSerialized] bool isLocal;
	[NonSerialized] Vector3 from;
	[NonSerialized] Vector3 to;

	/// <summary>Moves to "position" (a Vector3 or a Transform) or to "x", "y", "z"; in the parent's space if "islocal".</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }

	/// <summary>Moves by "amount" or by "x", "y", "z"; in the parent's space if "islocal".</summary>
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, Kind.MoveAdd, args); }

	/// <summary>Scales to "scale" (a Vector3 or a Transform) or to "x", "y", "z".</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }

	/// <summary>Turns to the Euler angles "rotation" (a Vector3 or a Transform) or "x", "y", "z", the short way round; local angles if "islocal".</summary>
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }

	/// <summary>Counts from "from" to "to" and passes the value to the "onupdate" method each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable(args);
		tween.delay = Number(args["delay"], 0f);
		tween.time = Number(args["time"], 1f);
		tween.isLocal = args["islocal"] is bool && (bool)args["islocal"];
	}

	static float Number(object value, float otherwise)
	{
		return value == null ? otherwise : Convert.ToSingle(value, CultureInfo.InvariantCulture);
	}

	void Update()
	{
		if (done)
			return;
		if (args == null)
		{
			// A copy made by Instantiate: the tween belongs to the original.
			Finish();
			return;
		}
		elapsed += Time.deltaTime;
		if (!running)
		{
			if (elapsed < delay - 1e-4f)
				return;
			Begin();
		}
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		if (elapsed - delay >= time - 1e-4f)
			t = 1f;
		Apply(t);
		if (t >= 1f)
		{
			Finish();
			Callback("oncomplete", false, null);
		}
	}

	void Finish()
	{
		done = true;
		Destroy(this);
	}

	/// <summary>Takes the start and end values; a running tween of the same kind on the object gives way to this one.</summary>
	void Begin()
	{
		running = true;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.running && !other.done && other.kind != Kind.Value && Group(other.kind) == Group(kind))
				other.Finish();
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				from = isLocal ? tr.localPosition : tr.position;
				to = Axes(Target("position", t => isLocal ? t.localPosition : t.position, from));
				break;
			case Kind.MoveAdd:
				from = isLocal ? tr.localPosition : tr.position;
				to = from + Axes(Target("amount", null, Vector3.zero));
				break;
			case Kind.Scale:
				from = tr.localScale;
				to = Axes(Target("scale", t => t.localScale, from));
				break;
			case Kind.Rotate:
				from = isLocal ? tr.localEulerAngles : tr.eulerAngles;
				Vector3 end = Axes(Target("rotation", t => isLocal ? t.localEulerAngles : t.eulerAngles, from));
				to = new Vector3(from.x + Turn(from.x, end.x), from.y + Turn(from.y, end.y), from.z + Turn(from.z, end.z));
				break;
			case Kind.Value:
				from = new Vector3(Number(args["from"], 0f), 0, 0);
				to = new Vector3(Number(args["to"], 0f), 0, 0);
				break;
		}
		Callback("onstart", false, null);
	}

	static Kind Group(Kind k) { return k == Kind.MoveAdd ? Kind.Move : k; }

	/// <summary>The end value given under that key as a Vector3 or a Transform, or the start value.</summary>
	Vector3 Target(string key, Func<Transform, Vector3> ofTransform, Vector3 otherwise)
	{
		object value = args[key];
		if (value is Vector3)
			return (Vector3)value;
		if (value is Transform && ofTransform != null)
			return ofTransform((Transform)value);
		return otherwise;
	}

	/// <summary>The value with the axes given as "x", "y", "z" replaced.</summary>
	Vector3 Axes(Vector3 v)
	{
		return new Vector3(Number(args["x"], v.x), Number(args["y"], v.y), Number(args["z"], v.z));
	}

	/// <summary>The turn from one angle to another the short way round, in degrees.</summary>
	static float Turn(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f)
			d -= 360f;
		else if (d < -180f)
			d += 360f;
		return d;
	}

	void Apply(float t)
	{
		Vector3 v = Vector3.LerpUnclamped(from, to, t);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveAdd:
				if (isLocal)
					tr.localPosition = v;
				else
					tr.position = v;
				break;
			case Kind.Scale:
				tr.localScale = v;
				break;
			case Kind.Rotate:
				if (isLocal)
					tr.localEulerAngles = v;
				else
					tr.eulerAngles = v;
				break;
			case Kind.Value:
				Callback("onupdate", true, v.x);
				return;
		}
		Callback("onupdate", false, null);
	}

	/// <summary>Sends the method named under the key to its target ("...target", this object by default) with "...params" if given.</summary>
	void Callback(string key, bool hasValue, object value)
	{
		string method = args[key] as string;
		if (method == null)
			return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		if (target == null)
			return;
		if (args.ContainsKey(key + "params"))
		{
			hasValue = true;
			value = args[key + "params"];
		}
		if (hasValue)
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}

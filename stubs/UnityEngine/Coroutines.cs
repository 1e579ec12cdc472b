// Stand-in for Unity's coroutines: StartCoroutine runs the routine to its first yield, then the loop
// resumes it after the frame's Updates (yield return null), after its WaitForSeconds, at the end of
// the frame (WaitForEndOfFrame), when an AsyncOperation or another coroutine is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal float resumeAt;
		internal bool endOfFrame;
		internal Func<bool> waiting;
		internal int stepFrame;
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner && which(c)).ToList())
			{
				c.done = true;
				running.Remove(c);
			}
		}

		internal static void Clear()
		{
			running.Clear();
		}

		/// <summary>Resumes the coroutines whose wait is over: after the Updates, or at the end of the frame.</summary>
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToList())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					c.done = true;
					running.Remove(c);
					continue;
				}
				if (c.endOfFrame != endOfFrame || !c.endOfFrame && c.stepFrame == Time.frameCount || c.resumeAt > Time.time + 1e-4f || (c.waiting != null && c.waiting()))
					continue;
				Step(c);
			}
		}

		static void Step(Coroutine c)
		{
			c.endOfFrame = false;
			c.resumeAt = 0;
			c.waiting = null;
			c.stepFrame = Time.frameCount;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Errors.Add(e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				running.Remove(c);
				return;
			}
			object current = c.routine.Current;
			if (current is WaitForSeconds)
				c.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
			else if (current is WaitForEndOfFrame)
				c.endOfFrame = true;
			else if (current is Coroutine)
			{
				Coroutine other = (Coroutine)current;
				c.waiting = () => !other.done;
			}
			else if (current is AsyncOperation)
			{
				AsyncOperation op = (AsyncOperation)current;
				c.waiting = () => !op.isDone;
			}
			else if (current is IEnumerator)
			{
				Coroutine inner = Start(c.owner, (IEnumerator)current);
				c.waiting = () => !inner.done;
			}
		}
	}
}

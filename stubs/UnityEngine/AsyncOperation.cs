// Stand-in for Unity's AsyncOperation: a scene load that reaches 0.9 on the next frame, then waits for
// allowSceneActivation and completes at the end of a frame.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;

		public event Action<AsyncOperation> completed;

		internal void Begin(Action load)
		{
			Host.NextFrame(() => Advance(load));
		}

		void Advance(Action load)
		{
			progress = 0.9f;
			if (!allowSceneActivation)
			{
				Host.NextFrame(() => Advance(load));
				return;
			}
			Loop.pendingLoad = () =>
			{
				load();
				progress = 1f;
				isDone = true;
				if (completed != null)
					completed(this);
			};
		}
	}
}

// Stand-in for CielaSpike Thread Ninja: StartCoroutineAsync runs the coroutine's parts in order, all on
// the main thread, as an engine coroutine; the Ninja.JumpBack / JumpToUnity markers go on at once.
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
	public static class Ninja
	{
		// A yield that the engine's coroutine goes on from at once (never waits).
		sealed class Jump : CustomYieldInstruction
		{
			public override bool keepWaiting { get { return false; } }
		}

		public static readonly object JumpBack = new Jump();
		public static readonly object JumpToUnity = new Jump();
		internal static bool IsJump(object o) { return o is Jump; }
	}

	// A coroutine started by StartCoroutineAsync: steps the routine, skipping the Ninja markers.
	public class Task : IEnumerator
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal Coroutine coroutine;
		bool cancelled;
		object current;

		internal Task(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		public object Current { get { return current; } }
		public bool MoveNext()
		{
			if (cancelled) return false;
			while (routine.MoveNext())
			{
				if (Ninja.IsJump(routine.Current)) continue;
				current = routine.Current;
				return true;
			}
			return false;
		}
		public void Reset() { }

		public void Cancel()
		{
			cancelled = true;
			if (coroutine != null) owner.StopCoroutine(coroutine);
		}

		// For `yield return task.Wait()`: goes on when the task has finished or been cancelled.
		public Coroutine Wait() { return coroutine; }
	}

	public static class ThreadNinjaMonoBehaviourExtensions
	{
		public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
		{
			task = new Task(behaviour, routine);
			task.coroutine = behaviour.StartCoroutine(task);
			return task.coroutine;
		}
	}
}

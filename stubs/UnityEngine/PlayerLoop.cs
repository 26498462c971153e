// Stand-in for the engine's player loop: each frame advances Time by a fixed step, runs Start on new
// scripts, Update, the coroutines, LateUpdate, due Invokes, and destroys what was destroyed in the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<Behaviour> starting = new List<Behaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<(float time, Action action)> scheduled = new List<(float, Action)>();

		internal class Invocation { public MonoBehaviour target; public string method; public float due, repeat; }

		internal static void Schedule(float time, Action action) { scheduled.Add((time, action)); }
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, due = Time.time + time, repeat = repeat });
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return GameObject.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
		}

		// One frame of the game.
		public static void Step()
		{
			Networking.Http.WaitForRequests();
			Time.Advance();
			RunStarts();
			// FixedUpdate runs exactly once a frame here, ahead of Update. In the engine it runs
			// zero or more times a frame, as many as the fixedDeltaTime steps that fit into the
			// elapsed time.
			foreach (var b in Live()) if (!b.destroyed && b.isActiveAndEnabled && b.Has("FixedUpdate")) b.CallMessage("FixedUpdate", null);
			foreach (var b in Live()) if (!b.destroyed && b.isActiveAndEnabled && b.Has("Update")) b.CallMessage("Update", null);
			foreach (var (time, action) in scheduled.Where(s => s.time <= Time.time).ToList()) { scheduled.Remove((time, action)); action(); }
			foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
			{
				if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				i.target.CallMessage(i.method, null);
			}
			foreach (var b in Live()) foreach (var c in b.coroutines.ToList()) if (!c.waitEndOfFrame) c.Step();
			foreach (var b in Live()) if (!b.destroyed && b.isActiveAndEnabled && b.Has("LateUpdate")) b.CallMessage("LateUpdate", null);
			foreach (var b in Live()) foreach (var c in b.coroutines.ToList()) if (c.waitEndOfFrame) c.Step();
			DestroyPending();
			SceneManager.RunPending();
			DestroyPending();
		}

		static void DestroyPending()
		{
			foreach (var o in destroyQueue.ToList()) o.DestroyNow();
			destroyQueue.Clear();
		}

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

		// A script whose object is destroyed in the frame it was made in never starts.
		static bool PendingDestroy(Component c)
		{
			for (var t = c.transform; t != null; t = t.parentValue)
				if (destroyQueue.Contains(t.gameObject)) return true;
			return destroyQueue.Contains(c);
		}

		static void RunStarts()
		{
			while (starting.Count > 0)
			{
				var list = starting.ToList();
				starting.Clear();
				foreach (var b in list)
					if (!b.started && !b.destroyed && b.isActiveAndEnabled && !PendingDestroy(b)) { b.started = true; (b as MonoBehaviour)?.CallMessage("Start", null); }
			}
		}

		// Tells every script that the player quits, as the engine does.
		public static void Quit()
		{
			foreach (var b in Live()) b.CallMessage("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
		public static void Pause(bool paused)
		{
			foreach (var b in Live()) b.CallMessage("OnApplicationPause", paused);
		}

		// Empties the scene and the loop: a new player, as at start-up.
		public static void Reset()
		{
			foreach (var g in GameObject.roots.ToList()) g.DestroyNow();
			GameObject.roots.Clear();
			starting.Clear(); destroyQueue.Clear(); invokes.Clear(); scheduled.Clear();
			Time.Reset();
			SceneManager.Reset();
			PlayerPrefs.Load();
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	// A running coroutine: stepped once a frame; what it yields says when it goes on.
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string method;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		float waitUntil;
		internal bool waitEndOfFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner; this.routine = routine;
			method = routine.GetType().Name.Split('>')[0].TrimStart('<');
			stack.Push(routine);
		}

		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		bool Blocked()
		{
			if (waiting == null) return false;
			if (waiting is WaitForSeconds) return Time.time < waitUntil;
			if (waiting is Coroutine c) return !c.done;
			if (waiting is AsyncOperation op) return !op.isDone;
			return false;
		}

		internal void Step()
		{
			if (done) return;
			if (Blocked()) return;
			waiting = null; waitEndOfFrame = false;
			while (stack.Count > 0)
			{
				bool more;
				try { more = stack.Peek().MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				var y = stack.Peek().Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
				if (y is CustomYieldInstruction custom) { if (!custom.keepWaiting) continue; stack.Push(custom); return; }
				if (y is WaitForSeconds w) { waiting = w; waitUntil = Time.time + w.seconds; return; }
				if (y is WaitForEndOfFrame) { waitEndOfFrame = true; return; }
				if (y is Coroutine || y is AsyncOperation) { waiting = y; if (Blocked()) return; waiting = null; continue; }
				return;
			}
			Stop();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
		/// <summary>
		/// Progress here is only 0 or 1. The engine also reports values in between while a load
		/// runs.
		/// </summary>
		public virtual float progress { get { return isDone ? 1f : 0f; } }
		/// <summary>
		/// This flag is kept but never read, so a load finishes whatever it holds. In the engine,
		/// false holds a scene load at 0.9 progress until the flag is set to true.
		/// </summary>
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		public event Action<AsyncOperation> completed;
		internal void Complete() { isDone = true; completed?.Invoke(this); }
	}

	public static class Time
	{
		// The fixed length of one frame, in seconds.
		public const float FrameStep = 1f / 30f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Each frame is the fixed FrameStep scaled by timeScale. At timeScale 1 that is 1/30 s,
		/// and at 0.5 it is 1/60 s. In the engine, deltaTime follows the real length of the last
		/// frame.
		/// </summary>
		public static float deltaTime { get { return FrameStep * timeScale; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		/// <summary>
		/// This is not smoothed, unlike the engine's value. It equals deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// This is frame-stepped time, not wall-clock time: it grows by exactly FrameStep a frame
		/// and ignores timeScale. The same holds for WaitForSecondsRealtime, which is built on it.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		static float levelLoadTime;

		internal static void Advance() { frameCount++; time += deltaTime; unscaledTime += FrameStep; }
		internal static void LevelLoaded() { levelLoadTime = time; }
		internal static void Reset() { time = unscaledTime = levelLoadTime = 0f; frameCount = 0; timeScale = 1f; }
	}
}

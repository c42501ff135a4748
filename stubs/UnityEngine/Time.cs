// Stand-in for UnityEngine's Time, coroutines and yield instructions (headless engine, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Each frame is 1/30 s of real time, scaled by timeScale for game time.
	public static class Time
	{
		internal const float FrameLength = 1f / 30f;
		internal static double now, unscaledNow;
		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
		public static float unscaledTime { get { return (float)unscaledNow; } }
		public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForSecondsRealtime : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine: resumed after Update each frame once what it yielded is over; a yielded IEnumerator runs nested.
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int resumeFrame;
		double until;
		bool realtime;
		Func<bool> waitFor;

		internal bool Ready
		{
			get { return Time.frameCount >= resumeFrame && (realtime ? Time.unscaledNow : Time.now) >= until - 1e-6 && (waitFor == null || waitFor()); }
		}

		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { done = true; HeadlessPlayer.Log(e); return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				resumeFrame = Time.frameCount + 1;
				realtime = y is WaitForSecondsRealtime;
				until = y is WaitForSeconds w ? Time.now + w.seconds : y is WaitForSecondsRealtime r ? Time.unscaledNow + r.seconds : 0;
				waitFor = y is Coroutine other ? () => other.done : y is AsyncOperation op ? () => op.isDone : (Func<bool>)null;
				return;
			}
		}

		// The coroutine part of a frame.
		internal static void RunAll()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (!c.done && (c.owner == null || c.owner.destroyed)) c.done = true;
				if (!c.done && c.Ready) c.Step();
			}
			running.RemoveAll(c => c.done);
		}
	}
}

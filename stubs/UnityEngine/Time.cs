// Stand-in for UnityEngine's Time, coroutines and yield instructions (headless engine, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Each frame is 1/30 s of game time.
	public static class Time
	{
		internal const float FrameLength = 1f / 30f;
		internal static double now;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: resumed after Update each frame once what it yielded is over.
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		int resumeFrame;
		double until;
		AsyncOperation load;

		internal bool Ready
		{
			get { return Time.frameCount >= resumeFrame && Time.now >= until - 1e-6 && (load == null || load.isDone); }
		}

		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { done = true; HeadlessPlayer.Log(e); return; }
			if (!more) { done = true; return; }
			object y = routine.Current;
			resumeFrame = Time.frameCount + 1;
			until = y is WaitForSeconds w ? Time.now + w.seconds : 0;
			load = y as AsyncOperation;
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

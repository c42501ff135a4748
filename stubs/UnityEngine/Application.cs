// Stand-in for UnityEngine's Application, Debug and Screen (headless engine, not Unity's code).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17 }

	public static class Application
	{
		static RuntimePlatform? platformSet;
		// From env GAME_PLATFORM (a RuntimePlatform name), read when first used; LinuxPlayer by default.
		public static RuntimePlatform platform
		{
			get
			{
				if (platformSet == null)
				{
					string p = Environment.GetEnvironmentVariable("GAME_PLATFORM");
					platformSet = string.IsNullOrEmpty(p) ? RuntimePlatform.LinuxPlayer : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), p, true);
				}
				return platformSet.Value;
			}
		}
		internal static void Unload() { platformSet = null; }
		public static int targetFrameRate { get; set; }
		public static void OpenURL(string url) { HeadlessPlayer.OpenedUrls.Add(url); }
		// The player quits at the end of the frame (at once between frames): OnApplicationQuit, then QuitRequested.
		public static void Quit()
		{
			if (HeadlessPlayer.inFrame) HeadlessPlayer.quitPending = true;
			else HeadlessPlayer.Quit();
		}
		public static void ExternalEval(string script) { Kongregate.KongregatePage.Eval(script); }
		public static void ExternalCall(string functionName, params object[] args) { Kongregate.KongregatePage.Call(functionName, args); }
	}

	// Everything goes to stderr.
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
	}
}

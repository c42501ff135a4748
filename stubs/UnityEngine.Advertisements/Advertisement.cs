// Stands in for Unity Ads (UnityEngine.Advertisements): after Initialize an ad is ready, and showing it finishes (answered next frame).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static void Initialize(string gameId)
		{
			initialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return initialized;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			HeadlessPlayer.Post(() => options.resultCallback(ShowResult.Finished));
		}
	}
}

// Stands in for Unity Ads (UnityEngine.Advertisements): after Initialize an ad is ready, and showing it finishes (answered next frame).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool initialized;

		public static void Initialize(string gameId, bool testMode = false)
		{
			initialized = true;
		}

		public static bool IsReady(string placementId = null)
		{
			return initialized;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = initialized ? ShowResult.Finished : ShowResult.Failed;
			HeadlessPlayer.Post(() =>
			{
				if (options != null && options.resultCallback != null) options.resultCallback(result);
			});
		}
	}
}

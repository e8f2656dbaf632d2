// Stand-in for Unity's ads (UnityEngine.Advertisements). No ad service can be had here: an ad is
// ready and Show reports ShowResult.Finished, unless a test sets ready or result otherwise.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>For tests: whether an ad is ready, and what showing it reports.</summary>
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool IsReady(string placementId) { return ready; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			showOptions.resultCallback?.Invoke(result);
		}
	}
}

// Stand-ins for the ad packages: Unity Ads, the game's ad manager and the AdMob rewarded video.
// No ad is shown: each call is reported.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		// Only a test's own call sets another result, or makes the ad not ready.
		public static bool isInitialized;
		public static ShowResult result = ShowResult.Finished;
		public static void Initialize(string gameId) { isInitialized = true; Console.WriteLine("Unity Ads initialised with " + gameId); }
		public static bool IsReady(string placementId) => isInitialized;
		public static void Show(string placementId, ShowOptions showOptions) {
			Console.WriteLine("Unity Ads " + placementId + ": " + result);
			showOptions.resultCallback(result);
		}
	}
}

public static class TsAdsManager {
	public static void ShowAdmobInterstitial() => Console.WriteLine("AdMob interstitial shown");
	public static void InitializeAdmobInterstitial() => Console.WriteLine("AdMob interstitial loading");
	public static void ShowUnityAd() => Console.WriteLine("Unity video ad shown");
	public static void ShowChartboost() => Console.WriteLine("Chartboost ad shown");
}

public class RewardedVideo : MonoBehaviour {
	bool loaded;
	public void RequestRewardBasedVideo() { loaded = true; Console.WriteLine("AdMob rewarded video requested"); }
	public void showAdmobRewardedVideo() => Console.WriteLine(loaded ? "AdMob rewarded video shown" : "AdMob rewarded video: none loaded");
}

// Stand-ins for Unity Ads (UnityEngine.Advertisements) and for the Google ads and analytics plugin
// (GoogleMobileAd, GoogleAnalytics). No ad network is reached: an initialized ad service is ready and a shown
// ad plays to its end at once; an interstitial loads at once; an analytics hit is printed.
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
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
        public static bool IsReady() { return isInitialized; }

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[Unity Ads] rewarded ad shown");
            options?.resultCallback?.Invoke(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }

        internal static void Reset() { isInitialized = false; }
    }
}

public static class GoogleMobileAd
{
    /// <summary>No ad unit is configured here.</summary>
    public static string InterstisialUnitId = "";
    public static event Action OnInterstitialLoaded;
    public static event Action OnInterstitialClosed;
    public static bool IsInterstitialReady { get; private set; }

    public static void Init() { }

    public static void LoadInterstitialAd()
    {
        IsInterstitialReady = true;
        OnInterstitialLoaded?.Invoke();
    }

    public static void ShowInterstitialAd()
    {
        if (!IsInterstitialReady) return;
        Console.WriteLine("[GoogleMobileAd] interstitial ad shown");
        IsInterstitialReady = false;
        OnInterstitialClosed?.Invoke();
    }

    internal static void Reset()
    {
        IsInterstitialReady = false;
        OnInterstitialLoaded = null;
        OnInterstitialClosed = null;
    }
}

public static class GoogleAnalytics
{
    public class Tracker
    {
        public void SendScreenHit(string screenName) { Console.WriteLine("[GoogleAnalytics] screen hit: " + screenName); }
    }

    public static readonly Tracker Client = new Tracker();
    public static void StartTracking() { }
}

// Stand-in for the Chartboost ad SDK. There is no ad network here: each call prints a line, and a
// cache request answers through its failure event.
using System;

namespace Chartboost
{
    public static class CBBinding
    {
        public static void init() => Console.WriteLine("chartboost: init");

        public static void cacheInterstitial(string location)
        {
            Console.WriteLine("chartboost: cache interstitial");
            CBManager.FailToLoadInterstitial(location);
        }

        public static void cacheMoreApps()
        {
            Console.WriteLine("chartboost: cache more apps");
            CBManager.FailToLoadMoreApps();
        }

        public static void showInterstitial(string location) => Console.WriteLine("chartboost: show interstitial");
        public static void showMoreApps() => Console.WriteLine("chartboost: show more apps");
        public static void onBackPressed() => Console.WriteLine("chartboost: back pressed");
    }

    public static class CBManager
    {
#pragma warning disable CS0067 // nothing is ever cached here
        public static event Action<string> didCacheInterstitialEvent;
        public static event Action didCacheMoreAppsEvent;
#pragma warning restore CS0067
        public static event Action<string> didFailToLoadInterstitialEvent;
        public static event Action didFailToLoadMoreAppsEvent;

        internal static void FailToLoadInterstitial(string location) => didFailToLoadInterstitialEvent?.Invoke(location);
        internal static void FailToLoadMoreApps() => didFailToLoadMoreAppsEvent?.Invoke();
    }
}

/*
 * Initializes the ad SDK, keeps an interstitial and a more-apps page cached, and lets any code
 * call the static ShowAd, which picks the interstitial when the SDK has reported one ready and the
 * more-apps page otherwise.
 */
using UnityEngine;
using Chartboost;

public class AdService : MonoBehaviour {

	public string appId;
	public string appSignature;

    /// <summary>
    /// Static so ShowAd can read it without an instance; only the interstitial cache events set it.
    /// </summary>
    public static bool cached = false;

	// Use this for initialization
    void Awake () {
        // initialize chartboost
        CBBinding.init();
        CBBinding.cacheInterstitial(null);
        CBBinding.cacheMoreApps();
    }
    void intCached(string id) {
        Debug.Log("interstitial cached");
        cached = true;
    }
    void intNotCached(string id) {
        Debug.Log("failed to load interstitial");
        cached = false;
    }
    void appsCached() {
        Debug.Log("more apps cached");
    }
    void appsNotCached() {
        Debug.Log("failed to cache more apps");
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
            CBBinding.onBackPressed();
    }

    /// <summary>
    /// Hooks the SDK's static events only while enabled, and OnDisable removes the same handlers so
    /// a disabled or destroyed component is not called.
    /// </summary>
    void OnEnable()
    {
        CBManager.didCacheInterstitialEvent += intCached;
        CBManager.didFailToLoadInterstitialEvent += intNotCached;
        CBManager.didCacheMoreAppsEvent += appsCached;
        CBManager.didFailToLoadMoreAppsEvent += appsNotCached;
    }

    void OnDisable()
    {
        CBManager.didCacheInterstitialEvent -= intCached;
        CBManager.didFailToLoadInterstitialEvent -= intNotCached;
        CBManager.didCacheMoreAppsEvent -= appsCached;
        CBManager.didFailToLoadMoreAppsEvent -= appsNotCached;
    }

    public static void ShowAd()
    {
        if (!cached)
        {
            CBBinding.showMoreApps();
            CBBinding.cacheMoreApps();
        }
        else
        {
            CBBinding.showInterstitial(null);
            CBBinding.cacheInterstitial(null);
        }
    }
}

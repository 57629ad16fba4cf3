// Stand-ins for the ad SDKs: Unity Ads, AppLovin, Chartboost and InMobi. Each has an ad ready as
// soon as it is asked for one and logs what it shows; the user's closing of an ad is raised by hand.
using System;
using System.Collections;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public class ShowOptions { }

    public static class Advertisement
    {
        static bool ready;
        public static void Initialize(string appId)
        {
            ready = true;
            Debug.Log("Unity Ads: started");
        }
        public static bool isReady() { return ready; }
        /// <summary>
        /// Only logs here: the options are ignored and no result is ever reported, while Unity Ads
        /// reports the result through the options' callback.
        /// </summary>
        public static void Show(string zone, ShowOptions options) { Debug.Log("Unity Ads: showing " + zone); }
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation();
    }

    public static class Chartboost
    {
        public static Func<CBLocation, bool> shouldDisplayInterstitial;
        static bool cached;

        public static void cacheInterstitial(CBLocation location)
        {
            if(!cached) Debug.Log("Chartboost: interstitial cached");
            cached = true;
        }
        public static bool hasInterstitial(CBLocation location) { return cached; }

        public static void showInterstitial(CBLocation location)
        {
            if(!cached || shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;
            cached = false;
            Debug.Log("Chartboost: showing an interstitial");
        }
    }
}

public static class AppLovin
{
    static bool preloaded;
    static string listener;

    /// <summary>
    /// The key is dropped here; the real SDK needs it to start.
    /// </summary>
    public static void SetSdkKey(string key) { }
    public static void InitializeSdk() { Debug.Log("AppLovin: started"); }
    public static void PreloadInterstitial() { preloaded = true; }
    public static bool HasPreloadedInterstitial() { return preloaded; }
    public static void SetUnityAdListener(string gameObjectName) { listener = gameObjectName; }

    public static void ShowInterstitial()
    {
        preloaded = false;
        Debug.Log("AppLovin: showing an interstitial");
        GameObject.Find(listener).SendMessage("onAppLovinEventReceived", "DISPLAYEDINTER");
    }
}

public static class InmobiAdAgent
{
    public static Action OnReceiveAdInterstitial;
    public static Action<string> OnFailedToReceiveAdInterstitial;
    public static Action OnDismissScreenInterstitial;
}

public class InmobiAd : MonoBehaviour
{
    static InmobiAd instance;

    public static InmobiAd Instance()
    {
        return instance ?? (instance = new GameObject("InmobiAd").AddComponent<InmobiAd>());
    }

    public void Init(string appId, bool debug) { Debug.Log("InMobi: started"); }

    public void LoadInterstitialAd(bool debug) { StartCoroutine(Loaded()); }

    IEnumerator Loaded()
    {
        yield return null;
        if(InmobiAdAgent.OnReceiveAdInterstitial != null) InmobiAdAgent.OnReceiveAdInterstitial();
    }

    public void ShowInterstitialAd() { Debug.Log("InMobi: showing an interstitial"); }
}

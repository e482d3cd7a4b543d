// Stand-in for the Chartboost SDK (ads): no ad network here, so an interstitial is shown only as its callbacks.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;

        CBLocation(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public enum CBImpressionError { Internal, InternetUnavailable, NoAdFound }

    // No ad network answers here, so the load, click and cache callbacks never fire.
#pragma warning disable CS0067
    public static class Chartboost
    {
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;

        static bool requestInFirstSession = true;

        public static void setShouldRequestInterstitialsInFirstSession(bool shouldRequest) { requestInFirstSession = shouldRequest; }

        /// <summary>Asks shouldDisplayInterstitial; on yes the ad is displayed, then dismissed and closed.</summary>
        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: interstitial requested at " + location + (requestInFirstSession ? "" : " (not in the first session)"));
            if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location)) return;
            didDisplayInterstitial?.Invoke(location);
            didDismissInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
        }
    }
}

/*
 * Stand-in for the ad SDK (banner, interstitial and rewarded ads). No ad network is reached: it
 * logs the placement and ends the ad at once; a rewarded ad reports that it was watched to the end.
 */
using UnityEngine;

public class IronSourceSdkManager : MonoBehaviourSingleton<IronSourceSdkManager>
{
    public static string dead_rv = "dead_rv";
    public static string DefaultInterstitial = "DefaultInterstitial";

    public void ShowBannerAd()
    {
        UnityEngine.Debug.Log("[ads stand-in] banner shown");
    }

    public void showRewardAd(string placement, string adName, Action<bool> callback)
    {
        UnityEngine.Debug.Log("[ads stand-in] rewarded ad " + placement + " watched to the end");
        if (callback != null) callback(true);
    }

    public void ShowInterstitialAd(string placement, string adName, string extra, Action callback)
    {
        UnityEngine.Debug.Log("[ads stand-in] interstitial " + placement + " closed");
        if (callback != null) callback();
    }
}

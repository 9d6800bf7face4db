// Plain stand-in for the ad services: TGCustomAds (the custom interstitial component, found by its tag
// "TGCustomAds"), HeyzapAds and HZInterstitialAd. Nothing is shown; TGCustomAds calls its delegate back with
// SendMessage: an ad is available as soon as a delegate is set, and ShowInterstitial sends Started, then Closed.
using UnityEngine;

public class TGCustomAds : MonoBehaviour
{
    public int m_fullScreenIntervalCount = 3;
    private GameObject m_delegate;

    public void SetDelegate(GameObject delegateObject)
    {
        m_delegate = delegateObject;
        if (m_delegate != null)
        {
            m_delegate.SendMessage("OnCustomFullScreenAdsAvailableFromTGCustomAds");
        }
    }

    public int GetFullScreenIntervalCount()
    {
        return m_fullScreenIntervalCount;
    }

    public void ShowInterstitial()
    {
        Debug.Log("TGCustomAds: interstitial shown");
        m_delegate.SendMessage("OnCustomCustomFullScreenAdsStartedFromTGCustomAds");
        m_delegate.SendMessage("OnCustomCustomFullScreenAdsClosedFromTGCustomAds");
    }
}

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;

    public static void start(string publisherId, int flags)
    {
        Debug.Log("HeyzapAds: started");
    }
}

public static class HZInterstitialAd
{
    public static void fetch(string tag)
    {
        Debug.Log("HZInterstitialAd: fetched " + tag);
    }

    /// <summary>
    /// Only logs, so no ad appears, unlike Heyzap.
    /// </summary>
    public static void show(string tag)
    {
        Debug.Log("HZInterstitialAd: shown " + tag);
    }
}

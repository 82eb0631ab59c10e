/*
 * Keeps one AdMob interstitial loaded and wraps Unity Ads video playback for the rest of the game
 * through a static Instance. Start initializes Unity Ads and makes the first interstitial request.
 * RequestInterstitial does nothing unless m_IsNeedRequestInterstitial is true, and it clears that
 * flag, so a load already in flight is not repeated. A failed load sets the flag again but does
 * not reload; the next ShowInterstitial or IsInterstitialReady call retries. Closing an ad sets
 * the flag and reloads at once.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour {
    /// <summary>
    /// The first Awake sets this. A later instance logs an error and leaves this pointing at the
    /// first.
    /// </summary>
    public static AdManager Instance = null;

    private InterstitialAd m_Interstitial;

    /// <summary>
    /// Gate for RequestInterstitial: true means a new load may be issued.
    /// </summary>
    private bool m_IsNeedRequestInterstitial = true;

    void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError("More than one AdManager found in the scene");
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        m_IsNeedRequestInterstitial = true;
        RequestInterstitial();
    }

    private void RequestInterstitial()
    {
        if (!m_IsNeedRequestInterstitial)
        {
            return;
        }

        m_IsNeedRequestInterstitial = false;
        string adId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        // Handlers are detached before Destroy so the old ad object can no longer call back into
        // this manager.
        if (m_Interstitial != null)
        {
            m_Interstitial.AdFailedToLoad -= InterstitialAdFailedToLoad;
            m_Interstitial.AdClosed -= InterstitialAdClosed;
            m_Interstitial.AdOpened -= InterstitialAdOpened;
            m_Interstitial.Destroy();
            m_Interstitial = null;
        }

        m_Interstitial = new InterstitialAd(adId);
        m_Interstitial.AdFailedToLoad += InterstitialAdFailedToLoad;
        m_Interstitial.AdClosed += InterstitialAdClosed;
        m_Interstitial.AdOpened += InterstitialAdOpened;

        AdRequest request = new AdRequest.Builder().Build();

        m_Interstitial.LoadAd(request);
    }

    private void InterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        m_IsNeedRequestInterstitial = true;
    }

    private void InterstitialAdClosed(object sender, EventArgs e)
    {
        m_IsNeedRequestInterstitial = true;
        RequestInterstitial();
    }

    private void InterstitialAdOpened(object sender, EventArgs e)
    {
        HEGspKit.DC101("ads", "hit_banner_ads", string.Empty);
    }

    public void ShowInterstitial()
    {
        if (IsInterstitialReady())
        {
            m_Interstitial.Show();
            m_IsNeedRequestInterstitial = true;
        }
        else
        {
            if (m_IsNeedRequestInterstitial)
            {
                RequestInterstitial();
            }
        }
    }

    /// <summary>
    /// Side effect: when no ad is ready, this calls RequestInterstitial, which does nothing unless
    /// the flag is set.
    /// </summary>
    public bool IsInterstitialReady()
    {
        bool isReady = m_Interstitial != null && m_Interstitial.IsLoaded();

        if (!isReady)
        {
            RequestInterstitial();
        }

        return isReady;
    }

    public bool IsVideoReady()
    {
        return Advertisement.IsReady();
    }

    /// <summary>
    /// Does nothing when no video is ready. Otherwise it shows with a null placement id and the
    /// caller's options.
    /// </summary>
    public void ShowAdVideo(ShowOptions options)
    {
        if (IsVideoReady())
        {
            Advertisement.Show(null, options);
        }
    }
}

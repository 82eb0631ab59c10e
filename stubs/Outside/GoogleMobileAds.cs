// Stand-in for the interstitial ad service (GoogleMobileAds.Api): a load succeeds; Show prints and
// raises AdOpened, then AdClosed.
using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Interstitials here load at once and never raise AdFailedToLoad, and Show fires AdOpened then
    /// AdClosed together; the real service loads asynchronously, may fail, and closes only when the
    /// player dismisses the ad.
    /// </summary>
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        bool m_Loaded;

        /// <summary>Interstitials shown since the start.</summary>
        public static int ShownCount { get; private set; }

        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { m_Loaded = true; }

        public bool IsLoaded() { return m_Loaded; }

        public void Show()
        {
            if (!m_Loaded) return;
            m_Loaded = false;
            ShownCount++;
            Console.WriteLine("ad: interstitial shown");
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { m_Loaded = false; }
    }
}

// Stand-in for Google Mobile Ads' InterstitialAd (headless stand-in): a load succeeds on the next
// frame; a shown ad displays nothing, is used up, and reports closed on the next frame.
using System;
using UnityEngine;
using UnityStandIn;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            Engine.Post(() =>
            {
                if (request == null)
                {
                    if (OnAdFailedToLoad != null)
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "Invalid request" });
                    return;
                }
                loaded = true;
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("[Google Mobile Ads stand-in] interstitial " + adUnitId + " shown");
            Engine.Post(() =>
            {
                if (OnAdClosed != null)
                    OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}

// Stand-in for Google Mobile Ads' AdFailedToLoadEventArgs (headless stand-in): why an ad did not load.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}

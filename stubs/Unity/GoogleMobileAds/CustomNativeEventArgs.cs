// Stand-in for Google Mobile Ads' CustomNativeEventArgs (headless stand-in): the arguments of a
// custom native ad event.
using System;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
    }
}

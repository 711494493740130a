// Stand-in for Unity Ads' ShowOptions (headless stand-in): the callback told how a shown ad ended.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}

// Stand-in for Unity Ads' ShowResult (headless stand-in): how a shown ad ended.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }
}

// Stand-in for the Adjust SDK's AdjustEnvironment (headless stand-in): sandbox or production.
namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }
}

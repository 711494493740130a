namespace EatMe.Scripts.TrophyProject
{
    /// <summary>
    /// A fish's skin by its skin id (0 the default look, 1 to 4 the skins bought for the fish),
    /// as reported to analytics.
    /// </summary>
    public enum FishSkinType
    {
    }
}

namespace Calleza.Enums
{
    /// <summary>
    /// The bonus a fish level grants (FishLevelTemplate.bonus).
    /// </summary>
    public enum BonusType
    {
        SOUND_FX_UPGRADE,
        NONE
    }
}

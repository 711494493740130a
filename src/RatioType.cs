/// <summary>
/// Screen aspect classes, narrowest first.
/// </summary>
public enum RatioType
{
    FOUR_BY_THREE,
    SIXTEEN_BY_TEN,
    SIXTEEN_BY_NINE
}

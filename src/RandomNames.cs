/// <summary>
/// Holds only a static array of thirty-five names, each an adjective followed by Fish; the field is
/// public and not readonly, so callers can replace entries or the whole array.
/// </summary>
public struct RandomNames {
    public static string[] RandomNameArray = {"Good Fish", "Bright Fish", "Greedy Fish", "Cooing Fish",
        "Violet Fish", "Tough Fish", "Lucky Fish", "Deep Fish", "Pale Fish",
        "Sick Fish", "Exciting Fish", "Plastic Fish", "Various Fish",
        "Wanting Fish", "Cautious Fish", "Industrious Fish", "Spiffy Fish",
        "Diligent Fish", "Snotty Fish", "Tiny Fish", "Messy Fish", "Different Fish",
        "Dry Fish", "Skillful Fish", "Classy Fish", "Foolish Fish", "Reflective Fish",
        "Supreme Fish", "Fearful Fish", "Thirsty Fish", "Quiet Fish", "Woozy Fish",
        "Ill Fish", "Tall Fish", "Happy Fish"};
}

/// <summary>
/// A generic button's colour; the value indexes GenericButtonView.buttonColors.
/// </summary>
public enum ButtonColor
{
    GREEN,
    RED,
    GRAY,
    FACEBOOK,
    GOOGLE
}

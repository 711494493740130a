namespace BranoVex.Util
{
    /// <summary>
    /// Marks a view that a controller loads with LoadViewHelper.
    /// </summary>
    public interface IView
    {
    }
}

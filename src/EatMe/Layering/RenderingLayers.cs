namespace EatMe.Layering
{
    /// <summary>
    /// Sorting order room per rendering layer, indexed by RenderingLayer: each fish's renderers
    /// draw within one interval above its base sorting order, so fish never interleave.
    /// </summary>
    public static class RenderingLayers
    {
        public static readonly int[] SortingOrderInterval =
        {
            10, // Character
        };
    }
}

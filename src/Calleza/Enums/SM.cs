namespace Calleza.Enums
{
    /// <summary>
    /// Holds the result enums that callers name as SM.X.
    /// </summary>
    public static class SM
    {
        public enum dailyTaskRewardResult
        {
            SUCCESS
        }
    }
}

/*
 * Turns an int into one of seven fixed range labels through an extension method.
 */
namespace EatMe.Analytics
{
    public static class DimensionRange
    {
        

        public static string ToRangedString(this int value)
        {

            // Checks run in ascending order, so each upper bound is exclusive: 150 falls through
            // to "100-199", 1000 gives "1000+", and negative values land in "0-9".
            if (value < 10)
            {
                return "0-9";
            }
            if (value < 50)
            {
                return "10-49";
            }
            if (value < 100)
            {
                return "50-99";
            }
            if (value < 200)
            {
                return "100-199";
            }
            if (value < 500)
            {
                return "200-499";
            }
            if (value < 1000)
            {
                return "500-999";
            }
            return "1000+";
        }
    }
}

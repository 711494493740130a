// Stand-in for the Adjust SDK's AdjustAttribution (headless stand-in): where an install came from.
namespace com.adjust.sdk
{
    public class AdjustAttribution
    {
        public string network { get; set; }

        public string campaign { get; set; }

        public string adgroup { get; set; }

        public string creative { get; set; }
    }
}

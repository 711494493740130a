// Stand-in for Google Mobile Ads' AdSize (headless stand-in): the size of a banner.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}

// Stand-in for the Facebook SDK's InitDelegate (headless stand-in): called when FB.Init is done.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}

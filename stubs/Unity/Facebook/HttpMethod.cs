// Stand-in for the Facebook SDK's HttpMethod (headless stand-in): the verb of a Graph API call.
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }
}

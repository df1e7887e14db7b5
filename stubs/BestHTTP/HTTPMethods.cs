// Stand-in for BestHTTP.HTTPMethods (BestHTTP plugin): the request methods the game sends.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }
}

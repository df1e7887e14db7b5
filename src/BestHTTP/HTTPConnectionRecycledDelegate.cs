namespace BestHTTP
{
    /// <summary>
    /// Delegate type to receive callback when the client's underlying tcp connection is recycled by the plugin.
    /// </summary>
    public delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}

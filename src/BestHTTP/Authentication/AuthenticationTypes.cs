namespace BestHTTP.Authentication
{
    /// <summary>
    /// Types of Authenticator that the plugin supports.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Unknown type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// HTTP Basic authentication
        /// </summary>
        Basic,

        /// <summary>
        /// HTTP Digest authentication
        /// </summary>
        Digest
    }
}

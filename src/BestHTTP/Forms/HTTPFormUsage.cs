namespace BestHTTP.Forms
{
    /// <summary>
    /// Automatic is the zero value, so an unset usage picks the form type automatically.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Use the most appropriate form type automatically.
        /// </summary>
        Automatic,

        /// <summary>
        /// Use simple UrlEncoded form.
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// Use Multipart form.
        /// </summary>
        Multipart,

        /// <summary>
        /// Send the content as the complete body of the request. It will ignore any other data that added to the form!
        /// </summary>
        RawJSon
    }
}

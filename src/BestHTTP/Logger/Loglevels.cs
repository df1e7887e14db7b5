namespace BestHTTP.Logger
{
    /// <summary>
    /// Specifies the verbosity of the messages sent to the server.
    /// </summary>
    public enum Loglevels : byte
    {
        /// <summary>
        /// With this level every message will be logged.
        /// </summary>
        All = 0,

        /// <summary>
        /// The lowest logging level. Informational messages which highlight the progress of the application. The Error and Warning messages will be logged too.
        /// </summary>
        Information = 1,

        /// <summary>
        /// Potentially harmful situations. Only Error messages will be logged in addition to the warnings.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Error events that might still allow the application to continue running. Only these will be logged.
        /// </summary>
        Error = 3,

        /// <summary>
        /// Something exceptional happened that caused the plugin to not function. Nothing will be logged.
        /// </summary>
        Exception = 4,

        /// <summary>
        /// Nothing will be logged. 
        /// </summary>
        None = 5
    }
}

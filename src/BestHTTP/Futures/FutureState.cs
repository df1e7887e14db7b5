namespace BestHTTP.Futures
{
    /// <summary>
    /// States of the <see cref="BestHTTP.Futures.IFuture&lt;T&gt;"/> result values.
    /// </summary>
    public enum FutureState
    {
        /// <summary>
        /// The result value has not been set.
        /// </summary>
        Pending,

        /// <summary>
        /// The result value is currently procesed.
        /// </summary>
        Processing,

        /// <summary>
        /// The result value is set with a successfully calculated value.
        /// </summary>
        Success,

        /// <summary>
        /// The result value is set and something went wrong during the execution of the future callbacks.
        /// </summary>
        Error
    }
}

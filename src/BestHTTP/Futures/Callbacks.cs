/*
 * Delegate types for a future's completion, error and value notifications.
 */
namespace BestHTTP.Futures
{
    using System;

    public delegate void FutureCallback<T>(IFuture<T> future);

    public delegate void FutureErrorCallback(Exception error);

    public delegate void FutureValueCallback<T>(T value);
}

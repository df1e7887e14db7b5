using System;
using System.Collections.Generic;

namespace BestHTTP
{
    /// <summary>
    /// Delegate type to receive callbacks on file uploading progress.
    /// <see cref="BestHTTP.HTTPRequest.OnUploadProgress"/>
    /// <seealso cref="BestHTTP.OnDownloadProgressDelegate"/>
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Delegate type to receive callbacks on file downloading progress.
    /// <see cref="BestHTTP.HTTPRequest.OnDownloadProgress"/>
    /// <seealso cref="BestHTTP.OnUploadProgressDelegate"/>
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    /// <summary>
    /// Callback delegate type to enable modifications over the request just before the headers are written to the wire.
    /// Can be enabled with the HTTPRequest's <see cref="BestHTTP.HTTPRequest.OnBeforeHeaderSend"/> function.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    /// <summary>
    /// Type of the delegates that are called after a finished request.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Delegate type to get all the headers in one step.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    /// <summary>
    /// Delegate type to implement custom redirection support.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}

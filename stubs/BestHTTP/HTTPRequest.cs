// Stand-in for BestHTTP.HTTPRequest (BestHTTP plugin): one request over System.Net.Http; Send is asynchronous and the callback runs on the main thread (EngineLoop.Post), with a null response when the server can't be reached or Timeout passes.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest : IDisposable
    {
        static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        List<KeyValuePair<string, string>> fields;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            method = methodType;
            this.callback = callback;
        }

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);

        public void SetHeader(string name, string value) => headers[name] = value;

        /// <summary>Fields make a form-urlencoded body.</summary>
        public void AddField(string fieldName, string value) => (fields ??= new List<KeyValuePair<string, string>>()).Add(new KeyValuePair<string, string>(fieldName, value));

        public void Send() => _ = Run();

        async Task Run()
        {
            HTTPResponse response = null;
            try
            {
                using var cts = new CancellationTokenSource(Timeout);
                using var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
                foreach (var header in headers)
                {
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                if (fields != null)
                {
                    message.Content = new FormUrlEncodedContent(fields);
                }
                using var reply = await Client.SendAsync(message, cts.Token);
                response = new HTTPResponse(await reply.Content.ReadAsByteArrayAsync(cts.Token));
            }
            catch
            {
            }
            EngineLoop.Post(() => callback(this, response));
        }

        /// <summary>Does not cancel a sent request: the game disposes right after Send.</summary>
        public void Dispose()
        {
        }
    }
}

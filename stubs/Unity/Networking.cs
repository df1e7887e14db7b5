// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest as a real HTTP GET over System.Net.Http, finished on the main thread.
using System;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        // A blank placeholder clip of unknown length: the audio is not decoded.
        public static AudioClip GetContent(UnityWebRequest www)
        {
            return www.isDone && www.error == null ? new AudioClip { length = float.PositiveInfinity } : null;
        }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url;
        // Seconds.
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        // Nothing native is held here.
        public void Dispose()
        {
        }

        // Starts the GET on a worker thread; the result lands on the main thread at the start of a later frame.
        public AsyncOperation SendWebRequest()
        {
            var op = new AsyncOperation();
            _ = Get(op);
            return op;
        }

        async System.Threading.Tasks.Task Get(AsyncOperation op)
        {
            byte[] body = null;
            string failure = null;
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
            {
                try
                {
                    using var response = await client.GetAsync(url, cts.Token);
                    body = await response.Content.ReadAsByteArrayAsync(cts.Token);
                    if (!response.IsSuccessStatusCode) failure = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
                catch (OperationCanceledException)
                {
                    failure = "Request timeout";
                }
                catch (Exception e)
                {
                    failure = "Cannot connect to destination host: " + e.Message;
                }
            }
            EngineLoop.Post(() =>
            {
                error = failure;
                downloadHandler.data = body;
                isDone = true;
                op.isDone = true;
            });
        }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, new DownloadHandlerAudioClip());
        }
    }
}

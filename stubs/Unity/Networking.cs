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

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public string url { get; set; }
        // Seconds; 0 waits as long as it takes.
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }

        public UnityWebRequest(string url, DownloadHandler downloadHandler)
        {
            this.url = url;
            this.downloadHandler = downloadHandler;
        }

        // Starts the GET on a worker thread; the result lands on the main thread at the start of a later frame.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            _ = Get(timeout, op);
            return op;
        }

        async System.Threading.Tasks.Task Get(int timeoutSeconds, UnityWebRequestAsyncOperation op)
        {
            long code = 0;
            byte[] body = null;
            string failure = null;
            using (var cts = timeoutSeconds > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)) : new CancellationTokenSource())
            {
                try
                {
                    using var response = await client.GetAsync(url, cts.Token);
                    code = (long)response.StatusCode;
                    body = await response.Content.ReadAsByteArrayAsync(cts.Token);
                    if (!response.IsSuccessStatusCode) failure = $"HTTP/1.1 {code} {response.ReasonPhrase}";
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
                if (downloadHandler != null) downloadHandler.data = body;
                isDone = true;
                op.SetDone();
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

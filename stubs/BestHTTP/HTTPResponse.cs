// Stand-in for BestHTTP.HTTPResponse (BestHTTP plugin): the status and body of a finished request.
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public int StatusCode { get; }

        public byte[] Data { get; }

        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;

        public string DataAsText => Encoding.UTF8.GetString(Data);

        public Texture2D DataAsTexture2D
        {
            get
            {
                var texture = new Texture2D(0, 0);
                texture.LoadImage(Data);
                return texture;
            }
        }
    }
}

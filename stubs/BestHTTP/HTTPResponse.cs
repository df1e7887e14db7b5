// Stand-in for BestHTTP.HTTPResponse (BestHTTP plugin): the body of a finished request.
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        readonly byte[] data;

        internal HTTPResponse(byte[] data) => this.data = data;

        public string DataAsText => Encoding.UTF8.GetString(data);

        // A blank placeholder: the image is not decoded.
        public Texture2D DataAsTexture2D => new Texture2D(0, 0);
    }
}

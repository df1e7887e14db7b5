/*
 * Contract for CMS content that writes itself to a stream; GetContent is marked obsolete.
 */
using System;
using System.IO;

using BestHTTP.SecureProtocol.Org.BouncyCastle.Asn1;

namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Cms
{
    public interface CmsProcessable
    {
        void Write(Stream outStream);

        [Obsolete]
        object GetContent();
    }
}

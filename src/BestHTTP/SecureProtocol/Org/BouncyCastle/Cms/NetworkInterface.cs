/*
 * Contract for building a CMS attribute table from a parameter dictionary, plus an enum naming
 * content type, digest, signature and digest-algorithm parameters.
 */
using BestHTTP;
using System.Collections;
using System.Collections.Generic;


namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Cms
{
    public interface CmsAttributeTableGenerator
    {
        BestHTTP.SecureProtocol.Org.BouncyCastle.Asn1.Cms.AttributeTable GetAttributes(IDictionary parameters);
    }



    public enum CmsAttributeTableParameter
    {
        ContentType, Digest, Signature, DigestAlgorithmIdentifier
    }
}

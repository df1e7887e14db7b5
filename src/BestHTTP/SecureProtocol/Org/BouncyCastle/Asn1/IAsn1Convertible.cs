/*
 * ASN.1 interfaces in which every parser extends IAsn1Convertible, so it can be turned into a full
 * Asn1Object. Sequence, set and application-specific parsers return their content objects through
 * ReadObject, and a tagged parser gives its tag number and a parser for its content.
 */
using System.IO;

namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Asn1
{
    public interface Asn1OctetStringParser
        : IAsn1Convertible
    {
        Stream GetOctetStream();
    }

    public interface Asn1SequenceParser
        : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }

    public interface Asn1SetParser
		: IAsn1Convertible
    {
		IAsn1Convertible ReadObject();
    }

	public interface Asn1TaggedObjectParser
		: IAsn1Convertible
	{
		int TagNo { get; }
		IAsn1Convertible GetObjectParser(int tag, bool isExplicit);
	}

    public interface IAsn1ApplicationSpecificParser : IAsn1Convertible
    {
        IAsn1Convertible ReadObject();
    }

    public interface IAsn1Convertible
    {
        Asn1Object ToAsn1Object();
    }

    public interface IAsn1String
    {
        string GetString();
    }
}

// Stand-in for BestHTTP types (BestHTTP plugin) that src/BestHTTP names but does not hold: bare declarations.
namespace BestHTTP
{
    public abstract class ConnectionBase { }
}

namespace BestHTTP.Futures
{
    public interface IFuture<T> { }
}

namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Asn1
{
    public abstract class Asn1Object { }
}

namespace BestHTTP.SecureProtocol.Org.BouncyCastle.Asn1.Cms
{
    public class AttributeTable { }
}

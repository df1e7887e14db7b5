/*
 * Contract for a protocol that reports whether it is closed and handles its events.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }

        void HandleEvents();
    }
}

/*
 * Declares one parameterless Release method for implementing types to provide.
 */
namespace Pool
{
    public interface IRelease
    {
        void Release();
    }
}

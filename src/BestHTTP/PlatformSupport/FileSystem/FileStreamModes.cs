/*
 * Modes for opening a file stream: create, open or append.
 */
namespace BestHTTP.PlatformSupport.FileSystem
{
    public enum FileStreamModes
    {
        Create,

        Open,

        Append
    }
}

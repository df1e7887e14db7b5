/*
 * Zlib enums for deflate speed levels, flush modes, compression direction, compression strategy,
 * stream formats and block-processing states.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow
    }

    public enum FlushType
    {
        None,
        Partial,
        Sync,
        Full,
        Finish
    }

    public enum CompressionMode
    {
        Compress,
        Decompress
    }

    public enum CompressionStrategy
    {
        Default,
        Filtered,
        HuffmanOnly
    }

    internal enum ZlibStreamFlavor
    {
        DEFLATE = 0x79f,
        GZIP = 0x7a0,
        ZLIB = 0x79e
    }

    /// <summary>
    /// The members are listed out of numeric order, so each state is defined by its explicit value
    /// and not by its position.
    /// </summary>
    internal enum BlockState
    {
        BlockDone = 1,
        FinishDone = 3,
        FinishStarted = 2,
        NeedMore = 0
    }
}

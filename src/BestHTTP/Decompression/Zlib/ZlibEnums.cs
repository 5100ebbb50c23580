/*
 * Enumerations that configure a zlib-style codec: direction, compression strategy, flush type, the
 * internal deflate flavor and block progress, and the stream framing format.
 */
namespace BestHTTP.Decompression.Zlib
{
	internal enum BlockState
	{
		NeedMore,
		BlockDone,
		FinishStarted,
		FinishDone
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

	internal enum ZlibStreamFlavor
	{
		/// <summary>
		/// These three members carry explicit values instead of counting up from zero.
		/// </summary>
		ZLIB = 1950,
		DEFLATE = 1951,
		GZIP = 1952
	}
}

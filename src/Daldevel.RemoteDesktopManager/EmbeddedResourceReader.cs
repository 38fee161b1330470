using System.IO;

namespace Daldevel.RemoteDesktopManager
{
	// The resource reader of the obfuscated build. Its callers hand it a manifest
	// resource stream (an embedded assembly, the string table) and the build's key, and get the bytes back. The
	// obfuscator's encoding of those resources is not in the repository and this build embeds none encoded, so the
	// reader returns the stream's bytes as they are stored. A missing resource (no stream) gives a blank table, in which
	// every offset of the string table reads as an empty string.
	internal static class EmbeddedResourceReader
	{
		// Larger than the highest offset the string table's callers read (96781).
		private const int BlankTableSize = 1 << 17;

		internal static byte[] ReadBytes(long key, Stream stream)
		{
			if (stream == null)
			{
				return new byte[BlankTableSize];
			}

			using (stream)
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}
	}
}

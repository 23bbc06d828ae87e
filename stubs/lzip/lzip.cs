// Stand-in for the lzip plugin's gzip calls: hands on to System.IO.Compression; results are byte counts, negative on failure.
using System;
using System.IO;
using System.IO.Compression;

public static class lzip
{
	// Returns the size written to outBuffer, or -1 when it does not fit.
	public static int gzip(byte[] source, byte[] outBuffer, int level, bool addHeader = true, bool addFooter = true)
	{
		MemoryStream ms = new MemoryStream();
		CompressionLevel cl = level <= 0 ? CompressionLevel.NoCompression : level < 6 ? CompressionLevel.Fastest : level < 9 ? CompressionLevel.Optimal : CompressionLevel.SmallestSize;
		using (GZipStream gz = new GZipStream(ms, cl, true))
			gz.Write(source, 0, source.Length);
		byte[] data = ms.ToArray();
		int start = addHeader ? 0 : 10, length = data.Length - start - (addFooter ? 0 : 8);
		if (length > outBuffer.Length)
			return -1;
		Buffer.BlockCopy(data, start, outBuffer, 0, length);
		return length;
	}

	// The size the gzip trailer gives for the uncompressed data.
	public static int gzipUncompressedSize(byte[] source) => source.Length < 18 ? 0 : BitConverter.ToInt32(source, source.Length - 4);

	public static int unGzip(byte[] source, byte[] outBuffer, bool hasHeader = true, bool hasFooter = true)
	{
		try
		{
			int skip = hasHeader ? 10 : 0;
			using (Stream ds = hasHeader && hasFooter ? new GZipStream(new MemoryStream(source), CompressionMode.Decompress)
				: new DeflateStream(new MemoryStream(source, skip, source.Length - skip - (hasFooter ? 8 : 0)), CompressionMode.Decompress))
			{
				int total = 0, n;
				while (total < outBuffer.Length && (n = ds.Read(outBuffer, total, outBuffer.Length - total)) > 0)
					total += n;
				// The stream must end there; its end carries the check sum. No data is no stream.
				return source.Length > 0 && ds.ReadByte() == -1 ? total : -1;
			}
		}
		catch (InvalidDataException)
		{
			return -1;
		}
	}
}

// Replacement of the LZMA SDK's SevenZipHelper: decodes ".lzma" data (5 property bytes, 8-byte size, stream) with SharpCompress's LZMA decoder.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
	public static class SevenZipHelper
	{
		public static byte[] Decompress(byte[] inputBytes)
		{
			using (MemoryStream input = new MemoryStream(inputBytes))
			using (MemoryStream output = new MemoryStream())
			{
				Decode(input, output);
				return output.ToArray();
			}
		}

		public static void DecompressedFileToFile(string inFile, string outFile)
		{
			using (FileStream input = File.OpenRead(inFile))
			using (FileStream output = File.Create(outFile))
			{
				Decode(input, output);
			}
		}

		static void Decode(Stream input, Stream output)
		{
			byte[] properties = new byte[5];
			if (input.Read(properties, 0, 5) != 5)
				throw new InvalidDataException("input .lzma is too short");
			byte[] sizeBytes = new byte[8];
			if (input.Read(sizeBytes, 0, 8) != 8)
				throw new InvalidDataException("input .lzma is too short");
			long outSize = BitConverter.ToInt64(sizeBytes, 0);

			Decoder decoder = new Decoder();
			decoder.SetDecoderProperties(properties);
			decoder.Code(input, output, input.Length - input.Position, outSize, null);
		}
	}
}

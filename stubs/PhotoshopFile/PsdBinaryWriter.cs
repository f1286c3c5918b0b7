// Replacement of the PSD plug-in's PsdBinaryWriter: writes PSD fields (here the padded Pascal strings) to a stream.
using System.IO;
using System.Text;

namespace PhotoshopFile
{
	public class PsdBinaryWriter
	{
		private readonly BinaryWriter writer;

		public PsdBinaryWriter(Stream stream)
		{
			writer = new BinaryWriter(stream, Encoding.Latin1);
		}

		/// <summary>
		/// Writes at most maxBytes characters after a length byte, then zeros up to a multiple of
		/// padMultiple.
		/// </summary>
		public void WritePascalString(string text, int padMultiple, byte maxBytes)
		{
			byte[] bytes = Encoding.Latin1.GetBytes(text);
			int length = bytes.Length < maxBytes ? bytes.Length : maxBytes;
			writer.Write((byte)length);
			writer.Write(bytes, 0, length);
			int pad = (padMultiple - (length + 1) % padMultiple) % padMultiple;
			for (int i = 0; i < pad; i++)
				writer.Write((byte)0);
		}
	}
}

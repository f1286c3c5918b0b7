// Replacement of the PSD plug-in's PsdBinaryReader: reads PSD fields (here the padded Pascal strings) from a stream.
using System.IO;
using System.Text;

namespace PhotoshopFile
{
	public class PsdBinaryReader
	{
		private readonly BinaryReader reader;

		public PsdBinaryReader(Stream stream)
		{
			reader = new BinaryReader(stream, Encoding.Latin1);
		}

		public Stream BaseStream
		{
			get { return reader.BaseStream; }
		}

		/// <summary>
		/// A length byte, then the characters; the whole is padded to a multiple of padMultiple.
		/// </summary>
		public string ReadPascalString(int padMultiple)
		{
			int length = reader.ReadByte();
			string text = Encoding.Latin1.GetString(reader.ReadBytes(length));
			int pad = (padMultiple - (length + 1) % padMultiple) % padMultiple;
			reader.ReadBytes(pad);
			return text;
		}
	}
}

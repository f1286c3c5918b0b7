using System;
using System.Collections.Generic;

namespace PhotoshopFile
{
	/// <summary>
	/// Names of the alpha channels in Adobe Photoshop format.
	/// </summary>
	public class AlphaChannelNames : ImageResource
	{
		/// <summary>
		/// Names are kept in the order read, which is also the order they are written.
		/// </summary>
		private List<string> channelNames = new List<string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="AlphaChannelNames"/>
		/// class.
		/// </summary>
		public AlphaChannelNames()
			: base(String.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AlphaChannelNames"/>
		/// class.
		/// </summary>
		/// <param name="reader">The reader positioned at the loaded resourced
		/// data.</param>
		/// <param name="name">The resource name.</param>
		/// <param name="resourceDataLength">Length of the resource data.</param>
		public AlphaChannelNames(PsdBinaryReader reader, string name,
			int resourceDataLength)
			: base(name)
		{
			// Reads Pascal strings until the declared resource length is consumed, passing 1 as
			// the padding argument.
			long finalPosition = reader.BaseStream.Position + resourceDataLength;
			while (reader.BaseStream.Position < finalPosition)
			{
				string channelName = reader.ReadPascalString(1);
				ChannelNames.Add(channelName);
			}
		}

		/// <summary>
		/// Gets the resource's identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public override ResourceID ID
		{
			get
			{
				return ResourceID.AlphaChannelNames;
			}
		}
		
		/// <summary>
		/// Gets the channel names.
		/// </summary>
		public List<string> ChannelNames
		{
			get { return channelNames; }
		}
		
		/// <summary>
		/// Writes the resource data.
		/// </summary>
		/// <param name="writer"></param>
		protected override void WriteData(PsdBinaryWriter writer)
		{
			foreach (string channelName in ChannelNames)
			{
				// Each name is written as a Pascal string with 255 passed as the maximum, since
				// the length prefix is one byte.
				writer.WritePascalString(channelName, 1, 255);
			}
		}
	}
}

// Replacement of the PSD plug-in's ImageResource base: a named image resource block with an ID and its data writer.
namespace PhotoshopFile
{
	public enum ResourceID
	{
		AlphaChannelNames = 1006
	}

	public abstract class ImageResource
	{
		public string Name { get; set; }

		public abstract ResourceID ID { get; }

		protected ImageResource(string name)
		{
			Name = name;
		}

		protected abstract void WriteData(PsdBinaryWriter writer);
	}
}

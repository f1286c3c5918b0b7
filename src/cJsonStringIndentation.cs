// Lays out a one-line JSON string over several lines, one level of indent per nesting level, for the exported data files.
using LitJson;

public class cJsonStringIndentation
{
	public static string GetIndentationString(string json)
	{
		JsonWriter writer = new JsonWriter();
		writer.PrettyPrint = true;
		JsonMapper.ToObject(json).ToJson(writer);
		return writer.ToString();
	}
}

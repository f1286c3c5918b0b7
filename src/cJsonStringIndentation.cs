// Lays out a one-line JSON string over several lines, one tab per nesting level, for the exported data files.
using System.Text;

public class cJsonStringIndentation
{
	public static string GetIndentationString(string json)
	{
		StringBuilder sb = new StringBuilder();
		int depth = 0;
		bool in_string = false;

		for (int i = 0; i < json.Length; i++)
		{
			char c = json[i];

			if (in_string)
			{
				sb.Append(c);
				if (c == '\\' && i + 1 < json.Length)
					sb.Append(json[++i]);
				else if (c == '"')
					in_string = false;
				continue;
			}

			switch (c)
			{
			case '"':
				in_string = true;
				sb.Append(c);
				break;
			case '{':
			case '[':
				sb.Append(c);
				NewLine(sb, ++depth);
				break;
			case '}':
			case ']':
				NewLine(sb, --depth);
				sb.Append(c);
				break;
			case ',':
				sb.Append(c);
				NewLine(sb, depth);
				break;
			case ':':
				sb.Append(": ");
				break;
			default:
				if (!char.IsWhiteSpace(c))
					sb.Append(c);
				break;
			}
		}

		return sb.ToString();
	}

	private static void NewLine(StringBuilder sb, int depth)
	{
		sb.Append('\n');
		sb.Append('\t', depth < 0 ? 0 : depth);
	}
}

// Notice that chat lines were appended to a channel (all lines the channel now holds).
public class cChatAppendParam : cSubjectParam
{
	public string Channel;
	public cChattingLineInfoBase[] ChatLines;

	public cChatAppendParam Set(string channel, cChattingLineInfoBase[] chat_lines)
	{
		Channel = channel;
		ChatLines = chat_lines;
		return this;
	}
}

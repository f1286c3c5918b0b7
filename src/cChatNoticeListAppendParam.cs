// Notice that the notice list was appended to its channel (all lines the channel now holds).
public class cChatNoticeListAppendParam : cSubjectParam
{
	public string Channel;
	public cChattingLineInfoBase[] ChatLines;

	public cChatNoticeListAppendParam Set(string channel, cChattingLineInfoBase[] chat_lines)
	{
		Channel = channel;
		ChatLines = chat_lines;
		return this;
	}
}

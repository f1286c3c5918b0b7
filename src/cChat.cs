// The old chat list's types: one line of chat (speaker, message, colour) as cChattingLine shows it.
using UnityEngine;

public class cChat
{
	public class cChattingLineInfo
	{
		public string	name;	// 말한 사람 (없으면 메시지만)
		public string	msg;
		public Color	clr = Color.white;
	}
}

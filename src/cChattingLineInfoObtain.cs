/*
 * Turns the text of a chat line announcing that a user obtained something into the structured
 * fields of obtaininfo. UpdateInfo lets the base class update first and then calls
 * ParseObtainMessage. That method walks this.msg with a cursor, reading a user tag, a place tag
 * and an equip or hero tag, and the text between them. It then converts an optional coloured span
 * and fills in a grammatical particle. Lines of this kind never count as the user's own, and
 * UserNo comes from the parsed user tag.
 */
using System;

public class cChattingLineInfoObtain : cChattingLineInfoBase
{
	public class ObtainChatInfo
	{
		public int user_no;

		public string nickname;

		public string placename;

		public int type;

		public int type_info_no;

		public string typename;

		public string desc1;

		public string desc2;

		public string desc3;
	}

	/// <summary>
	/// Starts empty and is filled in place by ParseObtainMessage; fields whose tags are absent keep
	/// their defaults.
	/// </summary>
	public cChattingLineInfoObtain.ObtainChatInfo obtaininfo = new cChattingLineInfoObtain.ObtainChatInfo();

	public cChattingLineInfoObtain(LitJson.JsonData msg) : base(msg)
	{
	}

	public override bool is_my_chat
	{
		get
		{
			return false;
		}
	}

	public override cChatManager.EChatType chat_type
	{
		get
		{
			return cChatManager.EChatType.OBTAIN;
		}
	}

	public override int UserNo
	{
		get
		{
			return this.obtaininfo.user_no;
		}
	}

	protected override void UpdateInfo(LitJson.JsonData msg_data)
	{
		base.UpdateInfo(msg_data);
		// Runs after the base update because the parser reads this.msg.
		this.ParseObtainMessage();
	}

	private void ParseObtainMessage()
	{
		// pos marks the end of the last consumed tag, so the free text before the next tag starts
		// there; it stays 0 if no user tag exists.
		int pos = 0;
		if (this.msg.Contains("<UN:"))
		{
			// The number lies between "<UN:" and the first '>' in the whole message. For
			// "<UN:12>abc</UN>", the number runs from 4 with length 6-4=2, giving "12"; the
			// nickname runs from 7 with length 10-7=3, giving "abc"; and pos becomes 15.
			int length = this.msg.IndexOf(">") - (this.msg.IndexOf("<UN:") + 4);
			this.obtaininfo.user_no = int.Parse(this.msg.Substring(this.msg.IndexOf("<UN:") + 4, length));
			int length2 = this.msg.IndexOf("</UN>") - (this.msg.IndexOf(">") + 1);
			this.obtaininfo.nickname = this.msg.Substring(this.msg.IndexOf(">") + 1, length2);
			pos = this.msg.IndexOf("</UN>") + 5;
		}
		if (this.msg.Contains("<PN>"))
		{
			// desc1 is the text from pos up to "<PN>", so it is empty when the place tag directly
			// follows the user tag.
			int length3 = this.msg.IndexOf("<PN>") - pos;
			this.obtaininfo.desc1 = this.msg.Substring(pos, length3);
			int length4 = this.msg.IndexOf("</PN>") - (this.msg.IndexOf("<PN>") + 4);
			this.obtaininfo.placename = this.msg.Substring(this.msg.IndexOf("<PN>") + 4, length4);
			pos = this.msg.IndexOf("</PN>") + 5;
		}
		if (this.msg.Contains("<EN:"))
		{
			// Type 2 marks an EN tag. Searching for '>' from pos skips the '>' of the user tag
			// already consumed.
			this.obtaininfo.type = 2;
			int length5 = this.msg.IndexOf(">", pos) - (this.msg.IndexOf("<EN:") + 4);
			this.obtaininfo.type_info_no = int.Parse(this.msg.Substring(this.msg.IndexOf("<EN:") + 4, length5));
			int length6 = this.msg.IndexOf("</EN>") - (this.msg.IndexOf(">", pos) + 1);
			this.obtaininfo.typename = this.msg.Substring(this.msg.IndexOf(">", pos) + 1, length6);
			// desc2 is the text between the place tag's end and the EN tag, and desc3 is
			// everything after "</EN>".
			int length7 = this.msg.IndexOf("<EN:") - pos;
			this.obtaininfo.desc2 = this.msg.Substring(pos, length7);
			this.obtaininfo.desc3 = this.msg.Substring(this.msg.IndexOf("</EN>") + 5);
		}
		// Same layout as the EN block with type 3. If both tags were present, this block runs last
		// and its values win.
		if (this.msg.Contains("<MN:"))
		{
			this.obtaininfo.type = 3;
			int length8 = this.msg.IndexOf(">", pos) - (this.msg.IndexOf("<MN:") + 4);
			this.obtaininfo.type_info_no = int.Parse(this.msg.Substring(this.msg.IndexOf("<MN:") + 4, length8));
			int length9 = this.msg.IndexOf("</MN>") - (this.msg.IndexOf(">", pos) + 1);
			this.obtaininfo.typename = this.msg.Substring(this.msg.IndexOf(">", pos) + 1, length9);
			int length10 = this.msg.IndexOf("<MN:") - pos;
			this.obtaininfo.desc2 = this.msg.Substring(pos, length10);
			this.obtaininfo.desc3 = this.msg.Substring(this.msg.IndexOf("</MN>") + 5);
		}
		if (this.msg.Contains("<OC:"))
		{
			// Only the single character after "<OC:" is read. A value of 3 selects the green tag,
			// and any other digit keeps the default.
			int color_type = int.Parse(this.msg.Substring(this.msg.IndexOf("<OC:") + 4, 1));
			string color_code = "<ff38f1>";
			if (color_type == 3)
			{
				color_code = "<05e743>";
			}
			// The closing "<->" goes 9 characters after "<OC:", which is 3 characters into the
			// span's content. It is inserted before the colour code, so the earlier offset is not
			// shifted. For "<OC:1>ABC</OC>", the result after both inserts and both replaces is
			// "<ff38f1>ABC<->".
			this.obtaininfo.desc3 = this.obtaininfo.desc3.Insert(this.obtaininfo.desc3.IndexOf("<OC:") + 9, "<->");
			this.obtaininfo.desc3 = this.obtaininfo.desc3.Insert(this.obtaininfo.desc3.IndexOf("<OC:") + 6, color_code);
			this.obtaininfo.desc3 = this.obtaininfo.desc3.Replace(LocalDefine.GetConcatString(new object[]
			{
				"<OC:",
				color_type,
				">"
			}), string.Empty);
			this.obtaininfo.desc3 = this.obtaininfo.desc3.Replace("</OC>", string.Empty);
		}
		// The particle form is picked for typename and replaces every occurrence of the
		// UI_TEXT_EULRUEL string in desc3; this runs even when no typed tag was found.
		string particle = HangulJongsungChecker.Get(this.obtaininfo.typename, EHangulJongsungChecker.Eul_Reul);
		this.obtaininfo.desc3 = this.obtaininfo.desc3.Replace(DataString.Get("UI_TEXT_EULRUEL"), particle);
	}
}

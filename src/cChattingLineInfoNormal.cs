/*
 * Normal-channel chat line that adds the sender's user number and nickname, read from user_no and
 * nick_name, and tells whether the local user sent it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class cChattingLineInfoNormal : cChattingLineInfoBase
{
	public int user_no;
	public string nickname;

	public cChattingLineInfoNormal(string in_msg, int in_sequence, int in_user_no, string in_nickname)
		:base(in_msg, in_sequence)
	{
		user_no = in_user_no;
		nickname = in_nickname;
	}
	public cChattingLineInfoNormal(LitJson.JsonData msg)
		:base(msg)
	{
	}

	/// <summary>
	/// Compared against the local user's number on every read.
	/// </summary>
	public override bool is_my_chat
	{
		get
		{
			return user_no == GlobalData.Instance.UserInfo.mUserNo;
		}
	}

	public override cChatManager.EChatType chat_type
	{
		get
		{
			return cChatManager.EChatType.NORMAL;
		}
	}

	public override int UserNo
	{
		get
		{
			return user_no;
		}
	}

	/// <summary>
	/// Runs inside the base constructor. A missing nick_name gives an empty nickname, while user_no
	/// is read without a check.
	/// </summary>
	protected override void UpdateInfo(LitJson.JsonData msg_data)
	{
		base.UpdateInfo(msg_data);
		user_no = Util.ParseInt(msg_data["user_no"]);

		if((msg_data as IDictionary).Contains("nick_name"))
		{
			nickname = (string)msg_data["nick_name"];
		}
		else
		{
			nickname = string.Empty;
		}
	}
}

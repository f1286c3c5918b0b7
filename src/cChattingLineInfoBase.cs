/*
 * Abstract chat line holding text, a sequence number and the local receive time, built either from
 * a local string or from server JSON. MakeInstance picks the subclass from the channel type, and
 * subclasses add sender details.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using LitJson;

public abstract class cChattingLineInfoBase
{
	public string msg;
	public int sequence;
	public float time;
	
	public cChattingLineInfoBase(string in_msg, int in_sequence)
	{
		msg = in_msg;
		sequence = in_sequence;
		time = TimeHelper.realtimeSinceStartup;
	}

	/// <summary>
	/// Calls the virtual UpdateInfo from the constructor, so a subclass override runs here, before
	/// the subclass constructor body.
	/// </summary>
	public cChattingLineInfoBase(JsonData msg_data)
	{
		UpdateInfo(msg_data);
	}

	protected virtual void UpdateInfo(JsonData msg_data)
	{
		// The server's response_time becomes the sequence, while time comes from the local
		// realtime clock in both constructors, not from the server.
		sequence = Util.ParseInt(msg_data["response_time"]);

		// A missing message key gives an empty string.
		if((msg_data as IDictionary).Contains("message"))
		{
			msg = Util.parseStringRemoveEnter((string)msg_data["message"]);
		}
		else
		{
			msg = string.Empty;
		}
		time = TimeHelper.realtimeSinceStartup;
	}

	public abstract cChatManager.EChatType chat_type { get; }

	/// <summary>
	/// SYSTEM and Count have no case here and return null.
	/// </summary>
	public static cChattingLineInfoBase MakeInstance(cChatManager.EChatType type, JsonData msg)
	{
		switch(type)
		{
			case cChatManager.EChatType.NORMAL:
				return new cChattingLineInfoNormal(msg);

			case cChatManager.EChatType.GUILD:
				return new cChattingLineInfoGuild(msg);

			case cChatManager.EChatType.NOTICE:
				return new cChattingLineInfoNotice(msg);
				
			case cChatManager.EChatType.OBTAIN:
				return new cChattingLineInfoObtain(msg);
		}
		return null;
	}

	public static cChattingLineInfoBase MakeInstance(string msg, int sequence)
	{
		return new cChattingLineInfoSystem(msg, sequence);
	}

	public abstract bool is_my_chat { get; }

	public abstract int UserNo { get; }
}

/*
 * Shows incoming chat lines one at a time in a small ticker. SetChatData queues only the newest
 * line of each batch, and only if its sequence number is above the last one seen for that type and
 * it is not the user's own line. It also resets the timer so the next Update shows that line at
 * once. Update takes one line from the queue every two seconds and formats it with colour tags for
 * its chat type. An empty queue, a scene change or the title scene hides the ticker instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIMiniChat : cUIChatBase
{
	public GameObject MiniChatParent;

	public UILabel MiniChat;

	public UIPanel MiniChatIconPanel;

	private Queue<cChattingLineInfoBase> mMiniChatQueue = new Queue<cChattingLineInfoBase>();

	/// <summary>
	/// The number of seconds between ticker changes, added to the real-time clock.
	/// </summary>
	private int _dMINICHAT_MESSAGE_SHOWTIME = 2;

	private float mLastUpdateTime;

	private Dictionary<cChatManager.EChatType, int> mLastSequenceDict = new Dictionary<cChatManager.EChatType, int>();

	public override void Start()
	{
		base.Start();
		this.mLastUpdateTime = 0f;
	}

	public override void Update()
	{
		base.Update();
		float realtimeSinceStartup = TimeHelper.realtimeSinceStartup;
		if (this.mLastUpdateTime < realtimeSinceStartup)
		{
			// The next change is scheduled two seconds ahead; setting mLastUpdateTime to 0
			// elsewhere forces an immediate change.
			this.mLastUpdateTime = realtimeSinceStartup + this._dMINICHAT_MESSAGE_SHOWTIME;
			this.ShowMiniChat();
		}
	}

	public override void Init()
	{
	}

	/// <summary>
	/// Moves the icon panel onto the Popup layer at the given depth; MakeDefaultChatIconDepth
	/// restores the 2DGUI layer, depth 85 and sorting order 0.
	/// </summary>
	public void SetMiniChatIconDepth(int depth, int sortingOrder)
	{
		NGUITools.SetLayer(this.MiniChatIconPanel.gameObject, LayerMask.NameToLayer("Popup"));
		this.MiniChatIconPanel.depth = depth;
		this.MiniChatIconPanel.sortingOrder = sortingOrder;
	}

	public void MakeDefaultChatIconDepth()
	{
		NGUITools.SetLayer(this.MiniChatIconPanel.gameObject, LayerMask.NameToLayer("2DGUI"));
		this.MiniChatIconPanel.depth = 85;
		this.MiniChatIconPanel.sortingOrder = 0;
	}

	public override void ShowChat(bool tf)
	{
		base.ShowChat(tf);
		// Showing or hiding the chat drops every queued line.
		this.mMiniChatQueue.Clear();
	}

	private void ShowMiniChat()
	{
		// After the last queued line is shown, the next tick two seconds later hides the ticker.
		if (this.mMiniChatQueue.Count <= 0 || SceneChanger.IsChangeScene || SceneChanger.CurrentScene == "Title_New")
		{
			this.MiniChatParent.SetActive(false);
			return;
		}
		this.MiniChatParent.SetActive(true);
		cChattingLineInfoBase chatLineInfo = this.mMiniChatQueue.Dequeue();
		this.MiniChat.text = this.GetChatString(chatLineInfo);
	}

	private string GetChatString(cChattingLineInfoBase line_info)
	{
		switch (line_info.chat_type)
		{
		case cChatManager.EChatType.NORMAL:
			return this.GetChatStringWithNormal(line_info);
		case cChatManager.EChatType.GUILD:
			return this.GetChatStringWithGuild(line_info);
		case cChatManager.EChatType.NOTICE:
			return this.GetChatStringWithNotice(line_info);
		case cChatManager.EChatType.SYSTEM:
			return this.GetChatStringWithSystem(line_info);
		case cChatManager.EChatType.OBTAIN:
			return this.GetChatStringWithObtain(line_info);
		default:
			return string.Empty;
		}
	}

	public override void SetChatData(cChatManager.EChatType type, cChattingLineInfoBase[] line_info)
	{
		// While hidden, batches are ignored and the stored sequence does not advance.
		if (!base.IsShowChat())
		{
			return;
		}
		if (line_info.Length == 0)
		{
			return;
		}
		int lastSequence = 0;
		// A type's first batch compares against 0, so any positive sequence counts as new.
		if (!this.mLastSequenceDict.ContainsKey(type))
		{
			this.mLastSequenceDict.Add(type, 0);
		}
		lastSequence = this.mLastSequenceDict[type];
		int maxSequence = 0;
		int count = 0;
		// The loop bound allows one pass, so only the last element is examined. With a stored
		// sequence of 40 and a batch of [38, 41, 42], only 42 is queued and stored, and 41 is
		// never shown.
		while (count >= 0 && count < 1)
		{
			int index = line_info.Length - 1 - count;
			if (index < 0 || index >= line_info.Length)
			{
				break;
			}
			cChattingLineInfoBase lineInfo = line_info[index];
			int sequence = lineInfo.sequence;
			if (sequence <= lastSequence)
			{
				break;
			}
			// The user's own line still counts and updates the stored sequence; it is just not
			// queued.
			count++;
			if (!lineInfo.is_my_chat)
			{
				this.mMiniChatQueue.Enqueue(lineInfo);
			}
			if (sequence > maxSequence)
			{
				maxSequence = sequence;
			}
		}
		if (lastSequence < maxSequence)
		{
			this.mLastSequenceDict[type] = maxSequence;
		}
		this.mLastUpdateTime = 0f;
	}

	private string GetChatStringWithNormal(cChattingLineInfoBase line_info)
	{
		cChattingLineInfoNormal normalLine = line_info as cChattingLineInfoNormal;
		return LocalDefine.GetConcatString(new object[]
		{
			"<ff9900>",
			normalLine.nickname,
			"<->",
			" : ",
			"<00ffff>",
			normalLine.msg,
			"<->"
		});
	}

	private string GetChatStringWithGuild(cChattingLineInfoBase line_info)
	{
		cChattingLineInfoGuild guildLine = line_info as cChattingLineInfoGuild;
		return LocalDefine.GetConcatString(new object[]
		{
			"<8064a2>",
			guildLine.nickname,
			"<->",
			" : ",
			"<00ffff>",
			guildLine.msg,
			"<->"
		});
	}

	private string GetChatStringWithNotice(cChattingLineInfoBase line_info)
	{
		cChattingLineInfoNotice noticeLine = line_info as cChattingLineInfoNotice;
		return LocalDefine.GetConcatString(new object[]
		{
			"<ff0000>",
			DataString.Get("UI_TEXT_CHAT_NOTICE"),
			"<->",
			" : ",
			"<ff0000>",
			noticeLine.msg,
			"<->"
		});
	}

	private string GetChatStringWithSystem(cChattingLineInfoBase line_info)
	{
		cChattingLineInfoSystem systemLine = line_info as cChattingLineInfoSystem;
		return LocalDefine.GetConcatString(new object[]
		{
			"<ff0000>",
			DataString.Get("UI_TEXT_CHAT_SYSTEM"),
			"<->",
			" : ",
			"<ff0000>",
			systemLine.msg,
			"<->"
		});
	}

	/// <summary>
	/// Joins the same coloured segments as a list row into one string, with the item colour taken
	/// from GetEncodingColor.
	/// </summary>
	private string GetChatStringWithObtain(cChattingLineInfoBase line_info)
	{
		cChattingLineInfoObtain obtainLine = line_info as cChattingLineInfoObtain;
		cChattingLineInfoObtain.ObtainChatInfo obtaininfo = obtainLine.obtaininfo;
		return LocalDefine.GetConcatString(new object[]
		{
			"<ff5050>",
			obtaininfo.nickname,
			"<->",
			"<ffe6be>",
			obtaininfo.desc1,
			"<->",
			"<ffffff>",
			obtaininfo.placename,
			"<->",
			"<ffe6be>",
			obtaininfo.desc2,
			"<->",
			cChattingLine_New.GetEncodingColor(obtaininfo),
			obtaininfo.typename,
			"<->",
			"<ffe6be>",
			obtaininfo.desc3,
			"<->"
		});
	}
}

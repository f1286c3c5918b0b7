/*
 * Fills one row of a scrolling chat list from a cChattingLineInfoBase. setData stores the line
 * and, for obtain lines, looks up the equip or hero record first. It then activates one of three
 * child groups and fills that group's labels according to the chat type. Labels in a row are
 * chained left to right, with each one placed at the end of the previous label's natural width.
 * Taps on the obtained item or the user name open popups under cChat_New.ChatPopupParent. The
 * user-name path requests the friend's data over the network, stores it in
 * cLobbyVisitFriend.mFriendInfo, and shows it only if the request succeeds.
 */
using System;
using UnityEngine;

public class cChattingLine_New : cUIScrollListBase
{
	public GameObject mNormalChat;

	public GameObject mObtainChat;

	public GameObject mNoticeChat;

	public UILabel mNormalID;

	public UILabel mNormalMsg;

	public UILabel mObtainID;

	public UILabel mObtainMsg1;

	public UILabel mObtainItem;

	public UILabel mObtainMsg2;

	public UILabel mNoticeMsg;

	private cChattingLineInfoBase mItem;

	/// <summary>
	/// These hold the records cached by SetObtainData for the item popups; each stays null if its
	/// lookup failed or the type did not match.
	/// </summary>
	private DataFormEquip mObtainEquipData;

	private DataFormHero mObtainHeroData;

	public void setData(cChattingLineInfoBase item)
	{
		this.mItem = item;
		// The lookup happens before the labels are filled, so the item popups have their data when
		// the row is tapped.
		if (item.chat_type == cChatManager.EChatType.OBTAIN)
		{
			this.SetObtainData();
		}
		this.SetActiveChatType();
		this.UpdateMessage();
	}

	private void SetActiveChatType()
	{
		// NORMAL and GUILD share the normal group, NOTICE and SYSTEM share the notice group, and
		// any other type leaves all three groups as they were.
		switch (this.mItem.chat_type)
		{
		case cChatManager.EChatType.NORMAL:
		case cChatManager.EChatType.GUILD:
			this.mNormalChat.SetActive(true);
			this.mObtainChat.SetActive(false);
			this.mNoticeChat.SetActive(false);
			break;
		case cChatManager.EChatType.NOTICE:
		case cChatManager.EChatType.SYSTEM:
			this.mNormalChat.SetActive(false);
			this.mObtainChat.SetActive(false);
			this.mNoticeChat.SetActive(true);
			break;
		case cChatManager.EChatType.OBTAIN:
			this.mNormalChat.SetActive(false);
			this.mObtainChat.SetActive(true);
			this.mNoticeChat.SetActive(false);
			break;
		}
	}

	private void UpdateMessage()
	{
		switch (this.mItem.chat_type)
		{
		case cChatManager.EChatType.NORMAL:
			this.UpdateMessageNormal();
			break;
		case cChatManager.EChatType.GUILD:
			this.UpdateMessageGuild();
			break;
		case cChatManager.EChatType.NOTICE:
			this.UpdateMessageNotice();
			break;
		case cChatManager.EChatType.SYSTEM:
			this.UpdateMessageSystem();
			break;
		case cChatManager.EChatType.OBTAIN:
			this.UpdateMessageObtain();
			break;
		}
	}

	private void UpdateMessageNormal()
	{
		Color color = new Color(1f, 1f, 1f);
		cChattingLineInfoNormal normalLine = this.mItem as cChattingLineInfoNormal;
		this.mNormalID.text = LocalDefine.GetConcatString(new object[]
		{
			DataString.Get("UI_TEXT_CHAT_NORMAL"),
			normalLine.nickname,
			" : "
		});
		this.mNormalMsg.text = normalLine.msg;
		// The user's own name shows in cyan, and other names show in orange.
		this.mNormalID.color = ((!this.mItem.is_my_chat) ? new Color(1f, 0.6f, 0f) : new Color(0f, 1f, 1f));
		this.mNormalMsg.color = color;
		// The message label is moved to start where the ID text ends, then the ID collider is
		// resized to the ID's new size.
		this.SetMoveTextPosition(this.mNormalID, this.mNormalMsg);
		this.mNormalID.ResizeCollider();
	}

	private void UpdateMessageGuild()
	{
		Color color = new Color(1f, 0.9019608f, 0.74509805f);
		cChattingLineInfoGuild guildLine = this.mItem as cChattingLineInfoGuild;
		this.mNormalID.text = LocalDefine.GetConcatString(new object[]
		{
			DataString.Get("UI_TEXT_CHAT_GUILD"),
			guildLine.nickname,
			" : "
		});
		this.mNormalMsg.text = guildLine.msg;
		this.mNormalID.color = ((!this.mItem.is_my_chat) ? new Color(0.5019608f, 0.39215687f, 0.63529414f) : new Color(0f, 1f, 1f));
		this.mNormalMsg.color = color;
		this.SetMoveTextPosition(this.mNormalID, this.mNormalMsg);
		this.mNormalID.ResizeCollider();
	}

	private void UpdateMessageNotice()
	{
		Color color = new Color(1f, 1f, 0f);
		cChattingLineInfoNotice noticeLine = this.mItem as cChattingLineInfoNotice;
		this.mNoticeMsg.color = color;
		this.mNoticeMsg.text = LocalDefine.GetConcatString(new object[]
		{
			DataString.Get("UI_TEXT_CHAT_NOTICE"),
			" ",
			noticeLine.msg
		});
	}

	private void UpdateMessageSystem()
	{
		// No colour is set here, so the label keeps whatever colour it already had.
		this.mNoticeMsg.text = this.mItem.msg;
	}

	private void UpdateMessageObtain()
	{
		cChattingLineInfoObtain obtainLine = this.mItem as cChattingLineInfoObtain;
		if (obtainLine == null || obtainLine.obtaininfo == null)
		{
			return;
		}
		// Each segment is wrapped in a colour tag and the "<->" closer, the same markup
		// GetEncodingColor produces.
		this.mObtainID.text = LocalDefine.GetConcatString(new object[]
		{
			"<ff5050>",
			obtainLine.obtaininfo.nickname,
			"<->"
		});
		this.mObtainMsg1.text = LocalDefine.GetConcatString(new object[]
		{
			"<ffe6be>",
			obtainLine.obtaininfo.desc1,
			"<->",
			"<ffffff>",
			obtainLine.obtaininfo.placename,
			"<->",
			"<ffe6be>",
			obtainLine.obtaininfo.desc2,
			"<->"
		});
		this.mObtainItem.text = LocalDefine.GetConcatString(new object[]
		{
			cChattingLine_New.GetEncodingColor(obtainLine.obtaininfo),
			obtainLine.obtaininfo.typename,
			"<->"
		});
		this.mObtainMsg2.text = LocalDefine.GetConcatString(new object[]
		{
			"<ffe6be>",
			obtainLine.obtaininfo.desc3,
			"<->"
		});
		// The order matters: each call reads the left label's position, which the previous call
		// has just set.
		this.SetMoveTextPosition(this.mObtainID, this.mObtainMsg1);
		this.SetMoveTextPosition(this.mObtainMsg1, this.mObtainItem);
		this.SetMoveTextPosition(this.mObtainItem, this.mObtainMsg2);
		// Only the name and item labels get resized colliders, matching the two tap actions
		// DoSelectLord and DoSelectItem.
		this.mObtainID.ResizeCollider();
		this.mObtainItem.ResizeCollider();
	}

	/// <summary>
	/// Maps the obtained thing's grade to a colour tag. Grade 4, or a type that is neither equip
	/// nor hero (which keeps the default of 4), gives "&lt;92d050&gt;"; grade 5 gives
	/// "&lt;7030a0&gt;". Any other grade, a failed lookup, null info or a missing equip table gives
	/// "&lt;ff3737&gt;".
	/// </summary>
	public static string GetEncodingColor(cChattingLineInfoObtain.ObtainChatInfo info)
	{
		if (GameData.Instance.mEquip == null)
		{
			return "<ff3737>";
		}
		if (info == null)
		{
			return "<ff3737>";
		}
		int grade = 4;
		if (info.type == Types.CHAT_OBTAIN_EQUIP)
		{
			DataFormEquip dataFormEquip = GameData.Instance.mEquip.Get(info.type_info_no);
			if (dataFormEquip == null)
			{
				return "<ff3737>";
			}
			grade = dataFormEquip.mGrade;
		}
		else if (info.type == Types.CHAT_OBTAIN_HERO)
		{
			DataFormHero hero = GameData.Instance.mHeros.GetHero(info.type_info_no);
			if (hero == null)
			{
				return "<ff3737>";
			}
			grade = hero.grade;
		}
		if (grade == 4)
		{
			return "<92d050>";
		}
		if (grade != 5)
		{
			return "<ff3737>";
		}
		return "<7030a0>";
	}

	private void SetMoveTextPosition(UILabel LeftObj, UILabel RightObj)
	{
		// AssumeNaturalSize shrinks or grows the left label to fit its text before its width is
		// read. A left label at x=10 with a natural width of 80 puts the right label at x=90, with
		// y and z copied.
		Vector3 localPosition = LeftObj.transform.localPosition;
		LeftObj.AssumeNaturalSize();
		localPosition.x += LeftObj.width;
		RightObj.transform.localPosition = localPosition;
	}

	private void SetObtainData()
	{
		cChattingLineInfoObtain obtainLine = this.mItem as cChattingLineInfoObtain;
		// Other types leave both cached records untouched.
		int type = obtainLine.obtaininfo.type;
		switch (type)
		{
		case Types.CHAT_OBTAIN_EQUIP:
			this.mObtainEquipData = GameData.Instance.mEquip.Get(obtainLine.obtaininfo.type_info_no);
			break;
		case Types.CHAT_OBTAIN_HERO:
			this.mObtainHeroData = GameData.Instance.mHeros.GetHero(obtainLine.obtaininfo.type_info_no);
			break;
		}
	}

	private void DoSelectItem()
	{
		cChattingLineInfoObtain obtainLine = this.mItem as cChattingLineInfoObtain;
		if (obtainLine == null)
		{
			return;
		}
		// Opens the equip popup for equip lines and the hero popup for hero lines; other types do
		// nothing.
		int type = obtainLine.obtaininfo.type;
		if (type != Types.CHAT_OBTAIN_EQUIP)
		{
			if (type == Types.CHAT_OBTAIN_HERO)
			{
				this.ShowHeroInfoPopup();
			}
		}
		else
		{
			this.ShowEquipInfoPopup();
		}
	}

	private void ShowEquipInfoPopup()
	{
		// Null here means the lookup in SetObtainData found nothing, so no popup opens.
		if (this.mObtainEquipData == null)
		{
			return;
		}
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_EquipItemInfo");
		GameObject popupObject = NGUITools.AddChild(cChat_New.ChatPopupParent, popupPrefab);
		cUISimpleEquipInfo equipInfo = popupObject.GetComponent<cUISimpleEquipInfo>();
		equipInfo.setData(this.mObtainEquipData);
	}

	private void ShowHeroInfoPopup()
	{
		if (this.mObtainHeroData == null)
		{
			return;
		}
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Hero_Info");
		GameObject popupObject = NGUITools.AddChild(cChat_New.ChatPopupParent, popupPrefab);
		cUISimpleHeroInfo heroInfo = popupObject.GetComponent<cUISimpleHeroInfo>();
		heroInfo.SetData(this.mObtainHeroData);
	}

	private void DoSelectLord()
	{
		int userNo = this.mItem.UserNo;
		// Nothing happens for user numbers of zero or below, or for the current user's own lines.
		if (userNo <= 0 || userNo == GlobalData.Instance.UserInfo.mUserNo)
		{
			return;
		}
		// The screen stays locked until OnFinish runs, which unlocks it on both outcomes but shows
		// the popup only on success.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (!is_success)
			{
				return;
			}
			this.ShowLordInfo();
		};
		Protocol.VisitFriend(userNo, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultVisitFriend), cNetworkManager.ERetryType.ForceRetry));
	}

	protected void ResultVisitFriend(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// On any status other than 200, a global error continues with 0 at once, and other errors
		// continue with 0 only after the popup's OK is pressed.
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback.Invoke(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback.Invoke(0);
			};
			return;
		}
		else
		{
			LitJson.JsonData resultJson = res.ResultJson;
			if (resultJson == null)
			{
				return;
			}
			int friendUserNo = (int)resultJson["user_no"];
			string nickName = (string)resultJson["nick_name"];
			int herono = (int)resultJson["hero_no"];
			int level = (int)resultJson["level"];
			int leaderMercenaryNo = (int)resultJson["leader_mercenary_no"];
			int leader_mercenary_info_no = (int)resultJson["leader_mercenary_info_no"];
			int merc_exp = (int)resultJson["leader_mercenary_exp"];
			string guildName = string.Empty;
			// guild_name is optional in the response and stays empty when absent.
			if (((System.Collections.IDictionary)resultJson).Contains("guild_name"))
			{
				guildName = (string)resultJson["guild_name"];
			}
			cFriendInfo friendInfo = new cFriendInfo();
			friendInfo.addFriend(friendUserNo, nickName, string.Empty, herono, 0, level, 0, leaderMercenaryNo, leader_mercenary_info_no, merc_exp, cFriendInfo.EFriendType.None, 0, 0);
			friendInfo.SetGuildName(guildName);
			// Every parsed hero is added to the friend. The one whose hero_no equals
			// leader_mercenary_no also becomes LeaderHero, and heroes that fail to parse are
			// skipped.
			LitJson.JsonData jsonData = LocalDefine.getSimpleHeroListWithJsonData(resultJson);
			int i = 0;
			int count = jsonData.Count;
			while (i < count)
			{
				cHeroInfo heroInfo = LocalDefine.AddDetailHero(jsonData[i], true);
				if (heroInfo != null)
				{
					friendInfo.AddOldHero(heroInfo);
					if (heroInfo.hero_no == leaderMercenaryNo)
					{
						friendInfo.LeaderHero = heroInfo;
					}
				}
				i++;
			}
			// The result is stored in a static field that ShowLordInfo reads. The callback then
			// continues with 1, as opposed to 0 on the error paths.
			cLobbyVisitFriend.mFriendInfo = friendInfo;
			next_step_callback.Invoke(1);
			return;
		}
	}

	private void ShowLordInfo()
	{
		// Must run after ResultVisitFriend has set cLobbyVisitFriend.mFriendInfo.
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Infinity_Friend_Info");
		GameObject popupObject = NGUITools.AddChild(cChat_New.ChatPopupParent, popupPrefab);
		cUISimpleLordInfo lordInfo = popupObject.GetComponent<cUISimpleLordInfo>();
		lordInfo.SetData(cLobbyVisitFriend.mFriendInfo);
	}
}

/*
 * Top-level chat window that observes the chat manager and forwards history snapshots to its full,
 * mini and notice views. Appended lines are routed by the channel's type, notice lists go only to
 * the full view, and connection states update the full view's channel list. Closing hides the full
 * view rather than destroying the window.
 */
using UnityEngine;

public class cChat_New : cChatPopupBase, IObserver
{
	// Popup이 붙을 부모
	public static GameObject ChatPopupParent = null;
	public GameObject PopupParent = null;

	#region 이벤트 통신

	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cChatAppendParam)
		{
			UpdateChat(param as cChatAppendParam);
		}
		else if (param is cChatNoticeListAppendParam)
		{
			UpdateNoticeListChat(param as cChatNoticeListAppendParam);
		}
		else if (param is cChatChannelConnectParam)
		{
			UpdateChatConnect(param as cChatChannelConnectParam);
		}
	}
			
	void UpdateChat(cChatAppendParam param)
	{
		ChatAppend(param.Channel, param.ChatLines);
	}

	void UpdateNoticeListChat(cChatNoticeListAppendParam param)
	{
		NormalChat.SetChatData(cChatManager.EChatType.NOTICE, param.ChatLines);
	}
	
	void UpdateChatConnect(cChatChannelConnectParam param)
	{
		NormalChat.ConnectChannel(param.ChannelNo, param.ConnectState);
		NormalChat.UpdateChatList();
	}
	#endregion

	#region 유니티 함수
	// 설정
	public override void Awake()
	{
		// Base Awake is not called, so this window is never pushed onto the popup stack and gets
		// no dark background, collider or fade.
		ChatPopupParent = PopupParent;
	}

	// 초기화
	void Start()
	{
	}
	
	void Update ()
	{
	}
	#endregion


	// UI
	public GameObject ChatParent;
	public cUINormalChat NormalChat;
	public cUIMiniChat MiniChat;
	public cUINoticeChat NoticeChat;

	/// <summary>
	/// Starts with the full view hidden and the mini and notice views shown.
	/// </summary>
	public void Init()
	{
		NormalChat.Init();
		MiniChat.Init();
		NoticeChat.Init();		

		NormalChat.ShowChat(false);
		MiniChat.ShowChat(true);
		NoticeChat.ShowChat(true);
	}

	// 수신된 채팅 메시지 채팅 UI에 추가
	void ChatAppend(string channel, cChattingLineInfoBase[] chat_lines)
	{
		// Notice lines also reach the notice view; a SYSTEM type matches no case.
		cChatManager.EChatType type = cChatManager.GetChatType(channel);
		
		switch(type)
		{
			case cChatManager.EChatType.NORMAL:
				NormalChat.SetChatData(cChatManager.EChatType.NORMAL, chat_lines);
				MiniChat.SetChatData(cChatManager.EChatType.NORMAL, chat_lines);
				break;
			case cChatManager.EChatType.GUILD:
				NormalChat.SetChatData(cChatManager.EChatType.GUILD, chat_lines);
				MiniChat.SetChatData(cChatManager.EChatType.GUILD, chat_lines);
				break;
			case cChatManager.EChatType.OBTAIN:
				NormalChat.SetChatData(cChatManager.EChatType.OBTAIN, chat_lines);
				MiniChat.SetChatData(cChatManager.EChatType.OBTAIN, chat_lines);
				break;
			case cChatManager.EChatType.NOTICE:
				NormalChat.SetChatData(cChatManager.EChatType.NOTICE, chat_lines);
				MiniChat.SetChatData(cChatManager.EChatType.NOTICE, chat_lines);
				NoticeChat.SetChatData(cChatManager.EChatType.NOTICE, chat_lines);
				break;
		}
	}

	// 채팅 닫기
	public override void CloseChatPopup()
	{
		// Saves user prefs and hides the full view; the window stays alive and is not popped from
		// the popup stack.
		cCustomPrefs.Save_UserData();

		ShowChat(false);
	}

	// 채팅 버튼 클릭
	void OnClose()
	{
		CloseChatPopup();
	}
	void OnShowChattButton()
	{
		// Goes through the manager so the refresh interval follows the new view.
		cChatManager.Instance.ShowChat(!NormalChat.IsShowChat());
	}

	// # 외부 함수
	public void ShowChat(bool tf)
	{
		if(tf)
		{
			NormalChat.ShowChat(true);
			MiniChat.ShowChat(false);
		}
		else
		{
			NormalChat.ShowChat(false);
			MiniChat.ShowChat(true);
			// Also hides the full view's type selector, so it is closed when the view reopens.
			NormalChat.ChatTypeSelector.gameObject.SetActive(false);
		}
	}

	// 채팅 활성화
	public void ActiveChat(bool tf)
	{
		// Enables or disables the whole window; the manager decides this from its hide counter.
		ChatParent.SetActive(tf);
	}

	public bool IsActiveWindow()
	{
		return NormalChat.IsShowChat();
	}
}

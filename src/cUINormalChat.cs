/*
 * Drives the main chat window: a notice strip, a message list filtered by chat type, channel
 * filters, and an input box that sends messages. Chat lines arrive per type through SetChatData
 * and are kept whole per type in mChatDataDict. Each refresh then merges the enabled types, sorts
 * them by sequence and rebinds both scroll views. mNotifyTypes decides which types the main list
 * shows. Init must run first to set the toggles, the default send type and the filters. Sending is
 * limited to one message every two seconds and goes through the channel of the current send type.
 */
using UnityEngine;
using System.Collections.Generic;


public class cUINormalChat : cUIChatBase
{
	public UILabel Channel;
	public cUIChatTypeSelector ChatTypeSelector;
	public UILabel ChatType;
	public UIInput Message;
	public UIDraggablePanel2 ChatView;
	public UIDraggablePanel2 NoticeView;
	
	public cUIChatFilter[] ChannelFilter;
	
	/// <summary>
	/// Holds the latest full line array for each chat type; a new array for a type replaces the old
	/// one instead of adding to it.
	/// </summary>
	protected Dictionary<cChatManager.EChatType, cChattingLineInfoBase[]> mChatDataDict
		= new Dictionary<cChatManager.EChatType, cChattingLineInfoBase[]>();
	
	protected Dictionary<cChatManager.EChatType, bool> mNotifyTypes
		= new Dictionary<cChatManager.EChatType, bool>();
	
	/// <summary>
	/// The view callbacks read these lists after they are returned, so the notice and main views
	/// each need their own buffer, or one refresh would overwrite the other's rows.
	/// </summary>
	protected List<cChattingLineInfoBase> mLineBuffer = new List<cChattingLineInfoBase>();	// 리스트 중복생성 방지
	protected List<cChattingLineInfoBase> mNoticeBuffer = new List<cChattingLineInfoBase>();	// 리스트 중복생성 방지

	private cChatManager.EChatType mCurrentChatType;
	private float mLastSendTime = 0;
	public void ClearChatDataDictionary()
	{
		mChatDataDict.Clear();
	}
	public override void Start()
	{
		base.Start();
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override void Init()
	{
		// Both views start empty so their panels exist before any data arrives.
		ChatView.Init(0, null);
		NoticeView.Init(0, null);
		
		// NOTICE is absent here and never shown in the main list; it has its own view.
		cChatManager.EChatType[] _dCHAT_TYPES = {
			cChatManager.EChatType.NORMAL,
			cChatManager.EChatType.GUILD,
			cChatManager.EChatType.OBTAIN,
		};
		
		for (int i = 0; i < _dCHAT_TYPES.Length; ++i)
		{
			SetChatTypeNotifyToggle(_dCHAT_TYPES[i], true);
		}
		
		// 기본 채팅 타입
		SetCurrentChatType(cChatManager.EChatType.NORMAL);
		
		// 채널 선택기 관련
		ChatTypeSelector.gameObject.SetActive(false);
		
		// 필터 초기화
		for (int i = 0; i < ChannelFilter.Length; ++i)
			ChannelFilter[i].SetData(this);
	}
	
	public override void ShowChat(bool tf)
	{
		base.ShowChat(tf);
	}
	
	void OnEnable()
	{
		// 스크롤 뷰가 맨 아래로 되도록 조정
		if(ChatView.panel == null) return; // 초기화 전에 Enable. 바닥으로 넘긴다.
		if (NoticeView.panel == null) return;

		// Reopening the window jumps to the newest line.
		ChatView.ScrollRatio = 1f;
		
		UpdateChatList();
	}
	
	
	
	
	
	
	/// <summary>
	/// Adds the type or overwrites it, so calling it twice for the same type keeps one entry.
	/// </summary>
	public void SetChatTypeNotifyToggle(cChatManager.EChatType chat_type, bool is_on)
	{
		if (mNotifyTypes.ContainsKey(chat_type))
		{
			mNotifyTypes[chat_type] = is_on;
		}
		else
		{
			mNotifyTypes.Add(chat_type, is_on);
		}
	}
	
	
	/// <summary>
	/// Dictionary order decides the array order, but that order does not matter because merged
	/// lines are later sorted by sequence.
	/// </summary>
	public cChatManager.EChatType[] GetEnableChatType()
	{
		List<cChatManager.EChatType> ret = new List<cChatManager.EChatType>();
		
		foreach (var chat_type in mNotifyTypes)
		{
			if (chat_type.Value) ret.Add(chat_type.Key);
		}
		
		return ret.ToArray();
	}
	
	/// <summary>
	/// Every update triggers a full refresh of both views.
	/// </summary>
	public override void SetChatData(cChatManager.EChatType type, cChattingLineInfoBase[] line_info)
	{
		if (mChatDataDict.ContainsKey(type))
		{
			mChatDataDict[type] = line_info;
		}
		else
		{
			mChatDataDict.Add(type, line_info);
		}
		
		UpdateChatList();
	}
	
	
	public void ConnectChannel(string channel, cChatChannelConnectParam.EConnectState connect_state)
	{
		// Only the first filter whose type matches is told of the new state.
		cChatManager.EChatType chat_type = cChatManager.GetChatType(channel);
		
		for (int i = 0; i < ChannelFilter.Length; ++i)
		{
			if (ChannelFilter[i].ChatType == chat_type)
			{
				ChannelFilter[i].ConnectChannel(connect_state);
				break;
			}
		}
		
		if (chat_type == cChatManager.EChatType.NORMAL)
		{
			// Drops the first character of the channel name, so "n12" (the form OnChannelChange
			// builds) shows as "12".
			Channel.text = channel.Remove(0, 1);
		}
	}
	
	public void UpdateChatList()
	{
		UpdateChatList(GetEnableChatType());
	}
	
	private void UpdateChatList(params cChatManager.EChatType[] chat_type)
	{
		// Nothing refreshes while the chat is hidden; the stored data is used on the next call,
		// such as from OnEnable.
		if (chat_type == null) return;
		
		// 씬이 없을 때에는 동작하지 말아주세요
		if (IsShowChat() == false)
		{
			return;
		}
		
		// The notice view always refreshes, whatever the type toggles are.
		RefreshScrollViewWithNotice(cChatManager.EChatType.NOTICE);
		RefreshScrollViewWithNormal(chat_type);
	}
	
	private void RefreshScrollViewWithNormal(params cChatManager.EChatType[] chat_type)
	{
		// The view stays at the bottom if it was near it (above 0.9) and at the top if near it
		// (below 0.1); otherwise the gap is recorded so the same spot can be recomputed after
		// rebinding.
		float ratio = 1f;
		float gap_y = 0;
		
		if(ChatView.ScrollRatio > 0.9f) {
			ratio = 1f;
		} else if(ChatView.ScrollRatio < 0.1f) {
			ratio = 0;
		} else {
			gap_y = ChatView.Gap_Y;			
		}
		
		List<cChattingLineInfoBase> line_list = GetChatListDataWithTypes(chat_type, mLineBuffer);
		ChatView.Init(line_list.Count, delegate(UIListItem item, int index) {
			cChattingLine_New chatLine = item.Target.GetComponent<cChattingLine_New>();
			chatLine.setData(line_list[index]);
		});
		
		// The gap becomes a ratio of the scrollable range, for example 200 / (1200 - 400) = 0.25.
		// A gap of exactly 0 leaves the ratio at 1.
		if(gap_y != 0) {
			float itemsAll = ChatView.bounds.size.y;
			float itemsInClip = ChatView.panel.finalClipRegion.w;
			float scrollMaxSize = itemsAll - itemsInClip;
			ratio = Mathf.Clamp01(gap_y / scrollMaxSize);
		}
		
		// A list shorter than the view's minimum count is pinned to the bottom.
		if(line_list.Count < ChatView.MinShowCount) {
			ChatView.ScrollRatio = 1;
		}
		else {
			ChatView.ScrollRatio = ratio;
		}
	}
	
	private void RefreshScrollViewWithNotice(params cChatManager.EChatType[] chat_type)
	{
		List<cChattingLineInfoBase> line_list = GetChatListDataWithTypes(chat_type, mNoticeBuffer);
		NoticeView.Init(line_list.Count, delegate(UIListItem item, int index) {
			cChattingLine_New chatLine = item.Target.GetComponent<cChattingLine_New>();
			chatLine.setData(line_list[index]);
		});
		// The notice view is always scrolled to its newest line.
		NoticeView.ScrollRatio = 1f;
	}
	
	private bool CheckMessageType(List<cChattingLineInfoBase> listBuffMessage, 
		cChattingLineInfoBase newMessage) 
	{
		if(listBuffMessage == null) return true;
		
		return true;
	}
	
	private List<cChattingLineInfoBase> GetChatListDataWithTypes(cChatManager.EChatType[] chat_type,
		List<cChattingLineInfoBase> buffer)
	{
		// The buffer is cleared and refilled, and the same list object is returned, so callers get
		// shared state and not a copy.
		buffer.Clear();
		
		for (int i = 0; i < chat_type.Length; ++i)
		{
			// Types with no stored data are skipped, so an empty or missing type adds nothing.
			if (!mChatDataDict.ContainsKey(chat_type[i])) continue;
			
			cChattingLineInfoBase[] chat_data = mChatDataDict[chat_type[i]];
			
			for (int j = 0; j < chat_data.Length; ++j)
			{
				if (chat_type[i] == cChatManager.EChatType.OBTAIN)
				{
					if (!CheckMessageType(buffer, chat_data[j]))
					{
						continue;
					}
				}
				
				buffer.Add(chat_data[j]);
			}
		}
		
		// sequence로 정렬
		buffer.Sort(delegate(cChattingLineInfoBase x, cChattingLineInfoBase y) {
			return x.sequence.CompareTo(y.sequence);
		});
		
		return buffer;
	}
	
	// 메시지 전송
	public void OnSendMessage()
	{
		// Filtering runs before the throttle, but the input is cleared only when the message is
		// actually sent, so text typed inside the two-second window stays in the box.
		if (Message.value.Length <= 0) return;
		string _sBadMessage = DataBadWordChat.BadWordChatFilter(Message.value);
		
		// 잦은 도배로 인한 서버 핑 방지 ~_~
		if (mLastSendTime + 2 > TimeHelper.realtimeSinceStartup) {
			return;
		}
		mLastSendTime = TimeHelper.realtimeSinceStartup;
		
		Message.value = string.Empty;
		
		// The channel follows the current send type, not the channel shown in the label.
		string channel = GetChannelNo();
		
		cChatManager.Instance.SendChatMessage(channel, _sBadMessage);
	}
	
	private string GetChannelNo()
	{
		return cChatManager.Instance.GetChatInfo(mCurrentChatType).Channel;
	}
	
	public void SetCurrentChatType(cChatManager.EChatType chat_type)
	{
		mCurrentChatType = chat_type;
		ChatType.text = GetChatTypeText(chat_type);
	}
	
	private string GetChatTypeText(cChatManager.EChatType chat_type)
	{
		switch (chat_type)
		{
		case cChatManager.EChatType.NORMAL:
			return DataString.Get("UI_LABEL_CHANNEL_NORMAL");
		case cChatManager.EChatType.GUILD:
			return DataString.Get("UI_LABEL_CHANNEL_GUILD");
		}
		
		// Any type other than normal and guild uses the normal label.
		return DataString.Get("UI_LABEL_CHANNEL_NORMAL");
	}
	
	
	private void OnMessageTypeButton()
	{
		ChatTypeSelector.gameObject.SetActive(!ChatTypeSelector.gameObject.activeSelf);
	}
	
	public void OnChannelChange()
	{
		UIInput input = UIInput.current;
		// The "n" prefix is what ConnectChannel strips again for display.
		string channel = "n" + input.value;
		cChatManager.Instance.ConnectChannel(channel);
	}
}

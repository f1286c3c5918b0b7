/*
 * Keeps one persistent chat controller that joins a fixed set of channels over the shared
 * Socket.IO connection, stores recent lines for each channel type and pushes them to observers
 * such as the chat window. Socket events arrive through UpdateSubject. A handshake joins every
 * channel in the table built by InitInfo and requests the notice list, while chat packets are
 * routed by their inner chat_type to handlers that build line objects and call Notify. Outgoing
 * packets are JSON strings built with LitJson and emitted as "packet". Init must run before a
 * handshake is handled, because joining loops over that table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Ionic.Zlib;

/// <summary>
/// Lives on a GameObject kept across scene loads and is reached through Instance, which creates it
/// on first use.
/// </summary>
public class cChatManager : MonoBehaviour, IObserver
{
	// Observer Pattern 구성
	private cSubject mSubject = new cSubject();
	/// <summary>
	/// Each notification is built by calling Set on one of these long-lived fields instead of
	/// constructing a new parameter object.
	/// </summary>
	private cChatAppendParam mChatAppendParam = new cChatAppendParam();
	private cChatNoticeListAppendParam mChatNoticeListAppendParam = new cChatNoticeListAppendParam ();
	private cChatChannelConnectParam mChannelConnectParam = new cChatChannelConnectParam();

	// Chat
	private const int MAX_NOTIFY = 50;
	/// <summary>
	/// History cap per channel type, used by cChatInfo.AppendChat.
	/// </summary>
	private const int MAX_CHAT_LIST = 30;
	/// <summary>
	/// A normal channel number saved in prefs must be below this value; GetNormalChannel replaces
	/// anything from 10000 up with a random channel.
	/// </summary>
	public const int DEFAULT_GUILD_CHANNEL_NO = 10000;

	// Singleton
	private static cChatManager _instance = null;

	// Chat Info
	private cChatInfo[] mChatInfo;
	private cChatInfo mCurrentChatInfo = null;
	/// <summary>
	/// Session string taken from a successful server connect result; InitInfo clears it.
	/// </summary>
	private string mChatSession = string.Empty;
	/// <summary>
	/// Holds the time, in realtime seconds, when UpdateChatInfo may next refresh, not the time of
	/// the last refresh.
	/// </summary>
	private float mLastUpdateTime = 0;

	// Connect
	private string mCurrentChannel = "";

	// Chat
	private int CHAT_UPDATE_TIME = 5;
	/// <summary>
	/// Chat window component created once by MakeChatUI; it is null until then.
	/// </summary>
	private cChat_New _chat = null;
	/// <summary>
	/// Number of outstanding hide requests from ActiveChat and ActiveChatForBattleField; the window
	/// is shown only while this is zero.
	/// </summary>
	private int mActiveChatCount = 0;

	/// <summary>
	/// Scenes in which ActiveChat keeps the window hidden whatever the counter says; names are
	/// compared exactly.
	/// </summary>
	private string[] NO_SHOW_CHAT_SCENE = { "0_Logo", "Title_New", "Register", "sceneLoader", "sceneLoaderTip", "sceneLoaderPPL", "sceneLoaderPPL2", "sceneLoaderColosseum", "sceneLoaderEventPVP", "sceneLoaderRaidBoss" };

	/// <summary>
	/// GetChatType never returns SYSTEM or Count; Count is the number of kinds before it.
	/// </summary>
	public enum EChatType
	{
		NORMAL = 0,
		GUILD  = 1,
		OBTAIN = 2,
		NOTICE = 3,
		SYSTEM = 4,
		Count  = 5
	}

	/// <summary>
	/// State for one channel type: the channel string currently assigned, a connection flag and a
	/// bounded queue of recent lines in arrival order.
	/// </summary>
	public class cChatInfo
	{
		public string Channel = string.Empty;
		public int Sequence = 0;
		public bool IsConnected = false;

		private Queue<cChattingLineInfoBase> mChatHistory;

		public cChatInfo(string channel)
		{
			this.Channel = channel;
			this.Sequence = 0;
			this.IsConnected = false;

			this.mChatHistory = new Queue<cChattingLineInfoBase>();
		}

		/// <summary>
		/// Worked out from the first letter of Channel on every read, so changing Channel can
		/// change the type.
		/// </summary>
		public EChatType ChatType
		{
			get
			{
				return cChatManager.GetChatType(Channel);
			}
		}

		/// <summary>
		/// Keeps at most MAX_CHAT_LIST lines. With 30 queued, appending a 31st removes the oldest
		/// first, so the count stays at 30.
		/// </summary>
		public void AppendChat(cChattingLineInfoBase chat_info)
		{
			if(mChatHistory.Count >= MAX_CHAT_LIST)
			{
				mChatHistory.Dequeue();
			}
			mChatHistory.Enqueue(chat_info);
		}

		/// <summary>
		/// Returns a new oldest-first array, so observers get a snapshot rather than the queue
		/// itself.
		/// </summary>
		public cChattingLineInfoBase[] ToArray()
		{
			return mChatHistory.ToArray();
		}
	}

	/// <summary>
	/// Lets callers check whether the manager exists without triggering its creation through
	/// Instance.
	/// </summary>
	public static bool isMakedChat()
	{
		return (_instance != null);
	}

	public static cChatManager Instance
	{
		get
		{
			// On first access this finds a GameObject named cChatManager or creates one with a
			// UIRoot. It sets the root to a 720-pixel manual height (720 to 1536) and then adds
			// this component. Unity runs Awake during AddComponent on an active object, so socket
			// registration and window creation happen before Instance returns.
			if(_instance == null)
			{
				var o = GameObject.Find("cChatManager");
				UIRoot ui;
				if(o == null)
				{
					o = new GameObject("cChatManager");
					ui = o.AddComponent<UIRoot>();
				}
				else
				{
					ui = o.GetComponent<UIRoot>();
				}

				ui.scalingStyle = UIRoot.Scaling.FixedSizeOnMobiles;
				ui.manualHeight = 720;
				ui.minimumHeight = 720;
				ui.maximumHeight = 1536;

				_instance = o.AddComponent<cChatManager>();
			}
			return _instance;
		}
	}

	public void AddObserver(IObserver observer)
	{
		mSubject.Attach(observer);
	}

	public void RemoveObserver(IObserver observer)
	{
		mSubject.Deatch(observer);
	}

	public void Notify(cSubjectParam param)
	{
		mSubject.Notify(param);
	}
	#region 이벤트 통신
	/// <summary>
	/// Only socket events matter here. A Handshake joins every channel in the table and asks for
	/// the notice list, Disconnect does nothing, and Chat packets go to doRoute.
	/// </summary>
	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cSocketReceiveParam)
		{
			var receive_param = (param as cSocketReceiveParam);
			if (receive_param.Cmd != SocketIOController.ESocketCmd.Chat && receive_param.Cmd != SocketIOController.ESocketCmd.Handshake && receive_param.Cmd != SocketIOController.ESocketCmd.Disconnect)
			{
				return;
			}

			if (receive_param.Cmd == SocketIOController.ESocketCmd.Handshake)
			{
				ConnectChannel();

				SendGetNoticeList();
			}
			else if(receive_param.Cmd == SocketIOController.ESocketCmd.Disconnect)
			{
			}
			else
			{
				var json_data = receive_param.JsonData;
				doRoute(json_data);
			}
		}
	}
	#endregion

	#region 소켓 관련
	public enum ChatCmd
	{
		JoinChannel  = 1,
		LeaveChannel = 2,
		Message      = 3,
		Whisper      = 4,
		Notice       = 5,
		NoticeList	 = 6
	}

	/// <summary>
	/// Reads the inner data object and dispatches on its integer chat_type. LeaveChannel and any
	/// value outside ChatCmd match no case and are dropped.
	/// </summary>
	private void doRoute(JsonData json_data)
	{
		var chat_data = json_data["data"];
		var cmd = (ChatCmd)(int)chat_data["chat_type"];
		
		switch(cmd)
		{
		case ChatCmd.JoinChannel:
			doRouteJoinChannel(chat_data);
			break;
		case ChatCmd.Message:
			doRouteMessage(chat_data);
			break;
		case ChatCmd.Whisper:
			doRouteWhisper(chat_data);
			break;
		case ChatCmd.Notice:
			doRouteNotice(chat_data);
			break;
		case ChatCmd.NoticeList:
			doRouteNoticeList(chat_data);
			break;
		}
	}

	private void doRouteJoinChannel(JsonData chat_data)
	{
		string channel = (string)chat_data["channel"];
		// A channel counts as normal if it contains the letter n anywhere, not only at the front;
		// only such channels become mCurrentChannel.
		bool is_normal = channel.IndexOf("n") >= 0;
		if(is_normal)
		{
			mCurrentChannel = channel;
		}
		
		// Lookup is by type, so a join updates the single entry of that type and replaces its
		// Channel; for example, joining n42 overwrites an entry that held n7.
		var chat_info = GetChatInfo(channel);
		if(chat_info == null)
		{
			return;
		}

		chat_info.IsConnected = true;
		chat_info.Channel = channel;

		if(GetChatType(channel) == EChatType.NORMAL)
		{
			// The number after the first letter is saved as the last used channel so
			// GetNormalChannel picks it again; n42 stores 42. int.Parse throws if the rest is not
			// a number.
			int ch_no = int.Parse(channel.Remove(0, 1));
			cCustomPrefs.SetInt(PlayerPrefsString.GetLastChatCh(), ch_no, true);
			SocketChatAdd(channel, DataString.Get("UI_LABEL_CHAT_CONNECT_CHANNEL", "<>CH<>", ch_no));
		}

		// Observers learn of the join only from the server reply, whereas ConnectChannel announced
		// Connecting when it sent the request.
		Notify(mChannelConnectParam.Set(channel, cChatChannelConnectParam.EConnectState.Connected));
	}
	
	/// <summary>
	/// Server messages and notices both go through the JSON overload of SocketChatAdd, which picks
	/// the line class from the channel's type.
	/// </summary>
	private void doRouteMessage(JsonData chat_data)
	{
		string channel = (string)chat_data["channel"];
		SocketChatAdd(channel, chat_data);
	}
	
	private void doRouteWhisper(JsonData chat_data)
	{
		string channel = (string)chat_data["channel"];
	}

	private void doRouteNotice(JsonData chat_data)
	{
		string channel = (string)chat_data["channel"];
		SocketChatAdd(channel, chat_data);
	}

	private void doRouteNoticeList(JsonData chat_data)
	{
		JsonData message_list = chat_data["message_list"];
		SocketNoticeListAdd(message_list);
	}

	/// <summary>
	/// Builds a typed line from the server JSON, appends it to the history of the channel's type
	/// and sends observers the whole history. If no table entry matches, for example before Init,
	/// the message is dropped.
	/// </summary>
	public void SocketChatAdd(string channel, JsonData msg)
	{
		cChatInfo chat_info = GetChatInfo(channel);
		if(chat_info == null)
		{
			return;
		}

		var chatLineInfoBase = cChattingLineInfoBase.MakeInstance(GetChatType(channel), msg);
		chat_info.AppendChat(chatLineInfoBase);

		Notify(mChatAppendParam.Set(channel, chat_info.ToArray()));
	}

	/// <summary>
	/// Notices always belong to channel s1. Each list element is a JSON string that is parsed and
	/// rewritten with the keys message and response_time, so the line constructor reads the
	/// notice's time as its sequence. One notification carrying the full history is sent after the
	/// loop, using the notice-list parameter instead of the append parameter.
	/// </summary>
	void SocketNoticeListAdd(JsonData message_list)
	{
		string channel = "s1";

		cChatInfo chat_info = GetChatInfo(channel);
		if(chat_info == null)
		{
			return;
		}

		for (int i = 0; i < message_list.Count; i++)
		{
			JsonData msg = LitJson.JsonMapper.ToObject((string)message_list[i]);
			string message = (string)msg["message"];
			int time = (int)msg["time"];

			JsonWriter writer = new JsonWriter();
			writer.WriteObjectStart();
			writer.WritePropertyName("message"); writer.Write(message);
			writer.WritePropertyName("response_time"); writer.Write(time);
			writer.WriteObjectEnd();
			
			var chatLineInfoBase = cChattingLineInfoBase.MakeInstance(GetChatType(channel), LitJson.JsonMapper.ToObject(writer.ToString()));
			chat_info.AppendChat(chatLineInfoBase);
		}
		Notify(mChatNoticeListAppendParam.Set(channel, chat_info.ToArray()));
	}

	/// <summary>
	/// Adds a locally made system line, stamped with cTime.Now_Unix as its sequence, to the history
	/// of the channel's type; null or empty text adds nothing.
	/// </summary>
	public void SocketChatAdd(string channel, string msg)
	{
		cChatInfo chat_info = GetChatInfo(channel);
		if(chat_info == null)
		{
			return;
		}

		if(!string.IsNullOrEmpty(msg))
		{
			var chatLineInfoBase = cChattingLineInfoBase.MakeInstance(msg, cTime.Now_Unix);
			chat_info.AppendChat(chatLineInfoBase);
			
			Notify(mChatAppendParam.Set(channel, chat_info.ToArray()));
		}
	}
	#endregion


	#region 유니티 함수
	/// <summary>
	/// Starts with no current channel, so IsConnected is false, registers for socket events and
	/// builds the chat window.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);
		mCurrentChannel = string.Empty;

		SocketIOController.Instance.AddObserver(this);
		
		MakeChatUI();
	}

	public cChat_New chat
	{
		get
		{
			return _chat;
		}
	}

	/// <summary>
	/// Runs the periodic refresh check every frame.
	/// </summary>
	void Update()
	{
		UpdateChatInfo();
	}
	#endregion
	#region UI 처리

	/// <summary>
	/// Needs a GameObject named Camera in the scene; without one no window is made. The prefab is
	/// created only once and parented under this persistent object, so it survives scene loads, and
	/// the window starts hidden.
	/// </summary>
	void MakeChatUI()
	{
		var cam = GameObject.Find("Camera");
		if(cam == null)
		{
			return;
		}

		if(_chat == null)
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("chat_New");
			var obj = Instantiate( prefab ) as GameObject;
			obj.transform.parent = this.transform;
			obj.transform.localScale = Vector3.one;
			_chat = obj.GetComponent<cChat_New>();
			_chat.Init();
		}

		// Registers the window as an observer on every call, even when the window already existed.
		AddObserver(_chat);

		_chat.ActiveChat(false);
	}
	#endregion

	// 초기화
	public void Init()
	{
		// Builds the channel table; this must happen before the socket handshake so ConnectChannel
		// has channels to join.
		InitInfo();
	}

	// 채팅 활성화 상태 체크
	public bool IsActiveChat
	{
		get
		{
			// Uses the hierarchy state, so this is false when the window or any of its parents is
			// inactive.
			return chat.gameObject.activeInHierarchy;
		}
	}

	private bool IsNoShowChatScene(string scene)
	{
		for(int i = 0; i < NO_SHOW_CHAT_SCENE.Length; ++i)
		{
			if(scene == NO_SHOW_CHAT_SCENE[i])
			{
				return true;
			}
		}
		return false;
	}

	// 활성화 카운트 초기화
	public void InitChatActiveCount()
	{
		// Clears all pending hide requests without changing the window; the next ActiveChat call
		// applies the zero count.
		mActiveChatCount = 0;
	}

	// 배틀필드에서 채팅창 활성화
	public void ActiveChatForBattleField(bool tf)
	{
		// true withdraws a hide request, never going below zero, and false adds one. For example,
		// two false calls then one true leave 1 and the window hidden; a second true reaches 0 and
		// shows it. Unlike ActiveChat, this method does not check the scene list.
		if(tf)
		{
			mActiveChatCount = Math.Max(0, mActiveChatCount - 1);
		}
		else
		{
			mActiveChatCount++;
		}
		chat.ActiveChat(mActiveChatCount == 0);

		// Refresh runs every 5 seconds while the full window is open and every 10 seconds while it
		// is not.
		if(chat.IsActiveWindow())
		{
			CHAT_UPDATE_TIME = 5;
		}
		else
		{
			CHAT_UPDATE_TIME = 10;
		}
	}

	// 채팅창 활성화
	public void ActiveChat(bool tf)
	{
		if(tf)
		{
			mActiveChatCount = Math.Max(0, mActiveChatCount - 1);
		}
		else
		{
			mActiveChatCount++;
		}

		// In listed scenes the window stays hidden, but the counter is still updated, so it takes
		// effect on the next call made outside those scenes.
		if(IsNoShowChatScene(SceneChanger.CurrentScene))
		{
			chat.ActiveChat(false);
		}
		else
		{
			chat.ActiveChat(mActiveChatCount == 0);
		}

		if(chat.IsActiveWindow())
		{
			CHAT_UPDATE_TIME = 5;
		}
		else
		{
			CHAT_UPDATE_TIME = 10;
		}
	}

	/// <summary>
	/// Switches between the full and mini views and sets the refresh interval to match.
	/// </summary>
	public void ShowChat(bool tf)
	{
		chat.ShowChat(tf);
		if(chat.IsActiveWindow())
		{
			CHAT_UPDATE_TIME = 5;
		}
		else
		{
			CHAT_UPDATE_TIME = 10;
		}
	}


	// 채팅 메시지 갱신
	void UpdateChatInfo()
	{
		// Refresh only happens once a normal channel has been set.
		if(!IsConnected())
		{
			return;
		}

		var current_time = TimeHelper.realtimeSinceStartup;
		// For example, at 100 seconds with a 5-second interval the next refresh is due after 105;
		// changing the interval only affects the next scheduling.
		if(mLastUpdateTime < current_time)
		{
			mLastUpdateTime = current_time + CHAT_UPDATE_TIME;
			UpdateChatMessages();
		}
	}

	/// <summary>
	/// Linear scan that returns the first entry of the given type, or null before InitInfo has
	/// built the table.
	/// </summary>
	public cChatInfo GetChatInfo(EChatType chat_type)
	{
		if(mChatInfo == null)
		{
			return null;
		}

		for(int i = 0; i < mChatInfo.Length; i++)
		{
			if(mChatInfo[i].ChatType == chat_type)
			{
				return mChatInfo[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The channel's number is ignored: n3 and n99 resolve to the same NORMAL entry.
	/// </summary>
	public cChatInfo GetChatInfo(string channel)
	{
		return GetChatInfo(GetChatType(channel));
	}

	/// <summary>
	/// Maps by first character: g is guild, o is obtain, s is notice and anything else is normal.
	/// The channel must not be empty, because channel[0] throws on an empty string.
	/// </summary>
	public static cChatManager.EChatType GetChatType(string channel)
	{
		char type = channel[0];
		switch(type)
		{
			case 'g':
				return EChatType.GUILD;
			case 'o':
				return EChatType.OBTAIN;
			case 's':
				return EChatType.NOTICE;
			default:
				return EChatType.NORMAL;
		}
	}

	int GetRandomChannelNo()
	{
		// Integer Random.Range excludes its upper bound, so this gives 1 to 99.
		return UnityEngine.Random.Range(1, 100);
	}
	string GetNormalChannel()
	{
		// Last saved channel, or 0 if none. A value of 0 or less, or of 10000 and above, gives way
		// to a random channel; a stored 42 yields n42.
		int ch = cCustomPrefs.GetInt(PlayerPrefsString.GetLastChatCh(), 0);
		if(ch <= 0 || ch >= DEFAULT_GUILD_CHANNEL_NO)
		{
			ch = GetRandomChannelNo();	
		}
		
		return "n" + ch;
	}

	public string GetGuildChannel(int guild_no)
	{
		return "g" + guild_no;
	}

	/// <summary>
	/// The table order is obtain, notice, normal, guild, and ConnectChannel() joins them in that
	/// order. Rebuilding the table discards every history and connection flag.
	/// </summary>
	void InitInfo()
	{
		mChatSession = string.Empty;

		string[] channels = new string[]
		{
			"o1",
			"s1",
			GetNormalChannel(),			//<<  캐릭터별 마지막 채널에 접속
			GetGuildChannel(GlobalData.Instance.UserInfo.mGuildNo) 		//<< 길드 번호 없으면 g0
		};

		mChatInfo = new cChatInfo[channels.Length];
		for (int i = 0; i < mChatInfo.Length; i++)
			mChatInfo[i] = new cChatInfo(channels[i]);
		
	}

	/// <summary>
	/// Counts as connected once a normal channel has been requested or joined; the request alone
	/// sets it, before the server confirms.
	/// </summary>
	public bool IsConnected()
	{
		return !string.IsNullOrEmpty(mCurrentChannel);
	}

	public void Connect()
	{
		ConnectServer();
	}

	// 채팅 서버 접속
	void ConnectServer()
	{
	}

	// 채팅 서버 접속 결과 처리
	void ResultConnectServer(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		// Any status other than 200 reports -100 to the next step and stops. On success the
		// session is stored and every channel is joined.
		int code = res.Status;
		switch(code)
		{
		case 200:
			break;
			
		default:
			next_step_callback(-100);
			return;
		}
		
		mChatSession = (string)res.ResultJson["session"];
		ConnectChannel();
	}

	private void ConnectChannel()
	{
		// mChatInfo must already be built by Init, because the loop uses it directly.
		for (int i = 0; i < mChatInfo.Length; i++)
		{
			ConnectChannel(mChatInfo[i].Channel);
		}
	}
	public void ConnectChannel(string channel)
	{
		int ch;
		// The text after the first letter must parse as a number and be non-zero, so a zero
		// channel such as g0 is never joined.
		if(!Int32.TryParse(channel.Remove(0, 1), out ch))
			return;

		if(ch == 0)
		{
			return;
		}
		var chat_info = GetChatInfo(channel);
		if(chat_info != null)
		{
			chat_info.IsConnected = false;
		}

		// Observers see Connecting at once; the entry's flag becomes true only when the server's
		// join reply reaches doRouteJoinChannel.
		var param = mChannelConnectParam.Set(channel, cChatChannelConnectParam.EConnectState.Connecting);
		Notify(param);

		bool is_normal = channel.IndexOf("n") >= 0;

		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		// Every outgoing packet uses cmd Message at the top level, and the inner chat_type selects
		// the action, here JoinChannel.
		writer.WritePropertyName("cmd"); writer.Write((int)ChatCmd.Message);
		writer.WritePropertyName("data");
		writer.WriteObjectStart();
		writer.WritePropertyName("chat_type"); writer.Write((int)ChatCmd.JoinChannel);
		writer.WritePropertyName("user_no"); writer.Write(GlobalData.Instance.UserInfo.mUserNo);
		// For a normal channel, the previously requested normal channel is sent as prev_channel,
		// and mCurrentChannel switches to the new one before any reply arrives.
		if(is_normal && !string.IsNullOrEmpty(mCurrentChannel))
		{
			writer.WritePropertyName("prev_channel"); writer.Write(mCurrentChannel);
		}
		writer.WritePropertyName("channel"); writer.Write(channel);
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();

		SocketIOManager.Instance.Emit("packet", writer.ToString());
		if(is_normal)
		{
			mCurrentChannel = channel;
		}
	}

	/// <summary>
	/// Joins whatever channel string the entry of that type currently holds; nothing happens before
	/// Init.
	/// </summary>
	public void ConnectChannel(EChatType chat_type)
	{
		var chat_info = GetChatInfo(chat_type);
		if(chat_info == null)
		{
			return;
		}

		ConnectChannel(chat_info.Channel);
	}

	// 채팅 서버 채널 접속 결과 처리
	void ResultConnectChannel(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		
	}

	void UpdateChatMessages()
	{
	}

	void UpdateChatMessage(int channel_no, int sequence)
	{
	}

	// 채팅 메시지 갱신 결과 처리
	void ResultUpdateMessage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
	}

	/// <summary>
	/// Sends a leave request without touching local state, so the entry keeps its history and flag.
	/// </summary>
	public void SendLeaveChannel(string channel)
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write((int)ChatCmd.Message);
		writer.WritePropertyName("data");
		writer.WriteObjectStart();
		writer.WritePropertyName("chat_type"); writer.Write((int)ChatCmd.LeaveChannel);
		writer.WritePropertyName("user_no"); writer.Write(GlobalData.Instance.UserInfo.mUserNo);
		writer.WritePropertyName("channel"); writer.Write(channel);
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();
		
		SocketIOManager.Instance.Emit("packet", writer.ToString());
	}

	/// <summary>
	/// Unlike ConnectChannel, this sends a bare join with no prev_channel, no Connecting notice and
	/// no change to mCurrentChannel.
	/// </summary>
	public void SendJoinChannel(string channel)
	{	
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write((int)ChatCmd.Message);
		writer.WritePropertyName("data");
		writer.WriteObjectStart();
		writer.WritePropertyName("chat_type"); writer.Write((int)ChatCmd.JoinChannel);
		writer.WritePropertyName("user_no"); writer.Write(GlobalData.Instance.UserInfo.mUserNo);
		writer.WritePropertyName("channel"); writer.Write(channel);
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();
		
		SocketIOManager.Instance.Emit("packet", writer.ToString());
	}

	/// <summary>
	/// Requests the stored notices for s1; the reply comes back as a NoticeList packet handled by
	/// doRouteNoticeList.
	/// </summary>
	public void SendGetNoticeList()
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write((int)ChatCmd.Message);
		writer.WritePropertyName("data");
		writer.WriteObjectStart();
		writer.WritePropertyName("chat_type"); writer.Write((int)ChatCmd.NoticeList);
		writer.WritePropertyName("user_no"); writer.Write(GlobalData.Instance.UserInfo.mUserNo);
		writer.WritePropertyName("channel"); writer.Write("s1");
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();
		
		SocketIOManager.Instance.Emit("packet", writer.ToString());
	}

	/// <summary>
	/// Checks run before sending. When offline, a local disconnected line is shown. A non-numeric
	/// channel number drops the message silently. A number of 0 or less shows a local notice: the
	/// no-guild text for g channels such as g0, and the invalid-channel text otherwise. The sent
	/// text is not added to local history here.
	/// </summary>
	public void SendChatMessage(string channel, string msg)
	{
		if(!SocketIOManager.Instance.IsConnected)
		{
			SocketChatAdd(channel, DataString.Get("UI_LABEL_CHAT_DISCONNECTED"));
			return;
		}
		
		string ch = channel.Remove(0, 1);
		int channel_no;
		if(!Int32.TryParse(ch, out channel_no))
			return;
		
		if(channel_no <= 0)
		{
			if(channel[0] == 'g')
				SocketChatAdd(channel, DataString.Get("UI_LABEL_CHAT_NO_GUILD"));
			else
				SocketChatAdd(channel, DataString.Get("UI_LABEL_CHAT_INVALID_CHANNEL"));

			return;
		}
		
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd"); writer.Write((int)ChatCmd.Message);
		writer.WritePropertyName("data");
		writer.WriteObjectStart();
		writer.WritePropertyName("chat_type"); writer.Write((int)ChatCmd.Message);
		writer.WritePropertyName("user_no"); writer.Write(GlobalData.Instance.UserInfo.mUserNo);
		writer.WritePropertyName("channel"); writer.Write(channel);
		writer.WritePropertyName("nick_name"); writer.Write(GlobalData.Instance.UserInfo.mNick);
		writer.WritePropertyName("message"); writer.Write(msg);
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();
		
		SocketIOManager.Instance.Emit("packet", writer.ToString());
	}

	// 메시지 전송 결과 처리
	void ResultSendMessage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
	}

	// 메시지 체크 및 파싱
	public void ChatAdd(int channel_no, int sequence, JsonData msgs)
	{
	}
	
	// 메시지 불법 체크 및 ChatPacket 생성
	public void ChatAdd(int channel_no, string msg)
	{
	}
}

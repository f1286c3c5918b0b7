// Request builders of the game protocol: each writes its command's JSON (NetUtil's default writer plus its own
// params) and queues it on cNetworkManager; AddProtocolSeq_* collect commands for one batched request (70000).
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Protocol turns typed game calls into JSON request bodies. Flat requests pass a command number
/// and alternating name/value pairs to Write, which starts from NetUtil's default writer and
/// serializes each value through WriteValue. Send closes the body and hands it to
/// cNetworkManager.Request with a receiver. Seq instead queues the body, without retry, for a batch
/// that SendProtocolSquence fires later. A few methods add nested arrays by hand between Begin and
/// Send. The class also forwards OnFinish to cNetworkManager and keeps the latest tResult per key
/// in a static dictionary.
/// </summary>
public static class Protocol
{
	/// <summary>
	/// 큐가 모두 끝났을때 한번 불린다. (cNetworkManager.OnFinish)
	/// </summary>
	public static cNetworkManager.RequestFinishDelegate OnFinish
	{
		// Reads straight through to cNetworkManager's static delegate, so Protocol keeps no copy
		// of its own and a value set directly on cNetworkManager shows up here as well.
		get { return cNetworkManager.OnFinish; }
		// Assignment replaces the whole delegate rather than adding to it, so when two callers set
		// OnFinish one after the other, only the last one stays in place.
		set { cNetworkManager.OnFinish = value; }
	}

	// 요청 cmd 별 마지막 결과 (OnFinish 에서 실패 원인을 볼때 사용)
	private static Dictionary<int, tResult> mLastResult = new Dictionary<int, tResult>();

	/// <summary>
	/// Stores the result in the shared static dictionary under a key taken from result.CMD. A later
	/// result with the same key overwrites the earlier one, so only the latest result per key is
	/// kept. Nothing in this class ever removes an entry, so results from earlier requests stay
	/// readable until they are overwritten.
	/// </summary>
	public static void AddResult(tResult result)
	{
		mLastResult[result.CMD - 1] = result;
	}

	/// <summary>
	/// Looks the stored result up by cmd without throwing when nothing is there. On a miss,
	/// TryGetValue leaves result at the default value of tResult and that default is returned, so
	/// check for it before reading fields.
	/// </summary>
	public static tResult GetResult(int cmd)
	{
		tResult result;
		mLastResult.TryGetValue(cmd, out result);
		return result;
	}

	#region common

	/// <summary>
	/// Builds a request body and leaves it open so that more fields can be added. It starts from
	/// NetUtil's default writer for cmd and use_retry, then appends each name/value pair from
	/// param. Nothing here opens a JSON object, yet Send and Seq close one after this returns, so
	/// every caller relies on the default writer handing back an object that is still open.
	/// </summary>
	private static JsonWriter Write(int cmd, bool use_retry, object[] param)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(cmd, use_retry);
		// Walks param two at a time, with names at even indexes and values at odd ones. The i + 1
		// bound drops a trailing name that has no value: for { "a", 1, "b" } only "a": 1 is
		// written. An empty param array writes nothing beyond the default header.
		for (int i = 0; i + 1 < param.Length; i += 2)
		{
			// Every even slot is cast to string, so a name that is not a string throws
			// InvalidCastException and the body is never finished.
			writer.WritePropertyName((string)param[i]);
			WriteValue(writer, param[i + 1]);
		}
		return writer;
	}

	/// <summary>
	/// Serializes one boxed value by its runtime type and recurses into collections, so an int[][]
	/// such as {{1,2},{3}} comes out as [[1,2],[3]], and a List&lt;int[]&gt; comes out the same
	/// way. Types that are not listed, such as float, double, enums or other structs, fall through
	/// to ToString and are sent as JSON strings. An enum therefore goes out as its name, not its
	/// number, unless the caller casts it to int first.
	/// </summary>
	private static void WriteValue(JsonWriter writer, object value)
	{
		// The order of these tests matters. string implements IEnumerable, so the string branch
		// must come before the IEnumerable branch, or a string would go out as an array of its
		// characters. A null value becomes JSON null, so the property name written before it still
		// gets a value. A bool is sent as 1 or 0 and never as true or false, so every bool
		// parameter in this class reaches the server as a number.
		if (value == null) writer.Write((string)null);
		else if (value is int) writer.Write((int)value);
		else if (value is long) writer.Write((long)value);
		else if (value is bool) writer.Write((bool)value ? 1 : 0);
		else if (value is string) writer.Write((string)value);
		else if (value is IEnumerable)
		{
			// Any other IEnumerable, arrays and lists alike, becomes a JSON array whose elements
			// go back through WriteValue. Nesting can be as deep as the data, and an empty
			// collection gives [].
			writer.WriteArrayStart();
			foreach (object one in (IEnumerable)value)
				WriteValue(writer, one);
			writer.WriteArrayEnd();
		}
		else writer.Write(value.ToString());
	}

	/// <summary>
	/// param: "name", value, "name", value ...
	/// 재시도 되는 요청에는 retry_seq 를 붙여 서버가 같은 요청임을 알수 있게 한다.
	/// </summary>
	private static JsonWriter Begin(int cmd, tNetworkReceiver receiver, params object[] param)
	{
		// use_retry is true for every RetryType except NoRetry, so the receiver decides whether
		// NetUtil's default writer is built for retry. The receiver is dereferenced here, so it
		// must not be null even when no reply is needed.
		return Write(cmd, receiver.RetryType != cNetworkManager.ERetryType.NoRetry, param);
	}

	private static void Send(int cmd, tNetworkReceiver receiver, params object[] param)
	{
		// Builds, closes and sends a flat request in one step. Every method whose parameters fit
		// into name/value pairs goes through this overload.
		Send(Begin(cmd, receiver, param), receiver);
	}

	/// <summary>
	/// Closes the object left open by Begin and passes the finished JSON text, together with the
	/// receiver for the reply, to cNetworkManager.Instance.Request. Methods that append their own
	/// arrays after Begin must finish writing before they call this, because nothing can be added
	/// to the body once the object is closed.
	/// </summary>
	private static void Send(JsonWriter writer, tNetworkReceiver receiver)
	{
		writer.WriteObjectEnd();
		cNetworkManager.Instance.Request(writer.ToString(), receiver);
	}

	/// <summary>
	/// Batch counterpart of Send. The body is always written with use_retry false, whatever
	/// receiver the batch later uses, and it is queued under cmd on cNetworkManager instead of
	/// being sent. Queued bodies go out only when SendProtocolSquence is called, so every
	/// AddProtocolSeq_* call for a batch must come before that call.
	/// </summary>
	private static void Seq(int cmd, cNetworkManager.ResultDelegate receiver, params object[] param)
	{
		JsonWriter writer = Write(cmd, false, param);
		writer.WriteObjectEnd();
		cNetworkManager.Instance.AddProtocolSequence(cmd, writer.ToString(), receiver);
	}

	/// <summary>
	/// Sends the bodies queued by the AddProtocolSeq_* methods. Each queued command keeps its own
	/// ResultDelegate, while the tNetworkReceiver given here is the one receiver for the batch
	/// request.
	/// </summary>
	public static void SendProtocolSquence(tNetworkReceiver receiver)
	{
		cNetworkManager.Instance.RequestProtocolSequence(receiver);
	}

	/// <summary>
	/// Does the same as Seq for FIELD_CLEAR_INFO with field_info_no, but queues through
	/// AddProtocolSequenceWithResultList instead of AddProtocolSequence. The param array is built
	/// explicitly because Write takes object[] and not params.
	/// </summary>
	public static void AddProtocolSeqWithResultList_FieldClearInfo(int field_info_no, cNetworkManager.ResultDelegate receiver)
	{
		JsonWriter writer = Write(ServerCmd.FIELD_CLEAR_INFO, false, new object[] { "field_info_no", field_info_no });
		writer.WriteObjectEnd();
		cNetworkManager.Instance.AddProtocolSequenceWithResultList(ServerCmd.FIELD_CLEAR_INFO, writer.ToString(), receiver);
	}

	/// <summary>
	/// Builds a standalone JSON object by hand instead of using NetUtil's default writer, so the
	/// body has no command or retry header, only funnel_type. The explicit int cast keeps
	/// funnel_type numeric, whereas WriteValue would have sent the enum's name. The body goes
	/// through request_funnel with no receiver, so the caller gets no reply callback here.
	/// </summary>
	public static void RequestFunnel(EFunnelType funnel_type)
	{
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("funnel_type"); writer.Write((int)funnel_type);
		writer.WriteObjectEnd();
		cNetworkManager.Instance.request_funnel(writer.ToString());
	}

	#endregion

	#region batch (AddProtocolSeq_*)

	/// <summary>
	/// Each AddProtocolSeq_* method queues one command for the next batch through Seq. Most of them
	/// add nothing beyond the default header. Each has a matching Send-based method further down
	/// that sends the same command on its own, where the receiver decides about retry.
	/// </summary>
	public static void AddProtocolSeq_GetUserInfo(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_USERINFO, r); }
	public static void AddProtocolSeq_GetVIPInfo(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_VIP_INFO, r); }
	public static void AddProtocolSeq_GetLordList(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_LORD_LIST, r); }
	public static void AddProtocolSeq_GetClearTicket(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.CLEAR_TICKET_INFO, r); }
	public static void AddProtocolSeq_FriendList(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.FRIEND_LIST, r); }
	public static void AddProtocolSeq_MonBookList(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.MONBOOK_LIST, r); }
	public static void AddProtocolSeq_GuildMyInfo(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GUILD_MYINFO, r); }
	/// <summary>
	/// One of the two batch entries that take a parameter. guild_no is written as a number after
	/// the header, and the delegate comes before the name/value pairs as Seq expects.
	/// </summary>
	public static void AddProtocolSeq_GuildInfo(int guild_no, cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GUILD_INFO, r, "guild_no", guild_no); }
	public static void AddProtocolSeq_NetherWorldState(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.NETHER_WORLD_STATE, r); }
	public static void AddProtocolSeq_NetherWorldValue(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.NETHER_WORLD_VALUE, r); }
	/// <summary>
	/// Queues TUTORIAL_CHECK, the same command that GetTutoData sends on its own.
	/// </summary>
	public static void AddProtocolSeq_GetTutoData(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.TUTORIAL_CHECK, r); }
	public static void AddProtocolSeq_SpecialFieldData(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.FIELD_SPECIAL_DATA, r); }
	public static void AddProtocolSeq_HotTimeEvent(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.HOT_TIME_EVENT, r); }
	public static void AddProtocolSeq_HeroBuffEvent(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.HERO_BUFF_EVENT, r); }
	public static void AddProtocolSeq_GetMonthlyShopItemList(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_MONTHLY_SHOP_ITEM_LIST, r); }
	public static void AddProtocolSeq_GetPartyAll(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_PARTY_ALL, r); }
	public static void AddProtocolSeq_GetAttendanceBoard(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_ATTENDANCE_BOARD, r); }
	/// <summary>
	/// SetAttendance joins the batch like the query commands do. It sends no parameters and, like
	/// every Seq entry, is written with use_retry false.
	/// </summary>
	public static void AddProtocolSeq_SetAttendance(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.SET_ATTENDANCE, r); }
	public static void AddProtocolSeq_GetCommandList(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_COMMAND_LIST, r); }
	public static void AddProtocolSeq_FieldClearList(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.FIELD_CLEAR_LIST, r); }
	public static void AddProtocolSeq_DungeonForceClearInfo(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.FIELD_FORCE_CLEAR_INFO, r); }
	public static void AddProtocolSeq_NewLandMyInfoSimple(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.NEWLAND_MY_INFO_SIMPLE, r); }
	public static void AddProtocolSeq_EventPVPGetAllPartyList(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.EVENT_PVP_GET_ALL_PARTY_LIST, r); }
	public static void AddProtocolSeq_ColosseumMyInfo(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.CLS_INFO, r); }
	public static void AddProtocolSeq_GetServerNotice(cNetworkManager.ResultDelegate r) { Seq(ServerCmd.GET_SERVER_NOTICE, r); }
	/// <summary>
	/// Takes guild_no, as AddProtocolSeq_GuildInfo does. The pair goes after the delegate because
	/// Seq's params array comes last.
	/// </summary>
	public static void AddProtocolSeq_RaidBossSimpleList(int guild_no, cNetworkManager.ResultDelegate r) { Seq(ServerCmd.RAID_BOSS_SIMPLE_LIST, r, "guild_no", guild_no); }

	#endregion

	#region account / user

	/// <summary>
	/// Sent with no parameters, so the default header is the whole body. Whether it retries depends
	/// on the receiver's RetryType.
	/// </summary>
	public static void ServerCheckFreePass(tNetworkReceiver r) { Send(ServerCmd.SERVER_CHECK_FREE_PASS, r); }
	/// <summary>
	/// 저장된 sns_uid 와 device_pw 로 로그인한다. 둘 중 하나라도 없으면 보내지 않고 false.
	/// </summary>
	public static bool LoginSNS(tNetworkReceiver r)
	{
		// sns_uid is taken from the stored user info field mNUSCMD at the moment of the call, so
		// that field must be filled before a login is tried.
		string sns_uid = GlobalData.Instance.UserInfo.mNUSCMD;
		// The device password is an int, and 0 is treated as "no password stored", the same as an
		// empty uid.
		int pw = Util.getDevicePW();
		if (string.IsNullOrEmpty(sns_uid) || pw == 0)
			return false;
		// pw goes out as a JSON number here, while ContinueSNS and RegisterSNS take pw as a string
		// and send a JSON string.
		Send(ServerCmd.LOGIN_SNS, r, "sns_uid", sns_uid, "pw", pw);
		return true;
	}
	/// <summary>
	/// Unlike LoginSNS, the caller supplies both values and nothing is checked before sending. An
	/// empty uid is sent as it is, and a null one is sent as JSON null.
	/// </summary>
	public static void ContinueSNS(string sns_uid, string pw, tNetworkReceiver r) { Send(ServerCmd.LOGIN_CONTINUE_SNS, r, "sns_uid", sns_uid, "pw", pw); }
	/// <summary>
	/// Five string fields are written in a fixed order. A null among them is still written, as JSON
	/// null, and is not left out.
	/// </summary>
	public static void RegisterSNS(string sns_uid, string nick, string device_id, string adid, string pw, tNetworkReceiver r) { Send(ServerCmd.REGISTER_SNS, r, "sns_uid", sns_uid, "nick", nick, "device_id", device_id, "adid", adid, "pw", pw); }
	/// <summary>
	/// mail is sent together with the new password in a single request.
	/// </summary>
	public static void SetPassword(string pw, string mail, tNetworkReceiver r) { Send(ServerCmd.SET_PASSWORD, r, "pw", pw, "mail", mail); }
	/// <summary>
	/// The old pw and new_pw travel together with mail, so the server receives both passwords in
	/// one body.
	/// </summary>
	public static void ChangePassword(string pw, string new_pw, string mail, tNetworkReceiver r) { Send(ServerCmd.CHANGE_PASSWORD, r, "pw", pw, "new_pw", new_pw, "mail", mail); }
	/// <summary>
	/// A single nick string. No check on its length or characters is made before sending.
	/// </summary>
	public static void ChangeNickName(string nick, tNetworkReceiver r) { Send(ServerCmd.CHANGE_NICK_NAME, r, "nick", nick); }
	public static void Unregister(tNetworkReceiver r) { Send(ServerCmd.UNREGISTER, r); }
	public static void CancelUnregister(tNetworkReceiver r) { Send(ServerCmd.CANCEL_UNREGISTER, r); }
	/// <summary>
	/// Only the default header is sent. Whether the ping is retried depends on the receiver's
	/// RetryType, like every Send.
	/// </summary>
	public static void Ping(tNetworkReceiver r) { Send(ServerCmd.PING, r); }
	/// <summary>
	/// push_key is passed through unchanged, and a null key is written as JSON null.
	/// </summary>
	public static void PushkeyRegister(string push_key, tNetworkReceiver r) { Send(ServerCmd.PUSH_KEY_REGIST, r, "push_key", push_key); }
	/// <summary>
	/// is_on goes out as 1 or 0 through WriteValue. The per-push bit flag is read from cGameOption
	/// when this runs, so update cGameOption.mEachPushBitFlag before calling, or the flags held
	/// before the change are sent.
	/// </summary>
	public static void PushRecvSwitch(bool is_on, tNetworkReceiver r) { Send(ServerCmd.GCM_SWITCH, r, "is_on", is_on, "each_push_recv_yn_bit_flag", cGameOption.mEachPushBitFlag); }
	public static void RestoreAP(tNetworkReceiver r) { Send(ServerCmd.AP_RESTORE, r); }
	/// <summary>
	/// GetUserInfo, GetLordList and GetVIPInfo send the same commands as the matching
	/// AddProtocolSeq_* methods, but each on its own and with retry decided by the receiver.
	/// </summary>
	public static void GetUserInfo(tNetworkReceiver r) { Send(ServerCmd.GET_USERINFO, r); }
	public static void GetLordList(tNetworkReceiver r) { Send(ServerCmd.GET_LORD_LIST, r); }
	public static void GetVIPInfo(tNetworkReceiver r) { Send(ServerCmd.GET_VIP_INFO, r); }
	public static void GetInventory(tNetworkReceiver r) { Send(ServerCmd.GET_INVENTORY, r); }
	public static void GetInvokedItemBoostList(tNetworkReceiver r) { Send(ServerCmd.GET_INVOKED_ITEM_BOOST_LIST, r); }
	/// <summary>
	/// Sends TUTORIAL_CHECK on its own. The batch entry for the same command is
	/// AddProtocolSeq_GetTutoData.
	/// </summary>
	public static void GetTutoData(tNetworkReceiver r) { Send(ServerCmd.TUTORIAL_CHECK, r); }
	/// <summary>
	/// tutorial_no is sent as a number, and no check is made against tutorials already completed.
	/// </summary>
	public static void TutorialComplete(int tutorial_no, tNetworkReceiver r) { Send(ServerCmd.TUTORIAL_COMPLETE, r, "tutorial_no", tutorial_no); }
	public static void ReceiveJumpingReward(int group_info_no, tNetworkReceiver r) { Send(ServerCmd.RECEIVE_JUMPING_REWARD, r, "group_info_no", group_info_no); }
	public static void GetEventRewardInfo(tNetworkReceiver r) { Send(ServerCmd.GET_EVENT_REWARD_INFO, r); }
	public static void GetAttendanceBoard(tNetworkReceiver r) { Send(ServerCmd.GET_ATTENDANCE_BOARD, r); }
	public static void SetAttendance(tNetworkReceiver r) { Send(ServerCmd.SET_ATTENDANCE, r); }
	/// <summary>
	/// attendance_type is the only field. It is the same value that ReceiveEventReward sends along
	/// with idx.
	/// </summary>
	public static void GetEventRewardDetail(int attendance_type, tNetworkReceiver r) { Send(ServerCmd.GET_EVENT_REWARD_DETAIL_INFO, r, "attendance_type", attendance_type); }
	/// <summary>
	/// Both numbers are always written, in the order attendance_type, idx.
	/// </summary>
	public static void ReceiveEventReward(int attendance_type, int idx, tNetworkReceiver r) { Send(ServerCmd.RECEIVE_EVENT_REARD, r, "attendance_type", attendance_type, "idx", idx); }
	public static void OpenControlList(tNetworkReceiver r) { Send(ServerCmd.OPEN_CONTROL_LIST, r); }
	public static void HotTimeEvent(tNetworkReceiver r) { Send(ServerCmd.HOT_TIME_EVENT, r); }
	public static void HeroBuffEvent(tNetworkReceiver r) { Send(ServerCmd.HERO_BUFF_EVENT, r); }
	public static void GetAllNotifyList(tNetworkReceiver r) { Send(ServerCmd.GET_ALL_NOTIFY_LIST, r); }
	public static void GetNotify(tNetworkReceiver r) { Send(ServerCmd.GET_NOTIFY, r); }
	/// <summary>
	/// noti_type is the only field sent with SET_NOTIFY. GetNotify and GetAllNotifyList send none.
	/// </summary>
	public static void SetNotify(int noti_type, tNetworkReceiver r) { Send(ServerCmd.SET_NOTIFY, r, "noti_type", noti_type); }
	/// <summary>
	/// Uses the property name coupon_code, while the three UseCoupon* calls below use coupon.
	/// </summary>
	public static void GetTapjoyGift(string coupon_code, tNetworkReceiver r) { Send(ServerCmd.GET_TAPJOY_GIFT, r, "coupon_code", coupon_code); }
	/// <summary>
	/// The three UseCoupon* methods send the same single coupon field and differ only in the
	/// command number, so the choice of method alone decides which command the server receives.
	/// </summary>
	public static void UseCouponWithMessage(string coupon, tNetworkReceiver r) { Send(ServerCmd.USE_COUPON_MESSAGE, r, "coupon", coupon); }
	public static void UseCouponWithDirect(string coupon, tNetworkReceiver r) { Send(ServerCmd.USE_COUPON_DIRECT, r, "coupon", coupon); }
	public static void UseCouponWithHideUser(string coupon, tNetworkReceiver r) { Send(ServerCmd.USE_COUPON_MESSAGE_HIDE_USER, r, "coupon", coupon); }
	public static void AchieveList(tNetworkReceiver r) { Send(ServerCmd.ACHIEVE_LIST, r); }
	/// <summary>
	/// Two numbers, receive_type and achieve_group_no, are sent together.
	/// </summary>
	public static void AchieveReceiveReward(int receive_type, int achieve_group_no, tNetworkReceiver r) { Send(ServerCmd.RECIEVE_ACHIEVE_REWARD, r, "receive_type", receive_type, "achieve_group_no", achieve_group_no); }
	public static void MessageList(tNetworkReceiver r) { Send(ServerCmd.MESSAGE_LIST, r); }
	/// <summary>
	/// All three numbers are written every time, so a choice_info_no must be passed even when the
	/// caller has no choice to make.
	/// </summary>
	public static void MessageReceive(int receive_type, int message_no, int choice_info_no, tNetworkReceiver r) { Send(ServerCmd.GET_MESSAGE_ITEM, r, "receive_type", receive_type, "message_no", message_no, "choice_info_no", choice_info_no); }
	/// <summary>
	/// Only the message number is sent.
	/// </summary>
	public static void MessageDeleteWithTextMessage(int message_no, tNetworkReceiver r) { Send(ServerCmd.DELETE_TEXT_MESSAGE, r, "message_no", message_no); }

	#endregion

	#region lord / talent / party / command

	public static void GetCommandList(tNetworkReceiver r) { Send(ServerCmd.GET_COMMAND_LIST, r); }
	/// <summary>
	/// command_list is an int array and goes out as a JSON array in the same order, so slot
	/// positions are kept. An empty array sends [].
	/// </summary>
	public static void SetCommandList(int set_no, int[] command_list, tNetworkReceiver r) { Send(ServerCmd.SET_COMMAND_LIST, r, "set_no", set_no, "command_list", command_list); }
	public static void BuyCommand(int command_info_no, tNetworkReceiver r) { Send(ServerCmd.BUY_COMMAND, r, "command_info_no", command_info_no); }
	public static void TalentList(tNetworkReceiver r) { Send(ServerCmd.TALENT_LIST, r); }
	/// <summary>
	/// section_no is the only field, sent as a number.
	/// </summary>
	public static void TalentInit(int section_no, tNetworkReceiver r) { Send(ServerCmd.TALENT_INIT, r, "section_no", section_no); }
	/// <summary>
	/// product_code is passed through as a string.
	/// </summary>
	public static void TalentPointBuy(string product_code, tNetworkReceiver r) { Send(ServerCmd.TALENT_POINT_BUY, r, "product_code", product_code); }

	/// <summary>
	/// Writes section_no through Begin, then builds talent_list by hand with one object per talent
	/// returned by GetAllTalentList. Each object holds TalentInfoNo and, as count, CurrentPoint, in
	/// the order the manager returns them. Every returned talent is listed, whatever its count. An
	/// empty list gives talent_list: [].
	/// </summary>
	public static void TalentApply(int section_no, cTalentManager talent_manager, tNetworkReceiver r)
	{
		JsonWriter writer = Begin(ServerCmd.TALENT_APPLY, r, "section_no", section_no);
		writer.WritePropertyName("talent_list");
		writer.WriteArrayStart();
		// talent_manager must not be null. The list is read once while the body is written, so
		// point changes made after this call are not in the request.
		foreach (cTalent talent in talent_manager.GetAllTalentList())
		{
			writer.WriteObjectStart();
			writer.WritePropertyName("talent_info_no"); writer.Write(talent.TalentInfoNo);
			writer.WritePropertyName("count"); writer.Write(talent.CurrentPoint);
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		// Send closes the object that Begin opened, and only after the array is complete.
		Send(writer, r);
	}

	public static void GetPartyAll(tNetworkReceiver r) { Send(ServerCmd.GET_PARTY_ALL, r); }
	/// <summary>
	/// Two numbers: the party's sort_no and the talent_section to attach to it.
	/// </summary>
	public static void SetPartyTalent(int sort_no, int talent_section, tNetworkReceiver r) { Send(ServerCmd.SET_PARTY_TALENT, r, "sort_no", sort_no, "talent_section", talent_section); }

	/// <summary>
	/// Sends the whole party setup in one request. Mission data is a jagged array plus two parallel
	/// int arrays, and land data is a list of arrays plus three parallel int lists. WriteValue
	/// turns each int[] and each List into a JSON array, so a mission_party_list of {{1,2},{3}}
	/// becomes [[1,2],[3]]. The parallel collections are not checked against each other, so
	/// whatever lengths are passed are sent as they are. A null collection goes out as JSON null.
	/// </summary>
	public static void SetPartyAllNew2(int leader_hero_no, int leader_hero_info_no, int[][] mission_party_list, int[] mission_leader_index, int[] mission_talent_section,
		List<int[]> land_party_list, List<int> land_leader_index, List<int> land_seq, List<int> land_talent_section, tNetworkReceiver r)
	{
		Send(ServerCmd.SET_PARTY_ALL_NEW2, r, "leader_hero_no", leader_hero_no, "leader_hero_info_no", leader_hero_info_no,
			"mission_party_list", mission_party_list, "mission_leader_index", mission_leader_index, "mission_talent_section", mission_talent_section,
			"land_party_list", land_party_list, "land_leader_index", land_leader_index, "land_seq", land_seq, "land_talent_section", land_talent_section);
	}

	#endregion

	#region hero / equip / item

	/// <summary>
	/// Sends GET_MERS with no parameters.
	/// </summary>
	public static void GetHeroList(tNetworkReceiver r) { Send(ServerCmd.GET_MERS, r); }
	/// <summary>
	/// Sells every hero number in the array in one request. An empty array still sends [].
	/// </summary>
	public static void HeroSell(int[] mercenary_no_list, tNetworkReceiver r) { Send(ServerCmd.MER_FIRE, r, "mercenary_no_list", mercenary_no_list); }
	/// <summary>
	/// The target mercenary_no and material_list are sent as separate fields. Nothing checks that
	/// the target is not also listed among the materials.
	/// </summary>
	public static void HeroEvolution(int mercenary_no, int[] material_list, tNetworkReceiver r) { Send(ServerCmd.MER_EVO, r, "mercenary_no", mercenary_no, "material_list", material_list); }
	/// <summary>
	/// Same layout as HeroEvolution, sent with MER_UPGRADE.
	/// </summary>
	public static void HeroUpgrade(int mercenary_no, int[] material_list, tNetworkReceiver r) { Send(ServerCmd.MER_UPGRADE, r, "mercenary_no", mercenary_no, "material_list", material_list); }
	/// <summary>
	/// Same layout again, sent with HERO_LEVEL_UP_BY_MATERIAL_HERO.
	/// </summary>
	public static void HeroLevelUpByMaterialHero(int mercenary_no, int[] material_list, tNetworkReceiver r) { Send(ServerCmd.HERO_LEVEL_UP_BY_MATERIAL_HERO, r, "mercenary_no", mercenary_no, "material_list", material_list); }
	/// <summary>
	/// item_list is a jagged array and is written as nested arrays such as [[a,b],[c,d]], with one
	/// inner array for each outer element.
	/// </summary>
	public static void HeroUpgradeByItem(int mercenary_no, int[][] item_list, tNetworkReceiver r) { Send(ServerCmd.MER_UPGRADE_BY_ITEM, r, "mercenary_no", mercenary_no, "item_list", item_list); }
	/// <summary>
	/// Two hero numbers: the target and a single material hero.
	/// </summary>
	public static void HeroLimitBreak(int mercenary_no, int material_mercenary_no, tNetworkReceiver r) { Send(ServerCmd.MER_BREAK_LIMIT, r, "mercenary_no", mercenary_no, "material_mercenary_no", material_mercenary_no); }
	public static void HeroMerge(int mercenary_no, int material_mercenary_no, tNetworkReceiver r) { Send(ServerCmd.MER_MERGE, r, "mercenary_no", mercenary_no, "material_mercenary_no", material_mercenary_no); }
	/// <summary>
	/// Adds result_mercenary_no to the HeroMerge fields.
	/// </summary>
	public static void HeroMergeAgain(int mercenary_no, int material_mercenary_no, int result_mercenary_no, tNetworkReceiver r) { Send(ServerCmd.MER_MERGE_AGAIN, r, "mercenary_no", mercenary_no, "material_mercenary_no", material_mercenary_no, "result_mercenary_no", result_mercenary_no); }
	/// <summary>
	/// The two hero numbers are packed into mercenary_no_list in argument order, so (5, 9) sends
	/// [5,9].
	/// </summary>
	public static void HeroFusionNormal(int mercenary_no1, int mercenary_no2, tNetworkReceiver r) { Send(ServerCmd.MER_FUSION_NORMAL, r, "mercenary_no_list", new int[] { mercenary_no1, mercenary_no2 }); }
	/// <summary>
	/// Sends the same two-element list plus result_mercenary_no.
	/// </summary>
	public static void HeroFusionNormalAgain(int mercenary_no1, int mercenary_no2, int result_mercenary_no, tNetworkReceiver r) { Send(ServerCmd.MER_FUSION_NORMAL_AGAIN, r, "mercenary_no_list", new int[] { mercenary_no1, mercenary_no2 }, "result_mercenary_no", result_mercenary_no); }
	/// <summary>
	/// Four hero numbers are packed into one list in argument order, so (1, 2, 3, 4) sends
	/// [1,2,3,4].
	/// </summary>
	public static void HeroFusionHigh(int mercenary_no1, int mercenary_no2, int mercenary_no3, int mercenary_no4, tNetworkReceiver r) { Send(ServerCmd.MER_FUSION_HIGH, r, "mercenary_no_list", new int[] { mercenary_no1, mercenary_no2, mercenary_no3, mercenary_no4 }); }
	/// <summary>
	/// The four-element list plus result_mercenary_no.
	/// </summary>
	public static void HeroFusionHighAgain(int mercenary_no1, int mercenary_no2, int mercenary_no3, int mercenary_no4, int result_mercenary_no, tNetworkReceiver r) { Send(ServerCmd.MER_FUSION_HIGH_AGAIN, r, "mercenary_no_list", new int[] { mercenary_no1, mercenary_no2, mercenary_no3, mercenary_no4 }, "result_mercenary_no", result_mercenary_no); }
	/// <summary>
	/// skill_potion_cnt is an int array and is sent as a JSON array in its given order.
	/// </summary>
	public static void UseHeroSkillPotion(int mercenary_no, int[] skill_potion_cnt, tNetworkReceiver r) { Send(ServerCmd.USE_HERO_SKILL_POTION, r, "mercenary_no", mercenary_no, "skill_potion_cnt", skill_potion_cnt); }
	/// <summary>
	/// potion_cnt is a single number.
	/// </summary>
	public static void UseHeroLevelPotion(int mercenary_no, int potion_cnt, tNetworkReceiver r) { Send(ServerCmd.USE_HERO_LEVEL_POTION, r, "mercenary_no", mercenary_no, "potion_cnt", potion_cnt); }
	/// <summary>
	/// is_free_try is already an int and is_first_try is a bool. Both reach the server as numbers,
	/// the bool as 1 or 0.
	/// </summary>
	public static void HeroHireGotchaPan(int is_free_try, bool is_first_try, tNetworkReceiver r) { Send(ServerCmd.MER_HIRE_HERO_GOTCHA_PAN, r, "is_free_try", is_free_try, "is_first_try", is_first_try); }
	public static void CheckReelindex(tNetworkReceiver r) { Send(ServerCmd.MER_CHECK_GOTCHA_PAN, r); }
	/// <summary>
	/// The three slot-extend calls send no parameters, so each call asks for one extension of its
	/// inventory type.
	/// </summary>
	public static void BuyHeroInven(tNetworkReceiver r) { Send(ServerCmd.MER_SLOT_EXTEND, r); }
	public static void BuyItemInven(tNetworkReceiver r) { Send(ServerCmd.ITEM_SLOT_EXTEND, r); }
	public static void BuyEquipInven(tNetworkReceiver r) { Send(ServerCmd.EQUIP_SLOT_EXTEND, r); }
	/// <summary>
	/// costume_info_no is the only field.
	/// </summary>
	public static void BuyCostume(int costume_info_no, tNetworkReceiver r) { Send(ServerCmd.BUY_COSTUME, r, "costume_info_no", costume_info_no); }
	public static void BuyCostumePackage(int costume_package_info_no, tNetworkReceiver r) { Send(ServerCmd.BUY_COSTUME_PACKAGE, r, "costume_package_info_no", costume_package_info_no); }
	/// <summary>
	/// Sends the hero and the costume numbers together.
	/// </summary>
	public static void SetCostume(int mercenary_no, int costume_no, tNetworkReceiver r) { Send(ServerCmd.SET_COSTUME, r, "mercenary_no", mercenary_no, "costume_no", costume_no); }
	/// <summary>
	/// costume_no is paired with a material taken from the equip number space, material_equip_no.
	/// </summary>
	public static void EnchantCostume(int costume_no, int material_equip_no, tNetworkReceiver r) { Send(ServerCmd.ENCHANT_COSTUME, r, "costume_no", costume_no, "material_equip_no", material_equip_no); }
	/// <summary>
	/// is_visible goes out as 1 or 0.
	/// </summary>
	public static void SetCostumeVisible(int costume_no, bool is_visible, tNetworkReceiver r) { Send(ServerCmd.SET_COSTUME_VISIBLE, r, "costume_no", costume_no, "is_visible", is_visible); }
	/// <summary>
	/// Only the hero number is sent, without a costume number.
	/// </summary>
	public static void UnSetCostume(int mercenary_no, tNetworkReceiver r) { Send(ServerCmd.UNSET_COSTUME, r, "mercenary_no", mercenary_no); }
	public static void GetMyCostumeInfo(tNetworkReceiver r) { Send(ServerCmd.GET_MY_COSTUME_INFO, r); }
	public static void GetCostumeTopSale(tNetworkReceiver r) { Send(ServerCmd.GET_COSTUME_TOP_SALE, r); }
	public static void GetCostumeTopUpdate(tNetworkReceiver r) { Send(ServerCmd.GET_COSTUME_TOP_UPDATE, r); }
	public static void MonBookList(tNetworkReceiver r) { Send(ServerCmd.MONBOOK_LIST, r); }
	/// <summary>
	/// group_index is sent as a number.
	/// </summary>
	public static void MonBookReward(int group_index, tNetworkReceiver r) { Send(ServerCmd.MONBOOK_RECIEVE, r, "group_index", group_index); }
	public static void GetSaleLockList(tNetworkReceiver r) { Send(ServerCmd.GET_SALE_LOCK_LIST, r); }
	/// <summary>
	/// lock_info is one preformatted string built by the caller and passed through unchanged.
	/// </summary>
	public static void SetSaleLockList(string lock_info, tNetworkReceiver r) { Send(ServerCmd.SET_SALE_LOCK_LIST, r, "lock_info", lock_info); }

	public static void EquipList(tNetworkReceiver r) { Send(ServerCmd.EQUIP_LIST, r); }
	/// <summary>
	/// Sells every equip number in the array in one request.
	/// </summary>
	public static void EquipSell(int[] equip_no_list, tNetworkReceiver r) { Send(ServerCmd.EQUIP_SELL, r, "equip_no_list", equip_no_list); }
	/// <summary>
	/// EquipToHero and EquipRelease send the same three fields under different commands.
	/// </summary>
	public static void EquipToHero(int mercenary_no, int equip_no, int equip_type, tNetworkReceiver r) { Send(ServerCmd.EQUIP_EQUIP, r, "mercenary_no", mercenary_no, "equip_no", equip_no, "equip_type", equip_type); }
	public static void EquipRelease(int mercenary_no, int equip_no, int equip_type, tNetworkReceiver r) { Send(ServerCmd.EQUIP_RELEASE, r, "mercenary_no", mercenary_no, "equip_no", equip_no, "equip_type", equip_type); }
	/// <summary>
	/// Target equip_no and one material_equip_no. EquipMerge and EquipSocketAdd use the same pair.
	/// </summary>
	public static void EquipEnchant(int equip_no, int material_equip_no, tNetworkReceiver r) { Send(ServerCmd.EQUIP_ENCHANT, r, "equip_no", equip_no, "material_equip_no", material_equip_no); }
	public static void EquipMerge(int equip_no, int material_equip_no, tNetworkReceiver r) { Send(ServerCmd.EQUIP_MERGE, r, "equip_no", equip_no, "material_equip_no", material_equip_no); }
	public static void EquipSocketAdd(int equip_no, int material_equip_no, tNetworkReceiver r) { Send(ServerCmd.EQUIP_SOCKET_ADD, r, "equip_no", equip_no, "material_equip_no", material_equip_no); }
	/// <summary>
	/// equip_make_info_no comes first, then equip_no.
	/// </summary>
	public static void EquipProduct(int equip_make_info_no, int equip_no, tNetworkReceiver r) { Send(ServerCmd.PRODUCT_EQUIP, r, "equip_make_info_no", equip_make_info_no, "equip_no", equip_no); }
	/// <summary>
	/// Four numbers: equip, slot, item and jewel_type.
	/// </summary>
	public static void EquipInsertJewal(int equip_no, int slot_no, int item_no, int jewel_type, tNetworkReceiver r) { Send(ServerCmd.INSERT_JEWEL, r, "equip_no", equip_no, "slot_no", slot_no, "item_no", item_no, "jewel_type", jewel_type); }
	/// <summary>
	/// Like the insert call, but without item_no.
	/// </summary>
	public static void EquipDischargeJewal(int equip_no, int slot_no, int jewel_type, tNetworkReceiver r) { Send(ServerCmd.DISCHARGE_JEWEL, r, "equip_no", equip_no, "slot_no", slot_no, "jewel_type", jewel_type); }

	/// <summary>
	/// Compacts an array of material slots into a list of equip numbers. It skips empty (null)
	/// slots and keeps the rest in order: materials {A, null, B} send [A.mEquipNo, B.mEquipNo]. An
	/// empty or all-null array sends an empty list, and a null array throws before anything is
	/// sent.
	/// </summary>
	public static void EquipStraightEnchant(int equip_no, cEquipInfo[] materials, tNetworkReceiver r)
	{
		List<int> material_equip_no_list = new List<int>();
		for (int i = 0; i < materials.Length; ++i)
		{
			if (materials[i] != null)
				material_equip_no_list.Add(materials[i].mEquipNo);
		}
		// The List<int> goes through WriteValue's IEnumerable branch and becomes a plain JSON
		// array.
		Send(ServerCmd.EQUIP_ENCHANT_STRAIGHT, r, "equip_no", equip_no, "material_equip_no_list", material_equip_no_list);
	}

	/// <summary>
	/// item_info_no and cnt are both numbers.
	/// </summary>
	public static void SellItem(int item_info_no, int cnt, tNetworkReceiver r) { Send(ServerCmd.ITEM_SELL, r, "item_info_no", item_info_no, "cnt", cnt); }
	public static void ExchangeItemList(int item_exchange_type, tNetworkReceiver r) { Send(ServerCmd.EXCHANGE_ITEM_LIST, r, "item_exchange_type", item_exchange_type); }
	/// <summary>
	/// Three numbers, with exchange_cnt last.
	/// </summary>
	public static void ExchangeItemTrade(int item_exchange_type, int item_exchange_info_no, int exchange_cnt, tNetworkReceiver r) { Send(ServerCmd.EXCHANGE_ITEM_TRADE, r, "item_exchange_type", item_exchange_type, "item_exchange_info_no", item_exchange_info_no, "exchange_cnt", exchange_cnt); }

	#endregion

	#region shop

	/// <summary>
	/// ShopList selects by shop_type, while GetShopList below selects by shop_group_no. They are
	/// separate commands.
	/// </summary>
	public static void ShopList(int shop_type, tNetworkReceiver r) { Send(ServerCmd.SHOP_LIST, r, "shop_type", shop_type); }
	public static void GetShopList(int shop_group_no, tNetworkReceiver r) { Send(ServerCmd.GET_SHOP_LIST, r, "shop_group_no", shop_group_no); }
	/// <summary>
	/// A purchase request. buy_cnt and buy_straight are numbers, and order_id and auth_key are
	/// strings passed through unchanged. A null string is written as JSON null, not dropped.
	/// </summary>
	public static void BuyShopItem(int shop_item_info_no, int buy_cnt, int buy_straight, string order_id, string auth_key, tNetworkReceiver r) { Send(ServerCmd.BUY_SHOP_ITEM, r, "shop_item_info_no", shop_item_info_no, "buy_cnt", buy_cnt, "buy_straight", buy_straight, "order_id", order_id, "auth_key", auth_key); }
	public static void GetEventShopList(tNetworkReceiver r) { Send(ServerCmd.GET_EVENT_SHOP_LIST, r); }
	public static void IsEventShopOpen(tNetworkReceiver r) { Send(ServerCmd.IS_EVENT_SHOP_OPEN, r); }
	public static void CheckGrowthLordPackage(int shop_group_no, tNetworkReceiver r) { Send(ServerCmd.CHECK_GROWTH_LORD_PACKAGE, r, "shop_group_no", shop_group_no); }
	/// <summary>
	/// Uses the same order_id and auth_key pair as BuyShopItem, keyed by shop_group_no.
	/// </summary>
	public static void BuyGrowthLordPackage(int shop_group_no, string order_id, string auth_key, tNetworkReceiver r) { Send(ServerCmd.BUY_GROWTH_LORD_PACKAGE, r, "shop_group_no", shop_group_no, "order_id", order_id, "auth_key", auth_key); }
	public static void GetMonthlyShopItemList(tNetworkReceiver r) { Send(ServerCmd.GET_MONTHLY_SHOP_ITEM_LIST, r); }
	public static void GetMyMonthlyShopInfo(tNetworkReceiver r) { Send(ServerCmd.GET_MY_MONTHLY_SHOP_INFO, r); }
	public static void MonthlyShopItemDailyReward(int monthly_cash_item_info_no, tNetworkReceiver r) { Send(ServerCmd.GET_MONTHLY_SHOP_ITEM_DAILY_REWARD, r, "monthly_cash_item_info_no", monthly_cash_item_info_no); }
	/// <summary>
	/// The same order_id and auth_key pair, keyed by monthly_cash_item_info_no.
	/// </summary>
	public static void BuyMonthlyShopItem(int monthly_cash_item_info_no, string order_id, string auth_key, tNetworkReceiver r) { Send(ServerCmd.BUY_MONTHLY_SHOP_ITEM, r, "monthly_cash_item_info_no", monthly_cash_item_info_no, "order_id", order_id, "auth_key", auth_key); }
	public static void GetAccumMileage(tNetworkReceiver r) { Send(ServerCmd.GET_ACCUM_MILEAGE, r); }
	public static void BuyAccumMileageReward(tNetworkReceiver r) { Send(ServerCmd.BUY_ACCUM_MILEAGE_REWARD, r); }
	public static void GetTradeShopInfo(int trade_shop_type, tNetworkReceiver r) { Send(ServerCmd.GET_TRADE_SHOP_INFO, r, "trade_shop_type", trade_shop_type); }
	public static void ChangeTradeShopInfo(int trade_shop_type, tNetworkReceiver r) { Send(ServerCmd.CHANGE_TRADE_SHOP_INFO, r, "trade_shop_type", trade_shop_type); }
	/// <summary>
	/// Three numbers that pick one slot entry of one trade shop type.
	/// </summary>
	public static void BuyTradeShop(int trade_shop_type, int slot_no, int slot_seq, tNetworkReceiver r) { Send(ServerCmd.BUY_TRADE_SHOP, r, "trade_shop_type", trade_shop_type, "slot_no", slot_no, "slot_seq", slot_seq); }

	#endregion

	#region field / battle / raid

	public static void FieldClearList(tNetworkReceiver r) { Send(ServerCmd.FIELD_CLEAR_LIST, r); }
	/// <summary>
	/// Only field_info_no is sent. AddProtocolSeqWithResultList_FieldClearInfo queues the same body
	/// for a batch.
	/// </summary>
	public static void FieldClearInfo(int field_info_no, tNetworkReceiver r) { Send(ServerCmd.FIELD_CLEAR_INFO, r, "field_info_no", field_info_no); }
	public static void GetFieldClearReward(int field_info_no, tNetworkReceiver r) { Send(ServerCmd.GET_FIELD_CLEAR_REWARD, r, "field_info_no", field_info_no); }
	public static void SpecialFieldData(tNetworkReceiver r) { Send(ServerCmd.FIELD_SPECIAL_DATA, r); }
	/// <summary>
	/// stage_info_no is the only field.
	/// </summary>
	public static void SpecialFieldDataVipPlayCountBuy(int stage_info_no, tNetworkReceiver r) { Send(ServerCmd.FIELD_SPECIAL_VIP_BUY_PLAY_CNT, r, "stage_info_no", stage_info_no); }
	public static void DungeonForceClearInfo(tNetworkReceiver r) { Send(ServerCmd.FIELD_FORCE_CLEAR_INFO, r); }
	/// <summary>
	/// stage_info_no and use_cnt are sent together.
	/// </summary>
	public static void DungeonForceClearUse(int stage_info_no, int use_cnt, tNetworkReceiver r) { Send(ServerCmd.FIELD_FORCE_CLEAR_USE, r, "stage_info_no", stage_info_no, "use_cnt", use_cnt); }
	public static void ClearTicketInfo(tNetworkReceiver r) { Send(ServerCmd.CLEAR_TICKET_INFO, r); }
	public static void ClearTicketBuy(tNetworkReceiver r) { Send(ServerCmd.CLEAR_TICKET_BUY, r); }
	/// <summary>
	/// Four numbers: lord, stage, try count and use count.
	/// </summary>
	public static void ClearTicketUse(int lord_no, int stage_info_no, int try_cnt, int use_cnt, tNetworkReceiver r) { Send(ServerCmd.CLEAR_TICKET_USE, r, "lord_no", lord_no, "stage_info_no", stage_info_no, "try_cnt", try_cnt, "use_cnt", use_cnt); }
	public static void NetherWorldState(tNetworkReceiver r) { Send(ServerCmd.NETHER_WORLD_STATE, r); }
	public static void NetherWorldValue(tNetworkReceiver r) { Send(ServerCmd.NETHER_WORLD_VALUE, r); }

	// is_macro: the start is one of the auto-repeat's (the client reads the gold it costs back from the reply while it runs).
	public static void BattleStartNormal(int stage_info_no, int[] party, int[] items, int friend_user_no, bool is_recommend, bool is_friend, int[] party_info_no, tNetworkReceiver r)
	{
		// party, items and party_info_no are int arrays and are written as JSON arrays.
		// is_recommend, is_friend and is_macro are bools and are written as 1 or 0. is_macro is
		// read from cMacroAutoPlay.Instance.mbEnabled at the moment of the call, so switching the
		// macro after this line does not change the request.
		Send(ServerCmd.BATTLE_START, r, "stage_info_no", stage_info_no, "party", party, "items", items, "friend_user_no", friend_user_no,
			"is_recommend", is_recommend, "is_friend", is_friend, "party_info_no", party_info_no, "is_macro", cMacroAutoPlay.Instance.mbEnabled);
	}

	/// <summary>
	/// battle_no is a string, field_type a number.
	/// </summary>
	public static void BattleContinueNormal(string battle_no, int field_type, tNetworkReceiver r) { Send(ServerCmd.BATTLE_CONTINUE, r, "battle_no", battle_no, "field_type", field_type); }
	/// <summary>
	/// is_win is an int here, not a bool, so the caller passes the number itself. wave_party_list
	/// is a jagged array written as nested arrays.
	/// </summary>
	public static void BattleCompleteNormal(string battle_no, int is_win, int play_time, int clear_rank, int[][] wave_party_list, tNetworkReceiver r) { Send(ServerCmd.BATTLE_COMPLETE, r, "battle_no", battle_no, "is_win", is_win, "play_time", play_time, "clear_rank", clear_rank, "wave_party_list", wave_party_list); }

	/// <summary>
	/// map_name is a string, world_no and stage_info_no are numbers.
	/// </summary>
	public static void FriendBossCreate(string map_name, int world_no, int stage_info_no, tNetworkReceiver r) { Send(ServerCmd.FRIEND_BOSS_CREATE, r, "map_name", map_name, "world_no", world_no, "stage_info_no", stage_info_no); }
	public static void RaidBossList(int guild_no, tNetworkReceiver r) { Send(ServerCmd.RAID_BOSS_LIST, r, "guild_no", guild_no); }
	public static void RaidBossInfo(int raid_boss_seq, tNetworkReceiver r) { Send(ServerCmd.RAID_BOSS_INFO, r, "raid_boss_seq", raid_boss_seq); }
	public static void RaidBossMyRank(int raid_boss_seq, tNetworkReceiver r) { Send(ServerCmd.RAID_BOSS_MY_RANK, r, "raid_boss_seq", raid_boss_seq); }
	public static void RaidItemLimit(tNetworkReceiver r) { Send(ServerCmd.RAID_ITEM_LIMIT, r); }
	/// <summary>
	/// party is an int array. item_type is a single number.
	/// </summary>
	public static void BattleStartRaidBoss(int raid_boss_seq, int item_type, int[] party, tNetworkReceiver r) { Send(ServerCmd.RAID_BOSS_JOIN, r, "raid_boss_seq", raid_boss_seq, "item_type", item_type, "party", party); }
	/// <summary>
	/// damage is a long and goes through WriteValue's long branch, so values above the int range
	/// are sent intact. query_cnt is sent with it.
	/// </summary>
	public static void RaidBossAddDamage(int raid_boss_seq, long damage, int query_cnt, tNetworkReceiver r) { Send(ServerCmd.RAID_BOSS_ADD_DAMAGE, r, "raid_boss_seq", raid_boss_seq, "damage", damage, "query_cnt", query_cnt); }
	/// <summary>
	/// All three flags after raid_boss_seq are ints and are sent as given.
	/// </summary>
	public static void BattleCompleteRaidBoss(int raid_boss_seq, int is_first_join, int is_win, tNetworkReceiver r) { Send(ServerCmd.RAID_BOSS_COMPLETE, r, "raid_boss_seq", raid_boss_seq, "is_first_join", is_first_join, "is_win", is_win); }
	public static void GuildRaidListAll(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_RAID_BOSS_LIST_ALL, r, "guild_no", guild_no); }
	public static void GuildRaidBossSummonImmediately(int guild_raid_boss_seq, tNetworkReceiver r) { Send(ServerCmd.GUILD_RAID_BOSS_SUMMON_IMMEDIATELY, r, "guild_raid_boss_seq", guild_raid_boss_seq); }
	public static void GuildRaidWeaponMake(int weapon_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WEAPON_MAKE, r, "weapon_no", weapon_no); }

	public static void InfiniteOrdealInfo(tNetworkReceiver r) { Send(ServerCmd.INFINITE_ORDEAL_INFO, r); }
	/// <summary>
	/// Two numbers, server_item_no and select_reward_no.
	/// </summary>
	public static void InfiniteOrdealStart(int server_item_no, int select_reward_no, tNetworkReceiver r) { Send(ServerCmd.INFINITE_ORDEAL_START, r, "server_item_no", server_item_no, "select_reward_no", select_reward_no); }
	/// <summary>
	/// battle_no is a string, and is_win and play_time are numbers.
	/// </summary>
	public static void InfiniteOrdealBattleComplete(string battle_no, int is_win, int play_time, tNetworkReceiver r) { Send(ServerCmd.INFINITE_ORDEAL_END, r, "battle_no", battle_no, "is_win", is_win, "play_time", play_time); }
	public static void InfiniteOrdealReset(tNetworkReceiver r) { Send(ServerCmd.INFINITE_ORDEAL_RESET, r); }
	public static void InfiniteChallengeInfo(tNetworkReceiver r) { Send(ServerCmd.INFINITE_CHALLENGE_INFO, r); }
	public static void InfiniteChallengeStart(int stage_info_no, tNetworkReceiver r) { Send(ServerCmd.INFINITE_CHALLENGE_START, r, "stage_info_no", stage_info_no); }
	/// <summary>
	/// enemy_party and user_party are jagged arrays and are written as nested JSON arrays.
	/// </summary>
	public static void InfiniteChallengeBattleComplete(string battle_no, int is_win, int play_time, int[][] enemy_party, int[][] user_party, tNetworkReceiver r) { Send(ServerCmd.INFINITE_CHALLENGE_END, r, "battle_no", battle_no, "is_win", is_win, "play_time", play_time, "enemy_party", enemy_party, "user_party", user_party); }
	public static void InfiniteChallengeGetReward(tNetworkReceiver r) { Send(ServerCmd.INFINITE_CHALLENGE_GET_REWARD, r); }
	public static void InfiniteChallengeReset(tNetworkReceiver r) { Send(ServerCmd.INFINITE_CHALLENGE_RESET, r); }
	/// <summary>
	/// product_code is passed through as a string.
	/// </summary>
	public static void InfiniteChallengeAddFloor(string product_code, tNetworkReceiver r) { Send(ServerCmd.INFINITE_CHALLENGE_ADD_FLOOR, r, "product_code", product_code); }

	public static void GetExploreList(tNetworkReceiver r) { Send(ServerCmd.GET_EXPLORE_LIST, r); }
	/// <summary>
	/// search_info_no and the list of hero numbers go together.
	/// </summary>
	public static void ExploreStart(int search_info_no, int[] mercenary_no_list, tNetworkReceiver r) { Send(ServerCmd.GET_EXPLORE_START, r, "search_info_no", search_info_no, "mercenary_no_list", mercenary_no_list); }
	/// <summary>
	/// The clear, cancel and quick-clear calls each send only local_search_no.
	/// </summary>
	public static void ExploreClear(int local_search_no, tNetworkReceiver r) { Send(ServerCmd.GET_EXPLORE_CLEAR, r, "local_search_no", local_search_no); }
	public static void ExploreCancel(int local_search_no, tNetworkReceiver r) { Send(ServerCmd.GET_EXPLORE_CANCEL, r, "local_search_no", local_search_no); }
	public static void ExploreQuickClear(int local_search_no, tNetworkReceiver r) { Send(ServerCmd.GET_EXPLORE_QUICK_CLEAR, r, "local_search_no", local_search_no); }

	#endregion

	#region pvp

	public static void ColosseumMyInfo(tNetworkReceiver r) { Send(ServerCmd.CLS_INFO, r); }
	public static void ColosseumTopRank(tNetworkReceiver r) { Send(ServerCmd.CLS_TOP_RANKING, r); }
	/// <summary>
	/// user_no_list goes out as a JSON array.
	/// </summary>
	public static void QueryColosseumFriendRank(int[] user_no_list, tNetworkReceiver r) { Send(ServerCmd.CLS_FRIEND_RANKING, r, "user_no_list", user_no_list); }
	public static void ColosseumRestartTimeClear(tNetworkReceiver r) { Send(ServerCmd.CLS_RESTART_TIME_CLEAR, r); }
	public static void NewColosseumGetEnemyList(tNetworkReceiver r) { Send(ServerCmd.CLS_NEW_GET_ENEMY_LIST, r); }

	/// <summary>
	/// Sends a colosseum start with the outcome already given as battle_result and random_seed,
	/// along with both players' levels. attacker_info and defender_info are strings passed through
	/// unchanged, and is_paid_star goes out as 1 or 0.
	/// </summary>
	public static void NewBattleStartColosseum(int defender_rank, int battle_result, int random_seed, int attacker_level, int defender_level, string attacker_info, string defender_info, bool is_paid_star, tNetworkReceiver r)
	{
		Send(ServerCmd.CLS_NEW_START, r, "defender_rank", defender_rank, "battle_result", battle_result, "random_seed", random_seed, "attacker_level", attacker_level,
			"defender_level", defender_level, "attacker_info", attacker_info, "defender_info", defender_info, "is_paid_star", is_paid_star);
	}

	/// <summary>
	/// The parameter is named user_no but is sent as target_user_no.
	/// </summary>
	public static void FriendMatch(int user_no, tNetworkReceiver r) { Send(ServerCmd.FRIENDLY_MATCH, r, "target_user_no", user_no); }
	/// <summary>
	/// The receiver comes first in this signature, unlike every other method here. All five numbers
	/// are always written, including both page and last_seq.
	/// </summary>
	public static void BattleHistory(tNetworkReceiver r, int battle_type, int user_no, int page, int page_size, int last_seq) { Send(ServerCmd.BATTLE_HISTORY, r, "battle_type", battle_type, "user_no", user_no, "page", page, "page_size", page_size, "last_seq", last_seq); }

	public static void EventPVPGetList(tNetworkReceiver r) { Send(ServerCmd.EVENT_PVP_GET_LIST, r); }
	/// <summary>
	/// event_pvp_seq is the only field.
	/// </summary>
	public static void EventPVPGetInfo(int event_pvp_seq, tNetworkReceiver r) { Send(ServerCmd.EVENT_PVP_GET_INFO, r, "event_pvp_seq", event_pvp_seq); }
	public static void EventPVPGetRank(int event_pvp_seq, tNetworkReceiver r) { Send(ServerCmd.EVENT_PVP_GET_RANK, r, "event_pvp_seq", event_pvp_seq); }
	public static void EventPVPEnemyListWithReplay(int event_pvp_seq, tNetworkReceiver r) { Send(ServerCmd.EVENT_PVP_ENEMY_LIST_WITH_REPLAY, r, "event_pvp_seq", event_pvp_seq); }
	public static void EventPVPGetAllPartyList(tNetworkReceiver r) { Send(ServerCmd.EVENT_PVP_GET_ALL_PARTY_LIST, r); }
	/// <summary>
	/// party is a jagged array and is written as nested JSON arrays.
	/// </summary>
	public static void EventPVPSetParty(int event_pvp_seq, int[][] party, tNetworkReceiver r) { Send(ServerCmd.EVENT_PVP_SET_PARTY, r, "event_pvp_seq", event_pvp_seq, "party", party); }
	/// <summary>
	/// Same layout as EventPVPSetParty, sent with EVENT_PVP_JOIN.
	/// </summary>
	public static void EventPVPJoin(int event_pvp_seq, int[][] party, tNetworkReceiver r) { Send(ServerCmd.EVENT_PVP_JOIN, r, "event_pvp_seq", event_pvp_seq, "party", party); }

	/// <summary>
	/// Takes the fields of NewBattleStartColosseum except is_paid_star, and adds event_pvp_seq,
	/// enemy_user_no and the sequence_data string, all written in one request in the order given.
	/// </summary>
	public static void EventPVPBattleStartWithReplay(int event_pvp_seq, int enemy_user_no, int defender_rank, int battle_result, string sequence_data, int random_seed,
		int attacker_level, int defender_level, string attacker_info, string defender_info, tNetworkReceiver r)
	{
		Send(ServerCmd.EVENT_PVP_BATTLE_START_WITH_REPLAY, r, "event_pvp_seq", event_pvp_seq, "enemy_user_no", enemy_user_no, "defender_rank", defender_rank,
			"battle_result", battle_result, "sequence_data", sequence_data, "random_seed", random_seed, "attacker_level", attacker_level,
			"defender_level", defender_level, "attacker_info", attacker_info, "defender_info", defender_info);
	}

	/// <summary>
	/// is_retry is an int flag and is sent as the number passed.
	/// </summary>
	public static void PlunderTargetList(int is_retry, tNetworkReceiver r) { Send(ServerCmd.PLUNDER_TARGET_LIST, r, "is_retry", is_retry); }
	/// <summary>
	/// revenge_seq is a string in this call, although PlunderDefenceReward and AddDeathNote take it
	/// as an int, so here it goes out as a JSON string. unused_user_no_list, party and items are
	/// int arrays written as JSON arrays.
	/// </summary>
	public static void PlunderStart(int target_user_no, int[] unused_user_no_list, string revenge_seq, int[] party, int[] items, tNetworkReceiver r) { Send(ServerCmd.PLUNDER_START, r, "target_user_no", target_user_no, "unused_user_no_list", unused_user_no_list, "revenge_seq", revenge_seq, "party", party, "items", items); }
	/// <summary>
	/// death_note_seq is the only field.
	/// </summary>
	public static void PlunderForDeathNoteStart(int death_note_seq, tNetworkReceiver r) { Send(ServerCmd.PLUNDER_FOR_DEATHNOTE_START, r, "death_note_seq", death_note_seq); }
	public static void PlunderRevengeList(tNetworkReceiver r) { Send(ServerCmd.PLUNDER_REVENGE_LIST, r); }
	public static void PlunderDeathNoteList(tNetworkReceiver r) { Send(ServerCmd.PLUNDER_DEATHNOTE_LIST, r); }
	public static void PlunderDefenceReward(int revenge_seq, tNetworkReceiver r) { Send(ServerCmd.PLUNDER_DEFECE_REWARD, r, "revenge_seq", revenge_seq); }
	/// <summary>
	/// revenge_seq is sent as a number here.
	/// </summary>
	public static void AddDeathNote(int revenge_seq, tNetworkReceiver r) { Send(ServerCmd.PLUNDER_ADD_DEATHNOTE, r, "revenge_seq", revenge_seq); }
	public static void GetProvoMessage(tNetworkReceiver r) { Send(ServerCmd.PLUNDER_GET_PROVO_MSG, r); }
	/// <summary>
	/// message is passed through as a string.
	/// </summary>
	public static void SetProvoMessage(string message, tNetworkReceiver r) { Send(ServerCmd.PLUNDER_SET_PROVO_MSG, r, "message", message); }

	#endregion

	#region friend

	public static void FriendList(tNetworkReceiver r) { Send(ServerCmd.FRIEND_LIST, r); }
	/// <summary>
	/// list_type is the only field.
	/// </summary>
	public static void FriendInvitationList(int list_type, tNetworkReceiver r) { Send(ServerCmd.FRIEND_INVITATIONS, r, "list_type", list_type); }
	/// <summary>
	/// The friend calls send the other user as friend_user_no. FriendMatch uses target_user_no
	/// instead.
	/// </summary>
	public static void FriendInvite(int user_no, tNetworkReceiver r) { Send(ServerCmd.FRIEND_INVITE, r, "friend_user_no", user_no); }
	public static void FriendDelete(int user_no, tNetworkReceiver r) { Send(ServerCmd.FRIEND_DELETE, r, "friend_user_no", user_no); }
	public static void FriendInviteAccept(int user_no, tNetworkReceiver r) { Send(ServerCmd.FRIEND_INVITE_ACCEPT, r, "friend_user_no", user_no); }
	public static void FriendInviteReject(int user_no, tNetworkReceiver r) { Send(ServerCmd.FRIEND_INVITE_REJECT, r, "friend_user_no", user_no); }
	/// <summary>
	/// nick is passed through as a string.
	/// </summary>
	public static void FriendSearch(string nick, tNetworkReceiver r) { Send(ServerCmd.FRIEND_SERCH, r, "nick", nick); }
	public static void VisitFriend(int user_no, tNetworkReceiver r) { Send(ServerCmd.VISIT_FRIEND, r, "friend_user_no", user_no); }
	/// <summary>
	/// Sends field_info_no and cnt. RecommendFriendListNoneField below sends only cnt.
	/// </summary>
	public static void RecommendFriendList(int field_info_no, int cnt, tNetworkReceiver r) { Send(ServerCmd.FRIEND_RECOMMEND_LIST, r, "field_info_no", field_info_no, "cnt", cnt); }
	public static void RecommendFriendListNoneField(int cnt, tNetworkReceiver r) { Send(ServerCmd.FRIEND_RECOMMEND_LIST_NONE_FIELD, r, "cnt", cnt); }
	/// <summary>
	/// The receiving user is sent as recv_user_no.
	/// </summary>
	public static void SendHonor(int recv_user_no, tNetworkReceiver r) { Send(ServerCmd.MESSAGE_SEND_HONOR, r, "recv_user_no", recv_user_no); }

	#endregion

	#region guild

	/// <summary>
	/// guild_name is a string, and guild_icon is sent as a number.
	/// </summary>
	public static void GuildCreate(string guild_name, int guild_icon, tNetworkReceiver r) { Send(ServerCmd.GUILD_CREATE, r, "guild_name", guild_name, "guild_icon", guild_icon); }
	/// <summary>
	/// Only guild_name is sent.
	/// </summary>
	public static void CheckDuplicateGuildName(string guild_name, tNetworkReceiver r) { Send(ServerCmd.GUILD_CHECK_DUPLICATE_NAME, r, "guild_name", guild_name); }
	public static void GuildMyInfo(tNetworkReceiver r) { Send(ServerCmd.GUILD_MYINFO, r); }
	public static void RecommendGuildList(tNetworkReceiver r) { Send(ServerCmd.GUILD_RECOMMEND_LIST, r); }
	public static void GuildInfo(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_INFO, r, "guild_no", guild_no); }
	public static void GuildSetAttendance(tNetworkReceiver r) { Send(ServerCmd.GUILD_SET_ATTENDANCE, r); }
	public static void ReceiveGuildAttendanceReward(tNetworkReceiver r) { Send(ServerCmd.GUILD_RECEIVE_ATTENDANCE_REWARD, r); }
	public static void GuildJoinRequestList(tNetworkReceiver r) { Send(ServerCmd.GUILD_JOIN_REQUEST_LIST, r); }
	public static void GuildSearch(string guild_name, tNetworkReceiver r) { Send(ServerCmd.GUILD_SEARCH, r, "guild_name", guild_name); }
	/// <summary>
	/// The description and notice setters each send guild_no together with one string.
	/// </summary>
	public static void GuildDescriptionSet(int guild_no, string description, tNetworkReceiver r) { Send(ServerCmd.GUILD_DESCRIPTION_SET, r, "guild_no", guild_no, "description", description); }
	public static void GuildNoticeSet(int guild_no, string notice, tNetworkReceiver r) { Send(ServerCmd.GUILD_NOTICE_SET, r, "guild_no", guild_no, "notice", notice); }
	public static void GuildJoinRequest(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_JOIN_REQUEST, r, "guild_no", guild_no); }
	public static void GuildJoinRequestCancel(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_JOIN_REQUEST_CANCEL, r, "guild_no", guild_no); }
	public static void GuildUnregister(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_UNREGISTER, r, "guild_no", guild_no); }
	/// <summary>
	/// user_no goes out as target_user_no, with request_type sent alongside.
	/// </summary>
	public static void GuildJoinAccept(int guild_no, int user_no, int request_type, tNetworkReceiver r) { Send(ServerCmd.GUILD_JOIN_ACCEPT, r, "guild_no", guild_no, "target_user_no", user_no, "request_type", request_type); }
	/// <summary>
	/// guild_no and target_user_no are sent together.
	/// </summary>
	public static void GuildBanUser(int guild_no, int user_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_BAN_USER, r, "guild_no", guild_no, "target_user_no", user_no); }
	/// <summary>
	/// message is passed through as a string.
	/// </summary>
	public static void SendGuildMessage(int guild_no, string message, tNetworkReceiver r) { Send(ServerCmd.GUILD_SEND_MESSAGE, r, "guild_no", guild_no, "message", message); }
	public static void GuildJoinTypeSet(int guild_no, int join_type, tNetworkReceiver r) { Send(ServerCmd.GUILD_TYPE_SET, r, "guild_no", guild_no, "join_type", join_type); }
	public static void GuildJoinRequestUserList(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_JOIN_REQUEST_USER_LIST, r, "guild_no", guild_no); }
	public static void GuildDestroy(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_DESTROY, r, "guild_no", guild_no); }
	/// <summary>
	/// These three calls send only target_user_no. Unlike GuildBanUser, no guild_no is included.
	/// </summary>
	public static void GuildAppointElder(int user_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_APPOINT_ELDER, r, "target_user_no", user_no); }
	public static void GuildDismissElder(int user_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_DISMISS_ELDER, r, "target_user_no", user_no); }
	public static void SetGuildMaster(int user_no, tNetworkReceiver r) { Send(ServerCmd.SET_GUILD_MASTER, r, "target_user_no", user_no); }
	/// <summary>
	/// The two ranking calls send only rank_type.
	/// </summary>
	public static void GetGuildRanking(int rank_type, tNetworkReceiver r) { Send(ServerCmd.GET_GUILD_RANKING, r, "rank_type", rank_type); }
	public static void GetGuildMemberRanking(int rank_type, tNetworkReceiver r) { Send(ServerCmd.GET_GUILD_MEMBER_RANKING, r, "rank_type", rank_type); }

	public static void GuildBattleInfo(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_BATTLE_INFO, r, "guild_no", guild_no); }
	/// <summary>
	/// use_star goes out as 1 or 0. lord_no, guild_no, stage_info_no and item_type are numbers.
	/// </summary>
	public static void GuildBattleStart(int lord_no, int guild_no, int stage_info_no, int item_type, bool use_star, tNetworkReceiver r) { Send(ServerCmd.GUILD_BATTLE_START, r, "lord_no", lord_no, "guild_no", guild_no, "stage_info_no", stage_info_no, "item_type", item_type, "use_star", use_star); }
	/// <summary>
	/// damage is a long, so values above the int range are sent intact.
	/// </summary>
	public static void GuildBattleComplete(int guild_no, string battle_no, int is_win, int play_time, long damage, int wave_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_BATTLE_COMPLETE, r, "guild_no", guild_no, "battle_no", battle_no, "is_win", is_win, "play_time", play_time, "damage", damage, "wave_no", wave_no); }

	public static void GuildWarTopList(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_TOP_LIST, r, "guild_no", guild_no); }
	public static void GuildWarGuildSelected(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_GUILD_SELECTED, r, "guild_no", guild_no); }
	/// <summary>
	/// guild_no and siege_info_no identify the castle in each of these war calls.
	/// </summary>
	public static void GuildWarSelect(int guild_no, int siege_info_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_SELECT, r, "guild_no", guild_no, "siege_info_no", siege_info_no); }
	public static void GuildWarCastleInfo(int guild_no, int siege_info_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_CASTLE_INFO, r, "guild_no", guild_no, "siege_info_no", siege_info_no); }
	public static void GuildWarUserRank(int guild_no, int siege_info_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_USER_RANK_LIST, r, "guild_no", guild_no, "siege_info_no", siege_info_no); }
	public static void GuildWarGuildRank(int guild_no, int siege_info_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_GUILD_RANK_LIST, r, "guild_no", guild_no, "siege_info_no", siege_info_no); }
	/// <summary>
	/// party and items are int arrays written as JSON arrays.
	/// </summary>
	public static void GuildWarStartBattle(int lord_no, int guild_no, int siege_info_no, int stage_info_no, int[] party, int[] items, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_START, r, "lord_no", lord_no, "guild_no", guild_no, "siege_info_no", siege_info_no, "stage_info_no", stage_info_no, "party", party, "items", items); }
	/// <summary>
	/// battle_no is a string, wave_no a number.
	/// </summary>
	public static void GuildWarWaveClear(string battle_no, int wave_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_WAVE_CLEAR, r, "battle_no", battle_no, "wave_no", wave_no); }
	/// <summary>
	/// damage is a long, and is_win is an int sent as given.
	/// </summary>
	public static void GuildWarBattleComplete(int guild_no, string battle_no, int is_win, int play_time, long damage, tNetworkReceiver r) { Send(ServerCmd.GUILD_WAR_COMPLETE, r, "guild_no", guild_no, "battle_no", battle_no, "is_win", is_win, "play_time", play_time, "damage", damage); }

	#endregion

	#region guild struggle

	public static void GuildStruggleInfo(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_INFO, r, "guild_no", guild_no); }
	/// <summary>
	/// castle_info_no is the only field.
	/// </summary>
	public static void GuildStruggleRank(int castle_info_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_RANK, r, "castle_info_no", castle_info_no); }
	public static void GuildStruggleSearch(tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_SEARCH, r); }
	public static void GuildStruggleSpaceSearch(int castle_info_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_SPACE_SEARCH, r, "castle_info_no", castle_info_no); }
	/// <summary>
	/// castle_info_no and space_num identify one space. Several calls below use the same pair.
	/// </summary>
	public static void GetGuildStruggleEnemyInfo(int castle_info_no, int space_num, tNetworkReceiver r) { Send(ServerCmd.GET_GUILD_STRUGGLE_ENEMY_INFO, r, "castle_info_no", castle_info_no, "space_num", space_num); }
	public static void GiveUpGuildStruggle(int castle_info_no, int space_num, tNetworkReceiver r) { Send(ServerCmd.GIVE_UP_GUILD_STRUGGLE, r, "castle_info_no", castle_info_no, "space_num", space_num); }
	/// <summary>
	/// Three numbers, with guild_no first.
	/// </summary>
	public static void GuildStruggleHistory(int guild_no, int action_type, int history_type, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_HISTORY, r, "guild_no", guild_no, "action_type", action_type, "history_type", history_type); }
	public static void GuildStruggleReplayData(int history_seq, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_REPLAY_DATA, r, "history_seq", history_seq); }
	public static void GuildStruggleGetSeal(int castle_info_no, int space_num, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_GET_SEAL, r, "castle_info_no", castle_info_no, "space_num", space_num); }
	/// <summary>
	/// product_code is passed through as a string.
	/// </summary>
	public static void GuildStruggleBuyBattlePoint(string product_code, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_BUY_BATTLE_POINT, r, "product_code", product_code); }
	public static void GuildStruggleMyInfo(tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_MY_INFO, r); }
	public static void GuildStruggleOccupyRank(int guild_no, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_OCCUPY_RANK, r, "guild_no", guild_no); }
	public static void GuildStruggleGiveUpList(int castle_info_no, int space_num, tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_GIVE_UP_LIST, r, "castle_info_no", castle_info_no, "space_num", space_num); }
	public static void GuildStruggleGetReward(tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_GET_REWARD, r); }
	public static void GuildStruggleCheckReward(tNetworkReceiver r) { Send(ServerCmd.GUILD_STRUGGLE_CHECK_REWARD, r); }

	/// <summary>
	/// Appends a mercenary_list property to the object that is open on writer. It holds one object
	/// per entry with mercenary_no, slot_no and is_leader, in list order. It must be called after
	/// Begin and before Send. Values go straight to the writer's typed overloads instead of
	/// WriteValue, so WriteValue's 1/0 rule for bools does not apply to these fields. An empty list
	/// writes [], and a null list throws.
	/// </summary>
	private static void WriteMercenaryList(JsonWriter writer, List<tStruggleMercenaryData> hero_list)
	{
		writer.WritePropertyName("mercenary_list");
		writer.WriteArrayStart();
		for (int i = 0; i < hero_list.Count; ++i)
		{
			writer.WriteObjectStart();
			writer.WritePropertyName("mercenary_no"); writer.Write(hero_list[i].mercenary_no);
			writer.WritePropertyName("slot_no"); writer.Write(hero_list[i].slot_no);
			writer.WritePropertyName("is_leader"); writer.Write(hero_list[i].is_leader);
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
	}

	/// <summary>
	/// Sends the party of every space in one request. Begin writes only the header. Then each
	/// dictionary entry becomes one object holding the key as castle_space_info_no, the space's
	/// castle_info_no and space_num, a talent_section and its mercenary_list.
	/// </summary>
	public static void GuildStruggleSetParty(Dictionary<int, tGuildStruggleMyInfo.tSpacePartyData> space_party_dict, List<int> talent_section_list, tNetworkReceiver r)
	{
		JsonWriter writer = Begin(ServerCmd.GUILD_STRUGGLE_SET_PARTY, r);
		writer.WritePropertyName("space_party_list");
		writer.WriteArrayStart();
		// index pairs the n-th dictionary entry, in enumeration order, with
		// talent_section_list[n]. The list needs at least as many entries as the dictionary, or
		// indexing throws ArgumentOutOfRangeException, and any extra entries are ignored. Example:
		// two spaces and sections {1, 3} give the first enumerated space 1 and the second space 3.
		int index = 0;
		foreach (KeyValuePair<int, tGuildStruggleMyInfo.tSpacePartyData> pair in space_party_dict)
		{
			writer.WriteObjectStart();
			writer.WritePropertyName("castle_space_info_no"); writer.Write(pair.Key);
			writer.WritePropertyName("castle_info_no"); writer.Write(pair.Value.castle_info_no);
			writer.WritePropertyName("space_num"); writer.Write(pair.Value.space_num);
			writer.WritePropertyName("talent_section"); writer.Write(talent_section_list[index++]);
			WriteMercenaryList(writer, pair.Value.hero_list);
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		Send(writer, r);
	}

	/// <summary>
	/// The flat fields go through Begin, so is_win becomes 1 or 0. The hero list is then appended
	/// by WriteMercenaryList, after all other fields, before Send closes the object.
	/// </summary>
	public static void StartGuildStruggle(int castle_info_no, int space_num, int enemy_user_no, bool is_win, List<tStruggleMercenaryData> heroes_data, string nick, int level,
		string sequence_data, int random_seed, string attacker_info, string defender_info, int weapon_info_no, int talent_section, tNetworkReceiver r)
	{
		JsonWriter writer = Begin(ServerCmd.START_GUILD_STRUGGLE, r, "castle_info_no", castle_info_no, "space_num", space_num, "enemy_user_no", enemy_user_no,
			"is_win", is_win, "nick", nick, "level", level, "sequence_data", sequence_data, "random_seed", random_seed, "attacker_info", attacker_info,
			"defender_info", defender_info, "weapon_info_no", weapon_info_no, "talent_section", talent_section);
		WriteMercenaryList(writer, heroes_data);
		Send(writer, r);
	}

	#endregion

	#region new land

	/// <summary>
	/// is_on is an int here and is sent as the number passed.
	/// </summary>
	public static void GpsSwitch(int is_on, tNetworkReceiver r) { Send(ServerCmd.GPS_SWITCH, r, "is_on", is_on); }
	public static void NewLandMyInfo(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_MY_INFO, r); }
	public static void NewLandMyInfoSimple(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_MY_INFO_SIMPLE, r); }
	public static void NewLandHotLandListInfo(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_HOT_LAND_LIST_INFO, r); }
	/// <summary>
	/// The GPS coordinates are ints, so any fractional part has to be folded into the value before
	/// the call. is_use_gold and is_tutorial go out as 1 or 0.
	/// </summary>
	public static void NewLandExplorer(int gps_longitude, int gps_latitude, bool is_use_gold, bool is_tutorial, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_EXPLORER_LAND, r, "gps_longitude", gps_longitude, "gps_latitude", gps_latitude, "is_use_gold", is_use_gold, "is_tutorial", is_tutorial); }
	/// <summary>
	/// land_name is a string, and the other three fields are numbers.
	/// </summary>
	public static void NewLandRegister(string land_name, int land_seq, int land_type, int land_position, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_REGISTER, r, "land_name", land_name, "land_seq", land_seq, "land_type", land_type, "land_position", land_position); }
	/// <summary>
	/// land_seq comes before land_name in this body.
	/// </summary>
	public static void NewLandChangeName(int land_seq, string land_name, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_CHANGE_NAME, r, "land_seq", land_seq, "land_name", land_name); }
	public static void NewLandDiscard(int land_seq, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_DISCARD, r, "land_seq", land_seq); }
	public static void NewLandUpgrade(int land_seq, int upgrade_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_UPGRADE, r, "land_seq", land_seq, "upgrade_type", upgrade_type); }
	public static void NewLandProtectLand(int land_seq, int protect_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_PROTECT_LAND, r, "land_seq", land_seq, "protect_type", protect_type); }
	/// <summary>
	/// provocation_message is passed through as a string.
	/// </summary>
	public static void NewLandSetProvocationMessage(string provocation_message, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_SET_PROVOCATION_MESSAGE, r, "provocation_message", provocation_message); }
	public static void NewLandReceiveLandReward(int land_seq, int land_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RECEIVE_LAND_REWARD, r, "land_seq", land_seq, "land_type", land_type); }
	public static void NewLandReceiveHomeLandReward(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RECEIVE_HOME_LAND_REWARD, r); }
	public static void NewLandHomeLandUpgrade(int home_land_upgrade_info_no, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_HOME_LAND_UPGARDE, r, "home_land_upgrade_info_no", home_land_upgrade_info_no); }
	public static void NewLandHomeLandUpgradeReset(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_HOME_LAND_UPGARDE_RESET, r); }
	public static void NewLandReceiveAxReward(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RECEIVE_AX_REARD, r); }
	public static void NewLandSearchForPlunder(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_SEARCH_FOR_PLUNDER, r); }
	public static void NewLandGetEventPlunderInfo(int event_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_GET_EVENT_PLUNDER_INFO, r, "event_type", event_type); }
	/// <summary>
	/// The two coordinates and search_range are all ints.
	/// </summary>
	public static void NewLandSearchForNearOccupy(int gps_longitude, int gps_latitude, int search_range, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_SEARCH_FOR_NEAR_OCCUPY, r, "gps_longitude", gps_longitude, "gps_latitude", gps_latitude, "search_range", search_range); }
	public static void NewLandSearchAllAreaOccupy(int search_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_SEARCH_ALL_AREA_OCCUPY, r, "search_type", search_type); }
	public static void NewLandReserveForNearOccupy(int land_seq, int land_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RESERVE_FOR_NEAR_OCCUPY, r, "land_seq", land_seq, "land_type", land_type); }
	public static void NewLandDetailInfoHotLand(int land_hot_stage_seq, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_DETAIL_INFO_HOT_LAND, r, "land_hot_stage_seq", land_hot_stage_seq); }
	public static void NewLandReserveForHotLandOccupy(int land_hot_stage_seq, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RESERVE_FOR_HOT_LAND_OCCUPY, r, "land_hot_stage_seq", land_hot_stage_seq); }
	public static void NewLandReclaimEnemyInfo(int land_seq, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RECLAIM_ENEMY_INFO, r, "land_seq", land_seq); }
	public static void NewLandReclaimGiveUp(int land_position, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RECLAIM_GIVE_UP, r, "land_position", land_position); }
	public static void NewLandGetHistory(int history_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_GET_HISTORY, r, "history_type", history_type); }
	public static void NewLandGetHistoryData(int land_plunder_history_seq, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_GET_HISTORY_DATA, r, "land_plunder_history_seq", land_plunder_history_seq); }
	/// <summary>
	/// The history sequence numbers go out as one JSON array, so several rewards are claimed in one
	/// request.
	/// </summary>
	public static void NewLandReceiveHistoryReward(int[] land_plunder_history_seq_list, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_RECEIVE_HISTORY_REWARD, r, "land_plunder_history_seq_list", land_plunder_history_seq_list); }
	/// <summary>
	/// exchange_list is a jagged array written as nested JSON arrays.
	/// </summary>
	public static void NewLandExchangeLandPiece(int[][] exchange_list, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_EXCHANGE_LAND_PIECE, r, "exchange_list", exchange_list); }
	public static void NewLandGetMyHireSoldierList(tNetworkReceiver r) { Send(ServerCmd.NEWLAND_GET_MY_HIRE_SOLDIER_LIST, r); }
	public static void NewLandRegisterHireSoldier(int mercenary_no, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_REGISTER_HIRE_SOLDIER, r, "mercenary_no", mercenary_no); }
	public static void NewLandUnregisterHireSoldier(int mercenary_no, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_UNREGISTER_HIRE_SOLDIER, r, "mercenary_no", mercenary_no); }
	public static void NewLandGetHireSoldierList(int content_type, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_GET_HIRE_SOLDIER_LIST, r, "content_type", content_type); }
	/// <summary>
	/// Sends five numbers. castle_info_no and space_num go alongside land_seq and slot_no.
	/// </summary>
	public static void NewLandSetHireSoldier(int land_seq, int slot_no, int hire_soldier_seq, int castle_info_no, int space_num, tNetworkReceiver r) { Send(ServerCmd.NEWLAND_SET_HIRE_SOLDIER, r, "land_seq", land_seq, "slot_no", slot_no, "hire_soldier_seq", hire_soldier_seq, "castle_info_no", castle_info_no, "space_num", space_num); }

	// 전투 시작: 결과는 클라이언트에서 미리 시뮬레이션 (battle_result, random_seed, attacker_info/defender_info)
	public static void NewLandPlunderStart(int buy_buff_type, bool is_use_star, int battle_result, int random_seed, int attacker_level, int defender_level, string attacker_info, string defender_info, tNetworkReceiver r)
	{
		// is_use_star becomes 1 or 0. battle_result, random_seed and both levels are numbers, and
		// attacker_info and defender_info are strings passed through unchanged.
		Send(ServerCmd.NEWLAND_PLUNDER_START, r, "buy_buff_type", buy_buff_type, "is_use_star", is_use_star, "battle_result", battle_result, "random_seed", random_seed,
			"attacker_level", attacker_level, "defender_level", defender_level, "attacker_info", attacker_info, "defender_info", defender_info);
	}

	/// <summary>
	/// Has the fields of NewLandPlunderStart plus event_home_land_info_no and play_cnt, which are
	/// written between is_use_star and battle_result.
	/// </summary>
	public static void NewLandStartEventPlunder(int buy_buff_type, bool is_use_star, int event_home_land_info_no, int play_cnt, int battle_result, int random_seed, int attacker_level, int defender_level, string attacker_info, string defender_info, tNetworkReceiver r)
	{
		Send(ServerCmd.NEWLAND_START_EVENT_PLUNDER, r, "buy_buff_type", buy_buff_type, "is_use_star", is_use_star, "event_home_land_info_no", event_home_land_info_no, "play_cnt", play_cnt,
			"battle_result", battle_result, "random_seed", random_seed, "attacker_level", attacker_level, "defender_level", defender_level, "attacker_info", attacker_info, "defender_info", defender_info);
	}

	/// <summary>
	/// land_seq and land_position come first, followed by the same start fields as
	/// NewLandPlunderStart.
	/// </summary>
	public static void NewLandOccupyStart(int land_seq, int land_position, int buy_buff_type, bool is_use_star, int battle_result, int random_seed, int attacker_level, int defender_level, string attacker_info, string defender_info, tNetworkReceiver r)
	{
		Send(ServerCmd.NEWLAND_OCCUPY_START, r, "land_seq", land_seq, "land_position", land_position, "buy_buff_type", buy_buff_type, "is_use_star", is_use_star,
			"battle_result", battle_result, "random_seed", random_seed, "attacker_level", attacker_level, "defender_level", defender_level, "attacker_info", attacker_info, "defender_info", defender_info);
	}

	/// <summary>
	/// Unlike the other start calls in this region, no is_use_star field is written.
	/// </summary>
	public static void NewLandStartHotLandOccupy(int land_hot_stage_seq, int land_position, int buy_buff_type, int battle_result, int random_seed, int attacker_level, int defender_level, string attacker_info, string defender_info, tNetworkReceiver r)
	{
		Send(ServerCmd.NEWLAND_START_HOT_LAND_OCCUPY, r, "land_hot_stage_seq", land_hot_stage_seq, "land_position", land_position, "buy_buff_type", buy_buff_type,
			"battle_result", battle_result, "random_seed", random_seed, "attacker_level", attacker_level, "defender_level", defender_level, "attacker_info", attacker_info, "defender_info", defender_info);
	}

	/// <summary>
	/// The reclaim start names the land by land_seq only and sends no land_position.
	/// </summary>
	public static void NewLandReclaimStart(int land_seq, int buy_buff_type, bool is_use_star, int battle_result, int random_seed, int attacker_level, int defender_level, string attacker_info, string defender_info, tNetworkReceiver r)
	{
		Send(ServerCmd.NEWLAND_RECLAIM_START, r, "land_seq", land_seq, "buy_buff_type", buy_buff_type, "is_use_star", is_use_star,
			"battle_result", battle_result, "random_seed", random_seed, "attacker_level", attacker_level, "defender_level", defender_level, "attacker_info", attacker_info, "defender_info", defender_info);
	}

	#endregion
}

// A started elite-stage or guild battle that did not end: its start reply is kept in the user prefs so the lobby can offer to go back into it.
using LitJson;

public class cCustomRetryData
{
	const string PREFS_KEY = "custom_retry_battle_data";

	// 0: stage battle (elite), 1: guild battle.
	const int SEND_TYPE_GUILD_BATTLE = 1;

	private static cCustomRetryData gInstance;

	private int mSendType;
	private int mStageInfoNo;
	private int mFriendUserNo;
	private cFriendInfo mHelperInfo;

	private JsonData mSaved;

	public static cCustomRetryData Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cCustomRetryData();
			}
			return gInstance;
		}
	}

	/// <summary>
	/// What the battle start request is sent with, as far as the retry needs it (the party stays in the placement and the
	/// rest in the start reply): the kind, the stage and the helper; kept with the start reply when it is saved.
	/// </summary>
	public void SetSendBattleStart(int send_type, int stage_info_no, int[] party_info, int[] item_info, int buff_type, int friend_user_no, bool is_real_friend, bool is_friend, cFriendInfo helper_info)
	{
		mSendType = send_type;
		mStageInfoNo = stage_info_no;
		mFriendUserNo = helper_info != null ? helper_info.mUserNo : friend_user_no;
		mHelperInfo = helper_info;
	}

	/// <summary>
	/// Saves the battle's start data; is_retry marks the battle as still going (offered again).
	/// </summary>
	public void SaveBattleData(JsonData battle_data, bool is_retry)
	{
		if (battle_data == null)
			return;

		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("send_type");
		writer.Write(mSendType);
		writer.WritePropertyName("stage_info_no");
		writer.Write(mStageInfoNo);
		writer.WritePropertyName("friend_user_no");
		writer.Write(mFriendUserNo);
		writer.WritePropertyName("is_retry");
		writer.Write(is_retry ? 1 : 0);
		writer.WritePropertyName("battle_data");
		writer.Write(battle_data.ToJson());
		writer.WriteObjectEnd();

		cCustomPrefs.SetString(PREFS_KEY, writer.ToString(), true);
		cCustomPrefs.Save_UserData();
		mSaved = JsonMapper.ToObject(writer.ToString());
	}

	public void LoadBattleData()
	{
		string saved = cCustomPrefs.GetString(PREFS_KEY, string.Empty);
		mSaved = string.IsNullOrEmpty(saved) ? null : JsonMapper.ToObject(saved);
	}

	public void DeleteBattleData()
	{
		mSaved = null;
		cCustomPrefs.SetString(PREFS_KEY, string.Empty, true);
		cCustomPrefs.Save_UserData();
	}

	public bool IsRetry()
	{
		return mSaved != null && (int)mSaved["is_retry"] == 1;
	}

	// The battle's helper: the one it started with, or after a restart that friend again from the friend list.
	private cFriendInfo Helper(int friend_user_no)
	{
		if (friend_user_no == 0 || (mHelperInfo != null && mHelperInfo.mUserNo == friend_user_no))
			return mHelperInfo;
		return GlobalData.Instance.UserInfo.GetFriendList().Find(f => f.mUserNo == friend_user_no);
	}

	/// <summary>
	/// Asks to go back into the unfinished battle; no forgets it.
	/// </summary>
	public void AskRetry()
	{
		Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("NETWORK_TEXT_RETRY"), Popup.Type.YESNO);
		popup.clickOk = delegate()
		{
			if (mSaved == null)
				return;

			int send_type = (int)mSaved["send_type"];
			DataFormStage stage = GameData.Instance.mStages.GetStage((int)mSaved["stage_info_no"]);
			if (stage != null)
				GlobalStageSetting.Instance().SetStage(stage);

			LocalDefine.BattleStartData = JsonMapper.ToObject((string)mSaved["battle_data"]);
			GlobalData.Instance.mHelperInfo = Helper((int)mSaved["friend_user_no"]);
			GlobalData.Instance.CoreType = send_type == SEND_TYPE_GUILD_BATTLE ? ECoreType.GuildBattle : ECoreType.Normal;
			SceneChanger.LoadLevelPPL("BattleNormal");
		};
		popup.clickCancel = delegate()
		{
			DeleteBattleData();
		};
	}
}

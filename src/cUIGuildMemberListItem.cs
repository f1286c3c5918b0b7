/*
 * Displays one guild member row and runs that row's actions. SetData copies the member record and
 * fills the labels. It turns panels on or off by comparing the row's user with the logged-in user
 * and by the viewer's master status in the shared GlobalData guild info. The visit, attendance and
 * ban handlers each lock the screen, set Protocol.OnFinish and queue server requests. Their result
 * handlers update GlobalData and report 1 or 0 through next_step_callback, and after a successful
 * attendance or ban the row calls RefreshCallback so its owner can reload.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class cUIGuildMemberListItem : cUIScrollListBase {
    public UITexture Icon;
    public UILabel Level;
    public UILabel NickName;
    public UILabel LastConnect;
	public GameObject MasterUI;
	public GameObject UserUI;
    public GameObject MyUI;
    public GameObject MyAttendance;

	public UIButton MasterVisitButton;
	public UIButton UserVisitButton;

    public GameObject MasterShow;
    public GameObject ElderShow;

    public GameObject NotAttendance;

    public UIImageButton BanUserButton;


    public UILabel ContributionExp;
    public GameObject ContributionToolTip;
    public UILabel FameExp;
    public UILabel PeaceExp;
    public UILabel ResearchExp;

    /// <summary>
    /// Cached by SetData so the button handlers act on the member this row last showed.
    /// </summary>
    int mUserNo;
    string mNickName;
    GuildMemberList.List mData;

    public delegate void RefreshDelegate();
    /// <summary>
    /// Set by the owning list; invoked after a successful attendance or ban, and when a master or
    /// elder visit screen calls back.
    /// </summary>
    public RefreshDelegate RefreshCallback;

    public void SetData(GuildMemberList.List data, bool forceHideBanUserButton)
    {
        mData = data;
        mUserNo = data.user_no;
        mNickName = data.nick_name;

        DataFormHero leader_hero_data = cDataUtil.GetDataFormHero(data.leader_mercenary_info_no);
        Icon.mainTexture = Util.getFaceTex(leader_hero_data, data.leader_costume_info_no);
		Level.text = "Lv" + data.level;

        NickName.text = data.nick_name;
        // Time since the last login: with Now_Unix 5000 and last_connect_time 4400, the 600
        // seconds go to GetRemainTime for formatting.
        LastConnect.text = Util.GetRemainTime(cTime.Now_Unix - data.last_connect_time);

        GuildInfo guild_info = GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo;
        // Master status only counts when the viewer belongs to the guild being shown; another
        // guild's master leaves guild_master false.
        bool my_guild = GlobalData.Instance.UserInfo.mGuildNo == guild_info.guild_no;
        bool guild_master = my_guild && data.user_no == guild_info.master_user_no;

        // Format "#,##0" adds thousands separators, so 12345 shows as 12,345 and 0 stays 0.
        ContributionExp.text = data.weekly_point.ToString("#,##0");

        // MasterUI appears only if the row is not forced plain, is not this guild's master, and
        // the viewer is master. UserUI is decided again by SetUserVisitUIOrMyAttendanceUI, which
        // runs later and sets the final state.
        MasterUI.SetActive(forceHideBanUserButton || guild_master ? false : GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo.IsMaster);
        UserUI.SetActive(forceHideBanUserButton || guild_master ? true : !GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo.IsMaster);
        ShowGuildMemberGradeUI();
        ActiveNotAttendance();

        SetUserVisitUIOrMyAttendanceUI(forceHideBanUserButton);

        MasterVisitButton.isEnabled = !(mUserNo == GlobalData.Instance.UserInfo.mUserNo);
        UserVisitButton.isEnabled = !(mUserNo == GlobalData.Instance.UserInfo.mUserNo);
    }

    /// <summary>
    /// Final say on UserUI: forced rows always show it, a master viewer never sees it, and other
    /// viewers see it on every row but their own. MyUI appears only on the viewer's own row.
    /// </summary>
    void SetUserVisitUIOrMyAttendanceUI(bool is_force_hide_ban_user_button)
    {
        if (is_force_hide_ban_user_button)
        {
            UserUI.SetActive(true);
        }
        else if (GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo.IsMaster)
        {
            UserUI.SetActive(false);
        }
        else
        {
            UserUI.SetActive(mData.user_no != GlobalData.Instance.UserInfo.mUserNo);
        }

        MyUI.SetActive(mData.user_no == GlobalData.Instance.UserInfo.mUserNo);

        // MyAttendance is only touched on the viewer's own row; on other rows it keeps its
        // previous state.
        if (mData.user_no == GlobalData.Instance.UserInfo.mUserNo) {
            MyAttendance.SetActive(mData.IsTodayAttendance());
        }
    }

    /// <summary>
    /// The not-attended marker stays hidden on the viewer's own row, which uses MyAttendance
    /// instead.
    /// </summary>
    void ActiveNotAttendance()
    {
        if (mData.user_no == GlobalData.Instance.UserInfo.mUserNo)
        {
            NotAttendance.SetActive(false);
        }
        else
        {
            NotAttendance.SetActive(!mData.IsTodayAttendance());
        }
    }

    void ShowGuildMemberGradeUI()
    {
        // Grades G, M and E choose which badge shows; any other grade string leaves both badges as
        // they were.
        switch (mData.grade)
        {
            case "G":
                MasterShow.SetActive(false);
                ElderShow.SetActive(false);
                break;
            case "M":
                MasterShow.SetActive(true);
                ElderShow.SetActive(false);
                break;
            case "E":
                MasterShow.SetActive(false);
                ElderShow.SetActive(true);
                break;
        }
    }

    void OnVisitButton()
    {
        // Copied into a local so the nested callbacks keep this number even if SetData later
        // changes mUserNo.
        int user_no = mUserNo;

        // Read before the refresh so the first callback can tell whether the viewer's grade
        // changed on the server.
        EGuildGrade prev_guild_grade = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade();

        ScreenLock.Instance.LockNetwork();

        // Two-stage chain: GuildMyInfo runs first. Only if it succeeds is a second OnFinish
        // installed and VisitFriend queued, plus GuildInfo when the grade changed. The screen is
        // unlocked between the stages and locked again for the second.
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
				ScreenLock.Instance.LockNetwork();

				Protocol.OnFinish = (bool is_success2) =>
				{
					ScreenLock.Instance.UnLock();
					if (is_success2) {
						VisitGuildMember();
					}
				};

                // A changed grade means the cached guild data may be stale, so GuildInfo is queued
                // ahead of VisitFriend to reload it into GlobalData.
                if (prev_guild_grade != GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade()) {
                    Protocol.GuildInfo(GlobalData.Instance.UserInfo.mGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
                }

				Protocol.VisitFriend (user_no, new tNetworkReceiver(this, ResultVisitFriend, cNetworkManager.ERetryType.ForceRetry));
            }
        };

        Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// Shared result pattern: status 200 applies the data and reports 1, and a global error reports
    /// 0 at once. Any other error shows a notice and reports 0 only after the player presses OK.
    /// Here the 200 case replaces MyGuildInfo with a fresh object built from the response.
    /// </summary>
    void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                {
					JsonData move_data = res.ResultJson;

					GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
					GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(move_data);

					next_step_callback(1);
                }
                break;
			default:
				if (res.is_global_error) {
					next_step_callback(0);
				} else {
					Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = delegate() {
						next_step_callback(0);
					};
				}
				break;
        }
    }
	
    /// <summary>
    /// On 200, builds a cFriendInfo for the visited user and stores it in the static
    /// cLobbyVisitFriend.mFriendInfo before VisitGuildMember runs. A null body still reports
    /// success and leaves mFriendInfo as it was.
    /// </summary>
    protected void ResultVisitFriend( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int iStatus = res.Status;
        switch (iStatus) {
            case 200:
                {
					JsonData data = res.ResultJson;

					if (data == null) {
						next_step_callback(1);
					} else {
						int iUserNo				= (int)data["user_no"];
						string nick_name 		= (string)data["nick_name"];
						int mercenaryInfoNo		= (int)data["hero_no"];
						int level				= (int)data["level"];

						int leaderMercenaryNo		= (int)data["leader_mercenary_no"];
						int leaderMercenaryInfoNo	= (int)data["leader_mercenary_info_no"];
						int exp						= (int)data["leader_mercenary_exp"];

						// guild_name is optional in the response; checking with Contains avoids
						// reading a key that may be absent and leaves the name empty.
						string guild_name = string.Empty;
						if (((IDictionary)data).Contains("guild_name")) {
							guild_name				= (string)data["guild_name"];
						}

						cFriendInfo _mFriendMercenaryInfo = new cFriendInfo();
						_mFriendMercenaryInfo.addFriend( iUserNo, nick_name, string.Empty, mercenaryInfoNo, 0,
						                               level, 0, leaderMercenaryNo, leaderMercenaryInfoNo, exp, cFriendInfo.EFriendType.None, 0, 0);

						_mFriendMercenaryInfo.SetGuildName(guild_name);
						
						// 추가적인 유저의 멤버 상세 정보(대9 소3)
						JsonData userHeroList = LocalDefine.getSimpleHeroListWithJsonData(canvasData: data);
						int userHeroListCount = userHeroList.Count;
						
						// Heroes that AddDetailHero returns as null are skipped. The hero whose
						// hero_no equals leader_mercenary_no becomes LeaderHero, and if several
						// match, the last one wins.
						for ( int hero_idx = 0; hero_idx < userHeroListCount; ++hero_idx) {
							cHeroInfo heroInfo = LocalDefine.AddDetailHero(userHeroList[hero_idx]);
							if (heroInfo == null)
								continue;
							
							_mFriendMercenaryInfo.AddOldHero(heroInfo);
							if(heroInfo.hero_no == leaderMercenaryNo){
								_mFriendMercenaryInfo.LeaderHero = heroInfo;
							}
						}
						
						cLobbyVisitFriend.mFriendInfo 			= _mFriendMercenaryInfo;
						
						next_step_callback(1);
					}
                }
                break;
			default:
				if (res.is_global_error) {
					next_step_callback(0);
				} else {
					Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = delegate() {
						next_step_callback(0);
					};
				}
				break;
        }
	}

    void OnAttendance()
    {
        // A second attendance on the same day is refused locally with a notice, before any lock or
        // request.
        if (mData.IsTodayAttendance()) {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_ALREADY_ATTENDANCE_TODAY"));
            return;
        }

        int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
        
        ScreenLock.Instance.LockNetwork();
        
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();

            if (is_success)
            {
                QueryComplete();
            }
        };

        // GuildInfo follows the attendance request so the guild data in GlobalData is reloaded
        // after attending; on overall success the owner is asked to refresh.
        Protocol.GuildSetAttendance(new tNetworkReceiver(this, ResultGuildSetAttendance, cNetworkManager.ERetryType.ForceRetry));
        Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
    }

    /// <summary>
    /// On 200 the response always becomes CurrentGuildDetailInfo. When it is the viewer's own
    /// guild, MyGuildInfo is rebuilt from the same JSON and MyGuildDetailInfo is replaced too.
    /// </summary>
    void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                {
					GuildInfo guild_info = new GuildInfo();
					guild_info.Build(res.ResultJson);

					if (guild_info.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
					{
						GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
						GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = guild_info;
					}
					GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = guild_info;

					next_step_callback(1);
                }
                break;
			default:
				if (res.is_global_error) {
					next_step_callback(0);
				} else {
					Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = delegate() {
						next_step_callback(0);
					};
				}
                break;
        }
    }

    /// <summary>
    /// Success carries no data here, only the step result; errors follow the same notice-then-0
    /// pattern.
    /// </summary>
    void ResultGuildSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                {
					next_step_callback(1);
                }
                break;
			default:
				if (res.is_global_error) {
					next_step_callback(0);
				} else {
					Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = delegate() {
						next_step_callback(0);
					};
				}
                break;
        }
    }

    /// <summary>
    /// In the viewer's own guild, the visit type follows the viewer's grade, and masters and elders
    /// also get a callback that refreshes this list. Unknown grades fall back to the normal guild
    /// view, and visits across guilds use NORMAL.
    /// </summary>
    void VisitGuildMember()
    {
        if (GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo.guild_no == GlobalData.Instance.UserInfo.mGuildNo)
        {
            switch (GlobalData.Instance.GuildDataInfo.MyGuildInfo.grade)
            {
                case "G":
                    cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.GUILD_NORMAL);
                    break;
                case "M":
                    cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.GUILD_MASTER, () => { RefreshCallback(); });
                    break;
                case "E":
                    cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.GUILD_ELDER, () => { RefreshCallback(); });
                    break;
                default:
                    cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.GUILD_NORMAL);
                    break;
            }
        }
        else
        {
            cLobbyVisitFriend.ShowVisitFriend(cLobbyVisitFriend.VisitType.NORMAL);
        }
    }

    void OnBanUserButton()
    {
        // Only a master can ban; for anyone else the button does nothing.
        if (GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() != EGuildGrade.Master)
        {
            return;
        }

		string title = DataString.Get("UI_TEXT_GUILD_BANUSER_TITLE");

		string desc = DataString.Get("UI_TEXT_GUILD_BANUSER_DESC", "<>NICKNAME<>", mNickName);

		// Nothing is sent until the player confirms. After that, the ban goes first, then a guild
		// reload, then RefreshCallback through QueryComplete on success.
		Popup.Show (title, desc, Popup.Type.YESNO).clickOk = () => {
			int guild_no = GlobalData.Instance.UserInfo.mGuildNo;
			int user_no = mUserNo;
			
			ScreenLock.Instance.LockNetwork();
			
			Protocol.OnFinish = (bool is_success) =>
			{
				ScreenLock.Instance.UnLock();
				
				if (is_success)
				{
					QueryComplete();
				}
			};

			Protocol.GuildBanUser(guild_no, user_no, new tNetworkReceiver(this, ResultGuildBanUser, cNetworkManager.ERetryType.ForceRetry));
			Protocol.GuildInfo(guild_no, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
		};
    }

    /// <summary>
    /// Like the attendance handler, reports 1 on 200 with nothing to apply.
    /// </summary>
    void ResultGuildBanUser(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                {
					next_step_callback(1);
                }
                break;
			default:
				if (res.is_global_error) {
					next_step_callback(0);
				} else {
					Popup.ShowUpFader (DataString.Get ("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res)).clickOk = delegate() {
						next_step_callback(0);
					};
				}
                break;
        }
    }

    void QueryComplete()
    {
        if (RefreshCallback != null)
        {
            RefreshCallback();
        }
    }

    void OnPressContributionToolTip()
    {

    }

    void OnReleaseContributionToolTip()
    {

    }
}

/*
 * Runs the guild lobby screen. A player with no guild sees the search and create tabs; a member
 * sees guild info and search, plus a manage tab for Master or Elder grade. Each action sets
 * Protocol.OnFinish, then queues one or more Protocol requests. Each Result* handler stores its
 * JSON reply in GlobalData and reports 1 or 0 through next_step_callback, and the OnFinish
 * delegate then rebuilds the UI. Because OnFinish is a single slot that each action overwrites, a
 * request must not be started while another chain's finish handler is still pending. Nested
 * comparer classes sort the cached member list for the sort menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;


public class cUIGuildLobby : SceneManager
{
	/// <summary>
	/// Gold needed to found a guild. OnGuildCreate compares UserInfo.mGold against it and also puts
	/// it into the confirm text, so with 9999 gold the charge shop opens instead of the confirm
	/// popup.
	/// </summary>
	private const int MAKE_GUILD_MONEY = 10000;

	//TAB
	public GameObject[] Tabs;
	public UIGrid TabGrid;

	/// <summary>
	/// Content panels that pair by index with Tabs: EnableTab shows Parents[i] for Tabs[i]. Both
	/// arrays must be in the same info, search, make, manage order, and Parents must be at least as
	/// long as Tabs.
	/// </summary>
	public GameObject[] Parents;
	/// <summary>
	/// Join type picked in the manage panel, kept 1-based: the button at array slot i stores i + 1.
	/// The -1 start means nothing has been picked yet.
	/// </summary>
	private int mSelectedIndex = -1;

	//info_Lobby
	public UIDraggablePanel2 JoinRequestScrollView;
	public UIDraggablePanel2 RecommendScrollView;

	//info_GuildInfo
	public UIDraggablePanel2 GuildMemberScrollView;
	public UIDraggablePanel2 JoinRequestUserScrollView;

	/// <summary>
	/// Local copy of the member list that the scroll view reads from. The sort menu callbacks
	/// reorder this copy in place, and BuildGuildMemberList refills it from MyGuildDetailInfo.
	/// </summary>
	private List<GuildMemberList.List> mGuildMemberList = new List<GuildMemberList.List>();

	//Create
	public UIInput MakeGuildName;
	public UIInput MakeGuildDescription;
	public UITexture MakeGuildIcon;
	/// <summary>
	/// Symbol index chosen in the mark popup. Zero or below means none, which hides the preview and
	/// makes OnGuildCreate refuse.
	/// </summary>
	private int MakeGuildIconIndex;

	//info_GuildInfo
		//GuildInfo
	public UILabel InfoGuildName;
	public UITexture InfoGuildIcon;
	public UILabel InfoMasterName;
	public UILabel InfoDescription;
    public UILabel InfoNotice;

    public UILabel InfoGuildLevel;
    public UILabel InfoGuildPoint;
    public UIProgressBar InfoGuildExpBar;
    public UILabel InfoGoldBuff;
    public UILabel InfoItemBuff;

	public UILabel UnregisterText;
	public UILabel InfoGuildMemberCount;
    public UILabel AttendanceTodayCount;
    public UILabel AttendanceYesterDayCount;
    public UILabel AttendanceRemainTime;
	public cUISortMenu MemberSortMenu;

	//About Guild Manage
	public UILabel ManageJoinType;
	public UIInput ManageDescription;
	public UIInput ManageNotice;
	public UIInput ManageGuildMessage;
	public UILabel SendMessageCost;
	
	public GameObject JoinTypeSelectionParent;
	public UIImageButton[] JoinTypeSelection;

    public GameObject mTopInfoObject;
	public GameObject mGuildWeaponNew;

	/// <summary>
	/// One-shot flag: when set, the next onResume call only clears it and returns, so the lobby is
	/// not refetched or rebuilt that time.
	/// </summary>
	private bool mIsSkipOnResume = false;

	/// <summary>
	/// Time.time at which Update may next refresh the attendance countdown. It throttles refreshes
	/// to about twice a second.
	/// </summary>
	private float mNextUpdateTime = 0f;
	/// <summary>
	/// True while the attendance-expiry GuildInfo query is in flight, so repeated Update ticks do
	/// not queue it again. Only a successful reply clears it.
	/// </summary>
	private bool mIsAttendanceQuery = false;

	/// <summary>
	/// Turns every panel on before the base Awake work that follows, so that objects under panels
	/// that start hidden exist and initialise. Start switches them off again before a tab is
	/// chosen.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
			
		for(int i=0; i<Parents.Length; i++)
		{	// Hide되서들어올수도있으니 우선은 다켜놔준다.
			Parents[i].SetActive(true);
		}
	}	
		
	
	/// <summary>
	/// Builds the screen once, with input blocked by a lock without image. After a frame delay the
	/// lock is lifted and CreateFinished runs, which shows notice navigation.
	/// </summary>
	public override void Start()
	{
		base.Start();

		int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
		
		// Clearing every panel here leaves SetTab in BuildUI as the only thing that decides which
		// single panel is visible.
		for(int i=0; i<Parents.Length; i++)
		{	// show에 영향가지않게 닫아준다. ㅡㅡ; 이거 왜 하드잡혀있냐
			Parents[i].SetActive(false);
		}

		Util.makeTopAdd(mTopInfoObject, global::MoneyCostType.GUILD_SHOP_POINT, true, true, global::MoneyCostType.AP);

		BuildUI();

		ScreenLock.Instance.LockWithoutImg();
			LocalDefine.WaitFrameDrop( () =>
			{
				ScreenLock.Instance.UnLock();
				this.CreateFinished(); 
		});
	}

	/// <summary>
	/// Picks the tab set from UserInfo.mGuildNo and fills the panels for that state. It is called
	/// again after every create, leave, destroy or refresh, so it must tolerate repeated runs; each
	/// list rebuild re-Inits its scroll view.
	/// </summary>
	private void BuildUI()
	{
		// Zero guild number means guildless: only search and make tabs show, the search tab opens,
		// and the player's own pending join requests are listed.
		if(GlobalData.Instance.UserInfo.mGuildNo == 0)
		{
			BuildTab(false, true, true, false);
			SetTab(1);
			BuildJoinRequestList();
		}
		else
		{
			// Master and Elder both get the manage tab and the incoming join request list. Some
			// manage actions then check for Master again on their own.
			bool isMaster = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master;
			bool isVice   = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Elder;

			BuildTab(true, true, false, (isMaster || isVice));
			SetTab(0);
			// Order matters: BuildInfoUI writes the member count from the server value first, and
			// MakeGuildMemberScrollView then overwrites it with the local list count.
			BuildInfoUI();
			BuildGuildMemberList();
			MakeGuildMemberScrollView();

			if (isMaster || isVice)
			{
				BuildJoinRequestUserList();
				BuildManageUI();
			}
		}

		// Recommended guilds are listed in both states, because the search tab is visible either
		// way.
		BuildRecommendGuildList();
	}
	
	//info_Info
	private void BuildInfoUI()
	{
		GuildInfo guildInfo = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo;
		int guildLevel = guildInfo.level;
		DataFormGuildInfo guildData = GameData.Instance.mGuildInfo.Get(guildLevel);

		InfoGuildName.text = guildInfo.guild_name;
		InfoGuildIcon.mainTexture = Util.getGuildSymbolTex(guildInfo.icon);
		InfoMasterName.text = guildInfo.master_nick_name;
		InfoDescription.text = guildInfo.description;
        InfoNotice.text = guildInfo.notice;

		InfoGuildLevel.text = string.Format("LV.{0}", guildLevel);

		InfoGuildMemberCount.text = DataString.Get("UI_TEXT_GUILD_MEMBER_COUNT", new object[]{"<>CURRENT<>", guildInfo.member_cnt, "<>MAX<>", guildInfo.max_member_cnt});
        AttendanceTodayCount.text = LocalDefine.GetConcatString(new object[]{ guildInfo.today_attendance_cnt, "/", guildInfo.member_cnt });
        AttendanceYesterDayCount.text = DataString.Get("UI_LABEL_PERSON_NUMBER", new object[]{"<>NO<>", guildInfo.yesterday_attendance_cnt });
        
        InfoGuildPoint.text = LocalDefine.GetConcatString(new object[]{ guildInfo.gp, DataString.Get("UI_TEXT_POINT") });
        // The row for the next level gives the exp needed. At max level there is no row, the need
        // becomes -1, and the bar is drawn full.
        DataFormGuildInfo nextGuildData = GameData.Instance.mGuildInfo.Get(guildInfo.level + 1);
        int nextNeedGuildExp = nextGuildData == null ? -1 : nextGuildData.need_fame_exp;
        if (nextNeedGuildExp != -1)
        {
            // Worked example: exp 450 with 1000 needed for the next level gives a bar value of
            // 0.45. The float cast keeps the fraction from being cut to 0.
            InfoGuildExpBar.value = (float)guildInfo.exp / nextNeedGuildExp;
        }
        else
        {
            InfoGuildExpBar.value = 1f;
        }

        InfoGoldBuff.text = string.Format("+{0}%", guildData.gold_buff);
        InfoItemBuff.text = string.Format("+{0}%", guildData.item_buff);

		// Only the Master's leave button reads as destroy; OnUnregisterButton makes the same grade
		// check to choose the action.
		if(GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master)
		{
			UnregisterText.text = DataString.Get("UI_TEXT_GUILD_DESTROY");
		}
		else
		{
			UnregisterText.text = DataString.Get("UI_TEXT_GUILD_UNREGISTER");
		}

        float raidBossHpRatio = (float)GlobalData.Instance.GuildDataInfo.NetherWorldValue.now_point / GlobalData.Instance.GuildDataInfo.NetherWorldValue.limit_point;

        BuildAttendanceRemainTime();

		mGuildWeaponNew.SetActive( cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Guild, new int[]{ 2 }) );

        BuildSortMenu();
    }

    /// <summary>
    /// Every half second, refreshes the countdown label while the player is in a guild whose
    /// details are loaded. Reaching zero is what sets off the expiry query in
    /// BuildAttendanceRemainTime.
    /// </summary>
    void Update()
    {
        if (this.mNextUpdateTime < Time.time)
        {
            this.mNextUpdateTime = Time.time + 0.5f;

            // A guild whose details have not come yet has no countdown: its query would take over the running chain's finish.
            if(GlobalData.Instance.UserInfo.mGuildNo != 0 && GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo != null)
            {
                this.BuildAttendanceRemainTime();
            }
        }
    }

    /// <summary>
    /// Shows the time left until the attendance reset. Once that reaches zero, refetches the guild
    /// info instead of showing a label.
    /// </summary>
    void BuildAttendanceRemainTime()
    {
        int randainSecond = 0;
        if (GlobalData.Instance.GuildDataInfo != null && GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo != null)
        {
            // The detail field minus the current timestamp gives the seconds left, clamped at 0. A
            // field of 1000100 at timestamp 1000000 gives 100 seconds.
            randainSecond = Mathf.Max(0, GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.left_second_for_attendance - cTime.ToTimestamp());
        }

        // The query flag makes this fire once per expiry. Without it, every Update tick at zero
        // would replace Protocol.OnFinish and queue another GuildInfo.
        if (randainSecond <= 0 && this.mIsAttendanceQuery == false)
        {
            this.mIsAttendanceQuery = true;

            int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;

            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = delegate(bool is_success)
            {
                ScreenLock.Instance.UnLock();

                // The flag is cleared only on success. After a failure the countdown stays stuck
                // and no further query is made by this instance.
                if (is_success == true)
                {
                    this.mIsAttendanceQuery = false;
                    this.BuildUI();
                }
            };
            Protocol.GuildInfo(myGuildNo, new tNetworkReceiver(this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
        }
        else
        {
            AttendanceRemainTime.text = LocalDefine.GetConcatString(new object[]{ Util.GetRemainTime(randainSecond), " ", DataString.Get("UI_TEXT_REMAIN_WORD") });
        }
    }

	private void BuildMakeUI()
	{
		BuildMakeUI_GuildIcon();
    }

	/// <summary>
	/// Shows the chosen symbol texture, or hides the preview when no valid index has been picked
	/// yet.
	/// </summary>
	private void BuildMakeUI_GuildIcon()
	{
		if (this.MakeGuildIconIndex <= 0)
		{
			this.MakeGuildIcon.gameObject.SetActive(false);
		}
		else
		{
			this.MakeGuildIcon.gameObject.SetActive(true);
			this.MakeGuildIcon.mainTexture = Util.getGuildSymbolTex(this.MakeGuildIconIndex);
		}
	}

	/// <summary>
	/// Loads the manage inputs from MyGuildDetailInfo. join_type is 1-based, so type 2 selects
	/// JoinTypeSelection[1]. Passing the current type through OnGuildTypeSelectionChange only
	/// updates the label, because the types match and no request is sent.
	/// </summary>
	private void BuildManageUI()
	{
		GuildInfo myGuildInfo = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo;

		
		OnGuildTypeSelectionChange(JoinTypeSelection[ myGuildInfo.join_type-1 ].gameObject);
		ManageDescription.value = myGuildInfo.description;
		ManageNotice.value = myGuildInfo.notice;
		// The "#,##0" format adds thousands separators, so a cost of 12000 shows as 12,000.
		SendMessageCost.text = myGuildInfo.send_guild_message_cost.ToString("#,##0");
	}
	
	/// <summary>
	/// Shows or hides each of the four tab buttons. The Reposition call closes the gaps that hidden
	/// tabs leave in the grid.
	/// </summary>
	private void BuildTab(bool info, bool search, bool make, bool manage)
	{
		Tabs[0].SetActive(info);
		Tabs[1].SetActive(search);
		Tabs[2].SetActive(make);
		Tabs[3].SetActive(manage);

		TabGrid.Reposition();
	}

	/// <summary>
	/// Exactly one panel stays active: the tab at index is highlighted and every other tab is
	/// dimmed, with its panel off.
	/// </summary>
	public void SetTab(int index)
	{
		for(int i=0; i<Tabs.Length; i++)
		{
			EnableTab(i, i == index);
		}
	}

	private void EnableTab(int index, bool isEnable)
	{
		
		// The two sprite names give the selected and unselected tab looks.
		var uiButton = Tabs[index].GetComponent<UIImageButton>();
		uiButton.SetImages(isEnable ? "tap_normal" : "tap_none");

		Parents[index].SetActive(isEnable);
	}

	/// <summary>
	/// Lists the guilds the player has asked to join. Each row gets this method as its refresh
	/// hook, so cancelling a request in a row rebuilds the whole list. It does nothing when the
	/// list has not been loaded.
	/// </summary>
	private void BuildJoinRequestList()
	{
		if(GlobalData.Instance.GuildDataInfo.JoinRequestList == null || GlobalData.Instance.GuildDataInfo.JoinRequestList.list == null)
		{
			return;
		}

		int cnt = GlobalData.Instance.GuildDataInfo.JoinRequestList.list.Count;
		
		// Init takes the item count and a filler that binds the data at index to a recycled row.
		JoinRequestScrollView.Init(cnt, delegate(UIListItem item, int index)
		{
			cUIGuildJoinRequestListItem target = item.Target.GetComponent<cUIGuildJoinRequestListItem>();
			target.SetData(GlobalData.Instance.GuildDataInfo.JoinRequestList.list[index]);
			target.RefreshCallback = BuildJoinRequestList;
		});
	}
	
	/// <summary>
	/// Fills the shared RecommendScrollView with recommended guilds. Joining from a row can refresh
	/// the join request list or rebuild the entire lobby through the two hooks.
	/// </summary>
	private void BuildRecommendGuildList()
	{
		if(GlobalData.Instance.GuildDataInfo.RecommendGuildList == null || GlobalData.Instance.GuildDataInfo.RecommendGuildList.list == null)
		{
			return;
		}

		int cnt = GlobalData.Instance.GuildDataInfo.RecommendGuildList.list.Count;
		
		RecommendScrollView.Init(cnt, delegate(UIListItem item, int index)
		{
			cUIRecommendGuildListItem target = item.Target.GetComponent<cUIRecommendGuildListItem>();
			target.SetData(GlobalData.Instance.GuildDataInfo.RecommendGuildList.list[index]);
			target.RefreshJoinRequestListCallback = BuildJoinRequestList;
			target.RefreshReBuildUICallback = BuildUI;
		});
	}

	/// <summary>
	/// Reuses RecommendScrollView for search results, so a search replaces the recommended rows
	/// until OnRecommendRefresh runs again.
	/// </summary>
	private void BuildGuildSearchList()
	{
		if(GlobalData.Instance.GuildDataInfo.GuildSearchList == null || GlobalData.Instance.GuildDataInfo.GuildSearchList.list == null)
		{
			return;
		}

		int cnt = GlobalData.Instance.GuildDataInfo.GuildSearchList.list.Count;
		
		RecommendScrollView.Init(cnt, delegate(UIListItem item, int index)
		{
			cUIRecommendGuildListItem target = item.Target.GetComponent<cUIRecommendGuildListItem>();
			target.SetData(GlobalData.Instance.GuildDataInfo.GuildSearchList.list[index]);
			target.RefreshJoinRequestListCallback = BuildJoinRequestList;
			target.RefreshReBuildUICallback = BuildUI;
		});
	}

	/// <summary>
	/// Refills mGuildMemberList from the detail member list. It clears the list first, so a missing
	/// list leaves it empty rather than stale.
	/// </summary>
	private void BuildGuildMemberList()
	{
		this.mGuildMemberList.Clear();

		GuildInfo info = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo;
		if (info.MemberList == null || info.MemberList.list == null)
			return;

		int cnt = info.MemberList.list.Count;
		//리스트에 주인 플레이어가 있으면은 입력하는 영역
		for(int i = 0; i < info.MemberList.list.Count; ++i)
		{
			// The player's own entry is placed at the front and the others are appended. The grade
			// sort that follows then orders the whole list.
			if (info.MemberList.list[i].user_no == GlobalData.Instance.UserInfo.mUserNo)
			{
				this.mGuildMemberList.Insert(0, info.MemberList.list[i]);
			}
			else
			{
				this.mGuildMemberList.Add(info.MemberList.list[i]);
			}
		}
		//길드 직급(디폴트값)에 따라 정렬해줌.
		this.mGuildMemberList.Sort(new CompareGuildGrade(cUISortMenu.EAlign.Descending));

	}
	
	/// <summary>
	/// Rebinds the member scroll view to mGuildMemberList in its current order and scrolls back to
	/// the top.
	/// </summary>
	private void MakeGuildMemberScrollView()
	{
		GuildMemberScrollView.Init(this.mGuildMemberList.Count, delegate(UIListItem item, int index)
		{
			cUIGuildMemberListItem target = item.Target.GetComponent<cUIGuildMemberListItem>();
			target.SetData(this.mGuildMemberList[index], false);
			// A row's refresh hook rebuilds info, the member list, this view and then the whole
			// UI, in that order, because += appends delegates.
			target.RefreshCallback = BuildInfoUI;
			target.RefreshCallback += BuildGuildMemberList;
			target.RefreshCallback += MakeGuildMemberScrollView;
			target.RefreshCallback += BuildUI;
		});

		GuildMemberScrollView.ScrollRatio = 0f;
		
		// Uses the local list count for the current-member figure, so the label always matches the
		// rows shown.
		InfoGuildMemberCount.text = DataString.Get("UI_TEXT_GUILD_MEMBER_COUNT", new object[]{"<>CURRENT<>", this.mGuildMemberList.Count, "<>MAX<>", GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.max_member_cnt});
	}

	/// <summary>
	/// Lists the players asking to join this guild, for Master and Elder. Accepting or refusing in
	/// a row rebuilds this list and the member list.
	/// </summary>
	private void BuildJoinRequestUserList()
	{
		if(GlobalData.Instance.GuildDataInfo.JoinRequestUserList == null || GlobalData.Instance.GuildDataInfo.JoinRequestUserList.list == null)
		{
			return;
		}

		int cnt = GlobalData.Instance.GuildDataInfo.JoinRequestUserList.list.Count;
		
		JoinRequestUserScrollView.Init(cnt, delegate(UIListItem item, int index)
		{
			cUIGuildJoinRequestUserListItem target = item.Target.GetComponent<cUIGuildJoinRequestUserListItem>();
			
			target.SetData(GlobalData.Instance.GuildDataInfo.JoinRequestUserList.list[index]);
			target.RefreshCallback = BuildJoinRequestUserList;
			target.RefreshCallback += BuildGuildMemberList;
			target.RefreshCallback += MakeGuildMemberScrollView;
		});
	}

	/// <summary>
	/// Lets a Master destroy the guild only when they are its only member; with anyone else left, a
	/// notice is shown instead.
	/// </summary>
	private void MasterGuildDestroy()
	{
		if(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.MemberList.list.Count == 1)
		{
			Popup popup = Popup.Show(DataString.Get("UI_GUILD_DESTROY_ASK"), Popup.Type.YESNO );
			popup.clickOk = delegate()
			{
				// The guild number is read at confirm time so the chat channel can still be found
				// after the destroy reply wipes the guild state.
				int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = delegate(bool is_success)
				{
					ScreenLock.Instance.UnLock();

					if(is_success)
					{
						cChatManager.Instance.SendLeaveChannel(cChatManager.Instance.GetGuildChannel(myGuildNo));
						cChatManager.Instance.chat.NormalChat.SetCurrentChatType(cChatManager.EChatType.NORMAL);
						
						// After success the guild's chat channel is left, chat falls back to
						// normal, the stored previous guild level goes back to 0 and the guild
						// castle boost is reset.
						cCustomPrefs.SetInt(PlayerPrefsString.GetPrevGuildLevel(), 0);

						GlobalData.Instance.BoostInfo.ResetGuildCastleBoost();

						BuildUI();
					}
				};
				// Three requests are queued together: the destroy, then fresh recommend and
				// join-request lists, so the guildless layout that BuildUI draws has data.
				Protocol.GuildDestroy(myGuildNo, new tNetworkReceiver(this, ResultGuildDestroy, cNetworkManager.ERetryType.ForceRetry));
				Protocol.RecommendGuildList(new tNetworkReceiver(this, ResultRecommendGuildList, cNetworkManager.ERetryType.ForceRetry));
				Protocol.GuildJoinRequestList(new tNetworkReceiver(this, ResultGuildJoinRequestList, cNetworkManager.ERetryType.ForceRetry));
			};
		}
		else
		{
			Popup.Show(DataString.Get("UI_GUILD_DESTROY_EXIST_MEMBER"));
		}
	}
	
	/// <summary>
	/// Every Result* handler here follows one shape: on status 200 it stores the parsed reply and
	/// calls next_step_callback(1). On a global error it calls 0 at once; on any other error it
	/// shows a network error popup and calls 0 only after OK is pressed.
	/// </summary>
	private void ResultRecommendGuildList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				// The list is replaced by a new object rather than updated, so rows from an
				// earlier fetch do not survive.
				GlobalData.Instance.GuildDataInfo.RecommendGuildList = new GuildRecommendList();
				GlobalData.Instance.GuildDataInfo.RecommendGuildList.Build(res.ResultJson);

				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	private void ResultGuildJoinRequestList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				GlobalData.Instance.GuildDataInfo.JoinRequestList = new GuildJoinRequestList();
				GlobalData.Instance.GuildDataInfo.JoinRequestList.Build(res.ResultJson);

				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Stores a fetched guild as CurrentGuildDetailInfo. Only when its number matches
	/// MyGuildInfo.guild_no does it also refresh MyGuildInfo and MyGuildDetailInfo, so looking at
	/// another guild leaves the player's own data alone.
	/// </summary>
	private void ResultGuildInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				var response = new GuildInfo();
				response.Build(res.ResultJson);

				if(response.guild_no == GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no)
				{
					GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(res.ResultJson);
					GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = response;
				}
	
				GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = response;
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}

	/// <summary>
	/// On success, shows the attendance reward through the shared simple reward popup, fed the raw
	/// reply JSON.
	/// </summary>
	private void ResultReceiveGuildAttendanceReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;

				string title = DataString.Get("UI_LABEL_MULTI_SIMPLE_REWARD_DESC");
				GlobalData.Instance.rewardSimple(DataString.Get("UI_LABEL_REWARD"), title, json);
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}

	/// <summary>
	/// On success, drops every cached guild record: MyGuildInfo becomes empty, the detail becomes
	/// null and the current detail becomes empty. The guild number is read first so the chat
	/// channel can still be left.
	/// </summary>
	private void ResultGuildUnregister(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
				
				GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo(); // 들고있는 길드정보 리셋!
				GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = null;
				GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = new GuildInfo();
				GlobalData.Instance.UserInfo.ChangeStatusHireHeroToActive();
				
				cChatManager.Instance.SendLeaveChannel(cChatManager.Instance.GetGuildChannel(myGuildNo));
				  
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Does the same state reset as a leave, minus the chat call; MasterGuildDestroy's finish
	/// handler handles chat.
	/// </summary>
	private void ResultGuildDestroy(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo(); // 들고있는 길드정보 리셋!
				GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo = null;
				GlobalData.Instance.GuildDataInfo.CurrentGuildDetailInfo = new GuildInfo();
				GlobalData.Instance.UserInfo.ChangeStatusHireHeroToActive();

				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}

	/// <summary>
	/// Leaves the guild after a yes/no confirm, then refetches the join request list for the
	/// guildless layout.
	/// </summary>
	private void GuildUnregister()
	{
		Popup popup = Popup.Show(DataString.Get("UI_GUILD_UNREGISTER_ASK"), Popup.Type.YESNO );
		popup.clickOk = delegate()
		{
			int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
			ScreenLock.Instance.LockWithoutImg();
			Protocol.OnFinish = delegate(bool is_success)
			{
				ScreenLock.Instance.UnLock();

				if(is_success)
				{
					cChatManager.Instance.SendLeaveChannel(cChatManager.Instance.GetGuildChannel(myGuildNo));

					cChatManager.Instance.chat.NormalChat.SetCurrentChatType(cChatManager.EChatType.NORMAL);

					// The stored previous guild level is reset to 0 here as well, matching the
					// destroy and create paths.
					cCustomPrefs.SetInt(PlayerPrefsString.GetPrevGuildLevel(), 0);

					GlobalData.Instance.BoostInfo.ResetGuildCastleBoost();

					BuildUI();
				}
			};
			Protocol.GuildUnregister(myGuildNo, new tNetworkReceiver(this, this.ResultGuildUnregister, cNetworkManager.ERetryType.ForceRetry));
			Protocol.GuildJoinRequestList(new tNetworkReceiver(this, this.ResultGuildJoinRequestList, cNetworkManager.ERetryType.ForceRetry));
		};
	}

	//Event Handler ==============================================================
	private void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}

	void OnInfoTab()
	{
		SetTab(0);
	}

	void OnSearchTab()
	{
		SetTab(1);
	}

	void OnMakeTab()
	{
		SetTab(2);
	}

	void OnManageTab()
	{
		SetTab(3);
	}
	
	/// <summary>
	/// The same button destroys the guild for a Master and leaves it for any other grade.
	/// </summary>
	void OnUnregisterButton()
	{
		if(GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master)
		{
			MasterGuildDestroy();
		}
		else
		{
			GuildUnregister();
		}
	}

	/// <summary>
	/// Refetches recommended guilds. The list is rebuilt even on failure, which leaves the old or
	/// empty data in place.
	/// </summary>
	void OnRecommendRefresh()
	{
		ScreenLock.Instance.LockWithoutImg();
		Protocol.OnFinish = 
		delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
					
			BuildRecommendGuildList();
		};
		Protocol.RecommendGuildList(new tNetworkReceiver(this, this.ResultRecommendGuildList, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Checks the typed name in order: empty, special characters, more than 8 characters, bad
	/// words. The first failure shows its notice and nothing is sent; otherwise the server is asked
	/// whether the name is taken.
	/// </summary>
	void OnCheckDuplicate()
	{
		string testName = MakeGuildName.value;
		if(testName.Length <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_NAME_EMPTY"));
			return ;
		}
		else if(Util.CheckSpecial(testName))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_POPUP_GUILD_CREATE_NAME_CHARACTER_SET"));
			return ;
		}
		else if(testName.Length > 8)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_NAME_LENGTH"));
			return;
		}
		else if(DataBadWordChat.hasBadWord(testName))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
			return;
		}
		
		ScreenLock.Instance.LockNetwork();		
		Protocol.OnFinish = 
		delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
			}
		};
		
		Protocol.CheckDuplicateGuildName(testName, new tNetworkReceiver(this, this.ResultCheckDuplicateGuildName, cNetworkManager.ERetryType.ForceRetry));
	}
	
	/// <summary>
	/// On status 200, shows a popup for is_duplicate 0 (free) or 1 (taken). Any other value shows
	/// no popup, but the step still reports success.
	/// </summary>
	private void ResultCheckDuplicateGuildName(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				JsonData json = res.ResultJson;
				int result = Util.ParseInt(json["is_duplicate"]);
				switch(result)
				{
					case 0:
					{
						Popup.Show(DataString.Get("UI_GUILD_DUPLICATE_NAME_TITLE"), DataString.Get("UI_GUILD_NAME_NOT_DUPLICATE"));
					}
					break;
					
					case 1:
					{
						Popup.Show(DataString.Get("UI_GUILD_DUPLICATE_NAME_TITLE"), DataString.Get("UI_GUILD_NAME_DUPLICATE"));
					}
					break;
				}
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Validates the create form and starts creation. The checks run in order: already in a guild,
	/// empty name, special characters, empty description, no icon, name over 8, gold below
	/// MAKE_GUILD_MONEY, bad words in name or description. Only then is the yes/no confirm shown.
	/// </summary>
	void OnGuildCreate()
	{
		string title;
		string message;
		
		if(GlobalData.Instance.UserInfo.mGuildNo != 0)
		{
			title = DataString.Get("UI_POPUP_GUILD_CREATE_TITLE");
			message = DataString.Get("UI_POPUP_GUILD_CREATE_ALREADY_GUILD");
			Popup.Show(title, message, Popup.Type.OK);
			return;
		}
		
		if(string.IsNullOrEmpty(MakeGuildName.value))
		{
			title = DataString.Get("UI_POPUP_GUILD_CREATE_TITLE");
			message = DataString.Get("UI_POPUP_GUILD_CREATE_NAME_EMPTY");
			Popup.Show(title, message, Popup.Type.OK);
			return;
		}

		if(Util.CheckSpecial(MakeGuildName.value))
		{
			title = DataString.Get("UI_POPUP_GUILD_CREATE_TITLE");
			message = DataString.Get("UI_POPUP_GUILD_CREATE_NAME_CHARACTER_SET");
			Popup.Show(title, message, Popup.Type.OK);
			return;
		}

		if(string.IsNullOrEmpty(MakeGuildDescription.value))
		{
			title = DataString.Get("UI_POPUP_GUILD_CREATE_TITLE");
			message = DataString.Get("UI_POPUP_GUILD_CREATE_DESCRIPTION_EMPTY");
			Popup.Show(title, message, Popup.Type.OK);
			return;
		}
		
		if(this.MakeGuildIconIndex <= 0)
		{
			title = DataString.Get("UI_POPUP_GUILD_CREATE_TITLE");
			message = DataString.Get("UI_POPUP_GUILD_CREATE_ICON_EMPTY");
			Popup.Show(title, message, Popup.Type.OK);
			return;
		}

		if(this.MakeGuildName.value.Length > 8)
		{
			Popup.Show(DataString.Get("UI_TEXT_GUILD_NAME_LENGTH"));
			return;
		}
		
		if(GlobalData.Instance.UserInfo.mGold < MAKE_GUILD_MONEY)
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
			return;
		}

		if(DataBadWordChat.hasBadWord(this.MakeGuildName.value) || DataBadWordChat.hasBadWord(this.MakeGuildDescription.value))
		{
			Popup.Show(DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
			return;
		}
		
		title = DataString.Get("UI_POPUP_GUILD_CREATE_TITLE");
		message = DataString.Get("UI_POPUP_GUILD_CREATE_ASK", new object[]{ "<>MONEY<>", MAKE_GUILD_MONEY });
		Popup popup = Popup.Show(title, message, Popup.Type.YESNO);
		popup.clickOk = delegate()
		{
			// The skip flag makes the next onResume return early during creation, and the join
			// action time is stored.
			this.mIsSkipOnResume = true;
            cCustomPrefs.SetInt(PlayerPrefsString.GetGuildJoinActionTime(), cTime.Now_Unix);

            // Name and icon are read when the player confirms. The description is sent later, in
            // GuildCreateSecondNextStep, because GuildCreate takes only these two.
            string guildName = this.MakeGuildName.value;
			int guildIcon = this.MakeGuildIconIndex;
			ScreenLock.Instance.LockNetwork();		
			Protocol.OnFinish = 
			delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();
				if (is_success)
				{
					GuildCreateNextStep();
				}
			};
			Protocol.GuildCreate(guildName, guildIcon, new tNetworkReceiver(this, this.ResultGuildCreate, cNetworkManager.ERetryType.ForceRetry));
		};
	}

	/// <summary>
	/// Second stage of creation: sets attendance, then loads the new guild's my-info and details.
	/// Once they succeed, the third stage sends the description.
	/// </summary>
	private void GuildCreateNextStep()
	{
		// Read before the requests are queued, so GuildInfo is called with the number that
		// UserInfo holds at this point.
		int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = 
		delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				GuildCreateSecondNextStep();
			}
		};

		Protocol.GuildSetAttendance(new tNetworkReceiver(this, this.ResultGuildSetAttendance, cNetworkManager.ERetryType.ForceRetry));

		Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));

		Protocol.GuildInfo(myGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// On success, stores the attendance time and day of month in prefs and caches the attendance
	/// data from the reply.
	/// </summary>
	private void ResultGuildSetAttendance(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;
                cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceActionTime(), cTime.Now_Unix);
                cCustomPrefs.SetInt(PlayerPrefsString.GetGuildAttendanceDate(), DateTime.Now.Day);

				GlobalData.Instance.GuildDataInfo.GuildAttendanceData = new tGuildAttendanceData();
				GlobalData.Instance.GuildDataInfo.GuildAttendanceData.Build(json);
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};	
				}
				break;
			}
		}
	}

	/// <summary>
	/// Last stage of creation: saves the description. On success it resets the stored previous
	/// level, rebuilds the lobby as a member, opens the attendance popup and checks achievements.
	/// </summary>
	private void GuildCreateSecondNextStep()
	{
		int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
		string description = this.MakeGuildDescription.value;
		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = 
		delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				cCustomPrefs.SetInt(PlayerPrefsString.GetPrevGuildLevel(), 0);
				BuildUI();
				ShowGuildAttendance();
				cUIRootPopup.checkAchieveAlert();
			}
		};
		Protocol.GuildDescriptionSet(myGuildNo, description, new tNetworkReceiver(this, this.ResultGuildDescriptionSet, cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Replaces MyGuildInfo with the reply. That object's guild_no is what ResultGuildInfo compares
	/// against.
	/// </summary>
	private void ResultGuildMyInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;

				GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
				GlobalData.Instance.GuildDataInfo.MyGuildInfo.Build(json);
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}

	/// <summary>
	/// Writes the saved description back into MyGuildDetailInfo, so it needs the detail info
	/// loaded; in the create chain the GuildInfo step fills it first.
	/// </summary>
	private void ResultGuildDescriptionSet(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;
				
				GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.description = (string)json["description"];
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Keeps only the new guild_no and the player's remaining gold from the reply; everything else
	/// is loaded by the next steps.
	/// </summary>
	private void ResultGuildCreate(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;
				
				GlobalData.Instance.GuildDataInfo.MyGuildInfo = new GuildMyInfo();
				GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no = (int)json["guild_no"];
				GlobalData.Instance.UserInfo.mGold = (int)json["gold"];
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}

	/// <summary>
	/// Opens the attendance popup, but only when guild details are loaded.
	/// </summary>
	private void ShowGuildAttendance()
	{
		if (GlobalData.Instance.GuildDataInfo == null ||
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo == null)
		{
			return;
		}
		var popup = LocalDefine.GetPopupPrefab("Popup_guild_Attendance_Info_New");	
		var ob = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
	}

	private void ShowGuildTypeSelection(bool tf)
	{
		JoinTypeSelectionParent.SetActive(tf);
	}
	
	/// <summary>
	/// Toggles the join type dropdown open or closed.
	/// </summary>
	public void OnGuildTypeSelectionParent()
	{
		ShowGuildTypeSelection( !JoinTypeSelectionParent.activeSelf );
	}
	
	/// <summary>
	/// Handles a join type pick: sets the label and finds the picked button's 1-based index. If it
	/// differs from the stored type, only a Master can send the change; others get a notice.
	/// </summary>
	public void OnGuildTypeSelectionChange(GameObject select)
	{
		int myJoinType = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.join_type;

		ManageJoinType.text = select.GetComponent<cUIGuildManageGuildJoinTypeItem>().Text.text;
			// The button is matched by GameObject. If none matches, mSelectedIndex keeps its
			// previous value.
			for(int i = 0; i < JoinTypeSelection.Length; i++)
			if(select == JoinTypeSelection[i].gameObject)
			{
				this.mSelectedIndex = i + 1;
				break;
			}		

		ShowGuildTypeSelection(false);

		if(myJoinType != mSelectedIndex)
		{
			bool isMaster = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master;

			if(!isMaster)
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_JOIN_LIMIT_RIGHT_DESC"));
			}
			else
			{
				int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;

				int joinType = this.mSelectedIndex;
				
				ScreenLock.Instance.LockNetwork();		
				Protocol.OnFinish = 
				delegate (bool is_success)
				{
					ScreenLock.Instance.UnLock();
					if (is_success)
					{
						mSelectedIndex = myJoinType;
					}
				};
				Protocol.GuildJoinTypeSet(myGuildNo, joinType, new tNetworkReceiver(this, this.ResultJoinTypeSet, cNetworkManager.ERetryType.ForceRetry));
			}
		}
	}
	
	/// <summary>
	/// Copies the server's join_type into MyGuildDetailInfo, so later comparisons in
	/// OnGuildTypeSelectionChange use the saved value.
	/// </summary>
	private void ResultJoinTypeSet(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;

				GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.join_type = (int)json["join_type"];
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}

	/// <summary>
	/// Saves the guild notice. A guild number of 0 or less means the player has dropped out, so the
	/// UI is rebuilt instead; bad words are refused.
	/// </summary>
	public void OnGuildNotice()
	{
		int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
		string notice = ManageNotice.value;
		
		if(myGuildNo <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_DROP_OUT")).clickOk = delegate()
			{
				BuildUI();
			};
			return; 
		}
		
		if(DataBadWordChat.hasBadWord(notice))
		{
			Popup.Show(DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
			return;
		}
		
		ScreenLock.Instance.LockNetwork();		
		Protocol.OnFinish = 
		delegate (bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				BuildInfoUI();
			}
			else
			{
				// On failure, the stored result for that request id is checked. Status 401 makes
				// it reload my-info and guild info and rebuild on success.
				tResult res = Protocol.GetResult(9170);
				int status = res.Status;
				
				if(status == 401)	//401 Unauthorized 신설이라 굳인것으로 판단, 굳이 데이터에 에러메세지 넣지 말것
				{
					ScreenLock.Instance.LockNetwork();	
					Protocol.OnFinish = 
					delegate (bool is_success2)
					{
						ScreenLock.Instance.UnLock();
						if (is_success2)
						{
							BuildUI();
						}
					};
					
					// guild_no is put back on MyGuildInfo before the reload, so MyGuildInfo
					// carries the guild number while the refresh requests run.
					GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no = myGuildNo;
					Protocol.GuildMyInfo(new tNetworkReceiver(this, ResultGuildMyInfo, cNetworkManager.ERetryType.ForceRetry));
					Protocol.GuildInfo(myGuildNo, new tNetworkReceiver(this, ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
				}	
			}
		};
		Protocol.GuildNoticeSet(myGuildNo, notice, new tNetworkReceiver(this, this.ResultGuildNoticeSet, cNetworkManager.ERetryType.ForceRetry));
	}
	
	/// <summary>
	/// Writes the saved notice into MyGuildDetailInfo; BuildInfoUI then shows it.
	/// </summary>
	private void ResultGuildNoticeSet(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;
				
				GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.notice = (string)json["notice"];
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					// A non-global failure also arms the skip flag, so the next onResume returns
					// without refetching.
					mIsSkipOnResume = true;
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}

	/// <summary>
	/// Opens the free symbol picker; the chosen index is stored and the preview is redrawn through
	/// the callback.
	/// </summary>
	void OnSelectGuildMark()
	{
        //! 길드 마크 고르는 곳에서 유료 마크생김 막음
		var popup = LocalDefine.GetPopupPrefab("Popup_GuildMarkSelect_Free");
		var ob = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
		
		var target = ob.GetComponent<cUIGuildMarkSelect>();
		target.SelectCallback = (index) =>
		{
			this.MakeGuildIconIndex = index;
			this.BuildMakeUI_GuildIcon();
		};
	}
	
	/// <summary>
	/// Saves the guild description, Master only. GuildInfo is queued before the save, so the saved
	/// text is written into the detail after the refetch and then shown by BuildInfoUI, which runs
	/// whether or not the chain succeeded.
	/// </summary>
	public void OnGuildDescription()
	{
		bool isMaster = GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master;

		if(!isMaster)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_DESCRIPTION_RIGHT_DESC"));
		}
		else
		{
			if(string.IsNullOrEmpty(ManageDescription.value))
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_DESCRIPTION_EMPTY"));
				return;
			}

			if(DataBadWordChat.hasBadWord(ManageDescription.value))
			{
				Popup.Show(DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
				return;
			}
			
			int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
			string description = ManageDescription.value;
			
			ScreenLock.Instance.LockWithoutImg();
			Protocol.OnFinish = 
			delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();
				BuildInfoUI();
			};
			
			Protocol.GuildInfo(myGuildNo, new tNetworkReceiver(this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
			Protocol.GuildDescriptionSet(myGuildNo, description, new tNetworkReceiver(this, this.ResultGuildDescriptionSet, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	/// <summary>
	/// Sends a paid guild message after a confirm that shows the cost from the detail info. Bad
	/// words are checked before emptiness, so an empty message gets the empty notice only if it
	/// passes the word check.
	/// </summary>
	public void OnGuildMessage()
	{
		if(GlobalData.Instance.UserInfo.mGuildNo <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_DROP_OUT")).clickOk = delegate()
			{
				BuildUI();
			};
			return;
		}
		
		if(DataBadWordChat.hasBadWord(ManageGuildMessage.value))
		{
			Popup.Show(DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
			return;
		}
		
		if(string.IsNullOrEmpty(ManageGuildMessage.value))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_MESSAGE_EMPTY"));
			return;
		}

		string title = DataString.Get("UI_POPUP_GUILD_SEND_MESSAGE_TITLE");
		string message = DataString.Get("UI_POPUP_GUILD_SEND_MESSAGE_ASK", new object[]{ "<>MONEY<>", GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.send_guild_message_cost });
		Popup popup = Popup.Show(title, message, Popup.Type.YESNO );
		popup.clickOk = delegate()
		{
			int myGuildNo = GlobalData.Instance.UserInfo.mGuildNo;
			string msg = ManageGuildMessage.value;
			
			ScreenLock.Instance.LockNetwork();	
			Protocol.OnFinish = 
			delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();
				if (is_success)
				{
					// On success the input is cleared and the manage tab is shown again.
					ManageGuildMessage.value = string.Empty;
					SetTab(3);
				}
			};
			
			Protocol.SendGuildMessage(myGuildNo, msg, new tNetworkReceiver(this, this.ResultGuildMessage, cNetworkManager.ERetryType.ForceRetry));	
		};
	}
	
	/// <summary>
	/// Updates the player's gold from current_gold after the message cost is charged.
	/// </summary>
	private void ResultGuildMessage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;				
				
				GlobalData.Instance.UserInfo.mGold = (int)json["current_gold"];
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// UIInput.current is the field that fired the submit. An empty query goes back to the
	/// recommended list; any other text searches and fills the same scroll view.
	/// </summary>
	public void OnGuildSearchSubmit()
	{
		string search = UIInput.current.value;
		
		if(  string.IsNullOrEmpty(search) )
		{
			OnRecommendRefresh();
		}
		else
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = 
			delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();
				if (is_success)
				{
					BuildGuildSearchList();
				}
			};
			Protocol.GuildSearch(search, new tNetworkReceiver(this, this.ResultGuildSearch, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	/// <summary>
	/// Replaces GuildSearchList with the search results.
	/// </summary>
	private void ResultGuildSearch(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				GlobalData.Instance.GuildDataInfo.GuildSearchList = new GuildSearchList();
				GlobalData.Instance.GuildDataInfo.GuildSearchList.Build(res.ResultJson);
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	void OnGuildBattleButton()
	{
		SceneChanger.LoadLevel("GuildBattleTeamLobby");
	}

	void OnGuildRaidButton()
	{
		SceneChanger.LoadLevel("GuildRaidSelect");
	}
	
	void OnSiegeButton()
	{
		Popup.Show(DataString.Get("UI_ALERT_IS_UPDATE_GUILD_WAR"));
	}
	
	void OnGuildMissionButton()
	{
		Popup.Show(DataString.Get("UI_ALERT_IS_UPDATE_GUILD_MISSION"));
	}
	
	void OnMakeWeaponButton()
	{
		var popup = LocalDefine.GetPopupPrefab("Popup_WeaponMake");
		var ob = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
	}
	
	void OnShowAttendanceRewardInfo()
	{
		var popup = LocalDefine.GetPopupPrefab("Popup_Guild_Reward_Info");
		var ob = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);

		var target = ob.GetComponent<cGuildAttendanceRewardInfo>();
		target.SetData(GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.level);
	}

	/// <summary>
	/// The reward flag value 1 shows the already-received notice and 9 shows the cannot-receive
	/// notice. Any other value requests the reward and then refetches guild info so the flag
	/// updates.
	/// </summary>
	void OnAttendanceRewardReceive()
	{
		if (GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.is_received_today_attendance_reward == 1)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_ALREADY_RECEIVE_ATTENDANCE_REWARD"));
			return;
		}
		else if (GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.is_received_today_attendance_reward == 9)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_GUILD_NOT_RECEIVE_ATTENDANCE_REWARD"));
			return;
		}
		else
		{
			int myGuildNo = GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no;

			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = 
			delegate (bool is_success)
			{
				ScreenLock.Instance.UnLock();
			};
			
			Protocol.ReceiveGuildAttendanceReward( new tNetworkReceiver(this, this.ResultReceiveGuildAttendanceReward, cNetworkManager.ERetryType.ForceRetry) );
			Protocol.GuildInfo(myGuildNo, new tNetworkReceiver(this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	/// <summary>
	/// Refetches the player's guild and rebuilds the lobby when the screen resumes. It does nothing
	/// if the skip flag is armed (which it clears) or another scene is current; with no guild, only
	/// the base resume runs.
	/// </summary>
	public override void onResume ()
	{
		if (this.mIsSkipOnResume == true)
		{
			this.mIsSkipOnResume = false;
			return;
		}
		//CreateFinished 보다 onResume이 빠르다 -_-

		if (SceneChanger.CurrentScene != "GuildLobby")
		{
			return ;
		}

		base.onResume();

		if(GlobalData.Instance.UserInfo.mGuildNo > 0)
		{
			// Panels are hidden until the refetch finishes. BuildUI then runs whether or not it
			// succeeded and re-shows one tab.
			for(int i=0; i<Parents.Length; i++)
			{	
				Parents[i].SetActive(false);
			}

			int myGuildNo = GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no;
			ScreenLock.Instance.LockWithoutImg();
			Protocol.OnFinish = 
				delegate(bool is_success)
				{
					ScreenLock.Instance.UnLock();
					
					BuildUI();
				};
			Protocol.GuildInfo(myGuildNo, new tNetworkReceiver(this, this.ResultGuildInfo, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	/// <summary>
	/// Loads the player's hire soldier list and only opens the registration popup after it
	/// succeeds.
	/// </summary>
	private void OnRegisterHireSoldierButton()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = 
			delegate(bool is_success)
			{
				ScreenLock.Instance.UnLock();

				if(is_success)
				{
					var popup = LocalDefine.GetPopupPrefab("Popup_Mercenary");
					var ob = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup);
					
					var target = ob.GetComponent<cUIPopupNewLandRegisterHireSoldier>();
					target.SetData();
				}
			};
		Protocol.NewLandGetMyHireSoldierList(new tNetworkReceiver(this, this.ResultGetMyHireSoldierList, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void ResultGetMyHireSoldierList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
			case 200:
			{
				LitJson.JsonData json = res.ResultJson;
				
				cNewLandManager.Instance.BuildMyHireSoldierList(json);
				
				next_step_callback(1);
				break;
			}
			default:
			{
				if (res.is_global_error)
				{
					next_step_callback(0);
				}
				else
				{
					Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).
						clickOk = delegate()
						{
							next_step_callback(0);
						};
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Four sort entries are given, each bound to a callback that reorders mGuildMemberList and
	/// redraws the view.
	/// </summary>
	private void BuildSortMenu()
	{
		cUISortMenu.tSortData[] datas = {
			new cUISortMenu.tSortData(DataString.Get("UI_TEXT_CONTRIBUTE"), this.SortMenuContribute),
			new cUISortMenu.tSortData(DataString.Get("UI_TEXT_CONNECT_TIME"), this.SortMenuConnectTime),
			new cUISortMenu.tSortData(DataString.Get("UI_TEXT_GUILD_GRADE"), this.SortMenuGuildGrade),
			new cUISortMenu.tSortData(DataString.Get("UI_TEXT_LEVEL"), this.SortMenuLevel),
		};
		this.MemberSortMenu.MakeMenu(datas, 2);
	}

	/// <summary>
	/// Each sort callback sorts the shared list with the chosen comparer and direction, then
	/// rebinds the scroll view to the new order.
	/// </summary>
	private void SortMenuContribute(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		this.mGuildMemberList.Sort(new CompareContribute(align));
		this.MakeGuildMemberScrollView();
	}
	
	private void SortMenuConnectTime(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		this.mGuildMemberList.Sort(new CompareConnectTime(align));
		this.MakeGuildMemberScrollView();
	}
	
	private void SortMenuGuildGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		this.mGuildMemberList.Sort(new CompareGuildGrade(align));
		this.MakeGuildMemberScrollView();
	}
	
	private void SortMenuLevel(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		this.mGuildMemberList.Sort(new CompareLevel(align));
		this.MakeGuildMemberScrollView();
	}

	/// <summary>
	/// Notice navigation is shown only outside the tutorial.
	/// </summary>
	public override void CreateFinished ()
	{
		base.CreateFinished ();

		if(cTutorialManager.Instance.IsTutorial() == false)
		{
			cNoticeNavigationManager.Instance.ShowNoticeNavigationByCheckNoti();
		}
	}

	/// <summary>
	/// Compares two members by one key, then breaks ties by nickname. Both steps pass through
	/// ParseAlign, so the direction applies to the tie-break as well.
	/// </summary>
	public abstract class CompareBase : System.Collections.Generic.IComparer<GuildMemberList.List>
	{
		private cUISortMenu.EAlign mAlign = cUISortMenu.EAlign.Ascending;
		
		public CompareBase(cUISortMenu.EAlign align)
		{
			this.mAlign = align;
		}
		
		protected abstract int CompareImpl(GuildMemberList.List s1, GuildMemberList.List s2);
		
		/// <summary>
		/// Ascending keeps the raw comparison; Descending flips its sign. With weekly_point 300
		/// against 500, CompareTo gives -1, and Descending turns it into 1, so 500 sorts first. An
		/// unrecognised direction keeps the raw value.
		/// </summary>
		protected int ParseAlign(int ret)
		{
			switch (this.mAlign)
			{
				case cUISortMenu.EAlign.Ascending:
				{
					return ret;
				}
				case cUISortMenu.EAlign.Descending:
				{
					if (ret < 0)
						return 1;
					else if (ret > 0)
						return -1;
					return 0;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Only a non-zero key result is final; a tie falls through to the nickname comparison.
		/// </summary>
		public int Compare(GuildMemberList.List s1, GuildMemberList.List s2)
		{
			int ret = this.CompareImpl(s1, s2);
			if (ret != 0) 
				return ret;
			return this.DefaultCompare(s1, s2);
		}
		
		protected int DefaultCompare(GuildMemberList.List s1, GuildMemberList.List s2)
		{
			return this.ParseAlign(s1.nick_name.CompareTo(s2.nick_name));
		}
	}
	
	public class CompareContribute : CompareBase
	{
		public CompareContribute(cUISortMenu.EAlign align) : base(align)
		{
		}
		
		/// <summary>
		/// Contribution is weekly_point.
		/// </summary>
		protected override int CompareImpl(GuildMemberList.List s1, GuildMemberList.List s2)
		{
			return this.ParseAlign(s1.weekly_point.CompareTo(s2.weekly_point));
		}
	}
	
	public class CompareConnectTime : CompareBase
	{
		public CompareConnectTime(cUISortMenu.EAlign align) : base(align)
		{
		}
		
		protected override int CompareImpl(GuildMemberList.List s1, GuildMemberList.List s2)
		{
			return this.ParseAlign(s1.last_connect_time.CompareTo(s2.last_connect_time));
		}
	}
	
	public class CompareGuildGrade : CompareBase
	{
		public CompareGuildGrade(cUISortMenu.EAlign align) : base(align)
		{
		}
		
		/// <summary>
		/// Grades are compared as their enum integer values, so the order follows the enum's
		/// numbering.
		/// </summary>
		protected override int CompareImpl(GuildMemberList.List s1, GuildMemberList.List s2)
		{
			return this.ParseAlign(((int) s1.GetGrade()).CompareTo((int) s2.GetGrade()));
		}
	}
	
	public class CompareLevel : CompareBase
	{
		public CompareLevel(cUISortMenu.EAlign align) : base(align)
		{
		}
		
		/// <summary>
		/// Compares members by level.
		/// </summary>
		protected override int CompareImpl(GuildMemberList.List s1, GuildMemberList.List s2)
		{
			return this.ParseAlign(s1.level.CompareTo(s2.level));
		}
	}
}

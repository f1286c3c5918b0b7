/*
 * Shows a popup with guild and guild-member rankings for this week or last week, plus the player's
 * own standing and the reward tiers. SetTab records the chosen ranking kind (mState) and week
 * (mTimes), switches the visible layers, locks the screen and sends a ranking request. The
 * matching Result handler stores the reply's JSON in GuildRankingManager and reports success or
 * failure. The Protocol.OnFinish callback set just before the request then fills the scroll view
 * from the manager's lists and refreshes the labels. Awake loads the reward tables once, and the
 * icon choice for this week's view uses them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIGuildRanking : PopupBase
{
	private const string Sprite_gold = "icon_guild_ranking_00";

	private const string Sprite_silver = "icon_guild_ranking_01";

	private const string Sprite_bronze = "icon_guild_ranking_02";

	private const string Sprite_other = "icon_guild_ranking_03";

	/// <summary>
	/// reward_info_no keys into RewardStartRank and RewardEndRank. They pick the rank icon for the
	/// player's guild and are tested in S, A, B, C order.
	/// </summary>
	private const int Guild_S = 80001;

	private const int Guild_A = 80002;

	private const int Guild_B = 80003;

	private const int Guild_C = 80004;

	/// <summary>
	/// reward_info_no keys for the member ranking. They are used the same way as the Guild_ keys
	/// but for the player's own rank inside the guild.
	/// </summary>
	private const int Member_S = 80101;

	private const int Member_A = 80102;

	private const int Member_B = 80103;

	private const int Member_C = 80104;

	/// <summary>
	/// Group numbers passed to ToListWithGroupNo in Awake. They split the ranking reward table into
	/// guild rows and member rows.
	/// </summary>
	private const int GuildReward_group_no = 100;

	private const int MemberReward_group_no = 101;

	private const string ColorCode_gold = "<fbfb54>";

	private const string ColorCode_silver = "<bce9ff>";

	private const string ColorCode_bronze = "<ffb900>";

	private const string ColorCode_other = "<e6e6e6>";

	public cUIRankingInfo RankingReward;

	public GameObject mTopInfoObject;

	public UIWidget mLastWeekRankLayer;

	public UIWidget mThisWeekRankLayer;

	public GameObject mRankingInfoLayer;

	public UIToggle mGuildToggle;

	public UIToggle mMemberToggle;

	public UIDraggablePanel2 mThisWeek_Guild_ScrollView;

	public UIDraggablePanel2 mLastWeek_Guild_ScrollView;

	public UIDraggablePanel2 mThisWeek_Member_ScrollView;

	public UIDraggablePanel2 mLastWeek_Member_ScrollView;

	public UILabel mGuildLabel;

	public UILabel mLastWeekMyLabel;

	public UILabel mLastRankTwenty;

	public UILabel mLastRankOther;

	public GameObject mHourNoti;

	public UILabel mRankScore;

	public UIGrid mRewardGrid;

	public GameObject mRewardObj;

	public Animation LayerAni;

	/// <summary>
	/// Guild reward rows loaded once in Awake. SetMyRankRewardList draws one grid row for each of
	/// them.
	/// </summary>
	private List<DataFormRankingRewardInfo> GuildRewardInfo;

	private List<DataFormRankingRewardInfo> MemberRewardInfo;

	/// <summary>
	/// Reward row instances made by SetMyRankRewardList. It destroys and rebuilds them on every
	/// call.
	/// </summary>
	private List<GameObject> mRewardList;

	/// <summary>
	/// Current tab on each axis, kept so that each toggle handler can change one axis and keep the
	/// other.
	/// </summary>
	private cUIGuildRanking.eSTATE mState;

	private cUIGuildRanking.eTIMES mTimes;

	/// <summary>
	/// Maps reward_info_no to target_start_ranking for both guild and member rows in one
	/// dictionary. Dictionary.Add throws on a repeated key, so reward_info_no must be unique across
	/// both groups.
	/// </summary>
	private Dictionary<int, int> RewardStartRank;

	private Dictionary<int, int> RewardEndRank;

	/// <summary>
	/// Scroll views whose content fits stop dragging. The reward tables are read once here, so
	/// later changes to GameData are not seen until the popup is created again.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		this.mThisWeek_Guild_ScrollView.disableDragIfFits = true;
		this.mLastWeek_Guild_ScrollView.disableDragIfFits = true;
		this.mThisWeek_Member_ScrollView.disableDragIfFits = true;
		this.mLastWeek_Member_ScrollView.disableDragIfFits = true;
		this.mRewardList = new List<GameObject>();
		this.RewardStartRank = new Dictionary<int, int>();
		this.RewardEndRank = new Dictionary<int, int>();
		this.GuildRewardInfo = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(GuildReward_group_no);
		this.MemberRewardInfo = GameData.Instance.mRankingRewardInfo.ToListWithGroupNo(MemberReward_group_no);
		for (int i = 0; i < this.GuildRewardInfo.Count; i++)
		{
			this.RewardStartRank.Add(this.GuildRewardInfo[i].reward_info_no, this.GuildRewardInfo[i].target_start_ranking);
			this.RewardEndRank.Add(this.GuildRewardInfo[i].reward_info_no, this.GuildRewardInfo[i].target_end_ranking);
		}
		for (int i = 0; i < this.MemberRewardInfo.Count; i++)
		{
			this.RewardStartRank.Add(this.MemberRewardInfo[i].reward_info_no, this.MemberRewardInfo[i].target_start_ranking);
			this.RewardEndRank.Add(this.MemberRewardInfo[i].reward_info_no, this.MemberRewardInfo[i].target_end_ranking);
		}
	}

	/// <summary>
	/// Builds the top currency bar (HONOR and AP) under mTopInfoObject each time the popup is
	/// enabled, then resets its scale to one.
	/// </summary>
	private void OnEnable()
	{
		GameObject topBar = Util.makeTopAdd(this.mTopInfoObject, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		topBar.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Runs every frame. Once the this-week layer's alpha drops below 0.1 while it is active, the
	/// layer is deactivated. SetTab sets alpha back to 1 before it shows the layer again.
	/// </summary>
	private void Update()
	{
		if (this.mThisWeekRankLayer.alpha < 0.1f && this.mThisWeekRankLayer.gameObject.activeSelf)
		{
			this.mThisWeekRankLayer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opening entry point. It always starts on the guild ranking for this week.
	/// </summary>
	public void BuildUI()
	{
		this.SetTab(cUIGuildRanking.eSTATE.Guild, cUIGuildRanking.eTIMES.This);
	}

	/// <summary>
	/// Each toggle handler changes one axis of the tab and keeps the other from mState or mTimes.
	/// </summary>
	private void OnMemberRanking()
	{
		this.SetTab(cUIGuildRanking.eSTATE.Member, this.mTimes);
	}

	private void OnGuildRanking()
	{
		this.SetTab(cUIGuildRanking.eSTATE.Guild, this.mTimes);
	}

	private void OnHidePastMenuButton()
	{
		this.SetTab(this.mState, cUIGuildRanking.eTIMES.This);
	}

	private void OnShowPastMenuButton()
	{
		this.SetTab(this.mState, cUIGuildRanking.eTIMES.Last);
	}

	private void doClose()
	{
		this.ClosePopup();
	}

	/// <summary>
	/// Sets both axes, then picks one of four paths: guild or member, this week or last week. Each
	/// path locks the screen, sets Protocol.OnFinish to build the matching scroll view, and sends
	/// the request. OnFinish is assigned again on every call, so it always holds the builder for
	/// the latest tab. The week goes to the server as (int)mTimes, so This sends 1 and Last sends
	/// 2.
	/// </summary>
	private void SetTab(cUIGuildRanking.eSTATE _state, cUIGuildRanking.eTIMES _time)
	{
		this.mState = _state;
		this.mTimes = _time;
		if (this.mTimes == cUIGuildRanking.eTIMES.This)
		{
			// Both alphas go back to 1 so that Update does not hide a layer that is still faded
			// from an earlier animation.
			this.mThisWeekRankLayer.alpha = 1f;
			this.mLastWeekRankLayer.alpha = 1f;
			this.mLastWeekRankLayer.gameObject.SetActive(false);
			this.mThisWeekRankLayer.gameObject.SetActive(true);
			if (this.mState == cUIGuildRanking.eSTATE.Guild)
			{
				this.mHourNoti.SetActive(true);
				this.mThisWeek_Guild_ScrollView.gameObject.SetActive(true);
				this.mThisWeek_Member_ScrollView.gameObject.SetActive(false);
				// In this-week mode the layer animation is disabled and stopped, so any partly
				// played fade stays at the alpha set above.
				this.LayerAni.enabled = false;
				this.LayerAni.Stop();
				// The lock is paired with the UnLock at the start of OnFinish. A failed request
				// runs only that first UnLock and builds nothing.
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = delegate(bool is_success)
				{
					ScreenLock.Instance.UnLock();
					if (is_success)
					{
						ScreenLock.Instance.UnLock();
						this.MakeThisRankGuildScrollView();
					}
				};
				// Guild and member requests use ForceRetry. The result handler differs only in
				// which manager list it fills.
				Protocol.GetGuildRanking((int)this.mTimes, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultGetGuildRanking), cNetworkManager.ERetryType.ForceRetry, string.Empty));
			}
			else
			{
				this.mHourNoti.SetActive(false);
				this.mThisWeek_Guild_ScrollView.gameObject.SetActive(false);
				this.mThisWeek_Member_ScrollView.gameObject.SetActive(true);
				this.LayerAni.enabled = false;
				this.LayerAni.Stop();
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = delegate(bool is_success)
				{
					ScreenLock.Instance.UnLock();
					if (is_success)
					{
						ScreenLock.Instance.UnLock();
						this.MakeThisRankMemberScrollView();
					}
				};
				Protocol.GetGuildMemberRanking((int)this.mTimes, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultGetMemberRanking), cNetworkManager.ERetryType.ForceRetry, string.Empty));
			}
		}
		else
		{
			this.mThisWeekRankLayer.alpha = 1f;
			this.mLastWeekRankLayer.alpha = 1f;
			this.mLastWeekRankLayer.gameObject.SetActive(true);
			// Last-week mode leaves the this-week layer active and plays LayerAni. The this-week
			// layer is only switched off by Update, once its alpha falls below 0.1.
			this.LayerAni.enabled = true;
			this.LayerAni.Play();
			if (this.mState == cUIGuildRanking.eSTATE.Guild)
			{
				// The hour notice is shown only for guild rankings, in both weeks.
				this.mHourNoti.SetActive(true);
				this.mLastWeek_Guild_ScrollView.gameObject.SetActive(true);
				this.mLastWeek_Member_ScrollView.gameObject.SetActive(false);
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = delegate(bool is_success)
				{
					ScreenLock.Instance.UnLock();
					if (is_success)
					{
						ScreenLock.Instance.UnLock();
						this.MakeLastRankGuildScrollView();
					}
				};
				// Same request as the this-week guild path, but mTimes is now 2.
				// ResultGetGuildLastRanking stores the reply as past data.
				Protocol.GetGuildRanking((int)this.mTimes, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultGetGuildLastRanking), cNetworkManager.ERetryType.ForceRetry, string.Empty));
			}
			else
			{
				this.mHourNoti.SetActive(false);
				this.mLastWeek_Guild_ScrollView.gameObject.SetActive(false);
				this.mLastWeek_Member_ScrollView.gameObject.SetActive(true);
				ScreenLock.Instance.LockNetwork();
				Protocol.OnFinish = delegate(bool is_success)
				{
					ScreenLock.Instance.UnLock();
					if (is_success)
					{
						ScreenLock.Instance.UnLock();
						this.MakeLastRankMemberScrollView();
					}
				};
				Protocol.GetGuildMemberRanking((int)this.mTimes, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultGetMemberLastRanking), cNetworkManager.ERetryType.ForceRetry, string.Empty));
			}
		}
	}

	/// <summary>
	/// Sets the list header. For last week it also fills the player's past rank and points. In
	/// this-week mode only mGuildLabel changes.
	/// </summary>
	private void SetMyRankListTitleInfo()
	{
		if (this.mTimes == cUIGuildRanking.eTIMES.This)
		{
			if (this.mState == cUIGuildRanking.eSTATE.Guild)
			{
				this.mGuildLabel.text = DataString.Get("UI_LABEL_FILTER_GUILD");
			}
			else
			{
				this.mGuildLabel.text = DataString.Get("UI_TEXT_GUILD_LOBBY_GUILD_MEMBER");
			}
		}
		else
		{
			// These stay 0 when there is no past member entry for the player, so the labels then
			// show "0".
			int pastRank = 0;
			int pastRankPoint = 0;
			if (this.mState == cUIGuildRanking.eSTATE.Guild)
			{
				this.mGuildLabel.text = DataString.Get("UI_LABEL_FILTER_GUILD");
				this.mLastWeekMyLabel.text = DataString.Get("UI_TEXT_RAID_RANKING_MYGUILD_INFO");
				pastRank = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_PastMyGuildRank;
				pastRankPoint = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_PastMyGuildRankPoint;
			}
			else
			{
				this.mGuildLabel.text = DataString.Get("UI_TEXT_GUILD_LOBBY_GUILD_MEMBER");
				this.mLastWeekMyLabel.text = DataString.Get("UI_TEXT_RAID_RANKING_MY_INFO");
				cGuildRankingData myPastRankInGuildData = GlobalData.Instance.GuildDataInfo.GuildRankingManager.GetMyPastRankInGuildData();
				if (myPastRankInGuildData != null)
				{
					pastRank = myPastRankInGuildData.rank;
					pastRankPoint = myPastRankInGuildData.rank_point;
				}
			}
			// The past rank always goes into the mLastRankTwenty label, and mLastRankOther stays
			// hidden whatever the rank value is.
			this.mLastRankOther.gameObject.SetActive(false);
			this.mLastRankTwenty.gameObject.SetActive(true);
			this.mLastRankTwenty.text = pastRank.ToString();
			this.mRankScore.text = pastRankPoint.ToString();
		}
	}

	/// <summary>
	/// Fills the reward panel with my and rival rank, level, points and name for the current tab. A
	/// null entry clears those labels, and the icon is hidden only for "my" data.
	/// </summary>
	private void SetMyRankRewardLayerInfo()
	{
		if (this.mState == cUIGuildRanking.eSTATE.Guild)
		{
			this.RankingReward.RootTitle.text = DataString.Get("UI_LABEL_FILTER_GUILD");
			this.RankingReward.MyTitle.text = DataString.Get("UI_TEXT_MYGUILD_RANKING");
			this.RankingReward.RivalTitle.text = DataString.Get("UI_TEXT_RIVALGUILD_RANKING");
			this.RankingReward.RewardTitle.text = DataString.Get("UI_TEXT_GUILD_REWARD");
			if (GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentMyGuildRank == null)
			{
				this.RankingReward.MyRanking.text = string.Empty;
				this.RankingReward.MyLevel.text = string.Empty;
				this.RankingReward.MyPoint.text = string.Empty;
				this.RankingReward.MyName.text = string.Empty;
				this.RankingReward.MyRankIcon.gameObject.SetActive(false);
			}
			else
			{
				int rank = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentMyGuildRank.rank;
				this.RankingReward.MyRanking.text = DataString.Get("UI_TEXT_RANK", new object[]
				{
					"<>RANK<>",
					rank
				});
				this.RankingReward.MyLevel.text = LocalDefine.GetConcatString(new object[]
				{
					"Lv.",
					GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentMyGuildRank.level
				});
				this.RankingReward.MyPoint.text = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentMyGuildRank.rank_point.ToString();
				this.RankingReward.MyName.text = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentMyGuildRank.name;
				this.RankingReward.MyRankIcon.gameObject.SetActive(true);
				// The rank is checked against each tier's inclusive start and end, in order. For
				// example, if S covers 1–3 and A covers 4–10, rank 7 fails S, matches A and gets
				// the second sprite. C has no upper bound. A rank outside every range keeps the
				// sprite from the last call. A key missing from the loaded table makes the indexer
				// throw.
				if (this.RewardStartRank[Guild_S] <= rank && rank <= this.RewardEndRank[Guild_S])
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_00";
				}
				else if (this.RewardStartRank[Guild_A] <= rank && rank <= this.RewardEndRank[Guild_A])
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_01";
				}
				else if (this.RewardStartRank[Guild_B] <= rank && rank <= this.RewardEndRank[Guild_B])
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_02";
				}
				else if (this.RewardStartRank[Guild_C] <= rank)
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_03";
				}
			}
			// The rival entry gets no icon and uses the same text format as the player's own
			// entry.
			if (GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentRivalGuildRank == null)
			{
				this.RankingReward.RivalRanking.text = string.Empty;
				this.RankingReward.RivalLevel.text = string.Empty;
				this.RankingReward.RivalPoint.text = string.Empty;
				this.RankingReward.RivalName.text = string.Empty;
			}
			else
			{
				int rivalRank = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentRivalGuildRank.rank;
				this.RankingReward.RivalRanking.text = DataString.Get("UI_TEXT_RANK", new object[]
				{
					"<>RANK<>",
					rivalRank
				});
				this.RankingReward.RivalLevel.text = LocalDefine.GetConcatString(new object[]
				{
					"Lv.",
					GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentRivalGuildRank.level
				});
				this.RankingReward.RivalPoint.text = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentRivalGuildRank.rank_point.ToString();
				this.RankingReward.RivalName.text = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_CurrentRivalGuildRank.name;
			}
		}
		else
		{
			this.RankingReward.RootTitle.text = DataString.Get("UI_TEXT_GUILD_LOBBY_GUILD_MEMBER");
			this.RankingReward.MyTitle.text = DataString.Get("UI_TEXT_MY_RANKING");
			this.RankingReward.RivalTitle.text = DataString.Get("UI_TEXT_RIVAL_RANKING");
			this.RankingReward.RewardTitle.text = DataString.Get("UI_TEXT_MEMBER_REWARD");
			cGuildRankingData myCurrentRankInGuildData = GlobalData.Instance.GuildDataInfo.GuildRankingManager.GetMyCurrentRankInGuildData();
			if (myCurrentRankInGuildData == null)
			{
				this.RankingReward.MyRanking.text = string.Empty;
				this.RankingReward.MyLevel.text = string.Empty;
				this.RankingReward.MyPoint.text = string.Empty;
				this.RankingReward.MyName.text = string.Empty;
				this.RankingReward.MyRankIcon.gameObject.SetActive(false);
			}
			else
			{
				this.RankingReward.MyRanking.text = DataString.Get("UI_TEXT_RANK", new object[]
				{
					"<>RANK<>",
					myCurrentRankInGuildData.rank
				});
				this.RankingReward.MyLevel.text = LocalDefine.GetConcatString(new object[]
				{
					"Lv.",
					myCurrentRankInGuildData.level
				});
				this.RankingReward.MyPoint.text = myCurrentRankInGuildData.rank_point.ToString();
				this.RankingReward.MyName.text = myCurrentRankInGuildData.name;
				this.RankingReward.MyRankIcon.gameObject.SetActive(true);
				// Same inclusive tier test as the guild case, using the Member_ keys and the
				// player's rank inside the guild.
				if (this.RewardStartRank[Member_S] <= myCurrentRankInGuildData.rank && myCurrentRankInGuildData.rank <= this.RewardEndRank[Member_S])
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_00";
				}
				else if (this.RewardStartRank[Member_A] <= myCurrentRankInGuildData.rank && myCurrentRankInGuildData.rank <= this.RewardEndRank[Member_A])
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_01";
				}
				else if (this.RewardStartRank[Member_B] <= myCurrentRankInGuildData.rank && myCurrentRankInGuildData.rank <= this.RewardEndRank[Member_B])
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_02";
				}
				else if (this.RewardStartRank[Member_C] <= myCurrentRankInGuildData.rank)
				{
					this.RankingReward.MyRankIcon.spriteName = "icon_guild_ranking_03";
				}
			}
			// The local variable is reused here to hold the rival's data.
			myCurrentRankInGuildData = GlobalData.Instance.GuildDataInfo.GuildRankingManager.GetRivalCurrentRankInGuildData();
			if (myCurrentRankInGuildData == null)
			{
				this.RankingReward.RivalRanking.text = string.Empty;
				this.RankingReward.RivalLevel.text = string.Empty;
				this.RankingReward.RivalPoint.text = string.Empty;
				this.RankingReward.RivalName.text = string.Empty;
			}
			else
			{
				this.RankingReward.RivalRanking.text = DataString.Get("UI_TEXT_RANK", new object[]
				{
					"<>RANK<>",
					myCurrentRankInGuildData.rank
				});
				this.RankingReward.RivalLevel.text = LocalDefine.GetConcatString(new object[]
				{
					"Lv.",
					myCurrentRankInGuildData.level
				});
				this.RankingReward.RivalPoint.text = myCurrentRankInGuildData.rank_point.ToString();
				this.RankingReward.RivalName.text = myCurrentRankInGuildData.name;
			}
		}
	}

	/// <summary>
	/// Rebuilds the reward grid for the current tab. Old rows are destroyed in reverse, the list is
	/// cleared, and the grid is repositioned so that the empty state is laid out.
	/// </summary>
	private void SetMyRankRewardList()
	{
		if (this.mRewardList.Count > 0)
		{
			for (int i = this.mRewardList.Count - 1; i >= 0; i--)
			{
				UnityEngine.Object.DestroyImmediate(this.mRewardList[i]);
			}
		}
		this.mRewardList.Clear();
		this.mRewardGrid.Reposition();
		if (this.mState == cUIGuildRanking.eSTATE.Guild)
		{
			// A null table leaves the grid empty and returns before the second Reposition. The
			// first call has already laid out the empty grid.
			if (this.GuildRewardInfo == null)
			{
				return;
			}
			for (int i = 0; i < this.GuildRewardInfo.Count; i++)
			{
				// Each row is a child copy of the mRewardObj prefab. SetData gets the table row
				// and its index.
				GameObject rewardRow = NGUITools.AddChild(this.mRewardGrid.gameObject, this.mRewardObj);
				cUIGuildRewardItemInfo rewardItem = rewardRow.GetComponent<cUIGuildRewardItemInfo>();
				rewardItem.SetData(this.GuildRewardInfo[i], i);
				this.mRewardList.Add(rewardItem.gameObject);
			}
		}
		else
		{
			if (this.MemberRewardInfo == null)
			{
				return;
			}
			for (int i = 0; i < this.MemberRewardInfo.Count; i++)
			{
				GameObject rewardRow = NGUITools.AddChild(this.mRewardGrid.gameObject, this.mRewardObj);
				cUIGuildRewardItemInfo rewardItem = rewardRow.GetComponent<cUIGuildRewardItemInfo>();
				rewardItem.SetData(this.MemberRewardInfo[i], i);
				this.mRewardList.Add(rewardItem.gameObject);
			}
		}
		this.mRewardGrid.Reposition();
	}

	/// <summary>
	/// Handles this week's guild ranking reply. Status 200 stores the JSON through
	/// BuildCurrentGuildRankinfo and passes 1 to the queue. A global error passes 0 at once. Any
	/// other error shows a popup and passes 0 only after OK is pressed.
	/// </summary>
	private void ResultGetGuildRanking(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
			};
		}
		else
		{
			GlobalData.Instance.GuildDataInfo.GuildRankingManager.BuildCurrentGuildRankinfo(res.ResultJson);
			next_step_callback(1);
		}
	}

	/// <summary>
	/// Same flow as ResultGetGuildRanking, but the reply is stored as last week's guild ranking.
	/// </summary>
	private void ResultGetGuildLastRanking(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
			};
		}
		else
		{
			GlobalData.Instance.GuildDataInfo.GuildRankingManager.BuildPastGuildRankinfo(res.ResultJson);
			next_step_callback(1);
		}
	}

	/// <summary>
	/// Same flow, but the reply is stored as this week's member ranking.
	/// </summary>
	private void ResultGetMemberRanking(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
			};
		}
		else
		{
			GlobalData.Instance.GuildDataInfo.GuildRankingManager.BuildCurrentMemberRankinfo(res.ResultJson);
			next_step_callback(1);
		}
	}

	/// <summary>
	/// Same flow, but the reply is stored as last week's member ranking.
	/// </summary>
	private void ResultGetMemberLastRanking(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}
			Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			popup.clickOk = delegate
			{
				next_step_callback(0);
			};
		}
		else
		{
			GlobalData.Instance.GuildDataInfo.GuildRankingManager.BuildPastMemberRankinfo(res.ResultJson);
			next_step_callback(1);
		}
	}

	/// <summary>
	/// Builds this week's guild list from the manager. Init gets the row count and a delegate that
	/// copies row index into a list item as it is shown. If the list is null, the old rows stay but
	/// the header, reward panel and reward grid are still refreshed.
	/// </summary>
	private void MakeThisRankGuildScrollView()
	{
		List<cGuildRankingData> mThisWeek = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_listCurrentGuildRanking;
		if (mThisWeek != null)
		{
			this.mThisWeek_Guild_ScrollView.RemoveAll();
			this.mThisWeek_Guild_ScrollView.Init(mThisWeek.Count, delegate(UIListItem item, int index)
			{
				cGuildBattleGuildRankList.GuildRankData _data = new cGuildBattleGuildRankList.GuildRankData();
				_data.rank = mThisWeek[index].rank;
				// The shared ranking entry keeps its id in check_no. Guild rows use it as
				// guild_no, and member rows use it as user_no.
				_data.guild_no = mThisWeek[index].check_no;
				_data.guild_name = mThisWeek[index].name;
				_data.guild_level = mThisWeek[index].level;
				_data.guild_icon = mThisWeek[index].icon;
				_data.master_nick_name = string.Empty;
				_data.score = mThisWeek[index].rank_point;
				cUIGuildBattleGuildRankListItem guildRow = item.Target.GetComponent<cUIGuildBattleGuildRankListItem>();
				guildRow.SetData(_data);
			});
			// Scroll ratio 0 and ResetPosition return the view to its start after the rows change.
			this.mThisWeek_Guild_ScrollView.ScrollRatio = 0f;
			this.mThisWeek_Guild_ScrollView.ResetPosition();
		}
		this.SetMyRankListTitleInfo();
		this.SetMyRankRewardLayerInfo();
		this.SetMyRankRewardList();
	}

	/// <summary>
	/// Last week's guild list. Only the header is refreshed afterwards, so the reward panel and
	/// reward grid keep their contents from the last this-week build.
	/// </summary>
	private void MakeLastRankGuildScrollView()
	{
		List<cGuildRankingData> mLastWeek = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_listPastGuildRanking;
		if (mLastWeek != null)
		{
			this.mLastWeek_Guild_ScrollView.RemoveAll();
			this.mLastWeek_Guild_ScrollView.Init(mLastWeek.Count, delegate(UIListItem item, int index)
			{
				cGuildBattleGuildRankList.GuildRankData _data = new cGuildBattleGuildRankList.GuildRankData();
				_data.rank = mLastWeek[index].rank;
				_data.guild_no = mLastWeek[index].check_no;
				_data.guild_name = mLastWeek[index].name;
				_data.guild_level = mLastWeek[index].level;
				_data.guild_icon = mLastWeek[index].icon;
				_data.master_nick_name = string.Empty;
				_data.score = mLastWeek[index].rank_point;
				cUIGuildBattleGuildRankListItem guildRow = item.Target.GetComponent<cUIGuildBattleGuildRankListItem>();
				guildRow.SetData(_data);
			});
			this.mLastWeek_Guild_ScrollView.ScrollRatio = 0f;
			this.mLastWeek_Guild_ScrollView.ResetPosition();
		}
		this.SetMyRankListTitleInfo();
	}

	/// <summary>
	/// This week's member list uses the raid user row item. Leader mercenary and costume ids are
	/// copied along with the rank, score and name.
	/// </summary>
	private void MakeThisRankMemberScrollView()
	{
		List<cGuildRankingData> mThisWeek = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_listCurrentMemberRanking;
		if (mThisWeek != null)
		{
			this.mThisWeek_Member_ScrollView.RemoveAll();
			this.mThisWeek_Member_ScrollView.Init(mThisWeek.Count, delegate(UIListItem item, int index)
			{
				cBattleRankInfo rankInfo = new cBattleRankInfo();
				rankInfo.rank = mThisWeek[index].rank;
				rankInfo.user_no = mThisWeek[index].check_no;
				rankInfo.nickname = mThisWeek[index].name;
				rankInfo.level = mThisWeek[index].level;
				rankInfo.score = mThisWeek[index].rank_point;
				rankInfo.leader_mercenary_info_no = mThisWeek[index].leader_info;
				rankInfo.leader_costume_info_no = mThisWeek[index].leader_costume_info_no;
				cUIGuildRaidUserRankListItem memberRow = item.Target.GetComponent<cUIGuildRaidUserRankListItem>();
				memberRow.SetData(rankInfo);
			});
			this.mThisWeek_Member_ScrollView.ScrollRatio = 0f;
			this.mThisWeek_Member_ScrollView.ResetPosition();
		}
		this.SetMyRankListTitleInfo();
		this.SetMyRankRewardLayerInfo();
		this.SetMyRankRewardList();
	}

	/// <summary>
	/// Last week's member list. Like the guild version, it refreshes only the header.
	/// </summary>
	private void MakeLastRankMemberScrollView()
	{
		List<cGuildRankingData> mLastWeek = GlobalData.Instance.GuildDataInfo.GuildRankingManager.m_listPastMemberRanking;
		if (mLastWeek != null)
		{
			this.mLastWeek_Member_ScrollView.RemoveAll();
			this.mLastWeek_Member_ScrollView.Init(mLastWeek.Count, delegate(UIListItem item, int index)
			{
				cBattleRankInfo rankInfo = new cBattleRankInfo();
				rankInfo.rank = mLastWeek[index].rank;
				rankInfo.user_no = mLastWeek[index].check_no;
				rankInfo.nickname = mLastWeek[index].name;
				rankInfo.level = mLastWeek[index].level;
				rankInfo.score = mLastWeek[index].rank_point;
				rankInfo.leader_mercenary_info_no = mLastWeek[index].leader_info;
				rankInfo.leader_costume_info_no = mLastWeek[index].leader_costume_info_no;
				cUIGuildRaidUserRankListItem memberRow = item.Target.GetComponent<cUIGuildRaidUserRankListItem>();
				memberRow.SetData(rankInfo);
			});
			this.mLastWeek_Member_ScrollView.ScrollRatio = 0f;
			this.mLastWeek_Member_ScrollView.ResetPosition();
		}
		this.SetMyRankListTitleInfo();
	}

	/// <summary>
	/// The week selector. Its numeric value is sent in the ranking request: This is 1 and Last is
	/// 2.
	/// </summary>
	private enum eTIMES
	{
		This = 1,
		Last
	}

	/// <summary>
	/// Which ranking is shown: guild rankings or member rankings inside the guild.
	/// </summary>
	private enum eSTATE
	{
		Guild = 1,
		Member
	}
}

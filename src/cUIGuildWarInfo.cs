/*---------------------------------------------------------------------------------------*/
using UnityEngine;
using System.Collections.Generic;
using LitJson;
/*---------------------------------------------------------------------------------------*/


/*---------------------------------------------------------------------------------------*/
public class cUIGuildWarInfo : MonoBehaviour
{
	public UISprite Icon;
	public UILabel CastleName;
	public UILabel Grade;
	public UILabel RemainTime;
	public UIProgressBar RemainTimeBar;
	public UILabel SelectedGuildCount;
	public UILabel LastTopGuildName;

	public UILabel InfoCastleName;
	public UISprite InfoStarGrade;

	public UIButton SelectButton;
	public UILabel SelectButtonText;
	public GameObject mTopInfoObject;


	void Awake()
	{

	}

	void Start ()
	{
		// Sets up the top bar with the two currency types before the castle details are drawn.
		Util.makeTopAdd( mTopInfoObject, MoneyCostType.GUILD_SHOP_POINT, true, true, MoneyCostType.AP );

		BuildUI();
	}

	/// <summary>
	/// Refreshes the countdown every frame, because the remaining time depends on the current
	/// clock.
	/// </summary>
	void Update ()
	{
		UpdateTime();
	}

	/// <summary>
	/// Draws the castle stored in GuildWarInfo.SiegeInfoNo, which cUIGuildWarCastle.OnCastleSelect
	/// writes, from its siege data and the shared castle info.
	/// </summary>
	private void BuildUI()
	{
		int guild_count = GlobalData.Instance.GuildDataInfo.GuildWarInfo.CastleInfo.guild_count;
		DataFormSiegeInfo CurrentSiegeDataFrom = GameData.Instance.mSiegeInfo.Get(GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo);

		InfoCastleName.text = CurrentSiegeDataFrom.siege_name;
		InfoStarGrade.spriteName = GetStar(CurrentSiegeDataFrom.grade);
		InfoStarGrade.MakePixelPerfect();
		// The icon sprite name ends in the grade, so grade 2 gives
		// "cs_guild_suppression_classI_icon2".
		Icon.spriteName = "cs_guild_suppression_classI_icon" + CurrentSiegeDataFrom.grade;
		CastleName.text = CurrentSiegeDataFrom.siege_name;
		Grade.text = CurrentSiegeDataFrom.grade + DataString.Get("UI_LABEL_HERO_ALIGN_GRADE");

		UpdateTime();

		SelectedGuildCount.text = guild_count + DataString.Get("UI_LABEL_GUILD");
		// A last-week top guild number of 0 selects a localized string instead of the stored guild
		// name.
		LastTopGuildName.text = GlobalData.Instance.GuildDataInfo.GuildWarInfo.CastleInfo.last_week_top_guild_no == 0 ?
			DataString.Get("UI_STAGE_INFO_NEED_NOTHING") :
				GlobalData.Instance.GuildDataInfo.GuildWarInfo.CastleInfo.last_week_top_guild_name;

		UpdateJoinButton();
	}

	/// <summary>
	/// The button is enabled only when the viewed castle differs from the guild's selected one and
	/// the player's grade is Master. On the selected castle it is disabled and shows the
	/// already-joined text.
	/// </summary>
	private void UpdateJoinButton()
	{
		int detail_info_siege_info_no = GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo;
		int my_guild_siege_info_no = GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo;

		if (my_guild_siege_info_no != detail_info_siege_info_no)
		{
			if (GlobalData.Instance.GuildDataInfo.MyGuildInfo.GetGrade() == EGuildGrade.Master)
			{
				SelectButton.isEnabled = true;
				SelectButtonText.text = DataString.Get("UI_TEXT_GUILDWAR_JOIN");
			}
			else
			{
				SelectButton.isEnabled = false;
				SelectButtonText.text = DataString.Get("UI_TEXT_GUILDWAR_JOIN");
			}
		}
		else
		{
			SelectButton.isEnabled = false;
			SelectButtonText.text = DataString.Get("UI_TEXT_GUILDWAR_ALREADY_JOIN");
		}
	}

	private void UpdateTime()
	{
		// Seconds left until siege_start_dt, clamped at zero. A start of 1000 and a current time
		// of 400 give 600, and once the start has passed the value stays 0.
		RemainTime.text = UIUtil.GetTimeStringCustom(Mathf.Max(0, GlobalData.Instance.GuildDataInfo.GuildWarInfo.TopRankList.siege_start_dt - cTime.Now_Unix), 3, string.Empty);
	}

	private string GetStar(int grade)
	{
		switch (grade)
		{
			case 1:
			return "cs_guild_suppression_class_1_big";
			case 2:
			return "cs_guild_suppression_class_2_big";
			default:
			return "cs_guild_suppression_class_3_big";
		}
	}
	
	void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}

	void OnWarSelectButton()
	{
		ScreenLock.Instance.LockNetwork();
		// Set before sending. On success the join button is redrawn against the updated selection.
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			if (is_success)
			{
				UpdateJoinButton();
			}
		};
		// Registers the player's guild for the castle currently being viewed.
		Protocol.GuildWarSelect(GlobalData.Instance.GuildDataInfo.MyGuildInfo.guild_no, 
							GlobalData.Instance.GuildDataInfo.GuildWarInfo.SiegeInfoNo,
		                        new tNetworkReceiver(this, ResultGuildWarSelect, cNetworkManager.ERetryType.ForceRetry));
	}

	void ResultGuildWarSelect( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int Status = res.Status;
		if(Status != 200)
		{
			if( res.is_global_error )
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader( DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg( res), Popup.Type.OK ).clickOk = () =>
				{
					next_step_callback(0);
				};
			}
			return;
		}

		// Stores the server's siege number as the guild's selection, which UpdateJoinButton then
		// compares with the viewed castle.
		GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo = (int)res.ResultJson["siege_info_no"];
		next_step_callback(1);
	}

	/// <summary>
	/// Opens the shared reward popup with rewards looked up by the guild's selected siege number
	/// rather than the viewed one.
	/// </summary>
	void OnRewardInfoButton()
	{
		GameObject prefabRewardInfo = LocalDefine.GetPopupPrefab("Popup_FriendRaidRewardInfo");
		GameObject objRewardInfo = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefabRewardInfo);
		cUIFriendRaidRewardInfo infoRewardInfo = objRewardInfo.GetComponent<cUIFriendRaidRewardInfo>();
		List<DataFormSiegeRewardInfo> list = GameData.Instance.mSiegeRewardInfo.GetWithSiegeInfo(GlobalData.Instance.GuildDataInfo.GuildWarInfo.SelectedSiegeInfoNo);
		infoRewardInfo.SetTitle(string.Format(DataString.Get("UI_TEXT_REWARD_TITLE"), DataString.Get("UI_TEXT_GUILD_BATTLE")));
		infoRewardInfo.SetDataForSiegeInfo(list);
	}
}

/*
 * A popup that offers to summon the current guild raid boss at once for guild points. SetData
 * stores its argument and draws the boss name, level, difficulty text and face, plus the owned and
 * required guild points, all read from shared GlobalData. DoSummonRaidBoss first checks the points
 * locally, then locks the screen and sends the summon request. A successful reply updates the
 * guild's gp, and the finish handler unlocks the screen and loads the GuildRaidTeamLobby scene.
 */
using System;
using UnityEngine;
using LitJson;

public class cUIGlobalRaidSummon : PopupBase
{
	public UILabel SummonDesc;
	public UISprite Face;
	public UILabel OwnGuildPoint;
	public UILabel CostPoint;

	private cGuildRaidBossListAllInfo mData;

	public void SetData(cGuildRaidBossListAllInfo data)
	{
		mData = data;
		UpdateUI();
	}

	private void UpdateUI()
	{
		cRaidBossInfo boss_data = GlobalData.Instance.RaidInfo.CurrentRaid;
		DataFormHero form = GameData.Instance.mHugeBoss.GetHero(boss_data.boss_info_no);

		string modify_name_data = HangulJongsungChecker.Get(form.mRealName, EHangulJongsungChecker.Eul_Reul);		
		SummonDesc.text = LocalDefine.GetConcatString("<ff0000>", form.mRealName, "(Lv", boss_data.boss_level,
			" ", LocalDefine.GetEasyOrHardGuildBossString(boss_data.boss_info_no), ")<->", modify_name_data, " ", DataString.Get("UI_GUILD_BOSS_SUMMON_INFO") );

		Face.spriteName = LocalDefine.GetConcatString("cs_guild_raid_", form.avaid, "_big.png");
		// Both point values are formatted with thousands separators, e.g. 12345 as "12,345".
		OwnGuildPoint.text = GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp.ToString("#,##0");
		CostPoint.text = LocalDefine.GetConcatString("<13ff00>", DataString.Get("UI_GUILD_POINT"), "<->  ", boss_data.need_point.ToString("#,##0"));
	}

	private bool IsSummonBoss()
	{
		// Equal points are enough: gp 500 against need_point 500 passes. Only a shortfall shows
		// the lack notice and stops the summon.
		if (GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp < GlobalData.Instance.RaidInfo.CurrentRaid.need_point)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_GUILD_POINT_LACK"));
			return false;
		}

		return true;
	}

	public void DoSummonRaidBoss()
	{
		if (IsSummonBoss() == false)
		{
			return;
		}

		int guild_raid_boss_seq = GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq;

		ScreenLock.Instance.LockNetwork();
		// The handler is set before sending so the screen lock is released whatever the outcome;
		// only success moves on to the team lobby.
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			if (is_success == true)
			{
				CheckBossOpenState(true);
			}
		};
		Protocol.GuildRaidBossSummonImmediately(guild_raid_boss_seq, new tNetworkReceiver(this, ResultGuildRaidBossSummonImmediately, cNetworkManager.ERetryType.ForceRetry));
	}

	private void ResultGuildRaidBossSummonImmediately(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () => { next_step_callback(0); };
		}
		else
		{
			JsonData value = res.ResultJson;
			// The gp returned by the server replaces the local value, so the next IsSummonBoss
			// check uses the updated figure.
			GlobalData.Instance.GuildDataInfo.MyGuildDetailInfo.gp = (int)value["gp"];

			next_step_callback(1);
		}
	}

	private void CheckBossOpenState(bool is_immediately)
	{
		// Only an immediate summon changes scene; false does nothing.
		if (is_immediately == true)
		{
			SceneChanger.LoadLevel("GuildRaidTeamLobby");
		}
	}

	public override void ClosePopup()
	{
		base.ClosePopup();
	}
}

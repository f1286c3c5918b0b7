/*
 * Shows one PvP battle-history entry from the player's side and can start its replay. SetData
 * works out whether the player was the attacker. UpdateUI then takes the opponent's icon and name,
 * the player's rank and the win flag from the matching side. OnReplayView claims the entry as the
 * current history, checks its battle version, sets up the damage meter, random seed and replay
 * core type, and gives this object to a simulate controller.
 */
using UnityEngine;
using System;
using System.Text;

public class cUIPVPHistoryListItem : cUIScrollListBase
{
	//対戦成績
	public UILabel Time;

	//勝利と敗北に分かつためのテキスト１
	public UILabel Desc1;
	
	//勝利と敗北に分かつためのテキスト２
	public UILabel Desc2;

	//アイコンの親
	public UITexture Icon;
	
	//勝利の時のオブジェクト
	public GameObject Win;
	//敗北の時のオブジェクト
	public GameObject Lose;
	
	private cBattleHistoryInfo mInfo;
	
	// ユーザーが攻撃側かどうか
	bool bUserAttacker = true;
	
	public void SetData(cBattleHistoryInfo info)
	{
		if(info == null)
			return;
		
		mInfo = info;
		
		// Any entry whose attacker is not the logged-in user is treated as a defence.
		if(info.attack_user_no == GlobalData.Instance.UserInfo.mUserNo)
		{
			bUserAttacker = true;
		}
		else
		{
			bUserAttacker = false;
		}
		
		UpdateUI();
	}
	
	private void UpdateUI()
	{
		DataFormHero dfh = null;
		
		string name;
		int pvp_rank;
		bool win;
		
		if(bUserAttacker)
		{
			dfh = cDataUtil.GetDataFormHero(mInfo.defense_leader_mercenary_info_no);
			
			// The level and name are joined before formatting, so level 12 gives "LV.12 " followed
			// by the opponent's name.
			name = string.Format("LV.{0}", mInfo.defense_user_level + " " + mInfo.defense_user_name);
			pvp_rank = mInfo.pvp_attack_user_rank;
			// A result of 1 is a win for the attacker and 2 a win for the defender; any other
			// value counts as a loss on either side.
			win = (mInfo.result == 1);
		}
		else
		{
			dfh = cDataUtil.GetDataFormHero(mInfo.attack_leader_mercenary_info_no);
			
			name = string.Format("LV.{0}", mInfo.attack_user_level + " " + mInfo.attack_user_name);
			
			pvp_rank = mInfo.pvp_defense_user_rank;
			win = (mInfo.result == 2);
		}
		
		if(dfh != null)
		{
			Icon.mainTexture = Util.getFaceTex(dfh, 0);
		}
		
		Time.text = mInfo.GetTimeString();
		
		string res = string.Empty;
		string ud = string.Empty;
		StringBuilder sb = new StringBuilder();
		
		if(win)
		{
			sb.Append("<ff0000>");
			sb.Append( DataString.Get("UI_LABEL_WIN") );
			sb.Append( "<->" );
			res = sb.ToString();
			
			ud = DataString.Get("UI_LABEL_PVP_UP");
			Win.SetActive(true);
			Lose.SetActive(false);
			
			// Desc2 shows the rank-change line (DESC3 with the rank and up or down text) when the
			// player attacked and won, or defended and lost; otherwise it shows DESC4.
			if(bUserAttacker)
			{
				Desc1.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC1", new object[] { "<>LVNICK<>", name, "<>RES<>", res });
				Desc2.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC3", new object[] { "<>RANK<>", pvp_rank, "<>RES<>", ud });
			}
			else
			{
				Desc1.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC2", new object[] { "<>LVNICK<>", name, "<>RES<>", res });
				Desc2.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC4");
			}
		}
		else
		{
			sb.Append("<ffff00>");
			sb.Append( DataString.Get("UI_LABEL_DEFEAT") );
			sb.Append( "<->" );
			res = sb.ToString();
			
			ud = DataString.Get("UI_LABEL_PVP_DOWN");
			Win.SetActive(false);
			Lose.SetActive(true);
			
			if(bUserAttacker)
			{
				Desc1.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC1", new object[] { "<>LVNICK<>", name, "<>RES<>", res });
				Desc2.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC4");
			}
			else
			{
				Desc1.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC2", new object[] { "<>LVNICK<>", name, "<>RES<>", res });
				Desc2.text = DataString.Get("UI_LABEL_PVP_HISTORY_DESC3", new object[] { "<>RANK<>", pvp_rank, "<>RES<>", ud });
			}
		}
	}
	
	// リプレイ表示
	void OnReplayView()
	{
		// A replay already in progress, marked by CurrentHistory being set, blocks starting
		// another.
		if(GlobalData.Instance.CurrentHistory != null)
			return;
		
		GlobalData.Instance.CurrentHistory = mInfo;
		float lastVersionBattle = GlobalData.Instance.CurrentHistory.GetCurrentVersion();
		float currentVersionBattle = GlobalData.Instance.BattleSimulateVersion;
		// On a version mismatch, a notice is shown and CurrentHistory is cleared so that a later
		// replay can start.
		if(GlobalData.Instance.CurrentHistory == null || lastVersionBattle != currentVersionBattle)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_REPLAY_DONTSHOW_MESSAGE"), Popup.Type.OK);
			GlobalData.Instance.CurrentHistory = null;
			return;
		}
		
		SetDamageMeterUserInfo(mInfo);
		// Seeds the battle random generator with the entry's stored seed before the simulation
		// runs.
		cBattleRandom.SetRandomSeed(mInfo.random_seed);
		
		GlobalData.Instance.CoreType = ECoreType.Replay;
		
		cBattleSimulateController simulateController = new cBattleSimulateController();
		// Caution
		// このオブジェクト自身にコルーチン掛けしてるので
		// FinishSimulateで自殺してはいけない（２重ロード発電します）
		simulateController.CreateBattleReplayData(
				this.gameObject,
				new SimulateFinish(FinishSimulate),
				false);	
				
	}
	
	private void SetDamageMeterUserInfo(cBattleHistoryInfo history_info)
	{
		cDamageMeterManager.Instance.AttackerInfo.Build(
														history_info.attack_user_level,
														history_info.attack_user_name);
		
		cDamageMeterManager.Instance.DefenderInfo.Build(
														history_info.defense_user_level,
														history_info.defense_user_name);		
	}
	
	private void FinishSimulate()
	{
		// Runs when the simulation finishes and loads the normal battle scene.
		SceneChanger.LoadLevelPPL("BattleNormal");
	}
}

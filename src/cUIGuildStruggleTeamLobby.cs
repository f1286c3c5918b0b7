/*
 * Runs the guild struggle attack lobby popup. Start loads the saved attack party into the hero
 * management controller and shows the action point cost. The start button checks the party and
 * guild level, then opens the friend choice popup. When that popup reports a battle start, the
 * code checks that the space is playable, saves the party, runs a battle simulation and asks the
 * server to start the struggle before loading the battle scene. SetData must supply the castle
 * space first, because every later query reads its castle and space numbers.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIGuildStruggleTeamLobby : PopupBase
{
	//--------------------------------------------------------
	// member variable
	//--------------------------------------------------------
	public GameObject					mTopInfoObject	=	null;
	public cUIHeroManagementController	HeroManagementController	=	null;
	public cGuildStruggleTeamLobbyInfo	GuildStruggleTeamLobbyInfo	=	null;
	public UILabel						NeedAP						=	null;
	/// <summary>
	/// Always GuildStruggle, because Start assigns CoreType just before copying it. onResume writes
	/// it back, so the core type is restored whenever this popup resumes.
	/// </summary>
	private ECoreType					mOriginalCoreType			= ECoreType.None;

	/// <summary>
	/// Null until SetData runs. OnStartButton, EnterBattle and RequestSimulateData all dereference
	/// it.
	/// </summary>
	private DataFormGuildCastleSpaceInfo	mCastleSpaceInfoData	=	null;

	//------------------------------------------------------------
	// util method
	//------------------------------------------------------------
	public override void Start()
	{
		base.Start();
		Util.makeTopAdd(mTopInfoObject, MoneyCostType.OKSAE_POINT, true, true, MoneyCostType.STRUGGLE_BATTLE_AP);

		GlobalData.Instance.CoreType = ECoreType.GuildStruggle;
		mOriginalCoreType = GlobalData.Instance.CoreType;
		ManagementSetData();
		GuildStruggleTeamLobbyInfoSetData();

		SetNeedAP();

		// The screen stays locked without an image until the WaitFrameDrop callback runs. That
		// callback unlocks the screen and only then signals CreateFinished.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(delegate ()
		{
			ScreenLock.Instance.UnLock();
			CreateFinished();
		});
	}

	public void SetData(DataFormGuildCastleSpaceInfo castle_space_info_data)
	{
		mCastleSpaceInfoData	=	castle_space_info_data;
	}

	private void SetNeedAP()
	{
		// Shows the cost as a negative number: a NeedAP of 3 becomes "-3".
		NeedAP.text		= LocalDefine.GetConcatString(new object[] { "-", GlobalData.Instance.NeedAP });
	}

	//------------------------------------------------------------
	// inherited method
	//------------------------------------------------------------
	public override void Update()
	{
		base.Update();
	}
	//------------------------------------------------------------
	// local method
	//------------------------------------------------------------
	void ManagementSetData()
	{
		// Builds one attack group from the party held in cGuildStruggleManager and passes it to
		// the controller along with every owned hero. onResume reruns this, so the controller
		// always reflects that party.
		Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]> group_data				= new Dictionary<cUIHeroManagementController.tHeroManagementGroupData.EType, cUIHeroManagementController.tHeroManagementGroupData[]>();
		List<tStruggleMercenaryData> info															= cGuildStruggleManager.Instance.MyAttackParty.hero_list;

		// Five slots, each -1 when empty. A hero's slot_no indexes this array directly, so it must
		// lie between 0 and 4 or the assignment throws.
		int[] attack_mercenary_no_array																= new int[5] { -1, -1, -1, -1, -1 };
		// Stays -1 when no hero has is_leader equal to 1. If several heroes do, the last one in
		// the list wins.
		int attack_leader_mercenary_no																= -1;
		int attack_talent_section																	= cGuildStruggleManager.Instance.MyAttackParty.TalentSection;

		// A null hero_list leaves every slot empty instead of failing.
		if (info != null)
		{
			for (int i = 0; i < info.Count; i++)
			{
				attack_mercenary_no_array[info[i].slot_no]											= info[i].mercenary_no;
				if (info[i].is_leader == 1)
					attack_leader_mercenary_no														= info[i].mercenary_no;
			}
		}

		cUIHeroManagementController.tHeroManagementGroupData	attack_data = new cUIHeroManagementController.tHeroManagementGroupData(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack, 999, attack_mercenary_no_array, attack_leader_mercenary_no, attack_talent_section);

		group_data.Add(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack, new cUIHeroManagementController.tHeroManagementGroupData[] { attack_data });

		List<cHeroInfo>	herolist	= GlobalData.Instance.UserInfo.GetAllHeros();
		// Only the GuildStruggle_Attack group is supplied, and it is selected at index 0.
		HeroManagementController.SetData(cUIHeroManagementController.tHeroManagementGroupData.EType.GuildStruggle_Attack, 0, group_data, herolist);
	}

	void GuildStruggleTeamLobbyInfoSetData()
	{
		GuildStruggleTeamLobbyInfo.SetData();
	}

	//------------------------------------------------------------
	// button click method
	//------------------------------------------------------------

	void OnStartButton()
	{
		// Reads the party stored in cGuildStruggleManager. If it is null or empty, a notice is
		// shown and nothing else happens.
		if (cGuildStruggleManager.Instance.MyAttackParty.hero_list == null || cGuildStruggleManager.Instance.MyAttackParty.hero_list.Count <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_NEED_TEAM"));
			return;
		}

		// Dereferences mCastleSpaceInfoData, so SetData must already have run. If no castle record
		// is found, the guild level check is skipped.
		DataFormGuildCastleInfo castle_info_data = GameData.Instance.mGuildCastleInfo.Get(mCastleSpaceInfoData.castle_info_no);
		if (castle_info_data != null)
		{
			int guild_level = GlobalData.Instance.UserInfo.mGuildLevel;
			// Both bounds are inclusive. With start 5 and end 10, levels 5 through 10 pass, while
			// 4 or 11 show the notice with both bounds filled in.
			if (guild_level < castle_info_data.start_guild_level || guild_level > castle_info_data.end_guild_level)
			{
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_CANT_START_BATTLE_BY_GUILD_LEVEL",
					new object[] { "<>START_LEVEL<>", castle_info_data.start_guild_level, "<>END_LEVEL<>", castle_info_data.end_guild_level }));
				return;
			}
		}

		GlobalData.Instance.CoreType = ECoreType.GuildStruggle;

		// Clears any selected guild weapon before the friend choice popup opens.
		if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
		{
			GlobalData.Instance.GuildDataInfo.SelectedWeapon = null;
		}

		GameObject cs_friend_popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommandFriendChoice");
		GameObject cs_friend_popup_object = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, cs_friend_popup_prefab);

		cCommandFriendChoice cs_friend_popup = cs_friend_popup_object.GetComponent<cCommandFriendChoice>();
		cs_friend_popup.SetDataWithGuildStruggle();

		LocalDefine.WaitFrameDropWithTweenAutoTouchLock(cs_friend_popup_object, cs_friend_popup);

		// The popup hands in its own failure callback. EnterBattle calls it when the server
		// reports the space as unplayable.
		cs_friend_popup.BattleStartCallback = delegate (cCommandFriendChoice.delegateBattleStartButton failed_callback)
		{
			EnterBattle(failed_callback);
		};
	}

	/// <summary>
	/// Asks the server whether the space can be attacked. Success continues to LoadStartMenu.
	/// DontPlay calls the failure callback, if one was given, and shows the protection notice. Any
	/// other result does nothing here.
	/// </summary>
	void EnterBattle(cCommandFriendChoice.delegateBattleStartButton failed_callback)
	{
		cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleGiveUpList(mCastleSpaceInfoData.castle_info_no, mCastleSpaceInfoData.space_num,
			delegate (cGuildStruggleQuery.EResult result)
		{
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				GlobalData.Instance.CoreType = ECoreType.GuildStruggle;

				LoadStartMenu();
			}
			else if (result == cGuildStruggleQuery.EResult.DontPlay)
			{
				if (failed_callback != null)
				{
					failed_callback();
				}
				Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_GUILD_STRUGGLE_THIS_SPACE_PROTECTION"));
			}
		});
	}

	void doBack()
	{
		SceneChanger.LoadLevelPrev();
	}

	/// <summary>
	/// Saves the controller's current slots locally before opening the hero management screen, so
	/// the arrangement is kept.
	/// </summary>
	void OnTeamBatchButton()
	{
		HeroManagementController.SavePartyLocal(HeroManagementController.GetResultDataArray());

		cUIHeroManagement.MakeHeroManagementByGuildStruggleAttack();
	}

	//------------------------------------------------------------
	void LoadStartMenu()
	{
		// The pre-battle steps run in order: save the party, hand the enemy's battle info JSON to
		// BattleStartData, fill the damage meter names, then build the simulation.
		HeroManagementController.SavePartyLocal(HeroManagementController.GetResultDataArray());

		LocalDefine.BattleStartData = cGuildStruggleManager.Instance.EnemyInfo.battle_info_json;

		SetDamageMeterUserInfo();

		CreateSimulateData();
	}

	void CreateSimulateData()
	{
		List<cHeroInfo> attack_heroes = cGuildStruggleManager.Instance.MyAttackParty.GetAttackHeroList();
		cBattleSimulateController guild_struggle_simulate_base = new cBattleSimulateController();
		// RequestSimulateData is passed as the completion callback, so the start query is sent
		// only after the simulation data exists.
		guild_struggle_simulate_base.CreateBattleSimulateData(gameObject, attack_heroes, RequestSimulateData, true);
	}


	/// <summary>
	/// Sends the simulated outcome to the server along with the castle, space and defender. On
	/// success, a win first refreshes the player's own struggle info and loads BattleNormal only if
	/// that also succeeds. A loss loads BattleNormal at once. A failed start query leaves the lobby
	/// as it is.
	/// </summary>
	void RequestSimulateData()
	{
		int castle_info_no = mCastleSpaceInfoData.castle_info_no;
		int space_num = mCastleSpaceInfoData.space_num;
		int defender_user_no = cGuildStruggleManager.Instance.EnemyInfo.user_no;
		// Captured by the closure below, so the value sent to the server and the value branched on
		// are the same.
		bool is_win = GlobalData.Instance.BattleSimulateDataManager.IsUserWin;
		
		cGuildStruggleManager.Instance.FuncQuery.QueryStartGuildStruggle(castle_info_no, space_num, defender_user_no, is_win, delegate (cGuildStruggleQuery.EResult result)
		{
			if (result == cGuildStruggleQuery.EResult.Success)
			{
				if (is_win)
				{
					cGuildStruggleManager.Instance.FuncQuery.QueryGuildStruggleMyInfo(delegate (cGuildStruggleQuery.EResult result2)
					{
						if (result2 == cGuildStruggleQuery.EResult.Success)
						{
							SceneChanger.LoadLevelPPL("BattleNormal");
						}
					});
				}
				else
				{
					SceneChanger.LoadLevelPPL("BattleNormal");
				}
			}
		});
	}

	void SetDamageMeterUserInfo()
	{
		int attacker_level = GlobalData.Instance.UserInfo.LordInfo.Level;
		string attacker_nickname = GlobalData.Instance.UserInfo.mNick;
		cDamageMeterManager.Instance.AttackerInfo.Build(attacker_level, attacker_nickname);

		tGuildStruggleEnemyInfo enemy_info = cGuildStruggleManager.Instance.EnemyInfo;
		// A user_no of zero or below means no player holds the space. The defender is then shown
		// at level 0 under a generic localized label.
		if (enemy_info.user_no <= 0)
		{
			cDamageMeterManager.Instance.DefenderInfo.Build(0, DataString.Get("UI_TEXT_GUILD_STRUGGLE_DEFFENDER"));
		}
		else
		{
			cDamageMeterManager.Instance.DefenderInfo.Build(enemy_info.user_level, enemy_info.nick_name);
		}
	}

	void OnLordTalent()
	{
		cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.LordTalent);
	}

	/// <summary>
	/// Restores the core type saved in Start, rebuilds the attack group from cGuildStruggleManager
	/// and redraws the controller UI.
	/// </summary>
	protected override void onResume ()
	{
		base.onResume ();

		GlobalData.Instance.CoreType = mOriginalCoreType;
		ManagementSetData();
		HeroManagementController.BuildUI();
	}
}

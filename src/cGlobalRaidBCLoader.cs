/*
 * Runs a global raid battle against one shared boss whose health is kept on the server. While the
 * fight runs, Update reports the player's collected damage every 10 seconds of battle time through
 * QueryAddDamage. ResultAddDamage compares the boss HP that was sent with the server's reply and
 * keeps the difference in mFriendDamage, which FriendDamage later takes off the boss. When either
 * side falls or the play-time limit runs out, a defeat coroutine sends a last report without boss
 * update and waits up to five real seconds for it. It then requests the player's rank and shows
 * the result popup; mQueryCallback and mIsQueryFinished link that last report to the wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

using seltanex.BattleAnimation;

public class cGlobalRaidBCLoader : cBattleControllerLoader
{
	/**
	 * delegate
	 */
	private delegate void QueryDelegate();
	
	/**
	 * private
	 */
	private float mLastQueryTime = 0.0f;
	/// <summary>
	/// Set only by the defeat coroutines and run once after the next damage report returns or is
	/// skipped, then cleared.
	/// </summary>
	private QueryDelegate mQueryCallback;
	
	/// <summary>
	/// Local boss HP at the moment of the last report; the server's boss_hp is subtracted from it
	/// to find damage dealt by others.
	/// </summary>
	private long mSendBossHP = 0;
	/// <summary>
	/// Damage batch sent in the last report; on success it is added to TotalDamage, on failure it
	/// is put back into Damage.
	/// </summary>
	private long mSendDamage = 0;
	/// <summary>
	/// Pending HP loss from other players; FriendDamage applies it and resets it to zero.
	/// </summary>
	private long mFriendDamage = 0;
	/// <summary>
	/// The last report sets this false, which stops periodic reports in Update and stops that reply
	/// from setting friend damage.
	/// </summary>
	private bool mUpdateBoss = true;
	/// <summary>
	/// Stays true outside the last report; defeat coroutines clear it and QueryBattleComplete sets
	/// it again.
	/// </summary>
	private bool mIsQueryFinished = true;
	
	
	private void Awake()
	{
		mLastQueryTime = 0;
	}
	
	private void Update()
	{
		// With mLastQueryTime at 0, the first report goes out once ElapseTime passes 10, then
		// about every 10 seconds from the frame that sent the previous one.
		if(mUpdateBoss && mLastQueryTime + 10.0f < cBattleTimer.ElapseTime)
		{
			mLastQueryTime = cBattleTimer.ElapseTime;
			QueryAddDamage(true);
		}
	}
	

	protected override string GetUIScene()
	{
		return "BattleUIGlobalRaid";
	}
	
	protected override bool GetBattleAutoMode()
	{
		// Any stored value other than 1, including the default 0 when nothing is stored, means
		// auto mode is off.
		return cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1;
	}

	public override void AllLoadGameResources() {
		CreateSummonHero();
		LoadGameResources();
	}

	
	/**
	 * 맵 전부 로드
	 */
	public override IEnumerator LoadMap()
	{
		string mapName =  GlobalData.Instance.RaidInfo.CurrentRaid.map_name;
		// A null or empty map name falls back to a built-in default; GetLoadMapData applies the
		// same fallback so both return the same map.
		if(mapName == null || mapName.Length <= 0)
		{
			mapName = "Boss_netherworld_01";
		}
		// The boss number is passed to the map loader as its extra data.
		int attr 		= GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
		
		View.BattleMapManager = new cBattleMapManager(Controller);
		return View.BattleMapManager.LoadMap(mapName, attr);
	}
	
	public override void GetLoadMapData(ref string mapName, ref int additionalData)
	{
		mapName = GlobalData.Instance.RaidInfo.CurrentRaid.map_name;
		if(mapName == null || mapName.Length <= 0)
		{
			mapName = "Boss_netherworld_01";
		}
		additionalData = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
	}
	
	protected void WriteItemInfo(JsonWriter writer)
	{
		// The array always has six entries: the selected weapon's item_info_no, or 0 when none is
		// selected, then five zeros.
		writer.WritePropertyName("items");
		writer.WriteArrayStart();
		{
			if(GlobalData.Instance.GuildDataInfo.SelectedWeapon != null)
				writer.Write(GlobalData.Instance.GuildDataInfo.SelectedWeapon.item_info_no);
			else
				writer.Write(0);
			
			for(int i=0; i<5; ++i)
				writer.Write(0);
		}
		writer.WriteArrayEnd();
	}
	
	
	protected int[] GetPartyInfo()
	{
		// Six slots; the first five start at -1 for empty and the last at 0. Own heroes fill the
		// slot from GetHeroPositionBySequence, friend heroes are skipped, and a later hero in the
		// list overwrites an earlier one in the same slot.
		int[] place = new int[6]{-1, -1, -1, -1, -1, 0};
		cGlobalPlacement.Instance.setGroupInfo(cPlacementGroupManager.Instance.getCurrentGroupInfo());
		List<cBattleLocationInfo> locations = cGlobalPlacement.Instance.GetLocations();
		for(int i=0; i<locations.Count; ++i)
		{
			if(locations[i].Hero.IsFriend)
				continue;
			
			int placeIdx = LocalDefine.GetHeroPositionBySequence(locations[i].i, locations[i].j);
			place[placeIdx] = locations[i].Hero.hero_no;
		}
		return place;
	}
	
	
	// 전투 셋팅
	protected override void InitBattle()
	{
		Core.EnemyTeam.ClearHeros();

		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		MetaData.ClearBattleReward();

		JsonData resultData = LocalDefine.BattleStartData;
		
		// Seeded from the server's last_attack_cnt so reports continue its count; QueryAddDamage
		// sends QueryCount + 1.
		GlobalData.Instance.DamageInfo.QueryCount = (int)resultData["last_attack_cnt"];
		SetBoss(resultData);
	}

	
	private void SetBoss(JsonData data)
	{
		int[] positionIndex = LocalDefine.PositionIndex;
		int boss_info_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
		// Index 2 selects the third entry of PositionIndex; an entry v gives column v % 3 and row
		// v / 3, so 4 becomes (1, 1).
		int i = 2;
		cHeroInfo bossInfo = new cHeroInfo(-1, GameData.Instance.mHugeBoss.GetHero(boss_info_no));
		bossInfo.Init();
		bossInfo.SetDefaultSkillLevel();
		bossInfo.IsEnemy = true;
		bossInfo.status.HP_LIMIT = false;
		bossInfo.LevelInfo.Level = GlobalData.Instance.RaidInfo.CurrentRaid.boss_level;
		bossInfo.status.MAX_HP = GlobalData.Instance.RaidInfo.CurrentRaid.boss_max_hp;
		// Health starts at the start data's boss_hp, not at MAX_HP, so the battle begins from the
		// shared boss's current state.
		bossInfo.status.HP = (long)data["boss_hp"];
		bossInfo.position = new Point2D(positionIndex[i] % 3, positionIndex[i] / 3);
		bossInfo.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(bossInfo.hero_info_no));
		Core.EnemyTeam.SetHero(bossInfo, false);
		// btt holds the boss for the damage reports, FriendDamage, BGM choice and death animation.
		btt = bossInfo;
		
		View.BattleUI.RaidBossInfo.SetGaugeWithGlobalRaid(true);

		// Extra skill setup for one boss number; its effects and skill choice follow in
		// LoadCustomResourceWithBossInfoNo.
		if(bossInfo.hero_info_no == 900004)
		{
			//명왕
			cExtraTimeBehaviour900004_1.InitSkillIndex();
		}
	}
	
	protected override void MakeEnemyActorComplete()
	{
		// Shared and custom resources are loaded only on wave 0.
		if(GlobalData.Instance.WaveNo == 0)
		{
			LoadGlobalResource();
			LoadCustomResource();
		}

		cFader.FadeIn(false);
	}

	protected override void LoadCustomResource()
	{
		base.LoadCustomResource();

		_LoadEffectImmediately("friend_damage", 1);

		// Reads btt, so SetBoss must already have run.
		LoadCustomResourceWithBossInfoNo(btt.hero_info_no);
	}

	private void LoadCustomResourceWithBossInfoNo(int boss_info_no) {
		if(boss_info_no == 900004)
		{
			//명왕 추가 이펙트
			_LoadEffectImmediately("myungwang_main_fase_fire", 1);
			_LoadEffectImmediately("myungwang_main_fase_ice", 1);
			_LoadEffectImmediately("myungwang_main_fase_earth", 1);
			_LoadEffectImmediately("myungwang_sub_fase_fire", 1);
			_LoadEffectImmediately("myungwang_sub_fase_ice", 1);
			_LoadEffectImmediately("myungwang_sub_fase_earth", 1);

			//특수 여러 스킬 중 하나 셋팅
			cExtraTimeBehaviour900004_1.SetSkillWithIndex(btt, cExtraTimeBehaviour900004_1.GetSkillIndex());
		}
	}

	public override void QueryBattleComplete(bool isWin)
	{
		// Runs from mQueryCallback; setting mIsQueryFinished lets the defeat coroutine's wait loop
		// end early.
		GlobalData.Instance.RaidInfo.BackupCurrentRank();
		mIsQueryFinished = true;
	}
	
	private void Result(bool is_win)
	{
		if(is_win)
		{
			// Both outcomes pass TotalDamage, which counts only batches the server accepted.
			WinBattle(GlobalData.Instance.DamageInfo.TotalDamage);
		}
		else
		{
			LoseBattle(GlobalData.Instance.DamageInfo.TotalDamage);
		}
	}

	private void WinBattle(long damage)
	{
		StartCoroutine(_WinBattle(damage));
	}
	
	private IEnumerator _WinBattle(long damage)
	{
		List<cHeroInfo> heros = Controller.Core.UserTeam.GetHeroList();
		for(int i=0; i<heros.Count; ++i)
		{
			if(heros[i].IsDead == false)
			{
				cActor actor = cActorManager.Instance.GetActor(heros[i]);
				actor.Victory(false);
			}
		}
		
		// Speed is locked and time scale reset so the ending plays at normal speed.
		cBattleTimer.LockSpeed = true;
		Time.timeScale = 1.0f;

		bool is_finished = false;
		// Waits frame by frame until the center text's completion callback sets the flag.
		View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0, ()=> {is_finished=true;});
		while(is_finished == false)
		{
			yield return 0;
		}

		GameObject uiObj = null;
		// The popup is created hidden inside the camera coroutine's callback and shown only after
		// that coroutine has finished.
		yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true, ()=>
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_GlobalRaid_New");
			uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			uiObj.SetActive(false);
		}, false));
		
		uiObj.SetActive(true);
		cUIGlobalRaidWinPopup ui = uiObj.GetComponent<cUIGlobalRaidWinPopup>();
		ui.SetData(true, damage);
		ui.SetRank(GlobalData.Instance.RaidInfo.PrevMyRankList);
	}
	
	private void LoseBattle(long damage)
	{
		StartCoroutine(_LoseBattle(damage));
	}
	
	/// <summary>
	/// Uses the same popup prefab and component as a win with SetData false, without victory poses
	/// or end text.
	/// </summary>
	private IEnumerator _LoseBattle(long damage)
	{
		GameObject uiObj = null;
		yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false, ()=>
		{
			GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Result_GlobalRaid_New");
			uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
			uiObj.SetActive(false);
		}, false));
		
		uiObj.SetActive(true);
		cUIGlobalRaidWinPopup ui = uiObj.GetComponent<cUIGlobalRaidWinPopup>();
		ui.SetData(false, damage);
		ui.SetRank(GlobalData.Instance.RaidInfo.PrevMyRankList);
	}
	
	/**
	 * Public
	 */
	public override IEnumerator UserTeamDefeat()
	{
		cBattleTimer.Pause();
		
		bool is_win = false;		
		ScreenLock.Instance.LockWithoutImg();
		// The flag and callback are set before QueryAddDamage, which calls the callback at once
		// when there is no boss.
		mIsQueryFinished = false;
		mQueryCallback = () =>
		{
			QueryBattleComplete(is_win);
		};
		QueryAddDamage(false);
		
		// After one second it polls for up to five real seconds; if the report has not returned by
		// then it continues anyway.
		yield return new WaitForSeconds(1.0f);
		float prev_time = TimeHelper.realtimeSinceStartup;
		while(!mIsQueryFinished)
		{
			if(prev_time + 5 < TimeHelper.realtimeSinceStartup)
			{
				break;
			}
			
			yield return 0;
		}
		
		// Assigned before the rank request is sent; it unlocks the screen and shows the result.
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			Result(is_win);
		};
		// The rank request uses ForceRetry, while damage reports use NoRetry.
		Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, 
			new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
	}
	
	private void ResultRaidBossMyRank(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int statusCode = res.Status;
		if( statusCode == 200 )
		{
			JsonData resultData = res.ResultJson;
			// The list is replaced on every success, so a reply without "rank" leaves it empty.
			GlobalData.Instance.RaidInfo.MyRankList = new List<cBattleRankInfo>();
			if( resultData.Contains("rank") )
			{
				JsonData rankData = resultData["rank"];
				for(int i=0; i<rankData.Count; ++i)
				{
					cBattleRankInfo rankInfo = new cBattleRankInfoWithRaid();
					rankInfo.Build(rankData[i]);
					GlobalData.Instance.RaidInfo.MyRankList.Add(rankInfo);
				}
			}
			GlobalData.Instance.RaidInfo.MyBossRaidRank.Build(resultData);
			next_step_callback(1);
		}
		else
		{
			// Global errors pass 0 with no popup; other failures show a notice and, on OK, pass 0
			// and return to the previous scene.
			if( res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = ()=>
			{
				next_step_callback(0);
				SceneChanger.LoadLevelPrev();
			};
		}
	}
	
	public override IEnumerator EnemyTeamDefeat()
	{
		cBattleTimer.Pause();
		
		bool is_win = true;		
		ScreenLock.Instance.LockWithoutImg();
		mIsQueryFinished = false;
		mQueryCallback = () =>
		{
			QueryBattleComplete(is_win);
		};
		QueryAddDamage(false);
		
		// The wait lasts as long as the boss's death animation, or one second if no actor is
		// found; the five-second poll starts after it.
		cActor boss = cActorManager.Instance.GetActor(btt);
		
		if(boss == null)
		{
			yield return new WaitForSeconds(1.0f);
		}
		else
		{
			boss.Die(true, false, 0f);
			yield return new WaitForSeconds(boss.GetCurrentAnimationTime());
		}		
				
		float prev_time = TimeHelper.realtimeSinceStartup;
		while(!mIsQueryFinished)
		{
			if(prev_time + 5 < TimeHelper.realtimeSinceStartup)
			{
				break;
			}
			
			yield return 0;
		}
		
		Protocol.OnFinish = (bool is_success) =>
		{
			ScreenLock.Instance.UnLock();
			Result(is_win);
		};
		
		Protocol.RaidBossMyRank(GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, 
			new tNetworkReceiver(this, ResultRaidBossMyRank, cNetworkManager.ERetryType.ForceRetry));
	}
	
	public override bool DefeatCheck()
	{
		// When huge_raid_boss_play_time minus elapsed time is zero or less, the user side loses
		// regardless of health and the base check is skipped.
		if(cDataUtil.GetConstant("huge_raid_boss_play_time") - cBattleTimer.ElapseTime <= 0)
		{
			StartCoroutine(UserTeamDefeat());
			return true;
		}
		
		return base.DefeatCheck();
	}
	
	public override bool IsUserTeamDefeat()
	{
		return Core.UserTeam.IsAllDead;
	}
	
	public override bool IsEnemyTeamDefeat()
	{
		return Core.EnemyTeam.IsAllDead;
	}
	
	private void QueryAddDamage(bool updateBoss)
	{		
		// Stored first, even when no report is sent.
		mUpdateBoss = updateBoss;
		// With no boss nothing is sent, but a pending callback still runs so the defeat wait can
		// end.
		if(btt == null)
		{
			if(mQueryCallback != null)
				mQueryCallback();
			mQueryCallback = null;
			return;
		}
		
		// Snapshot taken at send time so the reply can be compared with HP as it was then.
		mSendBossHP = btt.status.HP;
		mSendDamage = GlobalData.Instance.DamageInfo.Damage;
		
		Protocol.RaidBossAddDamage(
			GlobalData.Instance.RaidInfo.CurrentRaid.raid_boss_seq, 
			GlobalData.Instance.DamageInfo.Damage,
			GlobalData.Instance.DamageInfo.QueryCount + 1,
			new tNetworkReceiver(this, ResultAddDamage, cNetworkManager.ERetryType.NoRetry));
		// Called after the request is queued; from here mSendDamage is what the reply handler uses
		// to account for the sent batch.
		GlobalData.Instance.DamageInfo.Init(false);
	}

	private void ResultAddDamage(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int statusCode = res.Status;
		if( statusCode == 200 )
		{
			JsonData resultData = res.ResultJson;
			
			// The flag is only raised from 0 to 1 here; the 406 branch sets it back to 0.
			int final_attack = (int)resultData["is_final_attack"];
			long bossHP = (long)resultData["boss_hp"];
			if(final_attack == 1
				&& GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack == 0)
			{
				GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack = final_attack;
			}
			if( resultData.Contains("last_attack_reward_data") == true )
			{
				GlobalData.Instance.RaidInfo.LastAttackRewardInfo = new cLastAttackRewardInfo();
				GlobalData.Instance.RaidInfo.LastAttackRewardInfo.Build(resultData["last_attack_reward_data"]);
			}
			
			
			if(mUpdateBoss)
			{
				// Example: 1,000,000 sent and 940,000 returned gives 60,000 friend damage. A reply
				// above the sent value is clamped to 0, which keeps the previous mFriendDamage.
				int remainDamage = (int)LocalDefine.LongMax(0, mSendBossHP - bossHP);
				if(remainDamage > 0)
				{
					// Overwrites any earlier unapplied amount rather than adding to it.
					mFriendDamage = remainDamage;
				}
			}
			// QueryCount advances only on success, so the next report is numbered one higher.
			GlobalData.Instance.DamageInfo.TotalDamage += (int)mSendDamage;
			GlobalData.Instance.DamageInfo.QueryCount++;
		}
		else
		{
			if( res.is_global_error == true)
			{
				next_step_callback(0);
				return;
			}
			if( statusCode == 406)
			{
				// On 406 the boss's whole remaining local HP is queued as friend damage.
				long remainDamage = btt.status.HP;
				mFriendDamage = remainDamage;
				GlobalData.Instance.RaidInfo.CurrentRaid.is_final_attack = 0;
			}
			
			// On failure the unsent batch is put back into DamageInfo.Damage so it goes out with
			// the next report. TotalDamage is left as it is, since the batch was never added to it.
			GlobalData.Instance.DamageInfo.Damage += (int)mSendDamage;
		}
		
		
		// Runs on success and on ordinary failure; the global-error branch returns before this, so
		// a pending callback is not run there.
		if(mQueryCallback != null)
			mQueryCallback();
		mQueryCallback = null;
		next_step_callback(1);
	}	
	
	protected override void SetCustomUI()
	{

	}

	public override void LoadStageEvent()
	{
		// Clearing the manager turns off stage events for this battle.
		mStageEventManager = null;
	}

	public override void UpdateHero(cHeroInfo hero)
	{

	}
	
	public override void UpdateHeroSP(cHeroInfo hero)
	{
		
	}
	
	public override void UpdateHeroAP(cHeroInfo hero)
	{
		
	}
	
	public override void UpdateHeroBP(cHeroInfo hero)
	{
		
	}

	public override void StageStart(StageStartDelegate callback)
	{
		// The callback, which may be null, runs after the start text finishes.
		View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0.0f, ()=>
		{
			if(callback != null)
				callback();
		});
	}

	IEnumerator BossAppear()
	{
		Time.timeScale = 1.0f;
		cBattleTimer.LockSpeed = true;
		cActor actor = cActorManager.Instance.GetActor(btt);

		// The first battle of the raid plays scene start and then appear, waiting on each; later
		// battles play only reappear.
		if(GlobalData.Instance.RaidInfo.GetBattleCount() == 0)
		{
			actor.SceneStart(true);
			View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BossSceneStart);
			yield return new WaitForSeconds(actor.GetCurrentAnimationTime());
			actor.Appear(true);
			View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BossAppear);
		}
		else
		{
			actor.ReAppear(true);
			View.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.BossReAppear);
		}
		yield return new WaitForSeconds(actor.GetCurrentAnimationTime());
		// After the intro the speed lock is lifted and the stored speed is applied again.
		cBattleTimer.LockSpeed = false;
		cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);
	}

	public override void NextWave(StageStartDelegate callback)
	{
		View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0.0f, ()=>
		{
			if(callback != null)
				callback();
		});
	}

	public override void PlayBGM()
	{
		// Music is chosen by the boss's hero_info_no.
		DataFormBossBattleInfo data = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(btt.hero_info_no);
		ESoundManager.Instance.Play(data.sound_info_no, false);
	}

	public override IEnumerator PreActorposition()
	{
		// Both UI cameras stay hidden while the boss intro plays.
		cBattleView.ViewInstance.BattleUI.MainUICamera.gameObject.SetActive(false);
		cBattleView.ViewInstance.BattleUI.HudUICamera.gameObject.SetActive(false);
		yield return StartCoroutine(BossAppear());
		cBattleView.ViewInstance.BattleUI.MainUICamera.gameObject.SetActive(true);
		cBattleView.ViewInstance.BattleUI.HudUICamera.gameObject.SetActive(true);
	}

	//-----------------------------------------------------------------
	public override void FriendDamage(VoidDelegate callback)
	{
		// The pending amount is applied to the boss, the gauge updated and the hit shown, then
		// cleared so it is applied only once.
		btt.status.ChangeHP(-mFriendDamage, false, false, false);
		View.BattleUI.RaidBossInfo.SetGaugeWithGlobalRaid(false);
		MakeFriendAttackDamage(mFriendDamage, callback);
		mFriendDamage = 0;
	}

	public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
	{
		if(is_enemy)
		{
			// The constants are percentages: a range of 30 to 50 gives a factor of 0.3 to 0.5. AP
			// scales the shared MAX_AP, while SP and BP scale each hero's own maximum.
			float val = cBattleRandom.Range(cDataUtil.GetConstant("boss_init_ap_min"), cDataUtil.GetConstant("boss_init_ap_max")) * 0.01f;
			hero.status.AP = cHeroStatus.MAX_AP * val;
			
			val = cBattleRandom.Range(cDataUtil.GetConstant("boss_init_sp_min"), cDataUtil.GetConstant("boss_init_sp_max")) * 0.01f;
			hero.status.SP = hero.status.MAX_SP * val;
			
			val = cBattleRandom.Range(cDataUtil.GetConstant("boss_init_bp_min"), cDataUtil.GetConstant("boss_init_bp_max")) * 0.01f;
			hero.status.SetBP(hero.status.MAX_BP * val, false);
		}
		else
		{
			// User heroes get the same roll from the user_ constants instead of the boss_ ones.
			float val = cBattleRandom.Range(cDataUtil.GetConstant("user_init_ap_min"), cDataUtil.GetConstant("user_init_ap_max")) * 0.01f;
			hero.status.AP = cHeroStatus.MAX_AP * val;
			
			val = cBattleRandom.Range(cDataUtil.GetConstant("user_init_sp_min"), cDataUtil.GetConstant("user_init_sp_max")) * 0.01f;
			hero.status.SP = hero.status.MAX_SP * val;
			
			val = cBattleRandom.Range(cDataUtil.GetConstant("user_init_bp_min"), cDataUtil.GetConstant("user_init_bp_max")) * 0.01f;
			hero.status.SetBP(hero.status.MAX_BP * val, false);
		}
	}
}

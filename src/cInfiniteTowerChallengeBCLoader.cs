/*
 * Sets up and runs one infinite-tower challenge battle against a single party read from the
 * player's challenge record. Loading restores each user hero's carried-over HP, then applies the
 * bought shop buff, then loads resources, so the HP bonus is computed from the restored HP.
 * InitBattle builds the enemy team from the target JSON and labels the UI with the stage name. The
 * battle ends when a team is wiped or the play time runs out. QueryBattleComplete then sends both
 * parties' state to the server, and the reply stores each hero's remaining HP percent, adds
 * rewards and shows the win or lose result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class cInfiniteTowerChallengeBCLoader : cBattleControllerLoader
{
	/// <summary>
	/// Win flag stored by QueryBattleComplete and read by Result once the server reply arrives,
	/// because the network callback does not carry it.
	/// </summary>
	private bool mIsWin;

	private void OnDestroy()
	{
		// Clears the shared start data when this loader is destroyed, so that data is only valid
		// while this battle is alive.
		LocalDefine.BattleStartData = null;
	}

	protected override string GetUIScene()
	{
		return "BattleUIInfiniteTowerChallenge";
	}

	protected override bool GetBattleAutoMode()
	{
		return cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1;
	}

	/// <summary>
	/// Order matters: HP must be restored before SetBuff, which scales the current HP by the HP
	/// buff rate.
	/// </summary>
	public override void AllLoadGameResources()
	{
		SetUserChallengeHP();
		SetBuff();
		LoadGameResources();
	}

	/// <summary>
	/// Each user hero gets the HP stored for it in the challenge record. A stored value of -1, or
	/// no record for that hero, means full HP.
	/// </summary>
	private void SetUserChallengeHP()
	{
		tInfiniteChallengelInfo infiniteChallengeInfo = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
		List<cHeroInfo> heroList = base.Core.UserTeam.GetHeroList();
		for (int i = 0; i < heroList.Count; i++)
		{
			tInfiniteChallengelInfo.tPartyInfo partyHeroInfo = infiniteChallengeInfo.GetPartyHeroInfo(heroList[i].hero_no);
			if (partyHeroInfo != null)
			{
				if (partyHeroInfo.hp == -1)
				{
					heroList[i].status.HP = heroList[i].status.MAX_HP;
				}
				else
				{
					heroList[i].status.HP = partyHeroInfo.hp;
				}
			}
			else
			{
				heroList[i].status.HP = heroList[i].status.MAX_HP;
			}
		}
	}

	/// <summary>
	/// Only the rate matching the purchased shop type is non-zero, taken from a percentage
	/// constant, for example a constant of 10 becomes 0.1. HP rises by the current HP times that
	/// rate, truncated. For example, 1000 HP with rate 0.1 gains 100.
	/// </summary>
	private void SetBuff()
	{
		float atkRate = 0f;
		float defRate = 0f;
		float hpRate = 0f;
		switch (GlobalData.Instance.InfiniteShopInfo.Type)
		{
		case tInfiniteShopInfo.EType.AtkUp:
			atkRate = cDataUtil.GetConstant("infinite_buff_atk") * 0.01f;
			break;
		case tInfiniteShopInfo.EType.DefUp:
			defRate = cDataUtil.GetConstant("infinite_buff_def") * 0.01f;
			break;
		case tInfiniteShopInfo.EType.HpUp:
			hpRate = cDataUtil.GetConstant("infinite_buff_hp") * 0.01f;
			break;
		}
		List<cHeroInfo> heroList = base.Core.UserTeam.GetHeroList();
		for (int i = 0; i < heroList.Count; i++)
		{
			heroList[i].status.CustomStatus.PHYSICS_ATTACK_RATE += atkRate;
			heroList[i].status.CustomStatus.SKILL_ATTACK_RATE += atkRate;
			heroList[i].status.CustomStatus.PHYSICS_DEF_RATE += defRate;
			heroList[i].status.CustomStatus.MAGIC_DEF_RATE += defRate;
			heroList[i].status.CustomStatus.HP_RATE += hpRate;
			heroList[i].status.HP += (int)(heroList[i].status.HP * hpRate);
		}
		// Init is called after the type has been read and applied to every hero.
		GlobalData.Instance.InfiniteShopInfo.Init();
	}

	public override IEnumerator LoadMap()
	{
		// A random map index is concatenated onto the map prefix to choose among the tower maps.
		int mapIndex = cBattleRandom.Range(3, 5);
		string mapName = LocalDefine.GetConcatString(new object[]
		{
			"War_InfinitTower_0",
			mapIndex
		});
		int additionalData = -1;
		base.View.BattleMapManager = new cBattleMapManager(base.Controller);
		return base.View.BattleMapManager.LoadMap(mapName, additionalData);
	}

	/// <summary>
	/// Picks its own random index with the same bounds as LoadMap, independently of it.
	/// </summary>
	public override void GetLoadMapData(ref string mapName, ref int additionalData)
	{
		int mapIndex = cBattleRandom.Range(3, 5);
		mapName = LocalDefine.GetConcatString(new object[]
		{
			"War_InfinitTower_0",
			mapIndex
		});
		additionalData = -1;
	}

	protected override void InitBattle()
	{
		this.ResultStartBattle(null);
	}

	private void ResultStartBattle(tResult res)
	{
		// The enemy party comes from the target stored in the challenge record, and the battle
		// number comes from the start data that OnDestroy clears.
		JsonData target = GlobalData.Instance.UserInfo.InfiniteChallengeInfo.target;
		GlobalData.Instance.BattleNo = (string)LocalDefine.BattleStartData["battle_no"];
		this.SetEnemy(target);
	}

	/// <summary>
	/// Builds the enemy team from the target's mercenary list and collects its talents into
	/// EnemyTalentList. Entries are skipped if mercenary_no is not positive, if hp is 0, or if the
	/// number was already seen. The leader's hero and costume numbers are passed to the UI header.
	/// </summary>
	private void SetEnemy(JsonData target)
	{
		int leaderNo = 0;
		List<cTalent> talentList = new List<cTalent>();
		if (target.Contains("talent_list"))
		{
			JsonData talentData = target["talent_list"];
			for (int i = 0; i < talentData.Count; i++)
			{
				cTalent talent = new cTalent(GameData.Instance.mTalent.Get((int)talentData[i]["talent_info_no"]));
				talent.CurrentPoint = (int)talentData[i]["count"];
				talentList.Add(talent);
			}
		}
		// The slot lookup value packs a 3-wide grid position, for example 7 becomes column 7 % 3 =
		// 1 and row 7 / 3 = 2.
		int[] positionIndex = LocalDefine.PositionIndex;
		int leaderHeroInfoNo = 0;
		int leaderCostumeNo = 0;
		Dictionary<int, int> slotByHeroNo = new Dictionary<int, int>();
		JsonData mercenaryList = target["mercenary_list"];
		int j = 0;
		int count = mercenaryList.Count;
		while (j < count)
		{
			int mercenaryNo = (int)mercenaryList[j]["mercenary_no"];
			if (mercenaryNo > 0)
			{
				int hp = (int)mercenaryList[j]["hp"];
				// An hp of 0 means the mercenary has no HP left, so it is left out of the team. A
				// negative hp means full HP.
				if (hp != 0)
				{
					// The map stops a repeated mercenary number from being added twice.
					if (!slotByHeroNo.ContainsKey(mercenaryNo))
					{
						int slotNo = (int)mercenaryList[j]["slot_no"];
						int isLeader = (int)mercenaryList[j]["is_leader"];
						if (isLeader == 1)
						{
							leaderNo = mercenaryNo;
						}
						slotByHeroNo.Add(mercenaryNo, slotNo);
						cHeroInfo hero = LocalDefine.AddDetailHero(mercenaryList[j], false);
						if (slotByHeroNo.ContainsKey(hero.hero_no))
						{
							int slot = slotByHeroNo[hero.hero_no];
							hero.IsEnemy = true;
							hero.position = new Point2D(positionIndex[slot] % 3, positionIndex[slot] / 3);
							if (hp < 0)
							{
								hero.status.HP = hero.status.MAX_HP;
							}
							else
							{
								hero.status.HP = hp;
							}
							// The leader flag depends on leaderNo as set so far, so it only
							// matches when this entry itself carries is_leader.
							base.Core.EnemyTeam.SetHero(hero, hero.hero_no == leaderNo);
							if (hero.hero_no == leaderNo)
							{
								leaderHeroInfoNo = hero.hero_info_no;
								leaderCostumeNo = hero.CostumeInfo.costume_info_no;
							}
						}
					}
				}
			}
			j++;
		}
		base.Core.EnemyTalentList = talentList;
		DataFormInfiniteChallenge dataFormInfiniteChallenge = GameData.Instance.mInfiniteChallenge.Get(GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id);
		// The -1 arguments are passed as given, alongside the stage name taken from the current
		// challenge stage.
		base.View.BattleUI.ColosseumInfo.InitWithCustomData(dataFormInfiniteChallenge.stage_name, -1, -1, leaderHeroInfoNo, leaderCostumeNo);
	}

	protected override void MakeEnemyActorComplete()
	{
		// Global and custom resources load only for wave 0.
		if (GlobalData.Instance.WaveNo == 0)
		{
			this.LoadGlobalResource();
			base.LoadCustomResource();
		}
		cFader.FadeIn(false);
	}

	/// <summary>
	/// Packs seven values per formation slot in sequence order: hero number, HP, AP, BP, SP, max HP
	/// and strengthen level. Empty slots get -1 in every field. Values are truncated to int.
	/// </summary>
	private int[][] GetEnemyPartyInfo()
	{
		int[][] enemyParty = new int[LocalDefine.PositionIndex.Length][];
		for (int i = 0; i < LocalDefine.PositionIndex.Length; i++)
		{
			enemyParty[i] = new int[7];
			Point2D heroPositionBySequence = LocalDefine.GetHeroPositionBySequence(i);
			cHeroInfo hero = GlobalData.Instance.BattleController.Core.EnemyTeam.GetHero(heroPositionBySequence.x, heroPositionBySequence.y);
			if (hero == null)
			{
				enemyParty[i][0] = -1;
				enemyParty[i][1] = -1;
				enemyParty[i][2] = -1;
				enemyParty[i][3] = -1;
				enemyParty[i][4] = -1;
				enemyParty[i][5] = -1;
				enemyParty[i][6] = -1;
			}
			else
			{
				enemyParty[i][0] = hero.hero_no;
				enemyParty[i][1] = (int)hero.status.HP;
				enemyParty[i][2] = (int)hero.status.AP;
				enemyParty[i][3] = (int)hero.status.BP;
				enemyParty[i][4] = (int)hero.status.SP;
				enemyParty[i][5] = (int)hero.status.MAX_HP;
				enemyParty[i][6] = hero.LevelInfo.currStrengthenLevel;
			}
		}
		return enemyParty;
	}

	/// <summary>
	/// Same layout as the enemy array but with five values per slot and no max HP or strengthen
	/// level.
	/// </summary>
	private int[][] GetUserPartyInfo()
	{
		int[][] userParty = new int[LocalDefine.PositionIndex.Length][];
		for (int i = 0; i < LocalDefine.PositionIndex.Length; i++)
		{
			userParty[i] = new int[5];
			Point2D heroPositionBySequence = LocalDefine.GetHeroPositionBySequence(i);
			cHeroInfo hero = GlobalData.Instance.BattleController.Core.UserTeam.GetHero(heroPositionBySequence.x, heroPositionBySequence.y);
			if (hero == null)
			{
				userParty[i][0] = -1;
				userParty[i][1] = -1;
				userParty[i][2] = -1;
				userParty[i][3] = -1;
				userParty[i][4] = -1;
			}
			else
			{
				userParty[i][0] = hero.hero_no;
				userParty[i][1] = (int)hero.status.HP;
				userParty[i][2] = (int)hero.status.AP;
				userParty[i][3] = (int)hero.status.BP;
				userParty[i][4] = (int)hero.status.SP;
			}
		}
		return userParty;
	}

	public override void QueryBattleComplete(bool isWin)
	{
		this.mIsWin = isWin;
		// The screen stays locked until the protocol's OnFinish hook releases it. The request uses
		// ForceRetry, and elapsed time is sent as whole seconds, truncated.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
		};
		Protocol.InfiniteChallengeBattleComplete(GlobalData.Instance.BattleNo, isWin ? 1 : 0, (int)cBattleTimer.ElapseTime, this.GetEnemyPartyInfo(), this.GetUserPartyInfo(), new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultBattleComplete), cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Non-200 replies: a global error only advances the network queue. Any other error shows a
	/// popup whose OK advances the queue and returns to the previous scene. On success, each hero's
	/// remaining HP is saved as a whole percent, for example an HP_PERCENT of 0.375 becomes 37, and
	/// dead heroes get 0. Rewards are added before the queue advances and the result is shown.
	/// </summary>
	private void ResultBattleComplete(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				popup.clickOk = delegate()
				{
					next_step_callback(0);
					SceneChanger.LoadLevelPrev();
				};
			}
		}
		else
		{
			JsonData resultJson = res.ResultJson;
			List<cHeroInfo> heroList = base.Core.UserTeam.GetHeroList();
			for (int i = 0; i < heroList.Count; i++)
			{
				if (heroList[i].status.HP == 0L)
				{
					heroList[i].status.InfiniteChallengeHP = 0;
				}
				else
				{
					heroList[i].status.InfiniteChallengeHP = (int)(heroList[i].status.HP_PERCENT * 100f);
				}
			}
			this.AddReward(resultJson["reward_list"]);
			next_step_callback(1);
			this.Result();
		}
	}

	/// <summary>
	/// Equipment and hero rewards are added only when their data entry exists. Every other target
	/// type is added as an item with its count.
	/// </summary>
	private void AddReward(JsonData reward_list)
	{
		for (int i = 0; i < reward_list.Count; i++)
		{
			int type = (int)reward_list[i]["target_type"];
			int infoNo = (int)reward_list[i]["target_info_no"];
			int targetNo = (int)reward_list[i]["target_no"];
			int count = (int)reward_list[i]["target_cnt"];
			if (type == Types.REWARD_TYPE_EQUIP)
			{
				DataFormEquip dataFormEquip = GameData.Instance.mEquip.Get(infoNo);
				if (dataFormEquip != null)
				{
					cEquipInfo equipInfo = new cEquipInfo(targetNo, dataFormEquip, 0, 0, 0, count, cEquipInfo.INIT_SOCKET_ITEMS, 0, 0, cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS, cEquipInfo.INIT_EXTRA_ADDITIVE, true);
					GlobalData.Instance.UserInfo.AddEquip(equipInfo, true);
				}
			}
			else if (type == Types.REWARD_TYPE_HERO)
			{
				DataFormHero dataFormHero = cDataUtil.GetDataFormHero(infoNo);
				if (dataFormHero != null)
				{
					GlobalData.Instance.UserInfo.AddNewHero(targetNo, infoNo);
				}
			}
			else
			{
				GlobalData.Instance.UserInfo.AddItem(targetNo, infoNo, count);
			}
		}
	}

	private void Result()
	{
		if (this.mIsWin)
		{
			this.WinBattle();
		}
		else
		{
			this.LoseBattle();
		}
	}

	private void WinBattle()
	{
		base.StartCoroutine(this._WinBattle());
	}

	/// <summary>
	/// Living heroes play the victory pose, then the loop yields each frame until the end text
	/// reports it is finished. The challenge record is then cleared before the challenge scene
	/// loads.
	/// </summary>
	private IEnumerator _WinBattle()
	{
		List<cHeroInfo> heros = this.Controller.Core.UserTeam.GetHeroList();
		for (int i = 0; i < heros.Count; i++)
		{
			if (!heros[i].IsDead)
			{
				cActor actor = cActorManager.Instance.GetActor(heros[i]);
				actor.Victory(false);
			}
		}
		bool is_finished = false;
		this.View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0f, delegate()
		{
			is_finished = true;
		});
		while (!is_finished)
		{
			yield return 0;
		}
		GlobalData.Instance.UserInfo.InfiniteChallengeInfo = null;
		SceneChanger.LoadLevel("InfiniteChallenge");
		yield break;
	}

	private void LoseBattle()
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Infinity_Dungeon_ResultLose_Challenge");
		NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
	}

	/// <summary>
	/// When the play-time constant minus elapsed time reaches 0, the team with the higher HP ratio
	/// wins. For example, user 3000/6000 = 0.5 and enemy 2000/5000 = 0.4 gives a user win. Equal
	/// ratios also go to the user. Returning true reports the battle as decided.
	/// </summary>
	public override bool DefeatCheck()
	{
		if (cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0f)
		{
			float userRatio = this.GetTeamHPRatio(base.Core.UserTeam);
			float enemyRatio = this.GetTeamHPRatio(base.Core.EnemyTeam);
			if (enemyRatio > userRatio)
			{
				base.StartCoroutine(this.UserTeamDefeat());
			}
			else
			{
				base.StartCoroutine(this.EnemyTeamDefeat());
			}
			return true;
		}
		return base.DefeatCheck();
	}

	/// <summary>
	/// Sums current and max HP over every hero, truncating each to int. An empty team, or one whose
	/// max HP totals 0, returns 0 rather than dividing by zero.
	/// </summary>
	private float GetTeamHPRatio(cTeamInfo team)
	{
		int maxHp = 0;
		int hp = 0;
		List<cHeroInfo> heroList = team.GetHeroList();
		for (int i = 0; i < heroList.Count; i++)
		{
			maxHp += (int)heroList[i].status.MAX_HP;
			hp += (int)heroList[i].status.HP;
		}
		if (maxHp == 0)
		{
			return 0f;
		}
		return (float)hp / maxHp;
	}

	public override IEnumerator UserTeamDefeat()
	{
		yield return new WaitForSeconds(1f);
		this.QueryBattleComplete(false);
		yield break;
	}

	/// <summary>
	/// The timer is paused before the 1-second delay, so the elapsed time sent excludes the wait.
	/// The user-defeat path waits without pausing.
	/// </summary>
	public override IEnumerator EnemyTeamDefeat()
	{
		cBattleTimer.Pause();
		yield return new WaitForSeconds(1f);
		this.QueryBattleComplete(true);
		yield break;
	}

	public override bool IsUserTeamDefeat()
	{
		return base.Core.UserTeam.IsAllDead;
	}

	public override bool IsEnemyTeamDefeat()
	{
		return base.Core.EnemyTeam.IsAllDead;
	}

	protected override void SetCustomUI()
	{
	}

	public override void LoadStageEvent()
	{
		// This mode runs no stage events.
		this.mStageEventManager = null;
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

	public override void StageStart(cBattleControllerLoader.StageStartDelegate callback)
	{
		this.View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart, 0f, delegate
		{
			if (callback != null)
			{
				callback();
			}
		});
	}

	public override void NextWave(cBattleControllerLoader.StageStartDelegate callback)
	{
		this.View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0f, delegate
		{
			if (callback != null)
			{
				callback();
			}
		});
	}

	public override void PlayBGM()
	{
		ESoundManager.Instance.Play(9, false);
	}

	/// <summary>
	/// Enemies start with AP, SP and BP at random fractions between 0.4 and 0.7 of their maximum.
	/// User heroes take the values stored in the challenge record, with -1 meaning a default of 50%
	/// AP, 50% SP and 70% BP. Heroes with no record get those same ratios through Range calls with
	/// equal bounds.
	/// </summary>
	public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
	{
		if (is_enemy)
		{
			float percent = cBattleRandom.Range(0.4f, 0.7f);
			hero.status.AP = cHeroStatus.MAX_AP * (float)percent;
			percent = cBattleRandom.Range(0.4f, 0.7f);
			hero.status.SP = hero.status.MAX_SP * (float)percent;
			percent = cBattleRandom.Range(0.4f, 0.7f);
			hero.status.SetBP(hero.status.MAX_BP * (float)percent, false);
		}
		else
		{
			tInfiniteChallengelInfo infiniteChallengeInfo = GlobalData.Instance.UserInfo.InfiniteChallengeInfo;
			tInfiniteChallengelInfo.tPartyInfo partyHeroInfo = infiniteChallengeInfo.GetPartyHeroInfo(hero.hero_no);
			if (partyHeroInfo != null)
			{
				if (partyHeroInfo.ap != -1)
				{
					hero.status.AP = partyHeroInfo.ap;
				}
				else
				{
					hero.status.AP = cHeroStatus.MAX_AP * 0.5f;
				}
				if (partyHeroInfo.sp != -1)
				{
					hero.status.SP = partyHeroInfo.sp;
				}
				else
				{
					hero.status.SP = hero.status.MAX_SP * 0.5f;
				}
				if (partyHeroInfo.bp != -1)
				{
					hero.status.SetBP(partyHeroInfo.bp, false);
				}
				else
				{
					hero.status.SetBP(hero.status.MAX_BP * 0.7000000238418579f, false);
				}
			}
			else
			{
				float percent = cBattleRandom.Range(0.5f, 0.5f);
				hero.status.AP = cHeroStatus.MAX_AP * (float)percent;
				percent = cBattleRandom.Range(0.5f, 0.5f);
				hero.status.SP = hero.status.MAX_SP * (float)percent;
				percent = cBattleRandom.Range(0.7f, 0.7f);
				hero.status.SetBP(hero.status.MAX_BP * (float)percent, false);
			}
		}
	}
}

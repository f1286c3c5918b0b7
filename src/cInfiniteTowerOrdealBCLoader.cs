/*
 * Runs an infinite-tower ordeal battle, which is a stage of several server-defined monster waves
 * with mission rules delegated to a cMissionManager. Init creates the manager. Loading summons
 * heroes, creates NPCs, applies the shop buff and loads resources. InitBattle reads the start data
 * and builds the current wave. When an enemy team falls, QueryWaveClear either swaps in the next
 * wave's monsters or, after the last wave, reports a win to the server. The server reply's type
 * then chooses the win sequence, the lose popup or a return to the lobby. Mission checks decide
 * defeat and block skill points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class cInfiniteTowerOrdealBCLoader : cBattleControllerLoader
{
	/// <summary>
	/// Created in Init after base.Init, so it is only usable after Init has run. Most defeat, wave
	/// and start-sequence decisions go through it.
	/// </summary>
	protected cMissionManager mMissionManager;

	private void OnDestroy()
	{
		LocalDefine.BattleStartData = null;
	}

	public override void Init()
	{
		base.Init();
		this.mMissionManager = new cMissionManager(base.Core);
	}

	protected override string GetUIScene()
	{
		return "BattleUIInfiniteTowerOrdeal";
	}

	protected override bool GetBattleAutoMode()
	{
		return cCustomPrefs.GetInt(PlayerPrefsString.GetBattleAutoMode(), 0) == 1;
	}

	public override void AllLoadGameResources()
	{
		this.CreateSummonHero();
		this.mMissionManager.CreateNPC();
		this.SetBuff();
		this.LoadGameResources();
	}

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
		GlobalData.Instance.InfiniteShopInfo.Init();
	}

	public override IEnumerator LoadMap()
	{
		// The map comes from the stage row linked to the ordeal entry named by the start data's
		// stage_id.
		int stageId = (int)LocalDefine.BattleStartData["stage_id"];
		DataFormInfiniteOrdeal dataFormInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(stageId);
		DataFormStage stage = GameData.Instance.mStages.GetStage(dataFormInfiniteOrdeal.stage_info_no);
		string mapName = stage.map_name;
		int additionalData = -1;
		base.View.BattleMapManager = new cBattleMapManager(base.Controller);
		return base.View.BattleMapManager.LoadMap(mapName, additionalData);
	}

	public override void GetLoadMapData(ref string mapName, ref int additionalData)
	{
		int stageId = (int)LocalDefine.BattleStartData["stage_id"];
		DataFormInfiniteOrdeal dataFormInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(stageId);
		DataFormStage stage = GameData.Instance.mStages.GetStage(dataFormInfiniteOrdeal.stage_info_no);
		mapName = stage.map_name;
		additionalData = -1;
	}

	/// <summary>
	/// Sets the battle number and the user's AP and AP charge time from the start data. MaxWave is
	/// the wave count, and the wave shown is the one at the current WaveNo index.
	/// </summary>
	protected override void InitBattle()
	{
		GlobalData.Instance.BattleNo = (string)LocalDefine.BattleStartData["battle_no"];
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		userInfo.mAp = (int)LocalDefine.BattleStartData["ap"];
		userInfo.mApUpdateTime = (int)LocalDefine.BattleStartData["ap_charge_dt"];
		GlobalData.Instance.MaxWave = LocalDefine.BattleStartData["wave_list"].Count;
		base.View.BattleUI.BattleInfo.MakeWaveCountIcon(GlobalData.Instance.MaxWave);
		JsonData data = LocalDefine.BattleStartData["wave_list"][GlobalData.Instance.WaveNo];
		this.SetWaveData(data);
	}

	/// <summary>
	/// Collects the distinct mercenary_info_no values of every monster from wave_no to the last
	/// wave. SetNextWave uses this list to keep enemy actors that later waves still need.
	/// </summary>
	private int[] GetHeroInfoNoWithNextWaveData(int wave_no)
	{
		List<int> heroInfoNos = new List<int>();
		JsonData waveList = LocalDefine.BattleStartData["wave_list"];
		for (int i = wave_no; i < waveList.Count; i++)
		{
			JsonData wave = waveList[i];
			JsonData monsters = wave["monsters"];
			int j = 0;
			int count = monsters.Count;
			while (j < count)
			{
				int heroInfoNo = (int)monsters[j]["mercenary_info_no"];
				if (!heroInfoNos.Contains(heroInfoNo))
				{
					heroInfoNos.Add(heroInfoNo);
				}
				j++;
			}
		}
		return heroInfoNos.ToArray();
	}

	/// <summary>
	/// WaveNo is overwritten by the wave's own wave_no field. Level and strengthen are set before
	/// hero.Init, then default skill levels are applied before the skill list is assigned. Each
	/// monster is placed on the 3-wide grid given by its slot.
	/// </summary>
	private void SetWaveData(JsonData nextWaveData)
	{
		GlobalData.Instance.WaveNo = (int)nextWaveData["wave_no"];
		int[] positionIndex = LocalDefine.PositionIndex;
		JsonData monsters = nextWaveData["monsters"];
		int i = 0;
		int count = monsters.Count;
		while (i < count)
		{
			int monsterNo = (int)monsters[i]["monster_no"];
			int heroInfoNo = (int)monsters[i]["mercenary_info_no"];
			int slot = (int)monsters[i]["slot"];
			int strengthen = (int)monsters[i]["strengthen"];
			cHeroInfo hero = new cHeroInfo(monsterNo, cDataUtil.GetDataFormHero(heroInfoNo));
			hero.IsEnemy = true;
			hero.LevelInfo.Level = (int)monsters[i]["level"];
			hero.UpgradeLevelInfo.mCurrStrengthenLevel = strengthen;
			hero.Init();
			hero.SetDefaultSkillLevel();
			hero.position = new Point2D(positionIndex[slot] % 3, positionIndex[slot] / 3);
			hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));
			base.Core.EnemyTeam.SetHero(hero, false);
			i++;
		}
		this.mMissionManager.CreateNPC();
	}

	protected override void SetMission()
	{
		base.SetMission();
		this.mMissionManager.SetBlockCommand();
	}

	protected override void MakeEnemyActorComplete()
	{
		if (GlobalData.Instance.WaveNo == 0)
		{
			this.LoadGlobalResource();
			this.LoadCustomResource();
		}
		this.MakeEnemySelectCollider();
		cFader.FadeIn(false);
	}

	protected override void LoadCustomResource()
	{
		base.LoadCustomResource();
		DataFormStage stage = GlobalStageSetting.Instance().GetStage();
		if (stage != null)
		{
			DataFormMission dataFormMission = GameData.Instance.mMission.Get(stage.mission_info_no);
			if (dataFormMission.mission_type == (int)DataFormMission.EMissionType.DeathCounter)
			{
				this._LoadEffectImmediately("ballista_count", 1);
			}
		}
	}

	/// <summary>
	/// With 3 waves, clearing index 2 makes WaveNo 3, and 3 &lt;= 3 ends the battle as a win.
	/// Otherwise the next wave's JSON is loaded. Frozen, stun and paralyze effects are removed from
	/// the user team before either path.
	/// </summary>
	private void QueryWaveClear()
	{
		GlobalData.Instance.WaveNo++;
		this.RemoveFrozenStunParalyzeAdditive(base.Core.UserTeam);
		JsonData waveList = LocalDefine.BattleStartData["wave_list"];
		if (waveList.Count <= GlobalData.Instance.WaveNo)
		{
			this.QueryBattleComplete(true);
		}
		else
		{
			JsonData data = waveList[GlobalData.Instance.WaveNo];
			base.StartCoroutine(this.SetNextWave(data));
		}
	}

	/// <summary>
	/// Fades the wave UI and runs the heroes forward, waits for the fade plus short pauses, then
	/// blacks out the screen. Old enemies' commands are removed before the team is cleared. Enemy
	/// actors are dropped unless a remaining wave uses their info number, and the new wave is then
	/// built and started.
	/// </summary>
	private IEnumerator SetNextWave(JsonData nextWaveData)
	{
		float time = 0.25f;
		cFader.FadeOutNextWaveUI(time, false);
		this.HeroRunForward();
		yield return new WaitForSeconds(time);
		yield return new WaitForSeconds(0.08f);
		cFader.FadeOutImmediate();
		yield return new WaitForSeconds(0.08f);
		List<cHeroInfo> enemies = base.Core.EnemyTeam.GetHeroList();
		for (int i = 0; i < enemies.Count; i++)
		{
			base.Core.BattleCommandManager.RemoveHeroCommand(enemies[i]);
		}
		base.Core.EnemyTeam.ClearHeros();
		int[] wave_hero_info_no = this.GetHeroInfoNoWithNextWaveData(GlobalData.Instance.WaveNo);
		cActorManager.Instance.ClearEnemyActorWithoutHeroInfoNo(false, wave_hero_info_no);
		this.SetWaveData(nextWaveData);
		base.StartCoroutine(this.LoadEnemyAndStartBattle());
		yield break;
	}

	public override void QueryBattleComplete(bool isWin)
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
		};
		Protocol.InfiniteOrdealBattleComplete(GlobalData.Instance.BattleNo, isWin ? 1 : 0, (int)cBattleTimer.ElapseTime, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultBattleComplete), cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Error handling matches the challenge loader. On success, type 1 plays the win sequence and,
	/// at current stage id 50, also queries an achievement update. Type 0 shows the lose popup, and
	/// any other type returns to the lobby. The queue advances after the win coroutine starts,
	/// before its scene load.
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
			int type = (int)resultJson["type"];
			if (type == 1)
			{
				this.WinBattle();
				if (GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id == 50)
				{
					GameData.Instance.mGoogleAchievement.QueryUpdateType(11, 1);
				}
			}
			else if (type == 0)
			{
				this.LoseBattle();
			}
			else
			{
				this.Controller.GotoLobby();
			}
			next_step_callback(1);
		}
	}

	private void WinBattle()
	{
		base.StartCoroutine(this._WinBattle());
	}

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
		SceneChanger.LoadLevel("InfiniteOrdeal");
		yield break;
	}

	private void LoseBattle()
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Infinity_Dungeon_ResultLose_Ordeal");
		NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
	}

	/// <summary>
	/// The mission manager returns an extra delay that is added to the base 1-second wait before
	/// reporting the loss.
	/// </summary>
	public override IEnumerator UserTeamDefeat()
	{
		cBattleTimer.Pause();
		float wait_time = this.mMissionManager.UserTeamDefeat();
		yield return new WaitForSeconds(1f + wait_time);
		this.QueryBattleComplete(false);
		yield break;
	}

	public override IEnumerator EnemyTeamDefeat()
	{
		// An enemy wipe clears only the current wave. QueryWaveClear decides whether the whole
		// battle is won.
		this.mMissionManager.EnemyTeamDefeat();
		cBattleTimer.Pause();
		yield return new WaitForSeconds(1f);
		this.QueryWaveClear();
		yield break;
	}

	public override bool IsUserTeamDefeat()
	{
		return this.mMissionManager.IsUserTeamDefeat();
	}

	public override bool IsEnemyTeamDefeat()
	{
		return this.mMissionManager.IsEnemyTeamDefeat();
	}

	protected override void SetCustomUI()
	{
		// WaveNo is zero-based, so wave 0 shows as 1 of MaxWave.
		base.View.BattleUI.BattleInfo.SetWave(GlobalData.Instance.WaveNo + 1, GlobalData.Instance.MaxWave, false);
	}

	public override void LoadStageEvent()
	{
		DataFormStage stage = GlobalStageSetting.Instance().GetStage();
		cStageEventManager stageEventManager = new cStageEventManager();
		stageEventManager.SetCore(base.Core);
		if (stage != null)
		{
			// Events load only when a stage is set, but PreLoad runs either way.
			stageEventManager.Load(stage.stage_event_no);
		}
		stageEventManager.PreLoad();
		this.mStageEventManager = stageEventManager;
	}

	public override void UpdateHero(cHeroInfo hero)
	{
		this.mMissionManager.UpdateHero(hero);
	}

	public override void UpdateHeroSP(cHeroInfo hero)
	{
		// Under a SkillBlock mission, user heroes flagged IsBlockSkill have SP reset to 0 on each
		// update, so they cannot build it up. Enemies are never affected.
		if (!hero.IsEnemy)
		{
			DataFormStage stage = GlobalStageSetting.Instance().GetStage();
			if (stage != null)
			{
				DataFormMission dataFormMission = GameData.Instance.mMission.Get(stage.mission_info_no);
				if (dataFormMission.mission_type == (int)DataFormMission.EMissionType.SkillBlock && hero.IsBlockSkill)
				{
					hero.status.SP = 0.0f;
				}
			}
		}
	}

	public override void UpdateHeroBP(cHeroInfo hero)
	{
		if (!hero.IsEnemy)
		{
			DataFormStage stage = GlobalStageSetting.Instance().GetStage();
			if (stage != null)
			{
				DataFormMission dataFormMission = GameData.Instance.mMission.Get(stage.mission_info_no);
				if (dataFormMission.mission_type == (int)DataFormMission.EMissionType.SkillBlock && hero.IsBlockSkill)
				{
					hero.status.BP = 0.0f;
				}
			}
		}
	}

	public override void UpdateHeroAP(cHeroInfo hero)
	{
		if (!hero.IsEnemy)
		{
			DataFormStage stage = GlobalStageSetting.Instance().GetStage();
			if (stage != null)
			{
				DataFormMission dataFormMission = GameData.Instance.mMission.Get(stage.mission_info_no);
				if (dataFormMission.mission_type == (int)DataFormMission.EMissionType.SkillBlock)
				{
				}
			}
		}
	}

	/// <summary>
	/// Runs three steps in order, each starting in the previous one's callback: the mission's wave
	/// step, then its stage start, then its start effect. The caller's callback runs last.
	/// </summary>
	public override void StageStart(cBattleControllerLoader.StageStartDelegate callback)
	{
		this.mMissionManager.NextWave(delegate()
		{
			this.mMissionManager.StageStart(delegate()
			{
				this.mMissionManager.ShowStartEffect(delegate()
				{
					if (callback != null)
					{
						callback();
					}
				});
			});
		});
	}

	/// <summary>
	/// Inserts the next-battle center text between the mission's wave step and its start effect.
	/// </summary>
	public override void NextWave(cBattleControllerLoader.StageStartDelegate callback)
	{
		this.mMissionManager.NextWave(delegate()
		{
			base.View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle, 0f, delegate
			{
				this.mMissionManager.ShowStartEffect(delegate()
				{
					if (callback != null)
					{
						callback();
					}
				});
			});
		});
	}

	public override void PlayBGM()
	{
		// Music uses the sound number of the stage row reached through the same stage_id lookup as
		// LoadMap.
		int stageId = (int)LocalDefine.BattleStartData["stage_id"];
		DataFormInfiniteOrdeal dataFormInfiniteOrdeal = GameData.Instance.mInfiniteOrdeal.Get(stageId);
		DataFormStage stage = GameData.Instance.mStages.GetStage(dataFormInfiniteOrdeal.stage_info_no);
		ESoundManager.Instance.Play(stage.sound_info_no, false);
	}

	public override bool IsMissionExist()
	{
		return this.mMissionManager.IsMissionExist();
	}

	public override void RunMission(cHeroInfo hero, cBattleControllerLoader.VoidDelegate callback)
	{
		this.mMissionManager.Run(hero, callback);
	}

	public override DataFormMission.EMissionType GetMissionType()
	{
		return this.mMissionManager.GetMissionType();
	}
}

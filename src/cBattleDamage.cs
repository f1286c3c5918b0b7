/*
 * Applies one hit of a skill from a commander to a target. DoDamage scales the damage the target's
 * TempStatus holds for this attacker by the hit's ratio in calcDamage, then passes the result and
 * the evasion and critical flags to the target. Depending on scene and core type, it then plays
 * the evade cue, runs Damaged additives, spawns fury objects and refreshes the mode's gauge. The
 * static GetDamage, GetCri and GetEvasion compute base damage and roll outcomes, recording each
 * result while a simulated battle runs and replaying queued results when simulate data is in use.
 */
using UnityEngine;

public class cBattleDamage
{
	#region Member variable
	private cHeroInfo mCommander;
	private cHeroInfo mTarget;
	private cBattleSkill mSkill;
	/// <summary>
	/// Set true by DoDamage for a zero ratio or a positive damage result; this class never sets it
	/// back to false.
	/// </summary>
	public bool IsAttack;
	#endregion

	#region Member property
	public cBattleCoreBase BattleCore { get { return mCommander.Core; } }
	#endregion

	#region Static property
	/// <summary>
	/// Shared by every instance; DoDamage passes its current value as the base count for the fury
	/// objects a hit spawns.
	/// </summary>
	private static int mFuryObjectCount = 0;
	public static int FuryObjectCount
	{
		get { return mFuryObjectCount; }
		set { mFuryObjectCount = value; }
	}
	#endregion

	#region Constructor
	public cBattleDamage(cHeroInfo commander, cHeroInfo target, cBattleSkill skill)
	{
		mCommander = commander;
		mTarget = target;
		mSkill = skill;
	}
	#endregion


	//ダメージを与える
	public long DoDamage(float ratio)
	{
		// Returns the damage dealt, negative for a heal; 0 comes back for a zero ratio, for skills
		// whose rates are both 0, and for evaded hits.
		long ret = 0;

		cHeroInfo commander = mCommander;
		cHeroInfo target = mTarget;

		// A zero ratio only plays the target actor's damage reaction and sets IsAttack; no damage,
		// evasion or critical handling runs.
		if (ratio == 0.0f)
		{
			cActor target_actor = cActorManager.Instance.GetActor(target);

			if (target_actor != null)
			{
				target_actor.SetDamage();
			}
			IsAttack = true;
		}
		else
		{
			//攻撃によるダメージ処理
			if (mSkill.PHYSICS_RATE != 0.0f || mSkill.HEAL_RATE != 0.0f)
			{
				// mRatioSum adds up this target's hit fractions for the fury check below. Normal
				// attacks always get here since both their rates are 1.
				target.status.TempStatus.mRatioSum += ratio;

				ret = calcDamage(commander, target, mSkill, ratio);
			}

			bool is_eva = target.status.TempStatus.IsEva(commander);
			bool is_cri = target.status.TempStatus.IsCri(commander);

			target.DoDamageWithAttacker(commander, ret, is_eva, is_cri);

			// Under the BalaceTest core nothing below runs: no evade cue, additives, fury objects
			// or gauges, and IsAttack stays unset.
			if (GlobalData.Instance.CoreType != ECoreType.BalaceTest)
			{
				if (is_eva && cBattleRandom.ActionRange(0, 100) < 20)
				{
					//回避したらMAL鳴らす
					cMalManager.Instance.battleEva(cActorManager.Instance.GetActor(target));
				}

				//バトルシーンならアンチブラストをチェック？
				if (GameInfo.isBattleScene)
				{
					//Antiblast
					if (is_eva)
					{
						// Forces 0 for an evaded hit so the Damaged additives never see evaded
						// damage.
						ret = 0;
					}
					BattleCore.AdditiveManager.Run(cAdditiveManager.ECondition.Damaged, new object[]{ commander, target, mSkill, ret });
				}

				// Heals and zero results skip IsAttack, fury objects and gauge updates.
				if (ret > 0)
				{
					IsAttack = true;

					//バトルシーンならFever用のオブジェを画面に表示
					if (GameInfo.isBattleScene)
					{
						if (SceneChanger.CurrentScene != "HeroPreview")
						{
							// Fury objects spawn only in these modes; other modes such as
							// Colosseum still reach the gauge switch.
							if (GlobalData.Instance.CoreType == ECoreType.Normal ||
							    GlobalData.Instance.CoreType == ECoreType.GuildBattle ||
							    GlobalData.Instance.CoreType == ECoreType.GuildRaid ||
							    GlobalData.Instance.CoreType == ECoreType.FriendRaid ||
							    GlobalData.Instance.CoreType == ECoreType.GlobalRaid ||
							    GlobalData.Instance.CoreType == ECoreType.EventBattle ||
							    GlobalData.Instance.CoreType == ECoreType.EventBattleRaid ||
							    GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
							{
								// 最後にダメージを受けたキャラか、合計して100％以上与えたダメージを受けたキャラが対象
								if (!target.status.TempStatus.bMakeFuryObject &&
								     target.IsEnemy &&
								     commander.HeroType != cHeroInfo.EHeroType.SummonHero)
								{
									// A target spawns fury objects once: when its DamageCount
									// equals cHeroInfo.AttackCount or its summed ratio reaches 1,
									// e.g. two hits of 0.5 trigger on the second. bMakeFuryObject
									// then stops further spawns for that target.
									if (target.status.TempStatus.DamageCount == cHeroInfo.AttackCount ||
									    target.status.TempStatus.mRatioSum >= 1.0f)
									{
										makeFuryObject(mSkill.IsNormalAttack, is_cri, commander, target, FuryObjectCount, ratio);
										target.status.TempStatus.bMakeFuryObject = true;
									}
								}
							}

							//ゲージ
							switch (GlobalData.Instance.CoreType)
							{
							// Modes without a case here, such as EventBattle, refresh no gauge.
							case ECoreType.Normal:
								UpdateNormalBossGauge();
								break;
							case ECoreType.Colosseum:
							case ECoreType.GuildStruggle:
							case ECoreType.GuildStruggleReplay:
								UpdateColosseumGauge();
								break;

							case ECoreType.GuildRaid:
								UpdateGuildRaidGauge();
								break;

							case ECoreType.FriendRaid:
								UpdateFriendRaidGauge();
								break;

							case ECoreType.GlobalRaid:
								UpdateGlobalRaidGauge();
								break;

							case ECoreType.TutorialBattleRaid:
								UpdateGuildRaidGauge();
								break;

							case ECoreType.FriendMatch:
								UpdateFriendMatchGauge();
								break;

							case ECoreType.InfiniteOrdeal:
								UpdateInfiniteOrdealGauge();
								break;

							case ECoreType.InfiniteChallenge:
								UpdateInfiniteChallengeGauge();
								break;

							case ECoreType.NewLand:
								UpdateNewlandGauge();
								break;

							case ECoreType.EventPVP:
								UpdateEventPVPGauge();
								break;

							case ECoreType.Replay:
								UpdateReplayGauge();
								break;
							}
						}
					}
				}
			}
		}
		return ret;
	}

	//クリティカル処理
	public static bool GetCri(cHeroInfo attacker, cHeroInfo target)
	{
		// While simulate data is in use, queued critical results are returned as stored; once the
		// queue runs dry the roll is calculated live.
		if (GlobalData.Instance.IsUseSimulateData() && 
		    GlobalData.Instance.BattleSimulateDataManager.RemainCriticalCount() != 0)
			return GlobalData.Instance.BattleSimulateDataManager.CriticalDequeue();//シミュレート情報を返す

		bool ret = false;

		if (attacker.status.TempStatus.ForceCri)
		{
			ret = true;
		}

		if (!ret)
		{
			//クリティカルレート計算
			float cri_rate = cBattleRandom.criticalValue;
			ret = (cri_rate <= attacker.status.GetCriRate(target));
		}

		//シュミレート情報を作成
		if (GlobalData.Instance.IsSimulateBattle)
		{
			// Every calculated result, forced or rolled, is queued while recording so a replay
			// gets the same sequence.
			GlobalData.Instance.BattleSimulateDataManager.CriticalEnqueue(ret);
		}

		return ret;
	}

	//回避処理
	public static bool GetEvasion(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		if (GlobalData.Instance.IsUseSimulateData() && 
		    GlobalData.Instance.BattleSimulateDataManager.RemainEvasionCount() != 0)
			return GlobalData.Instance.BattleSimulateDataManager.EvasionDequeue();//シミュレート情報を返す

		//タイプがオブジェクトの場合
		if (target.TribeType == cBattleType.ETribeType.Object)
		{
			//回避したかどうかの情報を戻して返る

			if (GlobalData.Instance.IsSimulateBattle)
			{
				// Each early exit also queues its result while recording, keeping one queued entry
				// per call.
				GlobalData.Instance.BattleSimulateDataManager.EvasionEnqueue(false);
			}
			return false;
		}

		//回避可能なスキルかどうか
		if (!skill.IsPossibleEvadeSkill)
		{
			if (GlobalData.Instance.IsSimulateBattle)
			{
				GlobalData.Instance.BattleSimulateDataManager.EvasionEnqueue(false);
			}
			return false;
		}

		if (target.IsCanNotAction)
		{
			if (GlobalData.Instance.IsSimulateBattle)
			{
				GlobalData.Instance.BattleSimulateDataManager.EvasionEnqueue(false);
			}
			return false;
		}

		//回避計算
		if (target.status.TempStatus.ForceEva)
		{
			if (GlobalData.Instance.IsSimulateBattle)
			{
				GlobalData.Instance.BattleSimulateDataManager.EvasionEnqueue(true);
			}
			return true;
		}

		// Evasion succeeds when the target's rate against this attacker and skill is at least
		// cBattleRandom.value.
		bool ret = target.status.GetEvaRate(attacker, skill) >= cBattleRandom.value;

		//シュミレート情報を作成
		if (GlobalData.Instance.IsSimulateBattle)
		{
			GlobalData.Instance.BattleSimulateDataManager.EvasionEnqueue(ret);
		}

		return ret;
	}


	//ダメージ計算
	private long calcDamage(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill, float ratio)
	{
		// dmg is the full-hit damage the target's TempStatus holds for this attacker; ratio scales
		// it to this hit's share.
		float dmg = target.status.TempStatus.GetDamage(attacker, true);
		
		//ダメージ ratio は 0を渡すと常に 0 になるので
		float val = dmg * ratio;
		
		//0の場合値を補正
		if (val == 0 && ratio != 0)
		{
			if (dmg > 0)
				val = 1;
			else if (dmg < 0)
				val = -1;
		}

		//回避がtrueになっているかどうかをチェックするのみなので
		if (target.status.TempStatus.IsEva(attacker))
		{
			val = 0;
			cActor.setLog("calcDamage IsEva!! : dmg : " + val);
		}
		//回避でない場合クリティカル判定
		else if (target.status.TempStatus.IsCri(attacker))
		{
			// cri_multi_value is a percentage: if it is 150, 200 becomes 300.
			val *= cDataUtil.GetConstant("cri_multi_value") * 0.01f;
			cActor.setLog("calcDamage IsCri!! : dmg : " + val);
		}
		else
		{
			cActor.setLog("calcDamage normal dmg : " + val);
		}

		//回復ダメージを受けない
		//ダメージがマイナスならダメージを０にして、DamageTextを非表示にする
		if (target.status.TempStatus.IgnoreHeal && val < 0)
		{
			val = 0;
			target.status.TempStatus.SetDamageType(attacker, cDamageInfo.EType.IgnoreHeal);
		}

		//ダメージをある程度ランダムにしてみる
		int min_damage = 10;

		if (val > 0 && val < min_damage)
		{
			// Any nonzero result strictly between -10 and 10 is replaced by a random magnitude
			// from DamageRandom(8, 13) with the same sign, e.g. 3 turns into roughly 8 to 13.
			val = cBattleRandom.DamageRandom(min_damage - 2, min_damage + 3);
		}
		else if (val > -min_damage && val < 0)
		{
			val = -cBattleRandom.DamageRandom(min_damage - 2, min_damage + 3);
		}

		// The cast truncates toward zero.
		return (long)val;
	}

	//ダメージ計算
	//数値計算をここでやっているので変えておくことが肝要です
	public static long GetDamage(cHeroInfo attacker, cHeroInfo target, cBattleSkill skill)
	{
		// Base damage of a full hit: negative heal power times HEAL_RATE for ally-aimed skills,
		// otherwise attack minus defence scaled by PHYSICS_RATE and the type relation.
		long damage = 0;

		//回復タイプ
		if (skill.IsTargetAllie)
		{
			//ヒールパワーを元に計算
			damage = -(int)(attacker.status.HEAL_POWER * skill.HEAL_RATE);
		}
		else	//攻撃系
		{
			//(攻撃側のstrかint)-(受け側のvit)
			int org = 0;
			int def = 0;

			//通常攻撃
			if (skill.IsNormalAttack)
			{
				org = attacker.status.PHYSICS_ATTACK;
			}
			else
			{
				org = attacker.status.SKILL_ATTACK;
			}

			//防御計算
			def = 0;
			if (!attacker.status.TempStatus.IgnoreDEF)
			{
				EDamageType dType = LocalDefine.GetDamageType(attacker);

				if (dType == EDamageType.Physics)
				{
					def = target.status.PHYSICS_DEF;
				}
				else
				{
					def = target.status.MAGIC_DEF;
				}
			}

			//攻撃のダメージにダメージ率を反映　※味方に当てるバフデバフはダメージ０なので当たらないはず
			damage = org - def;

			//実値でスキル反映
			damage = (int)(damage * skill.PHYSICS_RATE);

			//相性値反映
			float rate = 0;
			cBattleType.ERelation relation = cBattleType.GetType(attacker, target);

			//優は+30%ランダム
			if (relation == cBattleType.ERelation.Strong)
			{
				rate = cBattleRandom.DamageRandom(0.3f, 0.3f);
			}
			else if (relation == cBattleType.ERelation.Weak)//劣は-30%
			{
				rate = -(cBattleRandom.DamageRandom(0.3f, 0.3f));
			}

			// e.g. org 500, def 200 and PHYSICS_RATE 1.5 give 450; if DamageRandom returns 0.3,
			// Strong adds 135 for 585 and Weak subtracts it for 315.
			damage += (int)(damage * rate);

			//0以下なら1をを返す
			if (damage <= 0)
			{
				// This early return gives 1 without recording it or applying the raid scaling
				// below.
				return 1;
			}

		}

		// Recording, replay and raid scaling exclude each other: recording stores the unscaled
		// value per attacker position, replay returns the stored value as is, and only live
		// FriendRaid user-team hits are scaled.
		var simulateData = GlobalData.Instance.BattleSimulateDataManager;

		//シュミレート情報を作成
		if (GlobalData.Instance.IsSimulateBattle)
		{
			simulateData.DamageEnqueue(attacker.OrigPosition, damage);
		}
		else if (GlobalData.Instance.IsUseSimulateData() && 
		         simulateData.RemainDamageCount(attacker.OrigPosition) != 0)
		{
			damage = simulateData.DamageDequeue(attacker.OrigPosition);//シミュレート情報を返す
		}
		///カオス砦0.5倍対応 
		else if (GlobalData.Instance.CoreType == ECoreType.FriendRaid && attacker.Team.IsUserTeam)
		{
			tRaidShopInfo.EType type = GlobalData.Instance.RaidInfo.ShopInfo.Type;
			
			// Weak halves and Strong raises by half, truncating, e.g. 585 becomes 292; heals scale
			// too, so -300 becomes -450 under Strong. Other shop types leave damage unchanged.
			switch (type)
			{
				case tRaidShopInfo.EType.Weak:
					damage = (int)(damage * 0.5f);
					break;
				
				case tRaidShopInfo.EType.Strong:
					damage = (int)(damage * 1.5f);
					break;
			}
		}

		return damage;
	}

	//ダメージ計算
	public static int GetDamage(cHeroInfo target, int original)
	{
		int def = target.status.PHYSICS_DEF;
		
		// Only physical defence counts and the result never drops below 1, e.g. 50 against 80
		// defence gives 1.
		int damage = Mathf.Max(1, original - def);
		
		return damage;
	}


	//怒濤を溜めるオブジェクトの生成する
	private void makeFuryObject(bool isNormalAttack, bool isCri, cHeroInfo attacker, cHeroInfo target, int add_count, float ratio)
	{
		// Without a battle view, command UI or an active fury gauge target nothing is spawned.
		cBattleView self = cBattleView.ViewInstance;
		if (self == null) return;

		if (self.BattleUI.UICommand == null) return;
		if (!self.BattleUI.UICommand.FuryGaugePointTarget.gameObject.activeInHierarchy) return;

		// targetNum is the attacker's current attack target count, 1 when its actor or attack
		// action is missing; larger spreads make Make produce fewer objects.
		int targetNum = 1;
		cActor actor = cActorManager.Instance.GetActor(attacker);
		if (actor != null)
		{
			cActionAttack action = actor.AttackAction;
			if (action != null)
			{
				targetNum = action.Target.TargetCount; //攻撃範囲
			}
		}

		cFuryObjectData[] furyObjectDatas = cFuryObjectData.Make(isNormalAttack, isCri, targetNum, add_count, ratio);

		//作る
		for(int i = 0 ; i < furyObjectDatas.Length; i++)
		{
			cBattleView.ViewInstance.MakeFuryObject(target, furyObjectDatas[i]);
		}
	}

	/// <summary>
	/// Each gauge helper does nothing without a battle view.
	/// </summary>
	private void UpdateFriendMatchGauge() {
		// 見た目用ゲージ
		if (cBattleView.ViewInstance == null) {
			return;
		}

		cBattleView.ViewInstance.BattleUI.FriendMatchGaugeInfo.UpdateGauge(false);
	}

	// 闇の竜討伐用ゲージ
	private void UpdateNormalBossGauge()
	{
		if (cBattleView.ViewInstance == null) return;

		cBattleView.ViewInstance.BattleUI.RaidBossInfo.SetGaugeWithNormalDarkDragon(false);
	}

	//コロシアムゲージ
	private void UpdateColosseumGauge()
	{
		if (cBattleView.ViewInstance == null) return;

		cBattleView.ViewInstance.BattleUI.ColosseumInfo.UpdateGauge(false);
	}

	//ギルドレイドゲージ
	private void UpdateGuildRaidGauge()
	{
		if (cBattleView.ViewInstance == null) return;
		
		cBattleView.ViewInstance.BattleUI.RaidBossInfo.SetGaugeWithGuildRaid(false);
	}

	//グローバルレイドゲージ
	private void UpdateGlobalRaidGauge()
	{
		if (cBattleView.ViewInstance == null) return;

		cBattleView.ViewInstance.BattleUI.RaidBossInfo.SetGaugeWithGlobalRaid(false);
	}

	//カオス砦ゲージ
	private void UpdateFriendRaidGauge()
	{
		if (cBattleView.ViewInstance == null) return;
		
		cBattleView.ViewInstance.BattleUI.RaidBossInfo.SetGaugeWithFriendRaid(false);
	}

	//プランダシーンゲージ
	private void UpdatePlunderGauge()
	{
		if (cBattleView.ViewInstance == null) return;
		
		cBattleView.ViewInstance.BattleUI.PlunderInfo.UpdateGauge(false);
	}

	//魔境インフィニットゲージ
	private void UpdateInfiniteOrdealGauge()
	{
	}

	//魔境インフィニットゲージ
	private void UpdateInfiniteChallengeGauge()
	{
		if (cBattleView.ViewInstance == null) return;
		
		cBattleView.ViewInstance.BattleUI.ColosseumInfo.UpdateGauge(false);
	}

	//拠点戦ゲージ
	private void UpdateNewlandGauge()
	{
		if (cBattleView.ViewInstance == null) return;
		
		cBattleView.ViewInstance.BattleUI.ColosseumInfo.UpdateGauge(false);
	}

	//EVENT PVP
	private void UpdateEventPVPGauge() {
        if (cBattleView.ViewInstance == null) return;

		cBattleView.ViewInstance.BattleUI.EventPVPGaugeInfo.UpdateGauge(false);
	}

	//リプレイゲージ
	private void UpdateReplayGauge()
	{
		if (cBattleView.ViewInstance == null) return;
		
		cBattleView.ViewInstance.BattleUI.ColosseumInfo.UpdateGauge(false);
	}
}

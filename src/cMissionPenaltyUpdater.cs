/*
 * Drives a mission penalty described by a DataFormMissionType9 form. The battle polls IsTime to
 * learn whether the penalty is due, either by elapsed battle time or by one of three turn
 * counters. Run then resets the timing state and applies the penalty. Type 1 runs an attack
 * command as a coroutine; type 2 adds additive effects to random living heroes of one team.
 * Completion reaches the caller through the callback. A form time of zero makes the penalty
 * one-shot, so IsTime stays false after the first Run.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class cMissionPenaltyUpdater : cMissionUpdater
{
	//--------------------------------------
	// String
	//--------------------------------------
	
	//--------------------------------------
	// Enum
	//--------------------------------------

	//--------------------------------------
	// get&set 
	//--------------------------------------

	//--------------------------------------
	// delegate 
	//--------------------------------------

	//--------------------------------------
	// Fields 
	//--------------------------------------
	private float mNextTime = 0f;
	/// <summary>
	/// Turn interval copied from the form time. A value of 0 makes every new turn count.
	/// </summary>
	private int mRepeatTurn = 0;
	/// <summary>
	/// Set by Run when the form time is 0; after that IsTime always returns false.
	/// </summary>
	private bool mIsOneshot = false;
	private int mRunCount = 0;
	/// <summary>
	/// Last turn value seen, so each turn number is tested only once. The starting value of -1
	/// makes the first poll count as a new turn.
	/// </summary>
	private int mPrevTurn = -1;
	private DataFormMissionType9 mTypeForm = null;

	//--------------------------------------
	// Mono
	//--------------------------------------
	public cMissionPenaltyUpdater(cBattleCoreBase core, DataFormMission mission_form, DataFormMissionType9 type_form) : base(core, mission_form)
	{
		mTypeForm = type_form;
	}

	//--------------------------------------
	// public  
	//--------------------------------------
	public override bool IsTime()
	{
		if (mIsOneshot) return false;
		if (mTypeForm == null) return false;
		// In the simulated core, turn types 0 and above 3 are never due.
		if (GlobalData.Instance.IsSimulateCore())
		{
			// tutor battle ignore
			if (mTypeForm.turn_type == 0 || mTypeForm.turn_type > 3)
			{
				return false;
			}
		}

		// Fills the interval from the form before the first Run has set it.
		if (mRepeatTurn == 0)
		{
			DataFormMissionType9 type_form = mTypeForm;
			mRepeatTurn = type_form.time;
		}

		switch ((DataFormMissionType9.ETurnType)mTypeForm.turn_type)
		{
			case DataFormMissionType9.ETurnType.Time:
				// mNextTime starts at 0, so the first poll fires as soon as the timer passes zero.
				// Run then moves it forward by time/1000; for example, time 5000 adds 5.
				return mNextTime < cBattleTimer.ElapseTime;
			case DataFormMissionType9.ETurnType.AllTurn:
			{
				if (GlobalData.Instance.BattleController == null || GlobalData.Instance.BattleController.Core == null) return false;
				int turn = GlobalData.Instance.BattleController.Core.nMissionTeamTurn;
				// The turn is recorded before the modulo test, so a turn that fails the test is
				// not retried on later polls.
				if (turn == mPrevTurn) return false;
				mPrevTurn = turn;
				// With an interval of 3, this fires on turns 3, 6 and 9. Turn 0 also passes,
				// because 0 % 3 == 0.
				return mRepeatTurn == 0 || turn % mRepeatTurn == 0;
			}
			case DataFormMissionType9.ETurnType.UserTeamTurn:
			{
				if (GlobalData.Instance.BattleController == null || GlobalData.Instance.BattleController.Core == null) return false;
				int turn = GlobalData.Instance.BattleController.Core.nMissionUserTeamTurn;
				if (turn == mPrevTurn) return false;
				mPrevTurn = turn;
				return mRepeatTurn == 0 || turn % mRepeatTurn == 0;
			}
			case DataFormMissionType9.ETurnType.EnemyTeamTurn:
			{
				if (GlobalData.Instance.BattleController == null || GlobalData.Instance.BattleController.Core == null) return false;
				int turn = GlobalData.Instance.BattleController.Core.nMissionEnemyTeamTurn;
				if (turn == mPrevTurn) return false;
				mPrevTurn = turn;
				return mRepeatTurn == 0 || turn % mRepeatTurn == 0;
			}
			default:
				return false;
		}
	}

	public override void Run(cHeroInfo hero, cBattleControllerLoader.VoidDelegate callback)
	{
		DataFormMissionType9 type_form = mTypeForm;
		mNextTime = cBattleTimer.ElapseTime + (type_form.time / 1000f);
		mRepeatTurn = type_form.time;
		// A zero time marks the updater one-shot for every later IsTime call.
		mIsOneshot = type_form.time == 0;

		bool run = IsRun(type_form);

		mRunCount++;

		if (run)
		{
			// A type other than 1 or 2 applies nothing and does not invoke the callback.
			if (1 == type_form.type)
			{
				RunArrow(type_form, callback);
			}
			else if (2 == type_form.type)
			{
				RunAdditive(type_form, callback);
			}
		}
		else
		{
			if (callback != null)
			{
				callback();
			}
		}
	}

	private bool IsRun(DataFormMissionType9 type_form)
	{
		if (mRunCount == 0) return true;

		return true;
	}

	private void RunArrow(DataFormMissionType9 type_form, cBattleControllerLoader.VoidDelegate callback)
	{
		// A damage_type of 0 becomes custom damage type 1, and any other value becomes 0.
		cBattleCommandAtk3 cmd = new cBattleCommandAtk3(Core, null, type_form.damage, (cBattleCommandAtk3.ECustomDamageType)((type_form.damage_type == 0) ? 1 : 0));
		cmd.SetMovieType(type_form.effect);
		cmd.SetCustomLevel(type_form.effect);
		cmd.MakeHeroList();
		// The camera is restored only in a real battle, not a simulated one; the caller's callback
		// follows.
		cmd.OnFinished = delegate ()
		{
			if (!GlobalData.Instance.IsSimulateBattle)
			{
				Core.BattleController.View.AnimationManager.RestoreCameraImmediately(true);
			}

			if (callback != null)
			{
				callback();
			}
		};

		// The command runs as a coroutine, so Run returns before the attack finishes.
		Core.BattleController.StartCoroutine(cmd.Run());
	}

	private void RunAdditive(DataFormMissionType9 type_form, cBattleControllerLoader.VoidDelegate callback)
	{
		cBattleView view = cBattleView.ViewInstance;

		// A simulated battle applies the effects at once. Otherwise they are applied after the
		// mission run effect has played.
		if (GlobalData.Instance.IsSimulateBattle)
		{
			run_additive(type_form);

			if (callback != null)
			{
				callback();
			}
		}
		else
		{
			view.BattleUI.MissionManager.ShowRunEffect(
				delegate ()
				{
					run_additive(type_form);

					if (callback != null)
					{
						callback();
					}
				}
			);
		}
	}

	private void run_additive(DataFormMissionType9 type_form)
	{
		cTeamInfo team = null;
		// A target of 1 picks the user team; any other value picks the enemy team.
		if (type_form.target ==	1)
		{
			team = Core.UserTeam;
		}
		else
		{
			team = Core.EnemyTeam;
		}

		List<cHeroInfo> heros = team.GetHeroListWithAlive();
		// Removes random heroes until exactly count remain. For example, 5 alive with count 2
		// means 3 removals. If count is at least the number alive, every living hero is kept.
		if (type_form.count < heros.Count)
		{
			int remain = heros.Count - type_form.count;
			for (int i = 0; i < remain; ++i)
			{
				heros.RemoveAt(cBattleRandom.MissionRandom(0, heros.Count));
			}
		}

		for (int hero_index = 0; hero_index < heros.Count; ++hero_index)
		{
			// Each hero gets up to three additives, from slots 0 to 2 of additive_info_no. A
			// number with no table entry is skipped.
			for (int i = 0; i < 3; ++i)
			{
				DataFormAdditiveInfo additive_form = GameData.Instance.mAdditiveInfo.Get(type_form.additive_info_no[i]);
				if (additive_form == null)
				{
					continue;
				}

				Core.AdditiveManager.Add(
					heros[hero_index],
					cAdditiveFactory.GetAdditive(
						additive_form.additive_info_no,
						100,
						additive_form.rate,
						additive_form.value,
						additive_form.turn,
						target_hero: heros[hero_index],
						mission: true
					)
				);
			}
		}
	}
}

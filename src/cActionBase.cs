/*
 * Base class for battle action steps. Each subclass is built with the battle view, and its Run
 * coroutine plays one step of movement or animation. The controller and the actor manager are
 * looked up again on each access, and GetSimulateTime returns zero unless a subclass overrides it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static Protocol;

/* 전투시 캐릭터의 움직임을 관리하는 class의 abstract class */
public abstract class cActionBase : cFakeMonoBehaviour
{
	public const float _dTIME_MOVE_MIDDLE		= 0.9f;
	public const float _dTIME_MOVE_CLOSE		= 0.9f;
	public const float _dTIME_RETRUN_MIDDLE	= 0.65f;
	public const float _dTIME_RETURN_CLOSE		= 0.65f;
	public const float _dTIME_RETURN_DEFAULT	= 0.65f;

	public const float _dTIME_START_RUN_RATIO = 2f;
	public static float _dTIME_START_RUN	{ get { return 0.5f; } }

	protected cBattleView	mBattleView			= null;

	protected cActionBase ( cBattleView view ) : base(view)
	{
		mBattleView	= view;
	}

	protected cBattleController mBattleController
	{
		get
		{
			return mBattleView.BattleController;
		}
	}

	protected cActorManager mActorManager
	{
		get
		{
			return cActorManager.Instance;
		}
	}

	/// <summary>
	/// Subclasses override this to report a duration estimate for their step.
	/// </summary>
	public virtual float GetSimulateTime()
	{
		return 0.0f;
	}

	public abstract IEnumerator Run();
}

/*
 * Base mission updater that keeps the battle core and mission form passed to its constructor for
 * subclasses. By default IsTime is never due and Run only invokes the callback. Subclasses
 * override both methods to trigger and apply their mission behaviour.
 */
using UnityEngine;

public class cMissionUpdater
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
	protected cBattleCoreBase Core { get { return mCore; } }
	protected DataFormMission Form { get { return mForm; } }
	//--------------------------------------
	// delegate 
	//--------------------------------------

	//--------------------------------------
	// Fields 
	//--------------------------------------
	private cBattleCoreBase mCore = null;
	private DataFormMission mForm = null;

	//--------------------------------------
	// Mono
	//--------------------------------------
	public cMissionUpdater(cBattleCoreBase core, DataFormMission mission_form)
	{
		mCore = core;
		mForm = mission_form;
	}

	//--------------------------------------
	// public  
	//--------------------------------------
	public virtual bool IsTime()
	{
		return false;
	}

	public virtual void Run(cHeroInfo hero, cBattleControllerLoader.VoidDelegate callback)
	{
		// The callback is invoked synchronously, so a caller waiting on it continues straight
		// away.
		if (callback != null)
		{
			callback();
		}
	}
}

/*
 * Runs a battle simulation or replay off-screen by attaching a cBattleController to a given
 * GameObject, then tears it down when the controller reports completion. Both Create methods lock
 * the screen, switch global state into simulation mode and clear the shared data and HP managers.
 * SimulateFinish reverses these steps and then invokes the caller's callback. One instance tracks
 * one run at a time, since the component and the callback live in single fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class cBattleSimulateController
{
    cBattleController mBattleController = null;

    SimulateFinish mSimulateFinish = null;

    public void CreateBattleSimulateData(GameObject go, List<cHeroInfo> listHeroInfo, SimulateFinish del, bool bMakeRandomSeed = true)
    {
        ScreenLock.Instance.Lock();

        GlobalData.Instance.BattleSimulateDataManager.SetSimulateGame(true);
        GlobalData.Instance.SetSimulateBattleState();

        GlobalData.Instance.BattleSimulateDataManager.Clear();
        GlobalData.Instance.BattleSimulateHPManager.Clear();

        // Must come after Clear, which nulls the attacker and defender info that this call fills.
        GlobalData.Instance.BattleSimulateDataManager.CreateSimulateInfo(listHeroInfo, LocalDefine.BattleStartData);

        if (bMakeRandomSeed)
        {
            cBattleRandom.makeBattleRandom(true);
        }

        mBattleController = go.AddComponent<cBattleController>();
        mBattleController.SimulateFinishFunc = this.SimulateFinish;
        mSimulateFinish = del;
    }

    public void CreateBattleReplayData(GameObject go, SimulateFinish del, bool bMakeRandomSeed = true)
    {
        ScreenLock.Instance.Lock();

        GlobalData.Instance.BattleSimulateDataManager.SetSimulateGame(true);
        GlobalData.Instance.SetSimulateBattleState();

        GlobalData.Instance.BattleSimulateDataManager.Clear();
        GlobalData.Instance.BattleSimulateHPManager.Clear();

        if (bMakeRandomSeed)
        {
            cBattleRandom.makeBattleRandom(true);
        }

        mBattleController = go.AddComponent<cBattleController>();
        mBattleController.SimulateFinishFunc = this.SimulateFinish;
        mSimulateFinish = del;
    }

    /// <summary>
    /// Destroys the component, leaves simulate state, turns the battle random off and unlocks the
    /// screen the Create method locked. All of this happens before the callback, so the callback
    /// runs in normal state.
    /// </summary>
    void SimulateFinish()
    {
        GameObject.DestroyImmediate(mBattleController);
        GlobalData.Instance.EndSimulateBattleState();

        cBattleRandom.makeBattleRandom(false);

        ScreenLock.Instance.UnLock();
        if (mSimulateFinish != null)
            mSimulateFinish();
    }
}

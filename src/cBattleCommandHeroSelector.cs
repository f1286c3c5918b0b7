/*
 * Runs a hero-targeting step for battle commands as a coroutine. Run gathers the living heroes of
 * the requested side or sides and settles at once when there are zero or one. Otherwise it puts
 * hero boxes into select mode and checks every frame until one of three things happens:
 * SelectedHero is set from outside, StopSelector is called, or the time limit passes and
 * RandomSelectCallback is invoked. Init resets the selection, stop flag, callback and time-limit
 * flag, so callers call it before each Run. CurrentSelectType stays None except while an
 * interactive selection is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class cBattleCommandHeroSelector : cFakeMonoBehaviour {
    public enum ESelectCondition {
        None,
        OnlyMyHero,
        Object,
    }

    private cBattleController mBattleController;
    /// <summary>
    /// Only decides which candidates get marked in ShowSelectIcon; it never removes heroes from
    /// mHeroList.
    /// </summary>
    private ESelectCondition mSelectCondition;
    private ESelectType mCurrentSelectType;
    /// <summary>
    /// Set by StopSelector and cleared only by Init, so a stop request also ends any later Run that
    /// starts without a new Init.
    /// </summary>
    private bool mIsStopSelector;
    /// <summary>
    /// The run loop polls this; assigning a hero from outside, as GetRandomHeroSelect does, ends
    /// the selection with success.
    /// </summary>
    private cHeroInfo mSelectedHero;
    /// <summary>
    /// Candidates of the current run; HideSelectIcon ends select mode for every entry, including
    /// heroes added later by ReattachIcon.
    /// </summary>
    private List<cHeroInfo> mHeroList = new List<cHeroInfo>();
    private Dictionary<cHeroInfo, GameObject> mSelectIconList = new Dictionary<cHeroInfo, GameObject>();

    public enum ESelectType {
        None,
        UserTeam,
        EnemyTeam,
        All
    }

    public delegate void RandomSelectDelegate(List<cHeroInfo> list);

    /// <summary>
    /// Called with the candidate list when the time limit expires; Init sets it back to null, so it
    /// has to be assigned after Init.
    /// </summary>
    public RandomSelectDelegate RandomSelectCallback = null;
    /// <summary>
    /// When false, the run loop waits with no deadline for a selection or a stop; Init turns it
    /// back on.
    /// </summary>
    public bool mUseTimeLimit = true;

    public cBattleCommandHeroSelector(cBattleController controller) : base(controller) {
        mBattleController = controller;
        mCurrentSelectType = ESelectType.None;
    }

    public ESelectType CurrentSelectType {
        get { return mCurrentSelectType; }
    }

    public bool IsStopSelector {
        get { return mIsStopSelector; }
    }

    public cHeroInfo SelectedHero {
        get { return mSelectedHero; }
        set { mSelectedHero = value; }
    }

    public void Init(ESelectCondition select_condition) {
        mSelectCondition = select_condition;
        mSelectedHero = null;
        mIsStopSelector = false;
        mCurrentSelectType = ESelectType.None;
        mHeroList.Clear();
        RandomSelectCallback = null;
        mUseTimeLimit = true;
    }

    public delegate void SelectorDelegate(bool result);

    /// <summary>
    /// Returns immediately; the result arrives later through callback: true when a hero was chosen,
    /// false when there were no candidates or the selector was stopped.
    /// </summary>
    public void Run(ESelectType type, string icon_name, SelectorDelegate callback) {
        StartCoroutine(run(type, icon_name, callback));
    }

    private string mLastIconName;

    private System.Collections.IEnumerator run(ESelectType type, string icon_name, SelectorDelegate callback) {
        List<cHeroInfo> hero_list = new List<cHeroInfo>();

        if(type == ESelectType.All) {
            hero_list.AddRange(mBattleController.Core.UserTeam.GetHeroListWithAlive());
            hero_list.AddRange(mBattleController.Core.EnemyTeam.GetHeroListWithAlive());
        }
        else if(type == ESelectType.UserTeam) {
            hero_list.AddRange(mBattleController.Core.UserTeam.GetHeroListWithAlive());
        }
        else if(type == ESelectType.EnemyTeam) {
            hero_list.AddRange(mBattleController.Core.EnemyTeam.GetHeroListWithAlive());
        }

        // The list is replaced rather than cleared, so HideSelectIcon later visits exactly this
        // run's candidates.
        mHeroList = hero_list;

        // With no living candidate the run fails at once; with exactly one, that hero is chosen
        // without icons or waiting, even if the selection condition would not have marked it.
        if(hero_list.Count == 0) {
            mCurrentSelectType = ESelectType.None;
            callback(false);
            yield break;
        } else if(hero_list.Count == 1) {
            mCurrentSelectType = ESelectType.None;
            mSelectedHero = hero_list[0];
            callback(true);
            yield break;
        }

        // Set only when an interactive selection begins; ReattachIcon checks this to know a
        // selection is open.
        mCurrentSelectType = type;

        ShowSelectIcon(icon_name, hero_list);

        // The constant is multiplied by 0.001, so a value of 3000 puts the deadline 3.0 past the
        // current real time.
        float time_limit = TimeHelper.realtimeSinceStartup + (cDataUtil.GetConstant("hero_selector_time_limit")) * 0.001f;
        while (mSelectedHero == null) {
            if(mIsStopSelector == true) {
                HideSelectIcon();
                mCurrentSelectType = ESelectType.None;
                callback(false);
                yield break;
            }

            // On timeout the random callback is expected to set SelectedHero; the loop breaks
            // either way and the run reports true.
            if (mUseTimeLimit == true && time_limit < TimeHelper.realtimeSinceStartup) {
                RandomSelect();
                break;
            }

            yield return 0;
        }

        HideSelectIcon();
        mCurrentSelectType = ESelectType.None;
        callback(true);
        yield break;
    }

    private void RandomSelect() {
        RandomSelectCallback(mHeroList);
    }

    /// <summary>
    /// Returns null for any hero that has no entry in mSelectIconList.
    /// </summary>
    public GameObject GetSelectIcon(cHeroInfo hero) {
        if(mSelectIconList.ContainsKey(hero) == true) {
            return mSelectIconList[hero];
        }

        return null;
    }

    public void StopSelector() {
        mIsStopSelector = true;
    }

    /// <summary>
    /// Heroes skipped by the condition stay in mHeroList, so the random callback can still pick
    /// them and HideSelectIcon still clears them.
    /// </summary>
    private void ShowSelectIcon(string icon_name, List<cHeroInfo> hero_list) {
        mLastIconName = icon_name;

        for (int i = 0; i < hero_list.Count; i++) {
            if(mSelectCondition == ESelectCondition.OnlyMyHero && hero_list[i].HeroType != cHeroInfo.EHeroType.Friend) {
                continue;
            }
            if(mSelectCondition == ESelectCondition.Object && hero_list[i].TribeType != cBattleType.ETribeType.Object) {
                continue;
            }

            AttachIcon(icon_name, hero_list[i]);
        }
    }

    /// <summary>
    /// icon_name is not used here; marking works by switching the hero's UI box into select mode,
    /// and a hero with no box is skipped.
    /// </summary>
    public void AttachIcon(string icon_name, cHeroInfo hero) {
        cBattleView view = cBattleView.ViewInstance;

        cUIHeroBox box = view.BattleUI.HeroBoxManager.GetHeroBox(hero);
        if (box != null) {
            box.StartSelectMode();
        }
    }

    public void RemoveIcon(cHeroInfo hero) {
        cBattleView view = cBattleView.ViewInstance;

        cUIHeroBox box = view.BattleUI.HeroBoxManager.GetHeroBox(hero);
        if(box == null) {
            return;
        }

        box.FinishSelectMode();
    }

    /// <summary>
    /// Ignored once a hero is chosen or when no selection is open; otherwise the hero joins
    /// mHeroList so HideSelectIcon clears it at the end, and it is marked with the last icon name.
    /// </summary>
    public void ReattachIcon(cHeroInfo hero) {
        if(mSelectedHero != null) {
            return;
        }

        if(mCurrentSelectType == ESelectType.None) {
            return;
        }

        if(mHeroList.Contains(hero) == false) {
            mHeroList.Add(hero);
        }

        AttachIcon(mLastIconName, hero);
    }

    private void HideSelectIcon() {
        for (int i = 0; i < mHeroList.Count; i++) {
            RemoveIcon(mHeroList[i]);
        }
    }
}
